/*
 * Runs a multi-neck boss body as a per-frame state machine on fz. It waits for its start
 * animation, then slides and spins side to side while its necks fight. Once every neck has
 * reported down, it either keeps drifting or, in hard mode, launches into a bouncing spin inside
 * limits that raycasts measure in groundInit. The body owns the necks: resetActionCharacter starts
 * them with level-scaled stats, and groundFirst pins each one to a joint of the body sprite every
 * frame. Stop and hide calls are forwarded to the necks because their own overrides do nothing,
 * and the necks call neckOutCallBack to lower activeNecks.
 */
using L2MobTask;
using UnityEngine;

public class Hydra : GroundCharacter
{
	// Direction numbers of the int form of L2Math.MyRayCast.
	private static class RayCastDir
	{
		public const int UP = 0;
		public const int RIGHT = 1;
		public const int DOWN = 2;
	}

	public int hardModeDifficulty;

	public GameObject firePrefab;

	public HydraNeck[] necks;

	/// <summary>
	/// Holds one joint per neck, filled by groundInit and read by index in setNeckPosition, so
	/// necks[i] always follows neckJoints[i].
	/// </summary>
	private GameObject[] neckJoints;

	private SpriteStudioContainer mainSS;

	/// <summary>
	/// Counts the necks still fighting. It is set to necks.Length on reset and lowered by
	/// neckOutCallBack, and state 1 ends once it drops below 1.
	/// </summary>
	private int activeNecks;

	private int startId;

	private int baseId;

	private int base2Id;

	private int deadId;

	public int baseNeckHp = 32;

	public int hardestNeckHp = -1;

	public float baseNeckSpeed = 1f;

	public float hardestNeckSpeed = -1f;

	public int baseNeckPower = 8;

	public int hardestNeckPower = -1;

	public int baseFirePower = 8;

	public int hardestFirePower = -1;

	public float baseFireSpeed = 1f;

	public float hardestFireSpeed = -1f;

	private float maxSpeed;

	private float accel;

	private float nowDeg;

	private float maxRotSpeed;

	private float rotAccel;

	private float nowRotSpd;

	private bool hardMode;

	/// <summary>
	/// Frame counter for the hard-mode cycle in moveAction: 241 calls at normal spin, then 181
	/// calls in hyper mode, then back again.
	/// </summary>
	private int count;

	private bool hyperRotMode;

	/// <summary>
	/// These magnitudes are fixed at launch by startBound. Each bounce only flips the sign, so the
	/// bounce speed never decays.
	/// </summary>
	private float vBound;

	private float hBound;

	/// <summary>
	/// Box that boundAction keeps the body inside when no collision is reported. It is measured
	/// once in groundInit.
	/// </summary>
	private float limitBottom;

	private float limitTop;

	private float limitRight;

	private float limitLeft;

	/// <summary>
	/// HydraNeck overrides stopTask to do nothing, so necks pause only through this forwarding to
	/// headStopTask.
	/// </summary>
	public override void stopTask(bool stop)
	{
		base.stopTask(stop);
		int num = necks.Length;
		for (int i = 0; i < num; i++)
		{
			necks[i].headStopTask(stop);
		}
	}

	/// <summary>
	/// Uses the same forwarding as stopTask: a neck's own hideSpriteStudio is empty, so
	/// headHideSpriteStudio is how it gets hidden.
	/// </summary>
	public override void hideSpriteStudio()
	{
		base.hideSpriteStudio();
		int num = necks.Length;
		for (int i = 0; i < num; i++)
		{
			necks[i].headHideSpriteStudio();
		}
	}

	public void neckOutCallBack()
	{
		activeNecks--;
	}

	private void setNeckPosition()
	{
		// Updates the body animation first, so the joints hold this frame's pose before each neck
		// copies a joint's rotation.
		mainSS.forceUpdate();
		for (int i = 0; i < necks.Length; i++)
		{
			necks[i].setNeckPosition(neckJoints[i]);
		}
	}

