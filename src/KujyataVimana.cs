/*
 * Runs a small ground enemy that patrols left and right beside a linked Kujyata and fires one
 * straight bullet toward the player's side when it sees the player. setKujyata must run before
 * anything else, because it stores the offset from Kujyata that makeLimit, setFarMode and
 * groundFirst add to Kujyata's position every frame. groundFirst steps a state machine held in fz:
 * 0 accelerates toward targetSpeed, 1 brakes to zero, 2 waits for the turn animation and reverses,
 * and 1024 to 1026 tint, fade and hide. A separate atkSta counter handles firing alongside
 * movement. Far mode halves scale, speed, patrol width and bob amplitude, and it ignores hits.
 */
using System;
using L2Base;
using L2MobTask;
using UnityEngine;

public class KujyataVimana : GroundCharacter
{
	public int baseBulletPower;

	public int hardestBulletPower;

	public float baseBulletSpeed;

	public float hardestBulletSpeed;

	/// <summary>
	/// Total patrol span in near mode, centred by makeLimit; far mode uses half of it.
	/// </summary>
	public float moveWidth = 120f;

	private Kujyata kujyata;

	public GameObject bulletPrefab;

	private SpriteStudioContainer mainSS;

	private SpriteStudioContainer baseSS;

	private int bulletPower;

	private float bulletSpeed;

	private float moveSpeed;

	private float addSpeed;

	private float targetSpeed;

	private int fireId;

	private int turnId;

	private int walkId;

	private int deadId;

	private float leftLimit;

	private float rightLimit;

	private GameObject canL;

	private GameObject canR;

	private GameObject weaponJoint;

	/// <summary>
	/// Attack state: 0 idle, 1 waiting to be in camera to fire, 2 waiting for the fire animation to
	/// end.
	/// </summary>
	private int atkSta;

	/// <summary>
	/// While set, groundFirst only tracks Kujyata and bobs, and groundBack does nothing.
	/// </summary>
	private bool hideFlg;

	private bool farMode;

	/// <summary>
	/// Offset from Kujyata's transform captured in setKujyata; far mode uses half of it for
	/// position and bob base.
	/// </summary>
	private Vector2 kujyataRefPos;

	private float initDeg;

	/// <summary>
	/// Bob phase in degrees, kept in the range -180 to 180 so the sine input stays small.
	/// </summary>
	private float ydeg;

	private float baseY;

	public void setInitDeg(float deg)
	{
		// Normalises to -180..180, so 270 becomes -90.
		initDeg = ((deg > 180f) ? (deg - 360f) : deg);
	}

	public bool isVimanaActive()
	{
		return !hideFlg;
	}

	public void setFarMode(bool flg)
	{
		// Acts only on an actual change. Each branch sets every scale component, then speed and
		// limits are rebuilt for the new mode.
		if (flg != farMode)
		{
			farMode = flg;
			Vector3 localScale;
			if (farMode)
			{
				localScale.x = (localScale.y = 0.5f);
				localScale.z = 1f;
				// Pushes the body back in depth and places it at half the horizontal offset,
				// matching the half scale.
				actionPosition.z = 45f;
				zDrawOffset = 0f;
				actionPosition.x = kujyata.getActionPosition().x + kujyataRefPos.x * 0.5f;
			}
			else
			{
				localScale.x = (localScale.y = (localScale.z = 1f));
				actionPosition.z = 0f;
				// Draw offset puts the sprite at the scroll system's front plane while z is 0.
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
				actionPosition.x = kujyata.getActionPosition().x + kujyataRefPos.x;
			}
			makeSpeed();
			makeLimit();
			base.gameObject.transform.localScale = localScale;
		}
	}

	public bool checkDifficulty()
	{
		// Both level bounds are inclusive.
		if (nowGameLevel >= LowestLevel && nowGameLevel <= HardestLevel)
		{
			return true;
		}
		return false;
	}

	public override void Hit()
	{
		// In far mode or once dying, the frame's hit totals are discarded instead of passed to the
		// base handler, so no damage is taken.
		if (farMode || fz >= DeadSTANo)
		{
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
		}
		else
		{
			base.Hit();
		}
	}

	public override bool groundBack()
	{
		if (hideFlg)
		{
			return true;
		}
		// Dies when its own HP or Kujyata's HP falls below 1; the fz check keeps repeated frames
		// from restarting the crash.
		if (fz < deadSta && (nowHp < 1 || kujyata.NowHitPoint < 1))
		{
			nowHp = 0;
			hSpeed = 0f;
			crashVimana();
		}
		return true;
	}

