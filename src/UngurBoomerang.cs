/*
 * Flies a boomerang for an Ungur. setParent must come before setBoomerangParameter, which aims it
 * at a point beside the player and sets fz to 0. groundFirst flies it outward past targetX, turns
 * its heading until it points at returnPos, then flies straight until it crosses a limit or the
 * view edge, and reports the loss to the shooter. Finishing passes through deadSta and waits for
 * the particles to die; fz 255 then allows the next throw.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class UngurBoomerang : GroundCharacter
{
	/// <summary>
	/// Within 0.03 rad of the bearing to returnPos, the heading snaps onto that bearing and state 2
	/// begins. Velocity is rebuilt from Speed in either case, so turning never changes speed.
	/// </summary>
	private void setReturnRad()
	{
		float num = Mathf.Atan2(this.returnPos.y - this.actionPosition.y, this.returnPos.x - this.actionPosition.x);
		if (L2Math.about(num, this.moveRad, 0.03f))
		{
			this.fz = 2;
			this.moveRad = num;
		}
		this.hSpeed = this.Speed * Mathf.Cos(this.moveRad);
		this.vSpeed = this.Speed * Mathf.Sin(this.moveRad);
	}

	private bool boomerangVerticalCheck()
	{
		// Ends the flight when it moves up with limitFlg bit 1 set or down with bit 4 set.
		// Returning false lets the caller skip its own check.
		if ((this.vSpeed > 0f && (this.limitFlg & 1) != 0) || (this.vSpeed < 0f && (this.limitFlg & 4) != 0))
		{
			this.shooter.callLostBoomerang();
			this.setFinishFlag();
			this.mainSS.setAnimeActive(false);
			return false;
		}
		return true;
	}

	public override bool groundFirst()
	{
		if (this.finishFlag)
		{
			// fz moves past deadSta, so taskDead and the crushed tint run only on the first
			// finishing call.
			if (this.fz == this.deadSta)
			{
				this.fz++;
				this.taskDead();
				if (this.crushed)
				{
					this.changeEnemyDamageColor();
				}
			}
			// Each call stops the emitters, and fz reaches 255 only once no emitter has live
			// particles.
			int num = 0;
			for (int i = 0; i < this.ptclCnt; i++)
			{
				if (this.mcParticles[i].isPlaying)
				{
					this.mcParticles[i].Stop();
				}
				num += this.mcParticles[i].particleCount;
			}
			if (num < 1)
			{
				this.fz = 255;
				this.mainSS.setAnimeActive(false);
			}
			return true;
		}
		this.nowDeg += this.addDeg;
		if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
		{
			if (this.nowDeg > 360f)
			{
				this.nowDeg -= 360f;
			}
			switch (this.fz)
			{
			case 0:
				if (this.actionPosition.x > this.targetX)
				{
					this.fz = 1;
				}
				break;
			case 1:
				// The heading is kept in (-π, π], the range Atan2 returns, so setReturnRad can
				// compare the two. Turning from 0 to a bearing of π takes about 79 calls.
				this.moveRad += 0.04f;
				if (this.moveRad > 3.14159274f)
				{
					this.moveRad -= 6.28318548f;
				}
				this.setReturnRad();
				// If it is still turning after 900 calls, it falls back to state 3.
				if (this.fz == 1)
				{
					this.actCnt++;
					if (this.actCnt > 900)
					{
						this.fz = 3;
					}
				}
				break;
			case 2:
				// With limitFlg bit 2 set, the return leg also ends once hOver drops below -4.
				if (this.boomerangVerticalCheck() && (this.limitFlg & 2) != 0 && this.hOver < -4f)
				{
					this.shooter.callLostBoomerang();
					this.setFinishFlag();
					this.mainSS.setAnimeActive(false);
				}
				break;
			case 3:
				if (this.hOver < -4f || this.vOver < -4f || this.vOver > 4f)
				{
					this.shooter.callLostBoomerang();
					this.setFinishFlag();
					this.mainSS.setAnimeActive(false);
				}
				break;
			}
		}
		else
		{
			if (this.nowDeg < 0f)
			{
				this.nowDeg += 360f;
			}
			switch (this.fz)
			{
			case 0:
				if (this.actionPosition.x < this.targetX)
				{
					this.fz = 1;
				}
				break;
			case 1:
				// Mirrors the right-facing branch: the heading turns clockwise, and the checks use
				// limitFlg bit 8 and hOver above 4.
				this.moveRad -= 0.04f;
				if (this.moveRad < -3.14159274f)
				{
					this.moveRad += 6.28318548f;
				}
				this.setReturnRad();
				if (this.fz == 1)
				{
					this.actCnt++;
					if (this.actCnt > 900)
					{
						this.fz = 3;
					}
				}
				break;
			case 2:
				if (this.boomerangVerticalCheck() && (this.limitFlg & 8) != 0 && this.hOver > 4f)
				{
					this.shooter.callLostBoomerang();
					this.setFinishFlag();
					this.mainSS.setAnimeActive(false);
				}
				break;
			case 3:
				if (this.hOver > 4f || this.vOver < -4f || this.vOver > 4f)
				{
					this.shooter.callLostBoomerang();
					this.setFinishFlag();
					this.mainSS.setAnimeActive(false);
				}
				break;
			}
		}
		base.gameObject.transform.rotation = Quaternion.AngleAxis(this.nowDeg, Vector3.back);
		return true;
	}

	public override bool groundBack()
	{
		// If it took damage and its hp is gone, it ends as crushed. A positive totalHit keeps it
		// flying. Any other contact ends it, with the spin reversed at 1% of its rate.
		if (this.somethingHit)
		{
			if (this.totalDmg > 0 && this.nowHp < 1)
			{
				this.shooter.callLostBoomerang();
				this.setFinishFlag();
				this.crushed = true;
				return true;
			}
			if (this.totalHit > 0)
			{
				return true;
			}
			this.shooter.callLostBoomerang();
			this.setFinishFlag();
			this.addDeg *= -0.01f;
			this.crushed = false;
			return true;
		}
		return true;
	}

	public override void groundInit()
	{
		this.gravity = 0.25f;
		// fz 255 makes isThrowable true right after init.
		this.fz = 255;
		this.actCnt = 0;
		this.width = 8f;
		this.height = 8f;
		base.setCenterHeightMode(1);
		this.mainSS = this.SSContainers[0];
		this.mainSS.initSSData();
		this.mainSS.startColorBlend();
		this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		this.mainSS.setColor(1f, 0f, 0f, 0f);
		this.animeId = this.mainSS.getAnimeIndexNo("weaponL");
		this.resetActionCharacter(true);
	}

	public void setParent(Ungur parent)
	{
		this.shooter = parent;
	}

	/// <summary>
	/// Aims 5 above the player and 10 toward the thrower. If the player is behind the throw
	/// direction, the aim moves 60 ahead of setPos instead. Facing left from x 200, a player at 100
	/// gives targetX 110, and a player at 250 gives 140.
	/// </summary>
	public void setBoomerangParameter(ref Vector3 setPos, MoveCharacterBase.ObjectDirection dir, float spd, int pow)
	{
		this.eventActiveFlg = 0;
		this.finishFlag = false;
		base.MoveDirection = dir;
		this.Speed = spd;
		this.weaponAttackPower = (this.bodyAttackPower = pow);
		this.actionPosition = setPos;
		this.locMode = (this.preLocMode = MoveCharacterBase.LocationMode.FIX);
		// Fixed at throw time, 20 above the shooter.
		this.returnPos = this.shooter.getActionPosition();
		this.returnPos.y = this.returnPos.y + 20f;
		this.nowHp = 1;
		this.mainSS.setAnimeActive(true);
		this.mainSS.setColor(1f, 0f, 0f, 0f);
		this.nowDeg = 0f;
		Vector3 position = this.sys.getPlayer().gameObject.transform.position;
		position.y += 5f;
		if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
		{
			this.mainSS.setAnime(this.animeId, 0, 0, this.Speed);
			this.addDeg = -50f;
			position.x += 10f;
			this.targetX = position.x;
			if (this.targetX > setPos.x)
			{
				this.targetX = setPos.x - 60f;
				position.x = this.targetX;
			}
		}
		else
		{
			this.mainSS.setAnime(this.animeId + 1, 0, 0, this.Speed);
			this.addDeg = 50f;
			position.x -= 10f;
			this.targetX = position.x;
			if (this.targetX < setPos.x)
			{
				this.targetX = setPos.x + 60f;
				position.x = this.targetX;
			}
		}
		float num = Mathf.Atan2(position.y - this.actionPosition.y, position.x - this.actionPosition.x);
		this.hSpeed = spd * Mathf.Cos(num);
		this.vSpeed = spd * Mathf.Sin(num);
		this.moveRad = num;
		this.moveSpd = spd;
		this.actCnt = 0;
		this.fz = 0;
		this.zDrawOffset = this.getL2Core().ScrollSystem.frontZPosition - this.actionPosition.z;
	}

	/// <summary>
	/// Guarded by finishFlag, so it acts only once per flight.
	/// </summary>
	protected void setFinishFlag()
	{
		if (!this.finishFlag)
		{
			this.hSpeed = 0f;
			this.vSpeed = 0f;
			this.weaponAttackPower = 0;
			this.fz = this.deadSta;
			for (int i = 0; i < this.ptclCnt; i++)
			{
				this.mcParticles[i].Stop(true);
			}
			this.finishFlag = true;
		}
	}

	/// <summary>
	/// Skips the finishing sequence and goes straight to state 255.
	/// </summary>
	public void callCatchBoomerang()
	{
		this.hSpeed = 0f;
		this.vSpeed = 0f;
		this.weaponAttackPower = 0;
		for (int i = 0; i < this.ptclCnt; i++)
		{
			this.mcParticles[i].Stop(true);
		}
		this.fz = 255;
		this.mainSS.setAnimeActive(false);
	}

	/// <summary>
	/// States 0, 1 and 255 are not catchable.
	/// </summary>
	public bool isCatchable()
	{
		return this.fz > 1 && this.fz < 255;
	}

	public bool isThrowable()
	{
		return this.fz == 255;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		this.setFinishFlag();
		this.fz = 255;
		for (int i = 0; i < this.ptclCnt; i++)
		{
			this.mcParticles[i].Stop(true);
			this.mcParticles[i].Clear(true);
			this.particlesActiveFlg[i].forceSetActiveFlag(false);
			this.particlesActiveFlg[i].setActiveFalse();
		}
		this.mainSS.setAnimeActive(false);
	}

	private SpriteStudioContainer mainSS;

	private int actCnt;

	private bool finishFlag;

	private Ungur shooter;

	private Vector3 returnPos;

	private int animeId;

	private float nowDeg;

	private float addDeg;

	private float targetX;

	private float moveSpd;

	private float moveRad;

	/// <summary>
	/// Set when hp ran out; the dead step then applies the damage color.
	/// </summary>
	private bool crushed;
}
