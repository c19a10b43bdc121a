/// <summary>
/// Handles a spear projectile for Hel. setParameter aims it from a start point toward a target,
/// splitting a speed of 4 into hSpeed and vSpeed along the Atan2 angle, and groundFirst spins its
/// sprite 16 degrees per call until its y reaches or passes below the target's y. It then notifies
/// the launching Hel through spearCatchCallBack and stops its particle emitters, and it keeps
/// returning true until no particles remain. groundInit must run before setParameter because it
/// assigns the sprite container that setParameter animates.
/// </summary>
public class HelSpearEffect : L2MobTask.GroundCharacter
{
	private L2MobTask.SpriteStudioContainer mainSS;

	private Hel parent;

	private float nowDeg;

	private float moveRad;

	private int atkPow;

	private UnityEngine.Vector3 target;

	protected override void recoverEnemyDamageColor()
	{
	}

	public void setParameter(ref UnityEngine.Vector3 pos, ref UnityEngine.Vector3 targetPos, Hel p)
	{
		this.parent = p;
		this.actionPosition = pos;
		this.target = targetPos;
		this.mainSS.setAnimeActive(true);
		this.mainSS.setAnime(this.mainSS.getAnimeIndexNo("spearStart"), 0, 0, 1f);
		this.fz = 0;
		this.zDrawOffset = this.getL2Core().ScrollSystem.frontZPosition - this.actionPosition.z;
		this.locMode = (this.preLocMode = L2MobTask.MoveCharacterBase.LocationMode.VariableMove);
		this.nowDeg = 0f;
		// A target straight below the start gives an angle of -π/2, so hSpeed is 0 and vSpeed is
		// -4.
		this.moveRad = UnityEngine.Mathf.Atan2(this.target.y - pos.y, this.target.x - pos.x);
		this.hSpeed = 4f * UnityEngine.Mathf.Cos(this.moveRad);
		this.vSpeed = 4f * UnityEngine.Mathf.Sin(this.moveRad);
		this.playSE(221, 1f, 1f);
	}

	public override bool groundFirst()
	{
		int num = this.fz;
		if (num == 0)
		{
			if (this.actionPosition.y <= this.target.y)
			{
				this.mainSS.setAnimeActive(false);
				this.fz = this.fz + 1;
				this.parent.spearCatchCallBack();
				this.playSE(169, 1.4f, 0.6f);
				for (int i = 0; i < this.ptclCnt; i = i + 1)
				{
					this.mcParticles[i].Stop(true);
				}
			}
			else
			{
				this.nowDeg += 16f;
				// This keeps nowDeg within (-180, 180] and replays the spin sound about once every
				// 22.5 calls, since 360 / 16 = 22.5.
				if (this.nowDeg > 180f)
				{
					this.nowDeg -= 360f;
					this.playSE(221, 1f, 1f);
				}
				this.mainSS.MyObject.transform.rotation = UnityEngine.Quaternion.AngleAxis(this.nowDeg, UnityEngine.Vector3.forward);
			}
		}
		else
		{
			int num2 = 0;
			for (int j = 0; j < this.ptclCnt; j = j + 1)
			{
				if (this.mcParticles[j].isPlaying)
				{
					this.mcParticles[j].Stop(true);
				}
				// Stop lets existing particles finish, so the count only reaches zero after they
				// have all faded.
				num2 += this.mcParticles[j].particleCount;
			}
			if (num2 < 1)
			{
				return false;
			}
		}
		return true;
	}

	public override bool groundBack()
	{
		return true;
	}

	public override void groundInit()
	{
		this.width = 10f;
		this.height = 10f;
		this.gravity = 0.015f;
		this.terminalVelocity = -1f;
		this.mainSS = this.SSContainers[0];
		this.mainSS.initSSData();
		this.mainSS.setAnimeActive(false);
		this.pl = this.sys.getPlayer();
		this.setCenterHeightMode(1);
		this.resetParameter();
		this.renderCheckSkip = true;
		this.nowHp = 1;
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}

	public override void Final()
	{
		this.mainSS = null;
		base.Final();
	}
}
