/*
 * Runs a ground enemy whose per-frame behaviour is a state machine in groundFirst, keyed on fz and
 * locMode. A reset computes level-scaled dash values and enters the wait state; after the wait,
 * selectAttackAction picks a walk, a dash or a spinning leap to a landing point near the player. A
 * dash switches locMode to AIR with a lower hitbox until a frame budget or a wall ends it. A leap
 * uses THREWFALL/FALL with a precomputed horizontal speed and spin rate. groundBack moves fz to
 * the death state once HP drops below 1, and groundFirst plays the death animation when fz reaches
 * DeadSTANo.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Unicorn : GroundCharacter{
	/// <summary>
	/// Dash tuning values; the hardest* fields default to -1 and are paired with these in
	/// getLevelModValue.
	/// </summary>
	public int		baseDashPower;
	public int		baseDashFrame;
	public float	baseDashSpeed;

	public int		hardestDashPower = -1;
	public int		hardestDashFrame = -1;
	public float	hardestDashSpeed = -1;

	private SpriteStudioContainer mainSS;

	/// <summary>
	/// Frame counter shared by the wait timer (fz 0) and the dash length (AIR mode); every state
	/// change that uses it resets it to 0.
	/// </summary>
	private int		actCnt;

	private int		baseId;
	private int		waitId;
	private int		walkId;
	private int		turnId;
	private int		deadId;

	private int		dashPreId;
	private int		dashStartId;
	private int		dashLId;
	private int		dashRId;
	private int		dashEndId;

	private int		jumpPreId;
	private int		jumpStartId;
	private int		jumpAttackId;
	private int		jumpLId;
	private int		jumpRId;
	private int		jumpEndId;

	private float	walkSpeed;
	private float	dashSpeed;
	private float	dashAccell;
	private int		dashCount;
	private int		bodyAttackBase;
	private int		dashPower;

	/// <summary>
	/// Frames to stay idle before choosing an action, scaled inversely by Speed.
	/// </summary>
	private int		waitCount;
	/// <summary>
	/// Current sprite spin angle in degrees during a leap; addRad is added each airborne frame.
	/// </summary>
	private float	nowRad;
	private float	addRad;
	/// <summary>
	/// Height below which a descending leap changes from THREWFALL to FALL and turns toward the
	/// player.
	/// </summary>
	private float	checkY;

	public override void groundInit()
	{
		gravity = 0.25f;
		fz = 0;
		actCnt = 0;

		width = 80;
		height = 60;

		pl = sys.getPlayer();

		setCenterHeightMode(1);
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);
		baseId = mainSS.getAnimeIndexNo("base");
		waitId = mainSS.getAnimeIndexNo("waitL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		deadId = mainSS.getAnimeIndexNo("deadL");

		dashPreId = mainSS.getAnimeIndexNo("dashPreL");
		dashStartId = mainSS.getAnimeIndexNo("dashStartL");
		dashLId = mainSS.getAnimeIndexNo("dashL");
		dashRId = mainSS.getAnimeIndexNo("dashR");
		dashEndId = mainSS.getAnimeIndexNo("dashEndL");
		jumpPreId = mainSS.getAnimeIndexNo("jumpPreL");
		jumpStartId = mainSS.getAnimeIndexNo("jumpStartL");
		jumpAttackId = mainSS.getAnimeIndexNo("jumpAttackL");
		jumpLId = mainSS.getAnimeIndexNo("jumpL");
		jumpRId = mainSS.getAnimeIndexNo("jumpR");
		jumpEndId = mainSS.getAnimeIndexNo("jumpEndL");
		nowHp = 1;
	}

	protected override bool resetParameter()
	{
		// The dash values are read only after the base reset succeeds. bodyAttackBase keeps the
		// normal contact damage so it can be restored after a dash raises it.
		if (base.resetParameter())
		{
			dashPower = getLevelModValue(baseDashPower,hardestDashPower);
			dashSpeed = getLevelModValue(baseDashSpeed,hardestDashSpeed);
			dashCount = getLevelModValue(baseDashFrame,hardestDashFrame);
			bodyAttackBase = bodyAttackPower;
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset revives the enemy with 1 HP; otherwise a dead one is removed with taskOut.
		if (total_reset){
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				groundReset();

				// With Speed 1 this gives 60 frames; with Speed 2 it gives 30.
				waitCount = Mathf.RoundToInt(60f / Speed);

				// Dash deceleration per frame: starting from dashSpeed, the dash-end state (fz 4)
				// brings hSpeed to zero in about 30/Speed frames.
				dashAccell = dashSpeed * Speed / 30f;
				// Speed 1 gives about 0.933 units per frame.
				walkSpeed = 28f / 30f * Speed;
				mainSS.setAnimeActive(true);
				startWait();
			}
			else
			{
				taskOut();
			}
		}
		else
		{
			taskOut();
		}
	}

	private void startWait()
	{
		hSpeed = 0f;
		vSpeed = 0f;
		bodyAttackPower = bodyAttackBase;
		weaponAttackPower = 0;
		MoveCharacterBase.ObjectDirection moveDirection = MoveDirection;
		if (moveDirection == MoveCharacterBase.ObjectDirection.LEFT)
		{
			// The right-facing clip is assumed to sit at the index right after the left-facing
			// one; every setAnime call here uses id + 1 for RIGHT.
			mainSS.setAnime(waitId, 0, 0, Speed);
		}
		else
		{
			mainSS.setAnime(waitId + 1, 0, 0, Speed);
		}
		actCnt = 0;

		zDrawOffset = 0f;
		nowRad = 0f;
		base.transform.rotation = Quaternion.AngleAxis(0f, Vector3.back);

		// Clears any leftover leap state so that groundFirst treats the enemy as standing in fz 0.
		locMode = MoveCharacterBase.LocationMode.GROUND;
		fz = 0;
	}

	private void startMoveJump()
	{
		switch (MoveDirection)
		{
			case MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime(jumpPreId, 1, 0, Speed);
				break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
				mainSS.setAnime(jumpPreId + 1, 1, 0, Speed);
				break;
		}
		nowRad = 0f;
		// fz 5 is the jump wind-up; when its clip ends, groundFirst calls jumpToNextPosition.
		fz = 5;
		hSpeed = 0f;
	}

	private float setJumpPower(float length)
	{
		float targetY = 0f;
		// Picks the launch speed from the vertical distance to the target. For example, length 100
		// gives vSpeed 7.0, and length 0 or a negative length gives 5.0.
		if (length > 160f){
			vSpeed = 9.0f;
		}else if (length > 120f){
			vSpeed = 8.0f;
		}else if (length > 80f){
			vSpeed = 7.0f;
		}else if (length > 40f){
			vSpeed = 6.5f;
		}else{
			vSpeed = 5.0f;
		}
		if (targetY > myView.LimitTop)
		{
			targetY = myView.LimitTop;
		}
		// Peak height is estimated from frame count and gravity. Example: vSpeed 9, gravity 0.25
		// gives 37 frames and 9*37 - 0.5*0.25*37*36 = 166.5 units above the current y, capped at
		// LimitTop.
		int checkFrame = Mathf.FloorToInt(vSpeed / gravity) + 1;
		float checkForce = vSpeed * checkFrame - 0.5f * gravity * checkFrame * (checkFrame - 1);
		targetY = checkForce + actionPosition.y;
		if (targetY > myView.LimitTop)
		{
			targetY = myView.LimitTop;
		}
		return targetY;
	}

	private int getJumpFrame(float v, float topY, float targetY)
	{
		// Estimates the total airborne frames as the rise frames (v/gravity, e.g. 9/0.25 = 36)
		// plus a fall time chosen by drop height. Drops under 124 use fixed 18, 25 or 31 frames.
		// Longer drops add the extra height divided by -terminalVelocity to 32. Example: a drop of
		// 60 with v 9 gives 25 + 36 = 61.
		int useFrame = 0;
		float checkYDiff = topY - targetY;
		int plusV = (int)Mathf.Round(v / gravity);
		int riseFrame = 32;
		float baseHeight = 124f;
		if (checkYDiff >= baseHeight)
		{
			float diffHeigh = checkYDiff - baseHeight;
			useFrame = riseFrame + (int)Mathf.Round(diffHeigh / -terminalVelocity);
		}
		else
		{
			if (checkYDiff < 40f)
			{
				useFrame = 18;
			}
			else if (checkYDiff < 80f)
			{
				useFrame = 25;
			}
			else
			{
				useFrame = 31;
			}
		}

		return useFrame + plusV;
	}

	private void jumpToNextPosition()
	{
		// THREWFALL marks a leap still in its rising part; groundFirst switches it to FALL near
		// the landing height.
		locMode = MoveCharacterBase.LocationMode.THREWFALL;
		// Draws the enemy at the scroll system's front Z while it is in the air.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		switch (MoveDirection)
		{
			case MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime(jumpStartId, 1, 0, Speed);
				break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
				mainSS.setAnime(jumpStartId + 1, 1, 0, Speed);
				break;
		}
		fz = 0;

		Vector3 plPos = pl.getPlayerPositon();

		Vector3 checkPosition;
		checkPosition.z = actionPosition.z;

		float checkJumpX = actionPosition.x - plPos.x;
		float checkJumpY = plPos.y - actionPosition.y;
		bool LandingFlag = false;
		// When the player is close inside a box around the enemy, the leap goes straight up and
		// lands on the other floor level: from high up it lands on the low level (LimitBottom+20),
		// otherwise on the high level (LimitBottom+112).
		if ((checkJumpX < 40f) && (checkJumpX > -40f) && (checkJumpY < 60f) && (checkJumpY > -35f))
		{
			LandingFlag = true;
			if (actionPosition.y > myView.LimitBottom + 80f)
			{
				checkPosition.y = myView.LimitBottom + 20f;
			}
			else
			{
				checkPosition.y = myView.LimitBottom + 112f;
			}
		}
		else if (plPos.y < actionPosition.y - height * 0.5f - 5f)
		{
			checkPosition.y = myView.LimitBottom + 20f;
		}
		else if (plPos.y > actionPosition.y + 40f)
		{
			checkPosition.y = myView.LimitBottom + 112f;
		}
		else
		{
			checkPosition.y = actionPosition.y;
		}
		if (LandingFlag)
		{
			checkPosition.x = actionPosition.x;
		}
		else
		{
			// The landing x is 140 units from the player on the side toward CameraX, kept 40 units
			// inside the view limits.
			if (plPos.x < actionPosition.x)
			{
				if (plPos.x > myView.CameraX)
				{
					checkPosition.x = plPos.x - 140f;
					if (checkPosition.x < (myView.LimitLeft + 40f))
					{
						checkPosition.x = myView.LimitLeft + 40f;
					}
				}
				else
				{
					checkPosition.x = plPos.x + 140f;
					if (checkPosition.x > (myView.LimitRight - 40f))
					{
						checkPosition.x = myView.LimitRight - 40f;
					}
				}
			}
			else
			{
				if (plPos.x < myView.CameraX)
				{
					checkPosition.x = plPos.x + 140f;
					if (checkPosition.x > (myView.LimitRight - 40f))
					{
						checkPosition.x = myView.LimitRight - 40f;
					}
				}
				else
				{
					checkPosition.x = plPos.x - 140f;
					if (checkPosition.x < (myView.LimitLeft + 40f))
					{
						checkPosition.x = myView.LimitLeft + 40f;
					}
				}
			}
		}

		bool NoJumpFlag = false;
		RaycastHit hit;
		float diffX;
		// The target is snapped to the floor the ray finds; if the ray finds nothing, the enemy
		// jumps in place.
		if (L2Math.MyRayCast(ref checkPosition, 2, out hit, 20f, true))
		{
			checkPosition.y = hit.point.y;
			Vector3 floorPoint = checkPosition;
			floorPoint.y += height * 0.5f;
			// Walls are probed 80 units each way from half a body height above the floor. A wall
			// closer than half the width on one side shifts the landing x by diffX. Walls on both
			// sides cancel the move.
			float checkSize = width * 0.5f;
			bool leftHitFlag = false;
			if (checkLeftWall(ref floorPoint, -80f, out diffX, false))
			{
				if (diffX > -checkSize)
				{
					leftHitFlag = true;
				}
			}
			bool rightHitFlag = false;
			if (checkRightWall(ref floorPoint, 80f, out diffX, false))
			{
				if (diffX < checkSize)
				{
					rightHitFlag = true;
				}
			}
			if (leftHitFlag && rightHitFlag)
			{
				NoJumpFlag = true;
			}
			else if (leftHitFlag)
			{
				checkPosition.x = floorPoint.x + diffX;
			}
			else if (rightHitFlag)
			{
				checkPosition.x = floorPoint.x + diffX;
			}
		}
		else
		{
			NoJumpFlag = true;
		}

		if (NoJumpFlag){
			// An in-place jump uses the weakest launch (setJumpPower(0) gives vSpeed 5.0) with no
			// horizontal motion, but still spins.
			checkPosition = actionPosition;
			float targetY = setJumpPower(0);
			int cFrame = getJumpFrame(vSpeed,targetY,checkPosition.y);
			addRad = 360f*3 / cFrame;
			hSpeed = 0f;
		}else{
			// Converts the floor hit to the centre height used by actionPosition.
			checkPosition.y += height * 0.5f;
			diffX = checkPosition.x - actionPosition.x;
			float diffY = checkPosition.y - actionPosition.y;
			float targetY;
			// Targets more than 30 below use the weakest launch so the enemy drops rather than
			// leaps high.
			if (checkPosition.y < actionPosition.y - 30){
				targetY = setJumpPower(0);
			}else{
				targetY = setJumpPower(diffY);
			}
			int cFrame = getJumpFrame(vSpeed,targetY,checkPosition.y);
			// Three full turns are spread over the flight, e.g. 61 frames gives about 17.7 degrees
			// per frame. hSpeed covers diffX in the same frame count, and a leftward leap spins
			// the other way.
			addRad = 360f*3 / cFrame;
			hSpeed = diffX / cFrame;
			if (hSpeed < 0f)
			{
				addRad *= -1f;
			}
		}
		checkY = checkPosition.y+10f;
	}

	private void startDash()
	{
		switch (MoveDirection)
		{
			case MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime(dashPreId, 1, 0, Speed);
				break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
				mainSS.setAnime(dashPreId + 1, 1, 0, Speed);
				break;
		}
		nowRad = 0f;
		// fz 2 is the dash wind-up; when its clip ends, groundFirst starts the dash.
		fz = 2;
		hSpeed = 0f;
		playSE(230, 1f, 1f);
	}

	private void startWalk()
	{
		switch (MoveDirection)
		{
			case MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime(walkId, 1, 0, Speed);
				hSpeed = -walkSpeed;
				break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
				mainSS.setAnime(walkId + 1, 1, 0, Speed);
				hSpeed = walkSpeed;
				break;
		}
		fz = 1;
	}

	private void selectAttackAction()
	{
		Vector3 plPos = pl.getPlayerPositon();
		bodyAttackPower = bodyAttackBase;
		weaponAttackPower = 0;
		hSpeed = 0f;
		float diffX = plPos.x - actionPosition.x;
		// When the player is visible and within 40 vertically, the enemy leaps if the player is
		// behind it or less than 40 ahead. Otherwise it dashes.
		if (checkPlayerInSight(800f))
		{
			float diffY = plPos.y - actionPosition.y;
			if ((diffY < 40f)&&(diffY > -40f))
			{
				MoveCharacterBase.ObjectDirection moveDirection = MoveDirection;
				if (moveDirection != MoveCharacterBase.ObjectDirection.LEFT)
				{
					if (diffX < 40f)
					{
						startMoveJump();
						return;
					}
				}
				else
				{
					if (diffX > -40f)
					{
						startMoveJump();
						return;
					}
				}
			}
			startDash();
		}
		else
		{
			// When the player is not visible, the enemy walks toward a player ahead at a similar
			// height. It leaps if the player is behind, more than 80 below or more than 40 above.
			if (MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
			{
				if (diffX < 0f)
				{
					float diff = plPos.y - actionPosition.y;
					if(diff < -80f || 40f < diff){
						startMoveJump();
					}else{
						startWalk();
					}
				}
				else
				{
					startMoveJump();
				}
			}
			else
			{
				if (0f < diffX)
				{
					float diff = plPos.y - actionPosition.y;
					if(diff < -80f || 40f < diff){
						startMoveJump();
					}else{
						startWalk();
					}
				}
				else
				{
					startMoveJump();
				}
			}
		}
	}

	public override bool groundFirst()
	{
		bool hitFlag = false;
		// Plays the death clip once; the fz++ moves past DeadSTANo so later frames only return.
		if (fz == DeadSTANo)
		{
			if (MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
			{
				mainSS.setAnime(deadId, 1, 0, Speed);
			}
			else
			{
				mainSS.setAnime(deadId + 1, 1, 0, Speed);
			}
			taskDeadNoFlag();
			fz++;
			changeEnemyDamageColor();
			return true;
		}
		if (fz > DeadSTANo)
		{
			return true;
		}
		// Wall contact in the direction of travel: limitFlg bit 8 or collHitFlag bit 8 on the
		// left, limitFlg bit 2 or collHitFlag bit 4 on the right. View-limit hits also push the
		// position back by hOver.
		if (hSpeed < 0f)
		{
			if ((limitFlg & 8) != 0)
			{
				actionPosition.x += hOver;
				hitFlag = true;
			}
			else
			{
				if ((collHitFlag & 8) != 0)
				{
					hitFlag = true;
				}
			}
		}
		else if (hSpeed > 0f)
		{
			if ((limitFlg & 2) != 0)
			{
				actionPosition.x += hOver;
				hitFlag = true;
			}
			else
			{
				if ((collHitFlag & 4) != 0)
				{
					hitFlag = true;
				}
			}
		}
		switch (locMode)
		{
			// AIR mode is used only by the dash. It ends after dashCount frames or on wall
			// contact, restores the 60-unit height and starts the decelerating end (fz 4).
			case MoveCharacterBase.LocationMode.AIR:
				actCnt++;
				if (actCnt > dashCount || hitFlag)
				{
					switch (MoveDirection)
					{
						case MoveCharacterBase.ObjectDirection.LEFT:
							mainSS.setAnime(dashEndId, 1, 0, Speed);
							break;
						case MoveCharacterBase.ObjectDirection.RIGHT:
							mainSS.setAnime(dashEndId + 1, 1, 0, Speed);
							break;
					}
					fz = 4;
					height = 60;
					setCenterHeightMode(1);
					preLocMode = (locMode = MoveCharacterBase.LocationMode.GROUND);
					playSE(229, 1f, 1f);
				}
				break;
			case MoveCharacterBase.LocationMode.GROUND:
				// A change from a non-ground mode to GROUND on this frame means a leap has just
				// landed, which the else branch handles.
				if (preLocMode == MoveCharacterBase.LocationMode.GROUND)
				{
					switch (fz)
					{
						case 0:
							// Increments once per frame until the counter passes waitCount, then
							// chooses an action.
							if (actCnt > waitCount)
							{
								selectAttackAction();
							}
							else
							{
								actCnt++;
							}
							break;
						case 1:
							if (mainSS.AnimeEndFlag)
							{
								// A walk whose clip ends against a wall turns into a leap instead
								// of another choice.
								if (hitFlag)
								{
									startMoveJump();
								}
								else
								{
									selectAttackAction();
								}
							}
							break;
						case 2:
							if (mainSS.AnimeEndFlag)
							{
								actCnt = 0;
								// While dashing, contact and weapon damage are raised to
								// dashPower; startWait and selectAttackAction restore them.
								bodyAttackPower = dashPower;
								weaponAttackPower = dashPower;
								switch (MoveDirection)
								{
									case MoveCharacterBase.ObjectDirection.LEFT:
										hSpeed = -dashSpeed;
										mainSS.setAnime(dashLId, 0, 0, Speed);
										break;
									case MoveCharacterBase.ObjectDirection.RIGHT:
										hSpeed = dashSpeed;
										mainSS.setAnime(dashRId, 0, 0, Speed);
										break;
								}
								fz = 3;
								height = 40;
								setCenterHeightMode(1);
								locMode = MoveCharacterBase.LocationMode.AIR;
							}
							break;
						// Dash progress is handled in the AIR branch while locMode is AIR.
						case 3:
							break;
						case 4:
							if (mainSS.AnimeEndFlag)
							{
								hSpeed = 0f;
								selectAttackAction();
							}
							else
							{
								// Reduces the dash speed toward zero without overshooting while
								// the end clip plays.
								if (MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
								{
									hSpeed += dashAccell;
									if (hSpeed > 0f)
									{
										hSpeed = 0f;
									}
								}
								else
								{
									hSpeed -= dashAccell;
									if (hSpeed < 0f)
									{
										hSpeed = 0f;
									}
								}
							}
							break;
						case 5:
							if (mainSS.AnimeEndFlag)
							{
								jumpToNextPosition();
							}
							break;
						case 6:
							if (mainSS.AnimeEndFlag)
							{
								selectAttackAction();
							}
							break;
					}
				}
				else
				{
					// Landing from a leap: stops motion, resets the draw offset and rotation and
					// plays the landing clip (fz 6). When that clip ends, the next action is
					// chosen.
					if (MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
					{
						mainSS.setAnime(jumpEndId, 1, 0, Speed);
					}
					else
					{
						mainSS.setAnime(jumpEndId + 1, 1, 0, Speed);
					}
					hSpeed = 0f;
					vSpeed = 0f;
					bodyAttackPower = bodyAttackBase;
					weaponAttackPower = bodyAttackBase;
					zDrawOffset = 0f;
					nowRad = 0f;
					base.transform.rotation = Quaternion.AngleAxis(0f, Vector3.back);
					fz = 6;
				}
				break;
			case MoveCharacterBase.LocationMode.FALL:
			case MoveCharacterBase.LocationMode.THREWFALL:
				nowRad += addRad;
				// Keeps the spin angle within 0–360 in either spin direction.
				if (nowRad > 360f)
				{
					nowRad -= 360f;
				}
				else if (nowRad < 0f)
				{
					nowRad += 360f;
				}
				if (locMode == MoveCharacterBase.LocationMode.THREWFALL)
				{
					// Once descending below checkY, the enemy turns to face the player for the
					// rest of the fall. Until then the jump-attack clip is set each time the
					// current clip ends.
					if ((vSpeed < 0f)&&(actionPosition.y < checkY)) {
						locMode = MoveCharacterBase.LocationMode.FALL;
						if (pl.getPlayerPositon().x < actionPosition.x){
							if(MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT){
								mainSS.setAnime(jumpLId, 0, 0, Speed);
								MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
							}
						}else{
							if(MoveDirection == MoveCharacterBase.ObjectDirection.LEFT){
								mainSS.setAnime(jumpRId, 0, 0, Speed);
								MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
							}
						}
					}
					else
					{
						if (mainSS.AnimeEndFlag)
						{
							if (MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
							{
								mainSS.setAnime(jumpAttackId, 0, 0, Speed);
							}
							else
							{
								mainSS.setAnime(jumpAttackId + 1, 0, 0, Speed);
							}
						}
					}
				}
				base.transform.rotation = Quaternion.AngleAxis(nowRad, Vector3.back);
				break;
			default:
				break;
		}
		return true;
	}

	public override bool groundBack()
	{
		// Moves any state below deadSta to deadSta once HP falls below 1.
		if (fz < deadSta && nowHp < 1){
			fz = deadSta;
		}
		return true;
	}

}
