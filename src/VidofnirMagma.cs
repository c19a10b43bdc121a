/*
 * Holds a magma object that starts finished; startMagma calls resetParameter. Once hp falls below
 * 1, groundBack moves fz to deadSta. When groundFirst finds fz at DeadSTANo, it advances fz, so
 * taskDead and the damage color run once.
 */
using L2MobTask;

public class VidofnirMagma : GroundCharacter
{
	public override bool groundFirst()
	{
		// groundInit and resetActionCharacter both set finishFlag, and while it is set,
		// groundFirst returns false.
		if (this.finishFlag)
		{
			return false;
		}
		int num = this.fz;
		if (num == DeadSTANo)
		{
			this.fz++;
			this.taskDead();
			this.changeEnemyDamageColor();
			return true;
		}
		if (this.fz > DeadSTANo)
		{
			return true;
		}
		return true;
	}

	public override bool groundBack()
	{
		if (this.fz < this.deadSta && this.nowHp < 1)
		{
			this.fz = this.deadSta;
		}
		return true;
	}

	public override void groundInit()
	{
		this.width = (this.height = 10f);
		this.gravity = 0.125f;
		this.mainSS = this.SSContainers[0];
		this.mainSS.initSSData();
		this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		this.mainSS.setColor(1f, 0f, 0f, 0f);
		this.mainSS.setAnimeActive(false);
		this.baseId = this.mainSS.getAnimeIndexNo("base");
		this.magmaId = this.mainSS.getAnimeIndexNo("magma");
		this.nowHp = 1;
		this.finishFlag = true;
	}

	public void startMagma(int magmaPow)
	{
		this.resetParameter();
	}

	public override void resetActionCharacter(bool total_reset)
	{
		this.finishFlag = true;
	}

	public override void Final()
	{
		this.mainSS.destroyColorBlend();
		this.mainSS = null;
		base.Final();
	}

	private SpriteStudioContainer mainSS;

	private int baseId;

	private int magmaId;

	private bool finishFlag;
}
