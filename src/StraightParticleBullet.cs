/*
 * A straight-line bullet whose hitbox is sent to the hit system each frame while it flies.
 * setBulletParameter runs after groundInit and sets the angle, speed, hit flags and the wall mask
 * colCheck. In stage 0 it flies until it meets a wall in its travel direction, passes the view
 * limit, or is marked dead by groundBack. It then stops, and stage 1 waits for its particles to
 * die out before groundFirst returns false.
 */
using UnityEngine;
using L2MobTask;

public class StraightParticleBullet : GroundCharacter
{
	[Tooltip("通常ダメージ。")]
	public bool normalDamage = true;
	[Tooltip("電気ダメージ。")]
	public bool thunderDamage;
	[Tooltip("炎ダメージ。")]
	public bool fireDamage;
	[Tooltip("シールド可能。")]
	public bool shieldOn = true;
	[Space][Tooltip("破壊可能。")]
	public bool brakable;
	[Tooltip("プレイヤに当っても貫通。")]
	public bool piassing;

	[Space][Tooltip("当たり判定の幅。")]
	public float hitWidth = 4.0f;
	[Tooltip("当たり判定の高さ。")]
	public float hitHeight = 4.0f;

	[Space]
	[Tooltip("弾速ですが、敵とかと違って１フレームに進む実値になっています。baseが基礎、hardestが最大難易度状態です。")]
	public float baseFrameMoveValue = 1.0f;
	[Tooltip("最大難易度状態の弾速です。")]
	public float hardestFrameMoveValue = -1.0f;

	private bool finishFlag;
	/// <summary>
	/// Wall bits tested against collHitFlag: 8 or 4 for negative or positive hSpeed, plus 32 or 16
	/// for negative or positive vSpeed.
	/// </summary>
	private byte colCheck;
	private Rect hitRect;
	private uint hitElement;
	private uint hitFlag;
	/// <summary>
	/// Half the hit size; the bullet ends once hOver or vOver passes these values.
	/// </summary>
	private float checkW;
	private float checkH;

	public override void groundInit()
	{
		fz = 0;
		finishFlag = false;
		hitRect.width = hitWidth;
		hitRect.height = hitHeight;
		checkW = hitWidth * 0.5f;
		checkH = hitHeight * 0.5f;
		width = hitWidth;
		height = hitHeight;
		setCenterHeightMode(1);
	}

	/// <summary>
	/// Angles exactly on an axis zero the other component, because the float cosine of 90 degrees
	/// is a tiny nonzero value that would still set a colCheck side bit. If resetParameter fails,
	/// the bullet is finished at once.
	/// </summary>
	public void setBulletParameter(float eularZ)
	{
		float rad = eularZ * Mathf.Deg2Rad;
		float dw;
		float dh;
		if ((eularZ == 90.0f) || (eularZ == -90.0f))
		{
			dw = 0.0f;
			dh = Mathf.Sin(rad);
		}
		else if ((eularZ == 0.0f) || (eularZ == 180.0f))
		{
			dw = Mathf.Cos(rad);
			dh = 0.0f;
		}
		else
		{
			dw = Mathf.Cos(rad);
			dh = Mathf.Sin(rad);
		}

		if (!resetParameter())
		{
			finishFlag = true;
		}
		base.transform.rotation = Quaternion.AngleAxis(eularZ, Vector3.forward);
		float spd = getLevelModValue(baseFrameMoveValue, hardestFrameMoveValue);
		locMode = preLocMode = LocationMode.AIR;
		hitbox.dmg = bodyAttackPower;
		hSpeed = spd * dw;
		vSpeed = spd * dh;
		hitbox.go = base.gameObject;
		hitElement = 0;
		hitFlag = 0;
		if (shieldOn)
		{
			hitFlag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.SUB_WEAPON | L2Hit.HITELEMENT.ENEMY;
		}
		else
		{
			hitFlag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.MAIN_WEAPON | L2Hit.HITELEMENT.ENEMY;
		}
		if (normalDamage)
		{
			hitElement |= L2Hit.HITELEMENT.ATK_NORMAL;
		}
		if (fireDamage)
		{
			hitElement |= L2Hit.HITELEMENT.ATK_FIRE;
		}
		if (thunderDamage)
		{
			hitElement |= L2Hit.HITELEMENT.ATK_THUNDER;
		}
		// Example: at 135 degrees, hSpeed is negative and vSpeed positive, so colCheck is 8 | 16 =
		// 24.
		colCheck = 0;
		if (hSpeed < 0.0f)
		{
			colCheck = 8;
		}
		else if (hSpeed > 0.0f)
		{
			colCheck = 4;
		}
		if (vSpeed < 0.0f)
		{
			colCheck |= 32;
		}
		else if (vSpeed > 0.0f)
		{
			colCheck |= 16;
		}
	}