	private void initVimana()
	{
		if (resetParameter())
		{
			mainSS.setAnimeActive(true);
			baseSS.setAnimeActive(true);
			// Colour order is alpha, red, green, blue: fully opaque with no tint.
			mainSS.setColor(1f, 0f, 0f, 0f);
			baseSS.setColor(1f, 0f, 0f, 0f);
			baseSS.setAnime(0, 0, 0, Speed);
			atkSta = 0;
			makeSpeed();
			makeLimit();
			startMove();
			// startMove zeroes hSpeed, so it is set afterwards to begin at full patrol speed.
			hSpeed = targetSpeed;
			vSpeed = 0f;
			ydeg = initDeg;
			hideFlg = false;
			locMode = (preLocMode = LocationMode.FOOTREALPOS_E);
		}
		else
		{
			// Removes the task when resetParameter fails.
			taskOut();
		}
	}

	public void resetVimana()
	{
		Vector3 i = kujyata.getActionPosition();
		initVimana();
		// baseY must be set before vmoveAction so y is correct on the first frame.
		baseY = i.y + kujyataRefPos.y;
		vmoveAction();
		// Starts 500 units off the side it moves away from: a left-moving vimana spawns to the
		// right of Kujyata.
		switch (InitDirection)
		{
		case ObjectDirection.LEFT:
			actionPosition.x = i.x + 500f;
			break;
		default:
			actionPosition.x = i.x - 500f;
			break;
		}
		fz = 0;
	}

	private void vmoveAction()
	{
		// The phase advances 2 degrees per frame only below state 128, so hidden and dying vimanas
		// stop bobbing.
		if (fz < 128)
		{
			ydeg += 2f;
			ydeg = ((ydeg > 180f) ? (ydeg - 360f) : ydeg);
		}
		float num;
		// Amplitude is 10 near and 5 far; at ydeg 90 near, y is baseY + 10.
		num = ((!farMode) ? 10f : 5f);
		actionPosition.y = baseY + num * Mathf.Sin(ydeg * ((float)Math.PI / 180f));
	}

	public void startVimana()
	{
		initVimana();
		fz = 0;
		// Starts in far mode; setFarMode only works if the mode actually changes.
		setFarMode(true);
	}

	public void crashVimana()
	{
		// Has no effect while hidden, and it never moves fz backwards from a later death state.
		if (!hideFlg)
		{
			nowHp = 0;
			if (fz < deadSta)
			{
				fz = deadSta;
			}
		}
	}

	protected override void changeEnemyDamageColor()
	{
		// Red tint on both containers, keeping the current alpha and blue.
		float num = mainSS.alpha;
		mainSS.setColor(num, 1f, 0f, mainSS.blue);
		baseSS.setColor(num, 1f, 0f, mainSS.blue);
	}

	protected override void recoverEnemyDamageColor()
	{
		float a;
		float a2;
		float alpha;
		bool flag = false;
		alpha = mainSS.alpha;
		// Red and blue each fall by 0.08 per frame until they reach 0; from 1.0 this takes 13
		// frames. Green is forced to 0.
		if (mainSS.red > 0f)
		{
			flag = true;
			a = mainSS.red - 0.08f;
			if (a < 0f)
			{
				a = 0f;
			}
		}
		else
		{
			a = 0f;
		}
		if (mainSS.blue > 0f)
		{
			flag = true;
			a2 = mainSS.blue - 0.08f;
			if (a2 < 0f)
			{
				a2 = 0f;
			}
		}
		else
		{
			a2 = 0f;
		}
		// Writes only while a channel is still above 0.
		if (flag)
		{
			mainSS.setColor(alpha, a, 0f, a2);
			baseSS.setColor(alpha, a, 0f, a2);
		}
	}

	public void hideVimana()
	{
		if (!hideFlg)
		{
			mainSS.setAnimeActive(false);
			baseSS.setAnimeActive(false);
			hideFlg = true;
			// Stops and clears every particle system at once, unlike the gradual path in
			// checkParticleEnd.
			for (int i = 0; i < ptclCnt; i++)
			{
				mcParticles[i].Stop(true);
				mcParticles[i].Clear(true);
			}
			hSpeed = 0f;
			vSpeed = 0f;
			// Parks the vimana in state 128, where groundFirst does nothing further.
			fz = 128;
		}
	}

	public void setKujyata(Kujyata kuj)
	{
		kujyata = kuj;
		kujyataRefPos.x = base.gameObject.transform.position.x - kujyata.gameObject.transform.position.x;
		kujyataRefPos.y = base.gameObject.transform.position.y - kujyata.gameObject.transform.position.y;
	}

