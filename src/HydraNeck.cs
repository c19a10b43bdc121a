/*
 * Runs one head of the multi-neck boss. The body starts it with level-scaled stats, moves it onto
 * a body joint every frame and toggles its rapid fire. The head plays its start animation, then
 * loops random wait animations while firing bullets from its fire joint, and reports to the body
 * when it goes down. Its own stop, hide and reset overrides do nothing, so the body drives those
 * through the head-prefixed methods and hideNeck.
 */
using L2MobTask;
using UnityEngine;

public class HydraNeck : GroundCharacter
{
	private GameObject firePrefab;

	private SpriteStudioContainer mainSS;

	private Hydra parent;

	private GameObject joint_fire;

	private GameObject joint_center;

	private int firePow;

	private float fireSpd;

	private int startId;

	private int waitId;

	private int deadId;

	private int count;

	private int interval;

	private bool hypermode;

	public void setParent(Hydra p)
	{
		parent = p;
		firePrefab = p.firePrefab;
	}

	/// <summary>
	/// Results 0, 5 or 8 from getRandom give wait1's index, 1, 4 or 6 the next index, and anything
	/// else the one after. This works only if the three wait animations are stored consecutively.
	/// </summary>
	private void startWait()
	{
		switch (MoveCharacterBase.getRandom(9))
		{
		case 0:
		case 5:
		case 8:
			mainSS.setAnime(waitId, 1, 0, Speed);
			break;
		case 1:
		case 4:
		case 6:
			mainSS.setAnime(waitId + 1, 1, 0, Speed);
			break;
		default:
			mainSS.setAnime(waitId + 2, 1, 0, Speed);
			break;
		}
	}

	public void startNeck(int neckHp, int neckPow, float neckSpd, int pow, float spd)
	{
		nowHp = neckHp;
		Speed = neckSpd;
		weaponAttackPower = (bodyAttackPower = neckPow);
		firePow = pow;
		fireSpd = spd;
		// The fire interval in frames shrinks as speed rises: Speed 1 gives 45 and Speed 1.5 gives
		// 30.
		interval = Mathf.RoundToInt(45f / Speed);
		count = 0;
		hypermode = false;
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(true);
		mainSS.setAnime(startId, 1, 0, Speed);
		zDrawOffset = 0.5f;
		// fz 1 plays the start animation before the wait-and-fire loop of fz 2.
		fz = 1;
	}

	public void setNeckPosition(GameObject joint)
	{
		// Copies the joint's rotation and the body's position, then attaches the head's center
		// part to the joint.
		base.gameObject.transform.rotation = joint.transform.rotation;
		actionPosition = parent.getActionPosition();
		mainSS.jointToOtherParts(joint_center, joint);
	}

	public void fireAction()
	{
		if (fz < deadSta)
		{
			count++;
			int num;
			if (hypermode)
			{
				// Normal mode fires once count passes interval, so every 46th call at interval 45.
				// Hyper mode fires every 11th call, and a count already above 10 when hyper starts
				// fires on the next call.
				num = ((count > 10) ? 1 : 0);
			}
			else
			{
				if (count <= interval)
				{
					return;
				}
				num = 1;
			}
			if (num != 0)
			{
				count = 0;
				StraitEnemyBullet component = Object.Instantiate(firePrefab, joint_fire.transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
				component.initTask();
				// The bullet travels along the fire joint's facing turned by 90 degrees, converted
				// to radians for setBulletParameter.
				float angle = joint_fire.transform.rotation.eulerAngles.z + 90f;
				component.setBulletParameter(firePow, fireSpd, 1f, angle * (Mathf.PI / 180f), "fire", true);
				playSE(joint_fire, 9, 0.7f, 1.2f);
			}
		}
	}

	protected override void enemyDownColorChange()
	{
		base.enemyDownColorChange();
		// Reports down to the body only when bit 2 of eventActiveFlg is set.
		if ((eventActiveFlg & 2u) != 0)
		{
			parent.neckOutCallBack();
		}
	}

	public override bool groundFirst()
	{
		switch (fz)
		{
		case 1:
			if (mainSS.AnimeEndFlag)
			{
				startWait();
				fz++;
			}
			mainSS.forceUpdate();
			mainSS.resetForceUpdateFlag();
			break;
		case 2:
			if (mainSS.AnimeEndFlag)
			{
				startWait();
			}
			mainSS.forceUpdate();
			mainSS.resetForceUpdateFlag();
			fireAction();
			break;
		case 1024:
			// Starts the death animation once; no case handles fz after this.
			fz++;
			changeEnemyDamageColor();
			taskDead();
			mainSS.setAnime(deadId, 1, 0, 1f);
			break;
		}
		return true;
	}

	public override bool groundBack()
	{
		if (fz < base.deadSta && nowHp < 1)
		{
			fz = base.deadSta;
		}
		return true;
	}

	public override void groundInit()
	{
		width = 10f;
		height = 10f;
		gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);
		deadId = mainSS.getAnimeIndexNo("dead");
		startId = mainSS.getAnimeIndexNo("start");
		waitId = mainSS.getAnimeIndexNo("wait1");
		joint_fire = mainSS.getPartsJointObject("joint_fire");
		joint_center = mainSS.getPartsJointObject("center");
		renderCheckSkip = true;
		nowHp = 1;
	}

	public void hyperFireMode(bool flg)
	{
		hypermode = flg;
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}

	public void hideNeck()
	{
		taskOut();
	}

	public override void stopTask(bool stop)
	{
	}

	public void headStopTask(bool stop)
	{
		base.stopTask(stop);
	}

	public override void hideSpriteStudio()
	{
	}

	public void headHideSpriteStudio()
	{
		base.hideSpriteStudio();
	}

	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		parent = null;
		firePrefab = null;
		joint_fire = null;
		joint_center = null;
		base.Final();
	}
}
