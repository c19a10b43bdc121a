/// <summary>
/// Controls the stage for the Hel fight and drives every HelFloor child that Init collects.
/// setStageMode switches the ground objects and stores a requested phase in fz.
/// ActionCharacterFarst then makes the matching one-shot call on each floor, either fake death,
/// restart or finish, and settles fz back to 2, or moves it to 6 after the finish. setScrollSpeed
/// sends the speed and bottomLimit to each floor. Final releases the player's equipment seal once
/// fz is above 4.
/// </summary>
public class HelStage : L2MobTask.MoveCharacterBase
{
	public UnityEngine.GameObject ground1;

	public UnityEngine.GameObject ground2;

	private HelFloor[] floors;

	private int floorCount;

	private float scrollSpeed;

	public float bottomLimit = -190f;

	public void setScrollSpeed(float spd)
	{
		this.scrollSpeed = spd;
		for (int i = 0; i < this.floorCount; i = i + 1)
		{
			this.floors[i].setFloorParameters(this, this.myView, this.scrollSpeed, this.bottomLimit);
		}
	}

	public void setStageMode(int stageMode)
	{
		switch (stageMode)
		{
		case 0:
			this.fz = 0;
			this.ground1.SetActive(true);
			this.ground2.SetActive(false);
			break;
		case 1:
			this.fz = 1;
			this.ground1.SetActive(false);
			this.ground2.SetActive(true);
			this.getL2Core().ScrollSystem.setPlayerTraceMode(true);
			for (int i = 0; i < this.floorCount; i = i + 1)
			{
				this.floors[i].startScrolling();
			}
			break;
		case 2:
			this.fz = 3;
			break;
		case 3:
			this.fz = 4;
			break;
		case 4:
			this.fz = 5;
			break;
		}
	}

	public override bool ActionCharacterBack()
	{
		return true;
	}

	public override bool ActionCharacterFarst()
	{
		int num = this.fz;
		switch (num)
		{
		case 0:
			break;
		case 1:
			// Mode 1 moves to 2 on the next call, and 2 matches no case, so that state waits idle
			// for the next request.
			this.fz++;
			break;
		default:
			switch (num)
			{
			case 3:
				for (int i = 0; i < this.floorCount; i = i + 1)
				{
					this.floors[i].startFakeDeath();
				}
				this.fz = 2;
				break;
			case 4:
				for (int j = 0; j < this.floorCount; j = j + 1)
				{
					this.floors[j].restartScrolling();
				}
				this.fz = 2;
				break;
			case 5:
				for (int k = 0; k < this.floorCount; k = k + 1)
				{
					this.floors[k].finishBossFight();
				}
				// After the finish, fz becomes 6, which matches no case, so the floors finish only
				// once.
				this.fz++;
				break;
			}
			break;
		}
		return true;
	}

	public override void Init()
	{
		this.systemStopFlg = 66584u;
		this.floors = base.gameObject.GetComponentsInChildren<HelFloor>();
		this.floorCount = this.floors.Length;
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}

	public override void Final()
	{
		this.floors = null;
		// An fz above 4 means that finish mode 5 was requested, whether or not it has run yet.
		if (this.fz > 4 && this.sys != null)
		{
			NewPlayer player = this.sys.getPlayer();
			if (player != null)
			{
				player.releaseEquipSeal();
			}
		}
		base.Final();
	}
}