	private bool checkParticleEnd()
	{
		int num = 0;
		for (int pI = 0; pI < ptclCnt; pI++)
		{
			if (mcParticles[pI].isPlaying)
			{
				mcParticles[pI].Stop(true);
			}
			num += mcParticles[pI].particleCount;
		}
		if (num < 1)
		{
			return true;
		}
		return false;
	}

	public override bool groundFirst()
	{
		// Applies Kujyata's movement for the frame first, so the vimana rides along with it in
		// every state.
		actionPosition.x += kujyata.getKujyataMoveX();
		RaycastHit _RHit;
		if (farMode)
		{
			baseY = kujyata.getActionPosition().y + kujyataRefPos.y * 0.5f;
		}
		else
		{
			baseY = kujyata.getActionPosition().y + kujyataRefPos.y;
		}
		vmoveAction();
		if (hideFlg)
		{
			return true;
		}
		makeLimit();
		switch (fz)
		{
		case 128:
			break;
		// Death entry: tint, stop, and move on to the fade.
		case 1024:
			changeEnemyDamageColor();
			hSpeed = 0f;
			vSpeed = 0f;
			fz = fz + 1;
			break;
		case 1025:
		{
			float num = mainSS.alpha;
			// Alpha falls by 0.016 per frame, so the fade from 1.0 takes about 63 frames before
			// the animation is turned off.
			num -= 0.016f;
			if (num < 0f)
			{
				mainSS.setAnimeActive(false);
				baseSS.setAnimeActive(false);
				fz = fz + 1;
			}
			else
			{
				mainSS.setColor(num, mainSS.red, mainSS.green, mainSS.blue);
				baseSS.setColor(num, baseSS.red, baseSS.green, baseSS.blue);
			}
			break;
		}
		case 1026:
			// Hides only after the existing particles have died out.
			if (checkParticleEnd())
			{
				hideVimana();
			}
			break;
		case 0:
			// Attacks are only triggered in near mode, when the player is within 416 units.
			if (!farMode && atkSta == 0 && checkPlayerInSight(416f))
			{
				atkSta = 1;
			}
			switch (MoveDirection)
			{
			case ObjectDirection.LEFT:
				hSpeed -= addSpeed;
				if (hSpeed < targetSpeed)
				{
					hSpeed = targetSpeed;
				}
				// A wall flag (bit 8 for left, bit 4 for right), passing the patrol limit, or a
				// raycast hit ahead within moveSpeed * 40 switches to braking.
				if ((collHitFlag & 8) != 0)
				{
					fz = 1;
				}
				else if (actionPosition.x < leftLimit)
				{
					fz = 1;
				}
				else if (L2Math.MyRayCast(ref actionPosition, 3, out _RHit, moveSpeed * 40f, true))
				{
					fz = 1;
				}
				break;
			default:
				hSpeed += addSpeed;
				if (hSpeed > targetSpeed)
				{
					hSpeed = targetSpeed;
				}
				if ((collHitFlag & 4) != 0)
				{
					fz = 1;
				}
				else if (actionPosition.x > rightLimit)
				{
					fz = 1;
				}
				else if (L2Math.MyRayCast(ref actionPosition, 1, out _RHit, moveSpeed * 40f, true))
				{
					fz = 1;
				}
				break;
			}
			break;
		case 1:
			if (!farMode && atkSta == 0 && checkPlayerInSight(416f))
			{
				atkSta = 1;
			}
			switch (MoveDirection)
			{
			case ObjectDirection.LEFT:
				hSpeed += addSpeed;
				if (hSpeed > 0f)
				{
					hSpeed = 0f;
					// The turn waits while an attack is in progress; once atkSta returns to 0, the
					// next frame turns because hSpeed is already clamped at 0.
					if (atkSta == 0)
					{
						fz = 2;
						mainSS.setAnime(turnId, 1, 0, Speed);
					}
				}
				break;
			default:
				hSpeed -= addSpeed;
				if (hSpeed < 0f)
				{
					hSpeed = 0f;
					if (atkSta == 0)
					{
						fz = 2;
						mainSS.setAnime(turnId + 1, 1, 0, Speed);
					}
				}
				break;
			}
			break;
		case 2:
			// When the turn animation ends, the direction flips and startMove resets fz to 0.
			if (mainSS.AnimeEndFlag)
			{
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					MoveDirection = ObjectDirection.RIGHT;
					break;
				default:
					MoveDirection = ObjectDirection.LEFT;
					break;
				}
				startMove();
			}
			break;
		}
		switch (atkSta)
		{
		case 0:
			break;
		case 1:
			// Fires only on camera. It uses the left cannon and angle pi when the player is to the
			// left, otherwise the right cannon and angle 0.
			if (getL2Core().ScrollSystem.isInCamera(ref actionPosition))
			{
				GameObject gameObject;
				Vector3 position;
				float radian;
				if (pl.getPlayerPositon().x < actionPosition.x)
				{
					mainSS.setAnime(fireId, 1, 0, Speed);
					position = canL.transform.position;
					radian = (float)Math.PI;
					playSE(canL, 51, 1f, 1.3f);
				}
				else
				{
					mainSS.setAnime(fireId + 1, 1, 0, Speed);
					position = canR.transform.position;
					radian = 0f;
					playSE(canR, 51, 1f, 1.3f);
				}
				gameObject = UnityEngine.Object.Instantiate(bulletPrefab, position, Quaternion.identity);
				StraitEnemyBullet component = gameObject.GetComponent<StraitEnemyBullet>();
				component.initTask();
				component.setBulletParameter(bulletPower, bulletSpeed * 3f, bulletSpeed, radian, "fire", false);
				atkSta = 2;
			}
			break;
		case 2:
			// After the fire animation, it restores the walk animation for the current direction;
			// walkId + 1 is the rightward variant.
			if (mainSS.AnimeEndFlag)
			{
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					mainSS.setAnime(walkId, 0, 0, Speed);
					break;
				default:
					mainSS.setAnime(walkId + 1, 0, 0, Speed);
					break;
				}
				atkSta = 0;
			}
			break;
		}
		return true;
	}

	public override void groundInit()
	{
		width = 24f;
		height = 24f;
		setCenterHeightMode(1);
		pl = sys.getPlayer();
		// Uses two containers, main and base, with main rooted on base, and both use additive
		// colour blending for the damage tint.
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		fireId = mainSS.getAnimeIndexNo("fireL");
		deadId = mainSS.getAnimeIndexNo("dead");
		baseSS = SSContainers[1];
		baseSS.initSSData();
		baseSS.startColorBlend();
		baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setTargetRoot(baseSS);
		canL = mainSS.getParts("canonL");
		canR = mainSS.getParts("canonR");
		weaponJoint = mainSS.getParts("colliderWeapon");
		nowHp = 1;
		// Starts hidden until startVimana or resetVimana is called.
		hideVimana();
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			// Bullet power and speed are scaled between the base and hardest values by game level.
			bulletPower = getLevelModValue(baseBulletPower, hardestBulletPower);
			bulletSpeed = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
			return true;
		}
		return false;
	}

	private void startMove()
	{
		// Sets the sign of targetSpeed from the direction; callers rely on hSpeed being zeroed and
		// fz being reset to 0.
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			mainSS.setAnime(walkId, 0, 0, Speed);
			targetSpeed = 0f - moveSpeed;
			break;
		default:
			mainSS.setAnime(walkId + 1, 0, 0, Speed);
			targetSpeed = moveSpeed;
			break;
		}
		hSpeed = 0f;
		fz = 0;
	}

	private void startTurn()
	{
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			mainSS.setAnime(turnId, 1, 0, Speed);
			break;
		default:
			mainSS.setAnime(turnId + 1, 1, 0, Speed);
			break;
		}
		hSpeed = 0f;
		fz = 2;
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}

	private void makeSpeed()
	{
		// Speed 1 gives moveSpeed 0.75 near and 0.375 far; addSpeed reaches full speed in 30 /
		// Speed frames, for example 0.025 per frame over 30 frames.
		if (farMode)
		{
			moveSpeed = 0.375f * Speed;
		}
		else
		{
			moveSpeed = 0.75f * Speed;
		}
		addSpeed = moveSpeed / (30f / Speed);
	}

	private void makeLimit()
	{
		Vector3 vector = kujyata.getActionPosition();
		float num = vector.x + kujyataRefPos.x;
		if (farMode)
		{
			leftLimit = num - moveWidth * 0.25f;
			rightLimit = num + moveWidth * 0.25f;
		}
		else
		{
			leftLimit = num - moveWidth * 0.5f;
			rightLimit = num + moveWidth * 0.5f;
		}
	}

	public override void Final()
	{
		// Releases colour blending on both containers before base cleanup.
		mainSS.destroyColorBlend();
		baseSS.destroyColorBlend();
		mainSS = null;
		baseSS = null;
		base.Final();
	}
}
