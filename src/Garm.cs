/*
 * Drives a ground enemy that waits, runs back and forth, turns at walls, ledges and view limits,
 * and sometimes leaps into a spinning jump that uses a separate rolling attack power. groundFirst
 * is the per-frame state machine. It branches on locMode and preLocMode for ground, fall, jump and
 * fly handling, and on fz for the ground sub-states (0 wait, 1 run, 2 turn, 3 pre-jump, 6
 * landing). The start* helpers set the animation, speeds and fz for each state. checkJump picks a
 * jump kind through the roofCheck, floorCheck and downCheck terrain probes and stores it in
 * jumpMode for the take-off in state 3. groundBack moves fz to the dead state once HP runs out,
 * and groundFirst then plays the death animation one time.
 */
using L2MobTask;
using UnityEngine;

public class Garm : GroundCharacter
{
	/// <summary>
	/// Attack power used while jumping; resetParameter passes it to getLevelModValue together with
	/// hardestRollingAttackPower to get rollingAtkPow.
	/// </summary>
	public int baseRollingAttackPower;
	private SpriteStudioContainer bodySS;
	private int deadId;
	private int jumpEndId;
	private int jumpId;
	private int preJumpId;
	private int attackId;
	private int runId;
	private int turnId;
	private int waitId;
	private int normalAtkPow;
	private int rollingAtkPow;
	private float atkRot;
	private float runSpeed;
	private float atkRotSpeed;
	private float checkDistN;
	private float checkDistU;
	private float checkDistD;
	private float checkDist;
	private float l_limit;
	private float r_limit;
	private float myViewLeft;
	private float myViewRight;
	private int waitCount;
	private int count;
	private int fallCount;
	/// <summary>
	/// Holds the chosen jump kind (0 forward, 1 up onto a roof ledge, 2 down) until take-off. In
	/// the air it is reused: 0 means the spin animation has not started yet and 1 means it has.
	/// </summary>
	private int jumpMode;
	/// <summary>
	/// Allows one roof-jump attempt per run; startRunning sets it and a declined roof jump clears
	/// it.
	/// </summary>
	private bool jumpCheck;
	public int hardestRollingAttackPower = -1;