    public override void resetActionCharacter(bool total_reset)
    {
        finishFlag = true;
        for (int i = 0; i < ptclCnt; ++i)
        {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
            particlesActiveFlg[i].setActiveFalse();
        }
        for (int j = 0; j < lightCnt; ++j)
        {
            mcLights[j].enabled = false;
        }
    }

	protected override void changeEnemyDamageColor()
	{
		// Bullets with no sprite container skip the damage colour change.
		if (SSContainers.Length < 1)
		{
			return;
		}
		else
		{
			base.changeEnemyDamageColor();
		}
	}

	protected override void recoverEnemyDamageColor()
	{
		if (SSContainers.Length < 1)
		{
			return;
		}
		else
		{
			base.recoverEnemyDamageColor();
		}
	}

    public override void Hit()
    {
        // Hit totals are cleared on every call. Nothing is sent while event flag 2, 4 or 8 is set.
        // While flying, the hitbox is centred on actionPosition and sent as an attack, and a
        // breakable bullet sends the same hitbox again as a target carrying its HP.
        totalDmg = 0;
        totalHit = 0;
        totalGuard = 0;
        totalShield = 0;
		hitResCount = 0;
		if ((eventActiveFlg & 14) != 0)
		{
			return;
		}
		if (fz == 0)
		{
			hitRect.x = actionPosition.x - hitWidth * 0.5f;
			hitRect.y = actionPosition.y - hitHeight * 0.5f;
			hitbox.hit = hitRect;
			hitbox.vec = new Vector2(hSpeed, vSpeed);
			hitbox.element = hitElement;
			hitbox.flag = hitFlag;
			hitbox.dmg = bodyAttackPower;
			hitbox.weapon_id = sys.getWeaponID();
			sys.setHitData(ref hitbox);
			if (brakable)
			{
				hitbox.dmg = nowHp;
				hitbox.flag = L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.HIT;
				sys.setHitData(ref hitbox);
			}
		}
	}

    public override bool groundFirst()
    {
        if (finishFlag)
        {
            clearAllParticles();
            return false;
        }
        if (fz == deadSta)
        {
            stopParticles();
            fz = 1;
        }
        if (limitFlg != 0)
        {
            // Leaving the view by more than half the hit size stops the bullet.
            if (hOver < -checkW || hOver > checkW || vOver < -checkH || vOver > checkH)
            {
                stopParticles();
                fz = 1;
            }
        }
        switch (fz)
        {
            case 0:
            {
                // Only walls on the sides it travels toward end it.
                if ((colCheck & collHitFlag) != 0)
                {
					stopParticles();
                    fz = 1;
                }
                break;
            }
            case 1:
            {
                int cnt = 0;
                for (int i = 0; i < ptclCnt; ++i)
                {
                    if (mcParticles[i].isPlaying)
                    {
                        mcParticles[i].Stop();
                    }
                    cnt += mcParticles[i].particleCount;
                }
                if (cnt < 1)
                {
                    clearAllParticles();
                    return false;
                }
                break;
            }
        }
        return true;
    }

    public override bool groundBack()
    {
        if (finishFlag)
        {
            clearAllParticles();
            return false;
        }
		// Returns false once the bullet's room differs from the current view's room.
		if ((viewTaskFlag) && (myView.Room != currentView.Room))
		{
			return false;
		}
		// A shielded hit always stops it, a body hit stops it unless piassing is set, and damage
		// stops it only once its HP runs out.
		if ((fz == 0) && (somethingHit))
		{
			if (totalShield > 0)
			{
				fz = deadSta;
			}
			else if (totalHit > 0)
			{
				if (piassing)
				{
					return true;
				}
				fz = deadSta;
			}
			else if ((totalDmg > 0) && (nowHp < 1))
			{
				fz = deadSta;
			}
		}
        return true;
    }

    /// <summary>
    /// Freezes the bullet and stops emitting, while existing particles fade out.
    /// </summary>
    private void stopParticles()
    {
		vSpeed = 0.0f;
		hSpeed = 0.0f;
		for (int i = 0; i < ptclCnt; ++i)
        {
            mcParticles[i].Stop(true);
        }
    }

    /// <summary>
    /// Removes every particle at once, unlike stopParticles.
    /// </summary>
    private void clearAllParticles()
    {
        for (int i = 0; i < ptclCnt; ++i)
        {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
        }
    }

    public override void Final()
    {
        base.Final();
    }
}
