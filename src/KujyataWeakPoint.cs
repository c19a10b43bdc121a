/*
 * Drives a turret point attached to a joint on Kujyata. Once woken, it alternates between waiting
 * and bursts of shots aimed at the player, and it reports its death back to Kujyata. groundFirst
 * steps fz: 0 asleep, 1 counts down the interval, 2 fires rapidCount shots rapidFrame apart while
 * on camera, 22 pauses, and 3 plays the close animation before returning to 1. States 1024 to 1028
 * play the death animations, call weakPointOutCallBack, and run the final fade started by
 * weakPointFinalOut.
 */
using System;
using L2Base;
using L2MobTask;
using UnityEngine;

public class KujyataWeakPoint : GroundCharacter
{
	[Space]
	public int baseInitIntervalFrame;

	public int baseIntervalFrame = 180;

	public int hardestIntervalFrame = -1;

	public int baseRapidIntervalFrame = 5;

	public int hardestRapidIntervalFrame = -1;

	public int baseRapidCount = 10;

	public int hardestRapidCount = -1;

	public int baseBulletPower = 4;

	public int hardestBulletPower = -1;

	public float baseBulletSpeed = 2f;

	public float hardestBulletSpeed = -1f;

	public int hardestInitIntervalFrame = -1;

	[Space]
	public GameObject bulletPrefab;

	private int intervalFrame;

	private int rapidFrame;

	private int rapidCount;

	private int bltPow;

	private float bltSpd;

	private int count;

	private int shotCount;

	private int closeId;

	private int waitId;

	private int deadStartId;

	private int deadFinishId;

	private SpriteStudioContainer mainSS;

	private Kujyata kujyata;

	private GameObject setJoint;

	public override bool groundBack()
	{
		// On death, clears the tint to opaque before entering the death state.
		if (fz < DeadSTANo && nowHp < 1)
		{
			mainSS.setColor(1f, 0f, 0f, 0f);
			fz = DeadSTANo;
		}
		return true;
	}

	protected override void recoverEnemyDamageColor()
	{
		// Skips colour recovery in later death states so the fade colours are not overwritten.
		if (fz <= DeadSTANo)
		{
			base.recoverEnemyDamageColor();
		}
	}

	protected void shotBullet()
	{
		StraitEnemyBullet component = UnityEngine.Object.Instantiate(bulletPrefab, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
		Vector3 playerPositon = pl.getPlayerPositon();
		// Aims at a point 10 units above the player, using the angle from this point to that
		// target.
		float rad = Mathf.Atan2(playerPositon.y + 10f - actionPosition.y, playerPositon.x - actionPosition.x);
		playSE(52, 0.3f, 1f);
		playSE(123, 0.7f, 0.5f);
		component.initTask();
		component.setBulletParameter(bltPow, bltSpd, 1f, rad, "bullet2", false);
	}

	public void weakPointFinalOut()
	{
		// Switches to subtractive blending and jumps straight to the fade state.
		fz = 1027;
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		mainSS.setColor(1f, 0f, 0f, 0f);
	}

	public override bool groundFirst()
	{
		bool shotFlag = false;
		switch (fz)
		{
		case 1024:
			mainSS.setAnime(deadStartId, 1, 0, Speed);
			mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.MUL);
			fz = fz + 1;
			break;
		case 1025:
			if (mainSS.AnimeEndFlag)
			{
				mainSS.setAnime(deadFinishId, 0, 0, Speed);
				kujyata.weakPointOutCallBack(this);
				fz = fz + 1;
			}
			break;
		case 1026:
		case 1028:
			break;
		case 1027:
		{
			float num = mainSS.red;
			// Red rises 0.016 per frame while alpha is set to 1 - red, so after about 63 frames
			// the sprite is gone and the state idles at 1028.
			num += 0.016f;
			if (num > 1f)
			{
				num = 1f;
				fz = fz + 1;
				mainSS.setAnimeActive(false);
			}
			else
			{
				mainSS.setColor(1f - num, num, num, num);
			}
			break;
		}
		case 0:
			break;
		case 1:
			if (--count < 1)
			{
				count = rapidFrame;
				shotCount = 0;
				fz = 2;
			}
			break;
		case 2:
			// The count only runs while on camera. With rapidCount 10, shots 1 to 10 fire, and on
			// the 11th tick the pause becomes rapidFrame * 10, equal to the burst length (50
			// frames at rapidFrame 5).
			if (getL2Core().ScrollSystem.isInCamera(ref actionPosition) && --count < 1)
			{
				if (++shotCount > rapidCount)
				{
					fz = 22;
					count = rapidFrame * (shotCount - 1);
				}
				else
				{
					shotFlag = true;
					count = rapidFrame;
				}
			}
			break;
		case 22:
			if (getL2Core().ScrollSystem.isInCamera(ref actionPosition) && --count < 1)
			{
				fz = 3;
				mainSS.setAnime(closeId, 1, 0, Speed);
			}
			break;
		case 3:
			if (mainSS.AnimeEndFlag)
			{
				mainSS.setAnime(waitId, 0, 0, Speed);
				fz = 1;
				count = intervalFrame;
			}
			break;
		}
		// Follows the joint in every state except asleep. The shot is made after the move so the
		// bullet spawns at the current joint position.
		if (fz != 0)
		{
			actionPosition.x = setJoint.transform.position.x;
			actionPosition.y = setJoint.transform.position.y;
			actionPosition.z = setJoint.transform.position.z;
			if (shotFlag)
			{
				shotBullet();
			}
		}
		return true;
	}

	public void setKujyata(Kujyata k, GameObject joint)
	{
		kujyata = k;
		setJoint = joint;
	}

	public void wakeUp()
	{
		mainSS.setAnimeActive(true);
		mainSS.setAnime(waitId, 0);
		// Uses the level-scaled initial delay, then enters the interval countdown.
		count = getLevelModValue(baseInitIntervalFrame, hardestInitIntervalFrame);
		fz = 1;
	}

	public void sleepWp()
	{
		mainSS.setAnimeActive(false);
		fz = 0;
	}

	public override void groundInit()
	{
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		closeId = mainSS.getAnimeIndexNo("close");
		waitId = mainSS.getAnimeIndexNo("wait");
		deadStartId = mainSS.getAnimeIndexNo("deadStart");
		deadFinishId = mainSS.getAnimeIndexNo("dead");
		pl = sys.getPlayer();
		resetActionCharacter(true);
		renderCheckSkip = true;
		// Starts asleep via the total reset, drawn slightly in front.
		zDrawOffset = -0.3f;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			// Every timing and bullet value is scaled between its base and hardest value by game
			// level.
			intervalFrame = getLevelModValue(baseIntervalFrame, hardestIntervalFrame);
			rapidFrame = getLevelModValue(baseRapidIntervalFrame, hardestRapidIntervalFrame);
			rapidCount = getLevelModValue(baseRapidCount, hardestRapidCount);
			bltPow = getLevelModValue(baseBulletPower, hardestBulletPower);
			bltSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			resetParameter();
			locMode = (preLocMode = LocationMode.FOOTREALPOS_E);
			mainSS.setAnimeActive(false);
			fz = 0;
		}
	}
}