	public override void groundInit()
	{
		width = 20f;
		height = 18f;
		gravity = 0.25f;
		pl = sys.getPlayer();
		bodySS = SSContainers[0];
		bodySS.initSSData();
		bodySS.startColorBlend();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1f, 0f, 0f, 0f);
		deadId = bodySS.getAnimeIndexNo("deadL");
		jumpEndId = bodySS.getAnimeIndexNo("jumpEndL");
		jumpId = bodySS.getAnimeIndexNo("jumpL");
		preJumpId = bodySS.getAnimeIndexNo("preJumpL");
		attackId = bodySS.getAnimeIndexNo("attackL");
		runId = bodySS.getAnimeIndexNo("runL");
		turnId = bodySS.getAnimeIndexNo("turnL");
		waitId = bodySS.getAnimeIndexNo("waitL");
		groundReset();
		backUpStartPositon = (startPosition = actionPosition);
		// Inset by half the width, 10 units here, so the body's centre is clamped where the whole
		// body stays inside the view limits.
		myViewLeft = myView.LimitLeft + (width * 0.5f);
		myViewRight = myView.LimitRight - (width * 0.5f);
	}
	public override void Final()
	{
		bodySS.destroyColorBlend();
		bodySS = null;
		base.Final();
	}
	protected override bool resetParameter()
	{
		bool result;
		if (base.resetParameter())
		{
			normalAtkPow = bodyAttackPower;
			rollingAtkPow = getLevelModValue(baseRollingAttackPower, hardestRollingAttackPower);
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset revives the character so the HP test below passes and the parameters are
		// rebuilt.
		if (total_reset)
		{
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				groundReset();
				MoveDirection = InitDirection;
				bodyAttackPower = normalAtkPow;
				atkRot = 0f;
				// Speed scales every movement constant. With Speed 1: runSpeed 3, a 12 degree spin
				// step (one turn per 30 frames), waitCount 120, checkDist 21, checkDistN 60,
				// checkDistU 30, checkDistD 45, and turn limits 45 inside each view edge. With
				// Speed 2: runSpeed 4.5, a 6 degree step, waitCount 105.
				runSpeed = 1.5f + (1.5f * Speed);
				atkRotSpeed = 360f / (30f * Speed);
				waitCount = 90 + (int)UnityEngine.Mathf.Round(30f / Speed);
				checkDist = runSpeed * 7f;
				checkDistN = runSpeed * 20f;
				checkDistU = runSpeed * 10f;
				checkDistD = runSpeed * 15f;
				l_limit = myView.LimitLeft + (runSpeed * 15f);
				r_limit = myView.LimitRight - (runSpeed * 15f);
				base.transform.localRotation = Quaternion.AngleAxis(0f, Vector3.back);
				bodySS.setAnimeActive(true);
				bodySS.setColor(1f, 0f, 0f, 0f);
				startWaiting();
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
	private void startWaiting()
	{
		hSpeed = 0f;
		vSpeed = 0f;
		setCenterHeightMode(0);
		// Each animation has a left-facing index; the right-facing variant is taken to be the next
		// index.
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(waitId, 0, 0, Speed);
			break;
		default:
			bodySS.setAnime(waitId + 1, 0, 0, Speed);
			break;
		}
		fz = 0;
		// Wait timer counted down in state 0. For example, waitCount 120 and a draw of 5 give 170
		// frames.
		count = waitCount + (10 * getRandom(20));
	}
	private void startRunning()
	{
		setCenterHeightMode(0);
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(runId, 0, 0, Speed);
			hSpeed = -runSpeed;
			break;
		default:
			bodySS.setAnime(runId + 1, 0, 0, Speed);
			hSpeed = runSpeed;
			break;
		}
		jumpCheck = true;
		fz = 1;
	}
	private void startJump()
	{
		setCenterHeightMode(0);
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(preJumpId, 1, 0, Speed);
			break;
		default:
			bodySS.setAnime(preJumpId + 1, 1, 0, Speed);
			break;
		}
		fz = 3;
	}
	private void jumpAction()
	{
		// Clamps x to the view while airborne and advances the spin in the travel direction,
		// wrapping the angle into 0 to 360.
		if (hSpeed < 0f)
		{
			if (actionPosition.x < myViewLeft)
			{
				actionPosition.x = myViewLeft;
			}
			atkRot -= atkRotSpeed;
			atkRot = ((!(atkRot < -0f)) ? atkRot : (atkRot + 360f));
		}
		else
		{
			if (actionPosition.x > myViewRight)
			{
				actionPosition.x = myViewRight;
			}
			atkRot += atkRotSpeed;
			atkRot = ((!(atkRot > 360f)) ? atkRot : (atkRot - 360f));
		}
		if (vSpeed < 0f)
		{
			// While descending with bit 4 of limitFlg set and vOver beyond the body height, the
			// character is removed instead of spinning further.
			if ((limitFlg & 4) != 0 && vOver > height)
			{
				taskOut();
				return;
			}
		}
		else if ((limitFlg & 1) != 0)
		{
			actionPosition.y += vOver;
		}
		// The attack (spin) animation starts only after the jump animation ends; jumpMode 1 then
		// stops this from restarting it every frame.
		if (jumpMode == 0 && bodySS.AnimeEndFlag)
		{
			int num = attackId;
			if (MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
			{
				num++;
			}
			bodySS.setAnime(num, 0, 0, Speed);
			jumpMode = 1;
			setCenterHeightMode(1);
		}
		base.transform.localRotation = Quaternion.AngleAxis(atkRot, Vector3.back);
	}
	private void startFall()
	{
		setCenterHeightMode(0);
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(jumpId, 1, 0, Speed);
			break;
		default:
			bodySS.setAnime(jumpId + 1, 1, 0, Speed);
			break;
		}
		locMode = MoveCharacterBase.LocationMode.FALL;
		fz = 0;
	}
	private void startTurn()
	{
		// Turning ends any rolling attack, so take-off's rollingAtkPow is dropped on landing.
		bodyAttackPower = normalAtkPow;
		setCenterHeightMode(0);
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(turnId, 1, 0, Speed);
			break;
		default:
			bodySS.setAnime(turnId + 1, 1, 0, Speed);
			break;
		}
		turnParticle.Play();
		vSpeed = 0f;
		fz = 2;
	}
	/// <summary>
	/// Tests for an upward jump from two offsets ahead. The first probe is 20 above and checkDistU
	/// ahead and must find no roof within 30. The second is a further 20 up and checkDistU ahead
	/// and must find a floor within 30. Finally a wall check of length checkDistU, run from
	/// checkDistU ahead of the body, must find nothing. With Speed 1 the offsets are 30 and 60.
	/// </summary>
	private bool roofCheck()
	{
		float outV = 0f;
		Vector3 position = actionPosition;
		position.y += 20f;
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			position.x -= checkDistU;
			if (!checkRoof(ref position, 30f, out outV))
			{
				position.y += 20f;
				position.x -= checkDistU;
				if (checkFloor(ref position, 30f, out outV))
				{
					position.x = actionPosition.x - checkDistU;
					if (!checkLeftWall(ref position, checkDistU, out outV, true))
					{
						return true;
					}
				}
			}
			break;
		default:
			position.x += checkDistU;
			if (!checkRoof(ref position, 30f, out outV))
			{
				position.y += 20f;
				position.x += checkDistU;
				if (checkFloor(ref position, 30f, out outV))
				{
					position.x = actionPosition.x + checkDistU;
					if (!checkRightWall(ref position, checkDistU, out outV, true))
					{
						return true;
					}
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// Tests for a drop. checkDist plus 15 ahead (36 at Speed 1) there must be no floor within 10.
	/// No wall may lie within checkDist at 40 below the body. Then a floor must be found within 50
	/// of the probe.
	/// </summary>
	private bool downCheck()
	{
		float outV = 0f;
		Vector3 position = actionPosition;
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			position.x -= checkDist + 15f;
			if (!checkFloor(ref position, 10f, out outV))
			{
				position.x = actionPosition.x;
				position.y -= 40f;
				if (!checkLeftWall(ref position, checkDist, out outV, true))
				{
					position.y += 40f;
					if (checkFloor(ref position, 50f, out outV))
					{
						return true;
					}
				}
			}
			break;
		default:
			position.x += checkDist + 15f;
			if (!checkFloor(ref position, 10f, out outV))
			{
				position.x = actionPosition.x;
				position.y -= 40f;
				if (!checkRightWall(ref position, checkDist, out outV, true))
				{
					position.y += 40f;
					if (checkFloor(ref position, 50f, out outV))
					{
						return true;
					}
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// Forward jump is possible when a floor lies within 30 at checkDistD ahead and no wall lies
	/// within checkDistN of the body.
	/// </summary>
	private bool floorCheck()
	{
		float outV = 0f;
		Vector3 position = actionPosition;
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			position.x -= checkDistD;
			if (checkFloor(ref position, 30f, out outV))
			{
				position.x = actionPosition.x;
				if (!checkLeftWall(ref position, checkDistN, out outV, true))
				{
					return true;
				}
			}
			break;
		default:
			position.x += checkDistD;
			if (checkFloor(ref position, 30f, out outV))
			{
				position.x = actionPosition.x;
				if (!checkRightWall(ref position, checkDistN, out outV, true))
				{
					return true;
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// With roofChk only the roof jump is tried. Otherwise, for five of the values 0 to 9 the
	/// forward jump is tried first and then roof and down in a random order. For the rest, roof and
	/// down come first in a random order and forward comes last.
	/// </summary>
	private bool checkJump(bool roofChk = false)
	{
		bool result = false;
		if (roofChk)
		{
			if (roofCheck())
			{
				jumpMode = 1;
				result = true;
			}
		}
		else
		{
			switch (getRandom(10))
			{
			case 0:
			case 1:
			case 5:
			case 7:
			case 9:
				if (floorCheck())
				{
					jumpMode = 0;
					result = true;
					break;
				}
				switch (getRandom(10))
				{
				case 1:
				case 4:
				case 6:
				case 7:
				case 9:
					if (roofCheck())
					{
						jumpMode = 1;
						result = true;
						break;
					}
					if (downCheck())
					{
						jumpMode = 2;
						result = true;
					}
					break;
				default:
					if (downCheck())
					{
						jumpMode = 2;
						result = true;
						break;
					}
					if (roofCheck())
					{
						jumpMode = 1;
						result = true;
					}
					break;
				}
				break;
			default:
				switch (getRandom(10))
				{
				case 1:
				case 4:
				case 6:
				case 7:
				case 9:
					if (roofCheck())
					{
						jumpMode = 1;
						result = true;
						break;
					}
					if (downCheck())
					{
						jumpMode = 2;
						result = true;
						break;
					}
					if (floorCheck())
					{
						jumpMode = 0;
						result = true;
					}
					break;
				default:
					if (downCheck())
					{
						jumpMode = 2;
						result = true;
						break;
					}
					if (roofCheck())
					{
						jumpMode = 1;
						result = true;
						break;
					}
					if (floorCheck())
					{
						jumpMode = 0;
						result = true;
					}
					break;
				}
				break;
			}
		}
		return result;
	}
	public override bool groundFirst()
	{
		float outV = 0f;
		bool flag = false;
		Vector3 position = actionPosition;
		// Entering the dead state plays the death animation once; fz then moves past DeadSTANo so
		// later frames do nothing.
		if (fz == DeadSTANo)
		{
			setCenterHeightMode(0);
			switch (MoveDirection)
			{
			case MoveCharacterBase.ObjectDirection.LEFT:
				bodySS.setAnime(deadId, 1, 0, Speed);
				break;
			default:
				bodySS.setAnime(deadId + 1, 1, 0, Speed);
				break;
			}
			taskDead();
			changeEnemyDamageColor();
			fz++;
			return true;
		}
		if (fz > DeadSTANo)
		{
			return true;
		}
		switch (locMode)
		{
		case MoveCharacterBase.LocationMode.GROUND:
			switch (preLocMode)
			{
			case MoveCharacterBase.LocationMode.GROUND:
				switch (fz)
				{
				case 0:
					// Waiting ends when the timer runs out or the player comes within 400. count
					// is then reused as the number of turns before waiting again.
					count -= 1;
					if (count < 1)
					{
						flag = true;
					}
					else if (checkPlayerInSight(400f))
					{
						flag = true;
					}
					if (flag)
					{
						count = 3 + getRandom(5);
						startRunning();
					}
					break;
				case 1:
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						position.x -= checkDist;
						if (checkLeftWall(ref position, checkDist, out outV, true))
						{
							startTurn();
						}
						else if (checkLeftFloorEdge(ref position, out outV))
						{
							// At a ledge a jump is taken for five of ten draws when checkJump
							// finds a target; otherwise the character turns back.
							if (checkJump())
							{
								switch (getRandom(10))
								{
								case 1:
								case 3:
								case 4:
								case 7:
								case 9:
									bodySS.setAnime(preJumpId, 1, 0, Speed);
									fz = 3;
									break;
								default:
									startTurn();
									break;
								}
							}
							else
							{
								startTurn();
							}
						}
						else if (actionPosition.x < l_limit)
						{
							startTurn();
						}
						else if (jumpCheck && checkJump(true))
						{
							switch (getRandom(10))
							{
							case 0:
							case 9:
								bodySS.setAnime(preJumpId, 1, 0, Speed);
								fz = 3;
								break;
							default:
								jumpCheck = false;
								break;
							}
						}
						break;
					default:
						position.x += checkDist;
						if (checkRightWall(ref position, checkDist, out outV, true))
						{
							startTurn();
						}
						else if (actionPosition.x > r_limit)
						{
							startTurn();
						}
						else if (checkRightFloorEdge(ref position, out outV))
						{
							if (checkJump())
							{
								switch (getRandom(10))
								{
								case 1:
								case 3:
								case 4:
								case 7:
								case 9:
									bodySS.setAnime(preJumpId + 1, 1, 0, Speed);
									fz = 3;
									break;
								default:
									startTurn();
									break;
								}
							}
							else
							{
								startTurn();
							}
						}
						else if (jumpCheck && checkJump(true))
						{
							switch (getRandom(10))
							{
							case 0:
							case 9:
								bodySS.setAnime(preJumpId + 1, 1, 0, Speed);
								fz = 3;
								break;
							default:
								jumpCheck = false;
								break;
							}
						}
						break;
					}
					break;
				case 2:
					// Braking during a turn removes 10% of hSpeed per frame, for example 3, then
					// 2.7, then 2.43. Movement stops outright at a ledge whose drop (outV) is
					// below -15.
					hSpeed += -hSpeed * 0.1f;
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						if (checkLeftFloorEdge(ref actionPosition, out outV))
						{
							if (outV < -15f)
							{
								hSpeed = 0f;
							}
						}
						else if (actionPosition.x < myViewLeft)
						{
							actionPosition.x = myViewLeft;
						}
						break;
					default:
						if (checkRightFloorEdge(ref actionPosition, out outV))
						{
							if (outV < -15f)
							{
								hSpeed = 0f;
							}
						}
						else if (actionPosition.x > myViewRight)
						{
							actionPosition.x = myViewRight;
						}
						break;
					}
					if (bodySS.AnimeEndFlag)
					{
						hSpeed = 0f;
						switch (MoveDirection)
						{
						case MoveCharacterBase.ObjectDirection.LEFT:
							MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
							break;
						default:
							MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
							break;
						}
						// Each finished turn uses up one of the 3 plus getRandom(5) turns set when
						// running started; at zero the character goes back to waiting.
						count -= 1;
						if (count < 1)
						{
							startWaiting();
						}
						else
						{
							startRunning();
						}
					}
					break;
				case 3:
					if (bodySS.AnimeEndFlag)
					{
						// Take-off speed and the landing grace period depend on the jump kind. For
						// the up jump, vSpeed 5 falls to zero after 20 frames at gravity 0.25, so
						// fallCount 30 keeps landing checks off until the descent has begun.
						switch (jumpMode)
						{
						case 0:
							vSpeed = 3.25f;
							fallCount = 0;
							break;
						case 1:
							vSpeed = 5f;
							fallCount = 30;
							break;
						default:
							vSpeed = 1.5f;
							fallCount = 20;
							break;
						}
						jumpParticle.Play();
						jumpMode = 0;
						locMode = MoveCharacterBase.LocationMode.FLY;
						switch (MoveDirection)
						{
						case MoveCharacterBase.ObjectDirection.LEFT:
							bodySS.setAnime(jumpId, 1, 0, Speed);
							break;
						default:
							bodySS.setAnime(jumpId + 1, 1, 0, Speed);
							break;
						}
						bodyAttackPower = rollingAtkPow;
					}
					break;
				case 4:
				case 5:
					break;
				case 6:
					if (bodySS.AnimeEndFlag)
					{
						startWaiting();
					}
					break;
				}
				break;
			case MoveCharacterBase.LocationMode.FLY:
				break;
			// Arriving on the ground from a jump clears the spin rotation and turns around.
			case MoveCharacterBase.LocationMode.JUMP:
				atkRot = 0f;
				base.transform.localRotation = Quaternion.AngleAxis(atkRot, Vector3.back);
				startTurn();
				break;
			// A landing from a fall plays the jump-end animation in state 6. startWaiting follows
			// when that animation ends.
			case MoveCharacterBase.LocationMode.FALL:
				fz = 6;
				hSpeed = 0f;
				vSpeed = 0f;
				playSE(161, 0.85f, 1.05f);
				switch (MoveDirection)
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					bodySS.setAnime(jumpEndId, 1, 0, Speed);
					break;
				default:
					bodySS.setAnime(jumpEndId + 1, 1, 0, Speed);
					break;
				}
				break;
			}
			break;
		case MoveCharacterBase.LocationMode.FALL:
			switch (preLocMode)
			{
			// Leaving the ground by walking off an edge shows the jump animation; otherwise,
			// falling farther than the body height removes the character.
			case MoveCharacterBase.LocationMode.GROUND:
				switch (MoveDirection)
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					bodySS.setAnime(jumpId, 0, 0, Speed);
					break;
				default:
					bodySS.setAnime(jumpId + 1, 0, 0, Speed);
					break;
				}
				break;
			default:
				if (vOver > height)
				{
					taskOut();
				}
				break;
			}
			break;
		case MoveCharacterBase.LocationMode.JUMP:
			vSpeed -= gravity;
			// Fall speed is capped at 8 per frame.
			vSpeed = ((!(vSpeed < -8f)) ? vSpeed : (-8f));
			jumpAction();
			break;
		case MoveCharacterBase.LocationMode.FLY:
			vSpeed -= gravity;
			vSpeed = ((!(vSpeed < -8f)) ? vSpeed : (-8f));
			if (fallCount > 0)
			{
				fallCount--;
			}
			else if (checkFloor(ref actionPosition, out outV) && outV > 0f)
			{
				position = actionPosition;
				position.y += outV;
				position.y += height * 0.5f;
				if (checkCharacterSpace(ref position, this, true))
				{
					playSE(161, 0.85f, 1.05f);
					locMode = MoveCharacterBase.LocationMode.GROUND;
					atkRot = 0f;
					base.transform.localRotation = Quaternion.AngleAxis(atkRot, Vector3.back);
					startTurn();
					break;
				}
			}
			jumpAction();
			break;
		}
		return true;
	}
	public override bool groundBack()
	{
		// Once HP is gone, fz jumps to the dead state so the next groundFirst handles death. The
		// fz test keeps this from resetting a death that is already under way.
		if (nowHp < 1 && fz < deadSta)
		{
			fz = deadSta;
		}
		return true;
	}
}
