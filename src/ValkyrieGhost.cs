/*
 * Runs one ghost of a Valkyrie. setGhostParameter sets its stats, and setRotatePosition moves it
 * around a point 20 above the parent. setAttackOrder then launches it along its last orbit step
 * and steers it toward where the player stood. groundFirst fades it in, and fades it out when the
 * parent's hp is gone or it flies out of view. States 1024 and 1025 tell the parent through
 * deleteGhost and then play a death fade. While the player holds a Crucifix, the ghost deals no
 * damage and instead triggers the player's ghost counter when near.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class ValkyrieGhost : GroundCharacter
{
	public override void resetActionCharacter(bool total_reset)
	{
		this.deleteflag = true;
		this.mainSS.setForceHide(true);
		for (int i = 0; i < this.ptclCnt; i++)
		{
			this.mcParticles[i].Stop(true);
			this.mcParticles[i].Clear(true);
			this.particlesActiveFlg[i].forceSetActiveFlag(false);
			this.particlesActiveFlg[i].setActiveFalse();
		}
	}

	/// <summary>
	/// Hp is raised to at least 1. maxSpeed grows with spd, so spd 4 gives 3.
	/// </summary>
	public void setGhostParameter(Valkyrie parent, int ghosttype, int hp, int atk, float spd)
	{
		this.nowHp = hp;
		if (this.nowHp < 1)
		{
			this.nowHp = 1;
		}
		this.atkpow = (this.weaponAttackPower = (this.bodyAttackPower = atk));
		this.valObj = parent;
		this.speed = spd;
		this.maxSpeed = 2f + 0.25f * spd;
		this.nowSpeed = 0f;
		// Any type above 1 uses the third set. gtype is the left-facing index, and gtype + 1 is
		// the right-facing one.
		switch (ghosttype)
		{
		case 0:
			this.gtype = this.mainSS.getAnimeIndexNo("ghost1L");
			break;
		case 1:
			this.gtype = this.mainSS.getAnimeIndexNo("ghost2L");
			break;
		default:
			this.gtype = this.mainSS.getAnimeIndexNo("ghost3L");
			break;
		}
		base.MoveDirection = this.valObj.MoveDirection;
		this.actionPosition = base.transform.position;
		// lastH and lastV start at the current spot, so the first step reads as zero motion.
		this.lastH = this.actionPosition.x;
		this.lastV = this.actionPosition.y;
		this.targetPos = Vector3.zero;
	}

	public void setRotatePosition(float rad, float dest)
	{
		Vector3 actionPosition = this.valObj.getActionPosition();
		actionPosition.y += 20f;
		// The old position is kept so setAttackOrder can take the last step as the velocity. For
		// example, rad 0 and dest 30 put the ghost 30 to the right of the center.
		this.lastH = this.actionPosition.x;
		this.lastV = this.actionPosition.y;
		this.actionPosition.x = actionPosition.x + dest * Mathf.Cos(rad);
		this.actionPosition.y = actionPosition.y + dest * Mathf.Sin(rad);
	}

	public void setAttackOrder()
	{
		// Velocity is the last orbit step, and its heading is stored in degrees in [0, 360).
		this.vSpeed = this.actionPosition.y - this.lastV;
		this.hSpeed = this.actionPosition.x - this.lastH;
		this.nowDeg = Mathf.Atan2(this.vSpeed, this.hSpeed) * 57.29578f;
		this.nowDeg = ((this.nowDeg < 0f) ? (this.nowDeg + 360f) : this.nowDeg);
		this.nowSpeed = Mathf.Sqrt(this.vSpeed * this.vSpeed + this.hSpeed * this.hSpeed);
		this.actionCounter = 0;
		this.fz = 2;
		// The player's position is taken only once, so steering aims at where the player was when
		// the order came.
		this.targetPos = this.getL2System().getPlayer().gameObject.transform.position;
		if (this.targetPos.x < this.actionPosition.x)
		{
			base.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
		}
		else
		{
			base.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
		}
		if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
		{
			this.mainSS.setAnime(this.gtype, 0, 0, this.speed);
		}
		else
		{
			this.mainSS.setAnime(this.gtype + 1, 0, 0, this.speed);
		}
	}

	public override void groundInit()
	{
		this.deleteflag = false;
		this.degMove = true;
		this.nowHp = 0;
		this.mainSS = this.SSContainers[0];
		this.mainSS.initSSData();
		this.mainSS.setAnimeActive(true);
		this.mainSS.startColorBlend();
		this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		this.mainSS.setColor(1f, 1f, 1f, 1f);
		this.mainSS.setAnime(this.mainSS.getAnimeIndexNo("ball"), 0, 0, this.speed);
		this.fz = 0;
		this.preLocMode = (this.locMode = MoveCharacterBase.LocationMode.FIX);
		this.hSpeed = (this.vSpeed = 0f);
		this.zDrawOffset = this.getL2Core().ScrollSystem.FrontZ - this.startPosition.z;
		this.pl = this.sys.getPlayer();
		this.deadId = this.mainSS.getAnimeIndexNo("deadL");
	}

	/// <summary>
	/// Left empty; the ghost's color comes only from the fades in groundFirst.
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
	}

	protected override void recoverEnemyDamageColor()
	{
	}

	protected override void enemyDownColorChange()
	{
	}

	public override bool groundFirst()
	{
		if (this.deleteflag)
		{
			return false;
		}
		// Shown only when its whole box lies inside the view limits.
		if (this.myView.LimitLeft < this.actionPosition.x + this.width * 0.5f && this.myView.LimitRight > this.actionPosition.x - this.width * 0.5f && this.myView.LimitTop > this.actionPosition.y + this.height && this.myView.LimitBottom < this.actionPosition.y)
		{
			this.mainSS.setForceHide(false);
		}
		else
		{
			this.mainSS.setForceHide(true);
		}
		// Unless NoCounterMode is set, attack power is chosen again on every call from the
		// Crucifix count.
		if (!this.NoCounterMode)
		{
			if (this.sys.getItemNum("Crucifix") > 0)
			{
				this.bodyAttackPower = (this.weaponAttackPower = 0);
				this.ghostCounter = true;
			}
			else
			{
				this.bodyAttackPower = (this.weaponAttackPower = this.atkpow);
				this.ghostCounter = false;
			}
		}
		switch (this.fz)
		{
		case 0:
			if (this.valObj.NowHitPoint < 1)
			{
				this.fz = 1;
			}
			else
			{
				// Color starts at full, and each call lowers it by 0.2, so it reaches 0 after five
				// calls.
				float num = this.mainSS.red;
				num -= 0.2f;
				if (num < 0f)
				{
					num = 0f;
				}
				this.mainSS.setColor(1f, num, num, num);
			}
			break;
		case 1:
		{
			float num2 = this.mainSS.red;
			num2 += 0.2f;
			// The fade-out reaches 1 after five calls. deleteflag then makes groundFirst return
			// false.
			if (num2 > 1f)
			{
				num2 = 1f;
				this.deleteflag = true;
			}
			this.mainSS.setColor(1f, num2, num2, num2);
			break;
		}
		case 2:
			if (this.degMove)
			{
				this.actionCounter++;
				// Steering takes the angle gap the short way round and clamps it to 6 degrees per
				// call. For example, heading 350 and target 10 give -340, which wraps to 20 and
				// clamps to 6, so the heading becomes 356.
				float num3 = Mathf.Atan2(this.targetPos.y - this.actionPosition.y, this.targetPos.x - this.actionPosition.x) * 57.29578f;
				num3 = ((num3 < 0f) ? (num3 + 360f) : num3);
				float num4 = num3 - this.nowDeg;
				if (num3 > this.nowDeg)
				{
					if (num4 > 180f)
					{
						num4 -= 360f;
						if (num4 < -6f)
						{
							num4 = -6f;
						}
					}
					else if (num4 > 6f)
					{
						num4 = 6f;
					}
				}
				else if (num4 < -180f)
				{
					num4 += 360f;
					if (num4 > 6f)
					{
						num4 = 6f;
					}
				}
				else if (num4 < -6f)
				{
					num4 = -6f;
				}
				this.nowDeg += num4;
				this.nowDeg = ((this.nowDeg < 0f) ? (this.nowDeg + 360f) : ((this.nowDeg > 360f) ? (this.nowDeg - 360f) : this.nowDeg));
				// Steering stops after 60 calls or when the gap is within 1 degree; after that the
				// heading stays fixed.
				if (this.actionCounter > 60 || (num4 < 1f && num4 > -1f))
				{
					this.degMove = false;
				}
			}
			else
			{
				// Leaving the view while moving outward past any edge starts the fade-out.
				if (this.actionPosition.x < this.myView.LimitLeft && this.hSpeed < 0f)
				{
					this.fz = 1;
				}
				if (this.actionPosition.x > this.myView.LimitRight && this.hSpeed >= 0f)
				{
					this.fz = 1;
				}
				if (this.actionPosition.y < this.myView.LimitBottom && this.vSpeed < 0f)
				{
					this.fz = 1;
				}
				if (this.actionPosition.y > this.myView.LimitTop && this.vSpeed >= 0f)
				{
					this.fz = 1;
				}
			}
			float num5 = this.nowDeg * 0.017453292f;
			// Speed closes a quarter of its gap to maxSpeed on each call. With maxSpeed 3 and a
			// start at 0, it goes to 0.75, then 1.3125.
			this.nowSpeed += (this.maxSpeed - this.nowSpeed) * 0.25f;
			this.hSpeed = this.nowSpeed * Mathf.Cos(num5);
			this.vSpeed = this.nowSpeed * Mathf.Sin(num5);
			break;
		case 1024:
			// Runs once, then fz moves to 1025 for the fade.
			this.fz++;
			this.valObj.deleteGhost(this);
			this.mainSS.setColor(1f, 0f, 0f, 0f);
			if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
			{
				this.mainSS.setAnime(this.deadId, 1, 0, this.Speed);
			}
			else
			{
				this.mainSS.setAnime(this.deadId + 1, 1, 0, this.Speed);
			}
			break;
		case 1025:
		{
			float num2 = this.mainSS.red;
			// The fade reaches full after about 32 calls, and then the ghost is deleted.
			num2 += 0.032f;
			if (num2 > 1f)
			{
				num2 = 1f;
				this.deleteflag = true;
			}
			this.mainSS.setColor(1f, num2, num2, num2);
			break;
		}
		}
		return true;
	}

	public override bool groundBack()
	{
		// With ghostCounter set, a player within 40 units (1600 squared) ends the ghost and fires
		// the counter. Otherwise the ghost dies when it is hit with no hp left.
		if (this.fz < DeadSTANo)
		{
			if (this.ghostCounter)
			{
				Vector3 playerPositon = this.pl.getPlayerPositon();
				float num = playerPositon.x - this.actionPosition.x;
				float num2 = playerPositon.y - this.actionPosition.y;
				if (num * num + num2 * num2 < 1600f)
				{
					this.fz = DeadSTANo;
					this.sys.getPlayer().setGhostCounter();
					this.hSpeed = 0f;
					this.vSpeed = 0f;
				}
			}
			else if (this.somethingHit && this.nowHp < 1)
			{
				this.fz = DeadSTANo;
				this.hSpeed = 0f;
				this.vSpeed = 0f;
			}
		}
		return true;
	}

	public override void Final()
	{
		this.mainSS = null;
		base.Final();
	}

	[Tooltip("チェックを入れるとゴーストカウンターが発動しなくなります。")]
	public bool NoCounterMode;

	private bool deleteflag;

	private SpriteStudioContainer mainSS;

	private Valkyrie valObj;

	private int gtype;

	private float speed;

	private float nowDeg;

	private float maxSpeed;

	private float nowSpeed;

	private float lastV;

	private float lastH;

	private bool degMove;

	private int actionCounter;

	private Vector3 targetPos;

	private bool ghostCounter;

	private int atkpow;

	private int deadId;
}
