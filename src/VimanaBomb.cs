/*
 * Runs a bomb sub-weapon. SubWeaponInit drops it from jointPos under gravity. On its first landing
 * it rolls in its facing direction, slowing linearly and spinning in step with its speed. Walls
 * reverse it. It explodes (state 1) when it stops, when 180 calls pass after landing, when
 * something hits it, or on certain contacts. State 1 plays the fire animation and sound, and state
 * 2 finishes once that animation ends.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class VimanaBomb : SubWeaponBase
{
	public override bool subWeaponBack()
	{
		if (this.fz == 0 && this.somethingHit)
		{
			this.fz = 1;
		}
		return true;
	}

	public override bool subWeaponFirst()
	{
		bool result = true;
		// Hit bits from the last step are merged into collHitFlag, and preHitFlg is cleared.
		this.collHitFlag |= this.preHitFlg;
		this.preHitFlg = 0;
		Vector3 vector = this.actionPosition;
		if (this.eventActiveFlg != 0)
		{
			return true;
		}
		switch (this.fz)
		{
		case 0:
			// The 180-call fuse counts only after the first landing.
			if (!this.firstDrop)
			{
				this.bombCount--;
				if (this.bombCount < 1)
				{
					this.fz = 1;
				}
			}
			// When moving left, bit 8 reverses it to the right, and bit 8 or bit 4 while rising
			// detonates it. Otherwise it slows, and reaching zero detonates it.
			if (this.hSpeed < 0f)
			{
				if ((this.collHitFlag & 8) != 0)
				{
					this.hSpeed *= -1f;
					base.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
					if (this.vSpeed > 0f)
					{
						this.fz = 1;
					}
				}
				else if ((this.collHitFlag & 4) != 0)
				{
					if (this.vSpeed > 0f)
					{
						this.fz = 1;
					}
				}
				else
				{
					this.hSpeed += this.addSpd;
					if (this.hSpeed > 0f)
					{
						this.hSpeed = 0f;
						this.fz = 1;
					}
				}
				// Spin per call is six times the horizontal speed, rounded, so speed 5 gives 30
				// degrees.
				this.gb = (int)Mathf.Round(-this.hSpeed * 6f);
			}
			else if (this.hSpeed > 0f)
			{
				if ((this.collHitFlag & 8) != 0)
				{
					if (this.vSpeed > 0f)
					{
						this.fz = 1;
					}
				}
				else if ((this.collHitFlag & 4) != 0)
				{
					this.hSpeed *= -1f;
					base.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
					if (this.vSpeed > 0f)
					{
						this.fz = 1;
					}
				}
				else
				{
					this.hSpeed -= this.addSpd;
					if (this.hSpeed < 0f)
					{
						this.hSpeed = 0f;
						this.fz = 1;
					}
				}
				this.gb = (int)Mathf.Round(this.hSpeed * 6f);
			}
			if (this.preLocMode != MoveCharacterBase.LocationMode.GROUND)
			{
				if (this.locMode == MoveCharacterBase.LocationMode.GROUND)
				{
					// Landing reflects vSpeed at a quarter of its size. Below 0.25 it stops;
					// otherwise it bounces. Falling at -4 bounces it up at 1, while falling at
					// -0.8 stops it.
					this.vSpeed *= -0.25f;
					if (this.vSpeed < 0.25f)
					{
						this.vSpeed = 0f;
					}
					else
					{
						this.locMode = MoveCharacterBase.LocationMode.FALL;
					}
					if (this.firstDrop)
					{
						this.firstDrop = false;
						// Rolling speed is 2.5 times Speed and shrinks to zero over 120 calls.
						// Speed 2 gives 5, which drops by about 0.042 per call.
						this.hSpeed = 2.5f * this.Speed;
						this.addSpd = this.hSpeed / 120f;
						if (this.MoveDirection != MoveCharacterBase.ObjectDirection.RIGHT)
						{
							this.hSpeed = -1f * this.hSpeed;
						}
					}
				}
				else if ((this.collHitFlag & 16) != 0)
				{
					this.fz = 1;
				}
			}
			if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
			{
				this.ga -= this.gb;
				this.ga = ((this.ga < 0) ? (this.ga + 360) : this.ga);
			}
			else
			{
				this.ga += this.gb;
				this.ga = ((this.ga > 360) ? (this.ga - 360) : this.ga);
			}
			this.mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis((float)this.ga, Vector3.back);
			break;
		case 1:
		{
			this.hSpeed = 0f;
			this.vSpeed = 0f;
			this.gravity = 0f;
			this.mainSS.setAnime(this.fireId, 1, 0, 1f);
			this.fz = 2;
			L2SystemCore l2Core = this.getL2Core();
			l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(base.gameObject, 54));
			break;
		}
		case 2:
			if (this.mainSS.AnimeEndFlag)
			{
				this.setFinisehdFlag();
			}
			break;
		}
		this.actionPosition = vector;
		this.mainSS.forceUpdate();
		return result;
	}

	public override void Hit()
	{
		// While the player is invincible, the hit totals are cleared and base.Hit is skipped.
		if (this.sys.getSysFlag(SYSTEMFLAG.PLAYER_INVINCIBLE) != 0)
		{
			this.totalDmg = 0;
			this.totalHit = 0;
			this.totalGuard = 0;
			this.totalShield = 0;
			this.hitResCount = 0;
			return;
		}
		base.Hit();
	}

	public override void Init()
	{
		if (this.unstoppable)
		{
			this.systemStopFlg = 66616u;
		}
		else
		{
			this.systemStopFlg = 66680u;
		}
		this.pl = this.sys.getPlayer();
		this.mainSS = this.SSContainers[0];
		this.mainSS.initSSData();
		this.mainSS.startColorBlend();
		this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		this.mainSS.setColor(1f, 0f, 0f, 0f);
		GameObject parts = this.mainSS.getParts("colliderWeapon");
		// The box is twice the scale of the collider part.
		this.width = parts.transform.localScale.x * 2f;
		this.height = parts.transform.localScale.y * 2f;
		this.envCheck = true;
		this.nowHp = 1;
		if (this.mcParticles != null && this.mcParticles.Length >= 0)
		{
			this.prCount = this.mcParticles.Length;
			this.ptclControll = true;
		}
		else
		{
			this.prCount = 0;
		}
		base.setCenterHeightMode(1);
	}

	public void setSpeed(float spd)
	{
		this.Speed = spd;
	}

	public override void SubWeaponInit(ref Vector3 jointPos, int subLevel)
	{
		this.actionPosition.x = jointPos.x;
		this.actionPosition.y = jointPos.y;
		this.actionPosition.z = jointPos.z;
		this.zDrawOffset = 0.1f;
		this.ga = 0;
		this.gravity = 0.25f;
		this.hSpeed = (this.vSpeed = 0f);
		this.bombCount = 180;
		// subLevel becomes both attack powers. addSpd is set here from a zero speed and is
		// replaced at landing.
		this.weaponAttackPower = (this.bodyAttackPower = subLevel);
		this.gb = 0;
		this.addSpd = this.hSpeed / 120f;
		this.mainSS.setAnime(this.mainSS.getAnimeIndexNo("bomb"), 0, 0, 1f);
		this.fireId = this.mainSS.getAnimeIndexNo("bomb_fire");
		this.firstDrop = true;
		this.fz = 0;
		this.mainSS.setAnimeActive(true);
	}

	private float addSpd;

	private int fireId;

	private int bombCount;

	private bool firstDrop;
}