	private void moveAction()
	{
		float num;
		if (hyperRotMode)
		{
			// Hyper mode raises the spin cap by 15%; with Speed 1, the cap of 0.75 becomes 0.8625
			// degrees per frame.
			num = maxRotSpeed * 1.15f;
			count++;
			if (count > 180)
			{
				count = 0;
				hyperRotMode = false;
				for (int i = 0; i < necks.Length; i++)
				{
					necks[i].hyperFireMode(false);
				}
			}
		}
		else
		{
			num = maxRotSpeed;
			if (hardMode)
			{
				// After 241 normal calls the necks switch to rapid fire for 181 calls. Outside
				// hard mode, count stays 0 and this cycle never starts.
				count++;
				if (count > 240)
				{
					count = 0;
					hyperRotMode = true;
					for (int j = 0; j < necks.Length; j++)
					{
						necks[j].hyperFireMode(true);
					}
				}
			}
		}
		switch (base.MoveDirection)
		{
		case GroundCharacter.ObjectDirection.LEFT:
			hSpeed -= accel;
			if (hSpeed < 0f - maxSpeed)
			{
				hSpeed = 0f - maxSpeed;
			}
			// Above the cap, as right after hyper mode ends, the spin eases back by rotAccel per
			// frame instead of snapping. With Speed 1 it goes from -0.8625 to -0.75 in nine
			// frames.
			if (nowRotSpd < 0f - num)
			{
				nowRotSpd += rotAccel;
			}
			else
			{
				nowRotSpd -= rotAccel;
				if (nowRotSpd < 0f - num)
				{
					nowRotSpd = 0f - num;
				}
			}
			// Wraps by 360 so the angle stays near the ±180 range however long the spin lasts.
			nowDeg += nowRotSpd;
			if (nowDeg < -180f)
			{
				nowDeg += 360f;
			}
			// Reverses 110 units inside the view edge. hSpeed then crosses zero one accel step at
			// a time, so the turn is gradual.
			if (actionPosition.x < myView.LimitLeft + 110f)
			{
				base.MoveDirection = GroundCharacter.ObjectDirection.RIGHT;
			}
			break;
		// Any direction other than LEFT is handled as moving right.
		default:
			hSpeed += accel;
			if (hSpeed > maxSpeed)
			{
				hSpeed = maxSpeed;
			}
			if (nowRotSpd > num)
			{
				nowRotSpd -= rotAccel;
			}
			else
			{
				nowRotSpd += rotAccel;
				if (nowRotSpd > num)
				{
					nowRotSpd = num;
				}
			}
			nowDeg += nowRotSpd;
			if (nowDeg > 180f)
			{
				nowDeg -= 360f;
			}
			if (actionPosition.x > myView.LimitRight - 110f)
			{
				base.MoveDirection = GroundCharacter.ObjectDirection.LEFT;
			}
			break;
		}
		base.gameObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.back);
	}

	private void startBound()
	{
		Vector3 position = sys.getPlayer().gameObject.transform.position;
		float speed = 2f * Speed;
		// Spin speed is set to 4×Speed and is not changed while bouncing; boundAction only picks
		// its sign from hSpeed.
		nowRotSpd = 4f * Speed;
		float num = 0f;
		locMode = (preLocMode = LocationMode.BOUND);
		// fz 3 makes groundFirst run boundAction from the next frame.
		fz = 3;
		// The launch angle is -150° (down-left) when the player is left of the body, otherwise
		// -30°. With Speed 1, the left launch gives vSpeed = 2·sin(-150°) = -1 and hSpeed =
		// 2·cos(-150°) ≈ -1.73.
		if (position.x < actionPosition.x)
		{
			num = -150f;
		}
		else
		{
			num = -30f;
		}
		num *= Mathf.PI / 180f;
		vSpeed = speed * Mathf.Sin(num);
		hSpeed = speed * Mathf.Cos(num);
		vBound = Mathf.Abs(vSpeed);
		hBound = Mathf.Abs(hSpeed);
	}

	private void boundAction()
	{
		// Bits 0x30 of collHitFlag are handled as vertical contact and 0xC as horizontal. A
		// reported hit reverses that axis whatever the position; the limit clamps apply only when
		// no hit was reported.
		if ((collHitFlag & 0x30) != 0)
		{
			if (vSpeed > 0f)
			{
				vSpeed = 0f - vBound;
				setYShakeOrder(4f, 0.7f);
			}
			else
			{
				vSpeed = vBound;
				setYShakeOrder(-4f, 0.7f);
			}
			playSE(159, 1f, 1.15f);
		}
		else if (actionPosition.y < limitBottom)
		{
			// Past a limit the position is clamped, but the bounce, shake and sound fire only
			// while still moving outward, so a body already heading back is not reflected twice.
			actionPosition.y = limitBottom;
			if (vSpeed < 0f)
			{
				vSpeed = vBound;
				setYShakeOrder(-4f, 0.7f);
				playSE(159, 1f, 1.15f);
			}
		}
		else if (actionPosition.y > limitTop)
		{
			actionPosition.y = limitTop;
			if (vSpeed > 0f)
			{
				vSpeed = 0f - vBound;
				setYShakeOrder(4f, 0.7f);
				playSE(159, 1f, 1.15f);
			}
		}
		if ((collHitFlag & 0xC) != 0)
		{
			if (hSpeed > 0f)
			{
				hSpeed = 0f - hBound;
				setXShakeOrder(4f, 0.7f);
			}
			else
			{
				hSpeed = hBound;
				setXShakeOrder(-4f, 0.7f);
			}
			playSE(159, 1f, 1.15f);
		}
		else if (actionPosition.x < limitLeft)
		{
			actionPosition.x = limitLeft;
			if (hSpeed < 0f)
			{
				hSpeed = hBound;
				setXShakeOrder(-4f, 0.7f);
				playSE(159, 1f, 1.15f);
			}
		}
		else if (actionPosition.x > limitRight)
		{
			actionPosition.x = limitRight;
			if (hSpeed > 0f)
			{
				hSpeed = 0f - hBound;
				setXShakeOrder(4f, 0.7f);
				playSE(159, 1f, 1.15f);
			}
		}
		// Spin direction follows horizontal travel: moving left lowers nowDeg and moving right
		// raises it.
		if (hSpeed < 0f)
		{
			nowDeg -= nowRotSpd;
			if (nowDeg < -180f)
			{
				nowDeg += 360f;
			}
		}
		else
		{
			nowDeg += nowRotSpd;
			if (nowDeg > 180f)
			{
				nowDeg -= 360f;
			}
		}
		base.gameObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.back);
	}

	public override bool groundFirst()
	{
		// State 1024 starts the death animation and 1025 waits for it to end. After that fz
		// becomes 1026, which no case handles.
		switch (fz)
		{
		case 0:
			if (mainSS.AnimeEndFlag)
			{
				mainSS.setAnime(baseId, 0, 0, Speed);
				if (sys.getPlayer().gameObject.transform.position.x < actionPosition.x)
				{
					base.MoveDirection = GroundCharacter.ObjectDirection.LEFT;
				}
				else
				{
					base.MoveDirection = GroundCharacter.ObjectDirection.RIGHT;
				}
				fz++;
			}
			break;
		case 1:
			// When the last neck goes down the body changes animation. In hard mode, startBound
			// sets fz to 3 and the break skips moveAction for that frame.
			if (activeNecks < 1)
			{
				mainSS.setAnime(base2Id, 0, 0, Speed);
				if (hardMode)
				{
					startBound();
					break;
				}
				fz = 2;
			}
			moveAction();
			break;
		case 2:
			moveAction();
			break;
		case 3:
			boundAction();
			break;
		case 1024:
			fz++;
			changeEnemyDamageColor();
			hSpeed = 0f;
			vSpeed = 0f;
			taskDeadNoFlag();
			mainSS.setAnime(deadId, 1, 0, 1f);
			playSE(138, 1f, 0.8f);
			break;
		case 1025:
			if (mainSS.AnimeEndFlag)
			{
				fz++;
			}
			break;
		}
		// Runs in every state, death included, so the necks stay on their joints.
		setNeckPosition();
		return true;
	}

	public override bool groundBack()
	{
		// Switches to the death state only once: later frames are at or past deadSta and skip this
		// check.
		if (fz < base.deadSta && nowHp < 1)
		{
			fz = base.deadSta;
		}
		return true;
	}

	public override void groundInit()
	{
		width = 30f;
		height = 30f;
		gravity = 0.025f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);
		startId = mainSS.getAnimeIndexNo("start");
		baseId = mainSS.getAnimeIndexNo("wait1");
		base2Id = mainSS.getAnimeIndexNo("deadWait");
		deadId = mainSS.getAnimeIndexNo("deadEnd");
		// Exactly five joints are looked up below, so necks needs at least five entries or these
		// writes throw.
		int num = necks.Length;
		for (int i = 0; i < num; i++)
		{
			necks[i].setParent(this);
		}
		neckJoints = new GameObject[num];
		neckJoints[0] = mainSS.getPartsJointObject("center1");
		neckJoints[1] = mainSS.getPartsJointObject("center2");
		neckJoints[2] = mainSS.getPartsJointObject("center3");
		neckJoints[3] = mainSS.getPartsJointObject("center4");
		neckJoints[4] = mainSS.getPartsJointObject("center5");
		setCenterHeightMode(1);
		RaycastHit hitinfo;
		// Limits come from rays cast 250 units down, 250 up and 400 right. Without a hit they fall
		// back to 74 below, 74 above and 210 right of the start.
		if (L2Base.L2Math.MyRayCast(ref actionPosition, RayCastDir.DOWN, out hitinfo, 250f, true))
		{
			limitBottom = hitinfo.point.y;
		}
		else
		{
			limitBottom = actionPosition.y - 74f;
		}
		if (L2Base.L2Math.MyRayCast(ref actionPosition, RayCastDir.UP, out hitinfo, 250f, true))
		{
			limitTop = hitinfo.point.y;
		}
		else
		{
			limitTop = actionPosition.y + 74f;
		}
		if (L2Base.L2Math.MyRayCast(ref actionPosition, RayCastDir.RIGHT, out hitinfo, 400f, true))
		{
			limitRight = hitinfo.point.x;
		}
		else
		{
			limitRight = actionPosition.x + 210f;
		}
		// The left limit mirrors the right one around the start: start x 100 with a right wall at
		// 300 gives limitLeft -100.
		limitLeft = actionPosition.x - (limitRight - actionPosition.x);
		renderCheckSkip = true;
		// The body starts at 1 hit point; groundBack sends it to death once this drops below 1.
		nowHp = 1;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				fz = 0;
				hSpeed = 0f;
				vSpeed = 0f;
				mainSS.setColor(1f, 0f, 0f, 0f);
				mainSS.setAnimeActive(true);
				mainSS.setAnime(startId, 1, 0, Speed);
				// Each stat is scaled between its base and hardest value by getLevelModValue for
				// the current level.
				int levelModValue = getLevelModValue(baseNeckHp, hardestNeckHp);
				int levelModValue2 = getLevelModValue(baseNeckPower, hardestNeckPower);
				float levelModValue3 = getLevelModValue(baseNeckSpeed, hardestNeckSpeed);
				int levelModValue4 = getLevelModValue(baseFirePower, hardestFirePower);
				float levelModValue5 = getLevelModValue(baseFireSpeed, hardestFireSpeed);
				activeNecks = necks.Length;
				for (int i = 0; i < activeNecks; i++)
				{
					necks[i].startNeck(levelModValue, levelModValue2, levelModValue3, levelModValue4, levelModValue5);
				}
				nowDeg = 0f;
				nowRotSpd = 0f;
				// With Speed 1, the top slide speed 0.4 and the top spin 0.75 degrees per frame
				// are each reached after 60 frames of acceleration.
				maxSpeed = 0.4f * Speed;
				accel = maxSpeed / 60f;
				maxRotSpeed = 0.75f * Speed;
				rotAccel = maxRotSpeed / 60f;
				// Hard mode enables both the hyper rotation cycle and the bounce phase after the
				// necks are gone.
				hardMode = nowGameLevel >= hardModeDifficulty;
				count = 0;
				locMode = (preLocMode = LocationMode.FLY);
			}
			else
			{
				// activeNecks may already be lowered by heads that went down, so every head is
				// hidden here regardless of that count.
				for (int j = 0; j < necks.Length; j++)
				{
					necks[j].hideNeck();
				}
				taskOut();
			}
		}
		else
		{
			// On reset, a dead body hides every neck and removes itself.
			for (int k = 0; k < necks.Length; k++)
			{
				necks[k].hideNeck();
			}
			taskOut();
		}
	}

	public override void Final()
	{
		// Releases the sprite data and joint references before the base cleanup.
		mainSS.destroyColorBlend();
		mainSS = null;
		for (int i = 0; i < neckJoints.Length; i++)
		{
			neckJoints[i] = null;
		}
		neckJoints = null;
		base.Final();
	}
}
