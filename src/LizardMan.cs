/*
 * Drives a ground enemy that walks back and forth, attacks the player, climbs ladders, jumps, and
 * carries a shield that breaks after enough guarded damage. groundFirst is a per-call state
 * machine keyed on locMode (ground, ladder, jump, fall) and on the sub-state fz. The helper start*
 * methods set speeds, fz and the animation together. groundBack turns damage into state: it sets
 * the death state, counts down shieldHp until fz 5 queues a shield break, and raises forceTurn on
 * a hit from behind. resetActionCharacter derives every speed and probe distance from Speed and
 * must run before walking starts.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class LizardMan : GroundCharacter
{
	public GameObject firePrefab;

	private SpriteStudioContainer mainSS;

	private float MoveSpeed;

	private float jumpSpeed;

	private float LadderSpeed;

	private bool ladderCheck;

	/// <summary>
	/// Bit 1 means a ladder was found at mid-body height and bit 2 means one was found 15 below the
	/// position; 1 climbs up, 2 climbs down, and 3 lets startLadder pick at random.
	/// </summary>
	private byte ladderFlg;

	/// <summary>
	/// X to snap to when climbing: the chosen ray hit plus 5.
	/// </summary>
	private float ladderX;

	/// <summary>
	/// Counts walking calls while no ladder is pending; once it passes 60, ladderCheck enables the
	/// ladder probe.
	/// </summary>
	private int actCnt;

	private float checkLength;

	private int deadId;

	private int turnId;

	private int ladderId;

	private int ladderEndId;

	private int walkId;

	private int jumpUpLId;

	private int jumpUpRId;

	private int jumpTopLId;

	private int jumpTopRId;

	private int jumpDownLId;

	private int jumpDownRId;

	private int jumpPreLId;

	private int jumpPreRId;

	private int shieldId;

	private int breakId;

	private int fireId;

	private int swordId;

	/// <summary>
	/// Incremented after each completed turn and reset on landing; above 2 it allows a random roof
	/// jump while walking.
	/// </summary>
	private int turnCount;

	/// <summary>
	/// Look-ahead distances for the upward and downward jump probes, set to 30 and 15 times
	/// jumpSpeed.
	/// </summary>
	private float checkDistU;

	private float checkDistD;

	/// <summary>
	/// Vertical launch speed stored when the jump wind-up starts and applied when it ends: 4 for a
	/// roof jump, 2 for a drop.
	/// </summary>
	private float jumpVSpd;

	private int firePow;

	private float fireSpd;

	private float fireShotSpd;

	private int maxShieldHp;

	private int shieldHp;

	/// <summary>
	/// Half-extent box (9, 8, 2 with the size set in groundInit) passed to checkRoofHall.
	/// </summary>
	private Vector3 myBox;

	private GameObject fireJoint;

	/// <summary>
	/// Set by groundBack on a back hit and cleared at the end of every groundFirst pass, so it only
	/// acts if that pass reaches the walking checks.
	/// </summary>
	private bool forceTurn;

	public int baseSwordPower = 2;

	public int hardestSwordPower = -1;

	public int baseFirePower = 2;

	public int hardestFirePower = -1;

	public float baseFireSpeed = 1f;

	public float hardestFireSpeed = -1f;

	public int baseShieldHp = 8;

	public int hardestShieldHp = -1;

	/// <summary>
	/// Walking uses walkId for left and walkId + 1 for right, the same L/R pairing used for turn,
	/// sword, fire, break, dead and ladder-end animations.
	/// </summary>
	private void startWalking()
	{
		int animeNo = walkId;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			hSpeed = 0f - MoveSpeed;
			break;
		default:
			animeNo = walkId + 1;
			hSpeed = MoveSpeed;
			break;
		}
		fz = 0;
		vSpeed = 0f;
		mainSS.setAnime(animeNo, 0, 0, Speed);
	}

	private void startFalling()
	{
		int animeNo;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			animeNo = jumpDownLId;
			break;
		default:
			animeNo = jumpDownRId;
			break;
		}
		fz = 0;
		vSpeed = 0f;
		hSpeed = 0f;
		mainSS.setAnime(animeNo, 0, 0, Speed);
	}

	private void startTurn()
	{
		int animeNo = turnId;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			break;
		default:
			animeNo++;
			break;
		}
		// Dropping ladderFlg makes a turn discard any pending ladder target.
		ladderFlg = 0;
		fz = 1;
		forceTurn = false;
		hSpeed = 0f;
		mainSS.setAnime(animeNo, 1, 0, Speed);
	}

	private byte getLadderPosition()
	{
		// Casts two horizontal rays of length width + 10 toward the facing side, one at mid-body
		// height and one 15 below the position, and records which of them hit a Ladder-tagged
		// object.
		byte result = 0;
		float num = 0f;
		float num2 = 0f;
		RaycastHit raycastHit = default(RaycastHit);
		Vector3 vec = actionPosition;
		vec.y += height * 0.5f;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			if (L2Math.MyRayCastOnTag(ref vec, 3, out raycastHit, width + 10f, "Ladder", uint.MaxValue))
			{
				num = raycastHit.point.x;
				result = 1;
			}
			vec.y = actionPosition.y - 15f;
			if (L2Math.MyRayCastOnTag(ref vec, 3, out raycastHit, width + 10f, "Ladder", uint.MaxValue))
			{
				num2 = raycastHit.point.x;
				result |= 2;
			}
			break;
		default:
			if (L2Math.MyRayCastOnTag(ref vec, 1, out raycastHit, width + 10f, "Ladder", uint.MaxValue))
			{
				num = raycastHit.point.x;
				result = 1;
			}
			vec.y = actionPosition.y - 15f;
			if (L2Math.MyRayCastOnTag(ref vec, 1, out raycastHit, width + 10f, "Ladder", uint.MaxValue))
			{
				num2 = raycastHit.point.x;
				result |= 2;
			}
			break;
		}
		// Once any ladder is found, the periodic check stops; it restarts only after startLadder
		// or a reset clears actCnt.
		if (result != 0)
		{
			ladderCheck = false;
		}
		switch (result)
		{
		case 0:
			return 0;
		case 1:
			ladderX = num;
			break;
		case 2:
			ladderX = num2;
			break;
		// Both rays hit: hits within 1 unit count as one ladder and keep result 3; otherwise the
		// hit nearer along the walking direction wins. Example, moving right with upper hit at 100
		// and lower at 120: num3 is 20, so the upper hit at 100 is kept with result 1.
		default:
		{
			float num3 = num2 - num;
			if (num3 < 1f && num3 > -1f)
			{
				ladderX = num;
				break;
			}
			if (num3 < 0f)
			{
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					ladderX = num;
					result = 1;
					break;
				default:
					ladderX = num2;
					result = 2;
					break;
				}
			}
			else
			{
				switch (MoveDirection)
				{
				case ObjectDirection.RIGHT:
					ladderX = num;
					result = 1;
					break;
				default:
					ladderX = num2;
					result = 2;
					break;
				}
			}
			break;
		}
		}
		ladderX += 5f;
		return result;
	}

	/// <summary>
	/// Runs only after the walker has passed ladderX, snapping x onto it before climbing.
	/// </summary>
	private void startLadder()
	{
		actionPosition.x = ladderX;
		mainSS.setAnime(ladderId, 0, 0, Speed);
		if (ladderFlg == 3)
		{
			// Random values 0, 2, 5, 6 and 9 pick downward, and any other value picks upward.
			switch (MoveCharacterBase.getRandom(10))
			{
			default:
				ladderFlg = 1;
				break;
			case 2:
			case 5:
			case 6:
			case 9:
			case 0:
				ladderFlg = 2;
				break;
			}
		}
		switch (ladderFlg)
		{
		case 1:
			vSpeed = LadderSpeed;
			fz = 0;
			break;
		case 2:
			vSpeed = 0f - LadderSpeed;
			// Going down starts a full body height lower, so the climb begins below the floor edge
			// rather than on it.
			actionPosition.y -= height;
			fz = 1;
			break;
		}
		ladderFlg = 0;
		actCnt = 0;
		hSpeed = 0f;
		ladderCheck = false;
		locMode = LocationMode.LADDER;
	}

	/// <summary>
	/// Reports whether a ledge above can be reached: the point checkDistU ahead must pass
	/// checkRoofHall, and from 40 above it the facing ray must stay clear for 60 while the ray with
	/// direction code 2 hits within 30.
	/// </summary>
	private bool checkRoofJump()
	{
		Vector3 position = default(Vector3);
		position.x = actionPosition.x;
		position.y = actionPosition.y;
		position.z = actionPosition.z;
		Vector3 direction;
		float num = 0f;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			// Rejects the jump if the probe point would pass the view's horizontal limit.
			if (actionPosition.x < myView.LimitLeft + checkDistU)
			{
				return false;
			}
			direction = Vector3.left;
			num = 0f - checkDistU;
			break;
		default:
			if (actionPosition.x > myView.LimitRight - checkDistU)
			{
				return false;
			}
			direction = Vector3.right;
			num = checkDistU;
			break;
		}
		position.x += num;
		if (checkRoofHall(ref position, ref myBox, 30f))
		{
			position.y += 40f;
			RaycastHit hit;
			if (!L2Math.MyRayCast(ref position, ref direction, out hit, 60f, true) && L2Math.MyRayCast(ref position, 2, out hit, 30f, true))
			{
				return true;
			}
		}
		return false;
	}

	private void startJumpAnime()
	{
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			mainSS.setAnime(jumpUpLId, 1, 0, Speed);
			hSpeed = 0f - jumpSpeed;
			break;
		default:
			mainSS.setAnime(jumpUpRId, 1, 0, Speed);
			hSpeed = jumpSpeed;
			break;
		}
		locMode = LocationMode.JUMP;
		playSE(160, 1f, 1f);
		if (jumpParticle != null)
		{
			jumpParticle.Play();
		}
		fz = 0;
	}

	/// <summary>
	/// Wind-up before a jump: the lizard stands still in fz 7 until the animation ends, then
	/// startJumpAnime launches it with jumpVSpd.
	/// </summary>
	private void startJumpPreAction()
	{
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			mainSS.setAnime(jumpPreLId, 1, 0, Speed);
			break;
		default:
			mainSS.setAnime(jumpPreRId, 1, 0, Speed);
			break;
		}
		hSpeed = 0f;
		vSpeed = 0f;
		fz = 7;
	}

	/// <summary>
	/// True when there is no floor within 10 at checkDistD + 15 ahead, and no wall within
	/// checkDistD on the facing side from 40 below the current position, meaning a drop is
	/// possible. With Speed 1 the floor probe sits 30 ahead.
	/// </summary>
	private bool downCheck()
	{
		float distance = 0f;
		Vector3 position = actionPosition;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			position.x -= checkDistD + 15f;
			if (!checkFloor(ref position, 10f, out distance))
			{
				position.x = actionPosition.x;
				position.y -= 40f;
				if (!checkLeftWall(ref position, checkDistD, out distance, true))
				{
					return true;
				}
			}
			break;
		default:
			position.x += checkDistD + 15f;
			if (!checkFloor(ref position, 10f, out distance))
			{
				position.x = actionPosition.x;
				position.y -= 40f;
				if (!checkRightWall(ref position, checkDistD, out distance, true))
				{
					return true;
				}
			}
			break;
		}
		return false;
	}

	private void shieldBreak()
	{
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			mainSS.setAnime(breakId, 1, 0, Speed);
			break;
		default:
			mainSS.setAnime(breakId + 1, 1, 0, Speed);
			break;
		}
		// The effect is released from the player right after starting, so it is not tied to this
		// object.
		int id = getL2Core().seManager.playSE(base.gameObject, 88, 1f, 0.9f);
		getL2Core().seManager.releaseGameObjectFromPlayer(id);
		fz = 6;
	}

	public override bool groundFirst()
	{
		// Falling below the view bottom removes the task, except while on a ladder, where the
		// climb-down start deliberately sits lower.
		if (actionPosition.y < myView.ViewBottom && locMode != LocationMode.LADDER)
		{
			taskOut();
			return true;
		}
		float distance;
		// The death setup runs once; fz++ moves past DeadSTANo so later calls return immediately.
		if (fz == DeadSTANo)
		{
			if (locMode == LocationMode.GROUND)
			{
				hSpeed = 0f;
			}
			else
			{
				locMode = LocationMode.FALL;
			}
			switch (MoveDirection)
			{
			case ObjectDirection.LEFT:
				mainSS.setAnime(deadId, 1, 0, Speed);
				break;
			default:
				mainSS.setAnime(deadId + 1, 1, 0, Speed);
				break;
			}
			changeEnemyDamageColor();
			taskDead();
			fz++;
			return true;
		}
		if (fz > DeadSTANo)
		{
			return true;
		}
		switch (locMode)
		{
		case LocationMode.GROUND:
			switch (preLocMode)
			{
			case LocationMode.GROUND:
				// Ground sub-states: 0 walking, 1 turning, 2 sword, 3 fire wind-up, 4 fire
				// recovery, 5 shield break pending, 6 break animation, 7 jump wind-up.
				switch (fz)
				{
				case 0:
					if (ladderFlg == 0)
					{
						actCnt++;
						if (actCnt > 60)
						{
							ladderCheck = true;
						}
					}
					// Either of bits 0x2 and 0x8 in limitFlg pushes the position back by hOver and
					// turns the lizard around.
					if ((limitFlg & 0xA) != 0)
					{
						actionPosition.x += hOver;
						startTurn();
					}
					else
					{
						switch (MoveDirection)
						{
						case ObjectDirection.LEFT:
							if (checkPlayerInSight(100f))
							{
								// A player within 45 ahead gets the sword, and a farther one gets
								// a fireball; both stop walking.
								float num = actionPosition.x - pl.getPlayerPositon().x;
								hSpeed = 0f;
								if (num < 45f)
								{
									mainSS.setAnime(swordId, 1, 0, Speed);
									playSE(59, 1f, 0.8f);
									fz = 2;
								}
								else
								{
									mainSS.setAnime(fireId, 1, 0, Speed);
									fz = 3;
								}
							}
							else if ((collHitFlag & 8) != 0)
							{
								startTurn();
							}
							else if (checkLeftFloorEdge(ref actionPosition, out distance))
							{
								// At a floor edge, random values 1, 2 and 5 try a roof jump before
								// a drop, values 3, 6, 7 and 8 turn, and the rest try a drop
								// before a roof jump. If neither jump is possible, fz stays 0 and
								// walking continues.
								switch (MoveCharacterBase.getRandom(10))
								{
								case 1:
								case 2:
								case 5:
									if (checkRoofJump())
									{
										startJumpPreAction();
										jumpVSpd = 4f;
									}
									else if (downCheck())
									{
										startJumpPreAction();
										jumpVSpd = 2f;
									}
									break;
								default:
									if (downCheck())
									{
										startJumpPreAction();
										jumpVSpd = 2f;
									}
									else if (checkRoofJump())
									{
										startJumpPreAction();
										jumpVSpd = 4f;
									}
									break;
								case 3:
								case 6:
								case 7:
								case 8:
									startTurn();
									break;
								}
							}
							else if (forceTurn)
							{
								startTurn();
							}
							else if (turnCount > 2 && checkRoofJump())
							{
								// After several turns, random values 1 and 5 take the roof jump;
								// any other value lowers turnCount, so the chance comes back on
								// later calls.
								switch (MoveCharacterBase.getRandom(10))
								{
								default:
									turnCount--;
									break;
								case 5:
								case 1:
									startJumpPreAction();
									jumpVSpd = 4f;
									break;
								}
							}
							break;
						default:
							if (checkPlayerInSight(100f))
							{
								float num2 = pl.getPlayerPositon().x - actionPosition.x;
								hSpeed = 0f;
								if (num2 < 45f)
								{
									mainSS.setAnime(swordId + 1, 1, 0, Speed);
									playSE(59, 1f, 0.8f);
									fz = 2;
								}
								else
								{
									mainSS.setAnime(fireId + 1, 1, 0, Speed);
									fz = 3;
								}
							}
							else if ((collHitFlag & 4) != 0)
							{
								startTurn();
							}
							else if (checkRightFloorEdge(ref actionPosition, out distance))
							{
								switch (MoveCharacterBase.getRandom(10))
								{
								case 1:
								case 2:
								case 5:
									if (checkRoofJump())
									{
										startJumpPreAction();
										jumpVSpd = 4f;
									}
									else if (downCheck())
									{
										startJumpPreAction();
										jumpVSpd = 2f;
									}
									break;
								default:
									if (downCheck())
									{
										startJumpPreAction();
										jumpVSpd = 2f;
									}
									else if (checkRoofJump())
									{
										startJumpPreAction();
										jumpVSpd = 4f;
									}
									break;
								case 3:
								case 6:
								case 7:
								case 8:
									startTurn();
									break;
								}
							}
							else if (forceTurn)
							{
								startTurn();
							}
							else if (turnCount > 2 && checkRoofJump())
							{
								switch (MoveCharacterBase.getRandom(10))
								{
								default:
									turnCount--;
									break;
								case 5:
								case 1:
									startJumpPreAction();
									jumpVSpd = 4f;
									break;
								}
							}
							break;
						}
						// Ladder handling runs only if nothing above left walking state, and
						// climbing starts once the position crosses ladderX in the walking
						// direction.
						if (fz == 0)
						{
							if (ladderFlg == 0 && ladderCheck)
							{
								ladderFlg = getLadderPosition();
							}
							if (ladderFlg != 0)
							{
								switch (MoveDirection)
								{
								case ObjectDirection.LEFT:
									if (actionPosition.x < ladderX)
									{
										startLadder();
									}
									break;
								default:
									if (actionPosition.x > ladderX)
									{
										startLadder();
									}
									break;
								}
							}
						}
					}
					break;
				case 1:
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
						turnCount++;
						startWalking();
					}
					break;
				case 2:
					if (mainSS.AnimeEndFlag)
					{
						startWalking();
					}
					break;
				case 3:
					// The bullet is spawned when animation flag 0 is raised mid-animation, not at
					// the end, and fz 4 makes sure it fires only once. Angle PI aims left and 0
					// aims right.
					if (mainSS.getAnimeFlag(0) != 0)
					{
						fz = 4;
						StraitEnemyBullet component = Object.Instantiate(firePrefab, fireJoint.transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
						component.initTask();
						switch (MoveDirection)
						{
						case ObjectDirection.LEFT:
							component.setBulletParameter(firePow, fireShotSpd, fireSpd, Mathf.PI, "fireL", false);
							break;
						default:
							component.setBulletParameter(firePow, fireShotSpd, fireSpd, 0f, "fireR", false);
							break;
						}
						playSE(9, 1f, 1.1f);
					}
					break;
				case 4:
					if (mainSS.AnimeEndFlag)
					{
						startWalking();
					}
					break;
				case 5:
					shieldBreak();
					hSpeed = 0f;
					break;
				case 6:
					if (mainSS.AnimeEndFlag)
					{
						shieldHp = maxShieldHp;
						startWalking();
					}
					break;
				case 7:
					if (mainSS.AnimeEndFlag)
					{
						startJumpAnime();
						vSpeed = jumpVSpd;
						jumpParticle.Play();
					}
					break;
				}
				break;
			case LocationMode.LADDER:
				break;
			default:
				// Just landed from a jump or fall: stop, reset turnCount and resume walking,
				// unless a shield break is pending or already playing.
				turnCount = 0;
				hSpeed = 0f;
				vSpeed = 0f;
				landingParticle.Play();
				switch (fz)
				{
				default:
					startWalking();
					break;
				case 5:
					shieldBreak();
					hSpeed = 0f;
					break;
				case 6:
					if (mainSS.AnimeEndFlag)
					{
						shieldHp = maxShieldHp;
						startWalking();
					}
					break;
				}
				break;
			}
			break;
		case LocationMode.LADDER:
			// A shield break on a ladder knocks the lizard off into a fall.
			if (fz == 5)
			{
				shieldBreak();
				hSpeed = 0f;
				vSpeed = 0f;
				locMode = LocationMode.FALL;
				break;
			}
			switch (fz)
			{
			// Ladder sub-states: 0 climbing up, 1 climbing down, 2 stepping over the top, 3
			// waiting for the ladder-end animation.
			case 0:
				if (checkRoof(ref actionPosition, out distance))
				{
					// Near the roof, the lizard leaves the ladder only if a body fits at height +
					// 15 (31) above. Otherwise it reverses to climbing down.
					if (distance > -height * 0.5f)
					{
						Vector3 canPos = actionPosition;
						canPos.y += height + 15f;
						if (checkCharacterSpace(ref canPos, this, true))
						{
							int animeNo = ladderEndId;
							if (MoveDirection == ObjectDirection.RIGHT)
							{
								animeNo++;
							}
							mainSS.setAnime(animeNo, 1, 0, Speed);
							fz = 2;
							vSpeed = 0f;
						}
						else
						{
							fz = 1;
							vSpeed *= -1f;
						}
					}
				}
				else if ((limitFlg & 1) != 0)
				{
					actionPosition.y += vOver;
					fz = 1;
					vSpeed *= -1f;
				}
				break;
			case 1:
				if (checkFloor(ref actionPosition, out distance))
				{
					// Only a positive floor distance ends the descent, snapping onto the floor and
					// walking.
					if (distance > 0f)
					{
						actionPosition.y += distance;
						locMode = LocationMode.GROUND;
						startWalking();
					}
				}
				else if ((limitFlg & 4) != 0)
				{
					actionPosition.y += vOver;
					fz = 0;
					vSpeed *= -1f;
				}
				break;
			case 2:
				// Rises a quarter height (4) per call until a floor is found under the new
				// position, then snaps onto it.
				actionPosition.y += height * 0.25f;
				if (checkFloor(ref actionPosition, out distance))
				{
					actionPosition.y += distance;
					fz = 3;
				}
				break;
			case 3:
				if (mainSS.AnimeEndFlag)
				{
					locMode = LocationMode.GROUND;
					startWalking();
				}
				break;
			}
			break;
		case LocationMode.JUMP:
			if (fz == 5)
			{
				shieldBreak();
				hSpeed = 0f;
				break;
			}
			// The jump turns into a fall once vertical speed drops below 0.5, and the top-of-jump
			// animation shows only if no other sub-state is active.
			if (vSpeed < 0.5f)
			{
				locMode = LocationMode.FALL;
				if (fz == 0)
				{
					switch (MoveDirection)
					{
					case ObjectDirection.LEFT:
						mainSS.setAnime(jumpTopLId, 1, 0, Speed);
						break;
					default:
						mainSS.setAnime(jumpTopRId, 1, 0, Speed);
						break;
					}
				}
			}
			break;
		case LocationMode.FALL:
			switch (preLocMode)
			{
			case LocationMode.GROUND:
				startFalling();
				break;
			default:
				switch (fz)
				{
				case 0:
					// The fall animation starts once downward speed passes 2, and fz 1 keeps it
					// from restarting.
					if (vSpeed < -2f)
					{
						switch (MoveDirection)
						{
						case ObjectDirection.LEFT:
							mainSS.setAnime(jumpDownLId, 1, 0, Speed);
							break;
						default:
							mainSS.setAnime(jumpDownRId, 1, 0, Speed);
							break;
						}
						fz = 1;
					}
					break;
				case 5:
					shieldBreak();
					hSpeed = 0f;
					break;
				}
				break;
			}
			break;
		default:
			locMode = LocationMode.FALL;
			break;
		}
		forceTurn = false;
		return true;
	}

	public override bool groundBack()
	{
		// Damage is handled only before death. Guarded damage wears the shield down; when it runs
		// out, shieldHp refills at once and fz 5 queues the break, which groundFirst plays in any
		// location mode.
		if (fz < deadSta)
		{
			if (nowHp < 1)
			{
				fz = deadSta;
			}
			else
			{
				if (totalGuard > 0)
				{
					shieldHp -= totalGuard;
					if (shieldHp < 1)
					{
						shieldHp = maxShieldHp;
						fz = 5;
					}
				}
				if (backHit)
				{
					forceTurn = true;
				}
			}
		}
		return true;
	}

	public override void groundInit()
	{
		// Animation ids are looked up by name once here; right-facing variants without their own
		// name are the left id + 1.
		mainSS = SSContainers[0];
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		jumpUpLId = mainSS.getAnimeIndexNo("jumpLup");
		jumpUpRId = mainSS.getAnimeIndexNo("jumpRup");
		jumpTopLId = mainSS.getAnimeIndexNo("jumpLtop");
		jumpTopRId = mainSS.getAnimeIndexNo("jumpRtop");
		jumpDownLId = mainSS.getAnimeIndexNo("jumpLdown");
		jumpDownRId = mainSS.getAnimeIndexNo("jumpRdown");
		jumpPreLId = mainSS.getAnimeIndexNo("jumpLpre");
		jumpPreRId = mainSS.getAnimeIndexNo("jumpRpre");
		swordId = mainSS.getAnimeIndexNo("swordL");
		shieldId = mainSS.getAnimeIndexNo("shieldL");
		breakId = mainSS.getAnimeIndexNo("breakL");
		fireId = mainSS.getAnimeIndexNo("fireL");
		deadId = mainSS.getAnimeIndexNo("deadL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		ladderId = mainSS.getAnimeIndexNo("updown");
		ladderEndId = mainSS.getAnimeIndexNo("updownEndL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		fireJoint = mainSS.getPartsJointObject("joint");
		mainSS.setAnimeActive(false);
		// Collision size 18 by 16; myBox is derived from it, so change them together.
		width = 18f;
		height = 16f;
		myBox.x = width * 0.5f;
		myBox.y = height * 0.5f;
		myBox.z = 2f;
		setCenterHeightMode(0);
		gravity = 0.125f;
		nowHp = 1;
		checkLength = 416f;
		pl = sys.getPlayer();
		// Jump and turn particles are moved down by half the height (-8).
		Vector3 tmp = jumpParticle.transform.localPosition;
		tmp.y = -0.5f * height;
		jumpParticle.transform.localPosition = tmp;
		turnParticle.transform.localPosition = tmp;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			// Each tuned stat comes from getLevelModValue with its base and hardest setting.
			weaponAttackPower = getLevelModValue(baseSwordPower, hardestSwordPower);
			firePow = getLevelModValue(baseFirePower, hardestFirePower);
			fireSpd = getLevelModValue(baseFireSpeed, hardestFireSpeed);
			maxShieldHp = getLevelModValue(baseShieldHp, hardestShieldHp);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			nowHp = 1;
		}
		// A lizard with no HP, or one whose parameters fail to reset, removes itself instead of
		// respawning.
		if (nowHp <= 0)
		{
			taskOut();
		}
		else if (!resetParameter())
		{
			taskOut();
		}
		else
		{
			fz = 0;
			forceTurn = false;
			// All motion scales with Speed. Example, Speed 2: walk 1, ladder 0.7, jump 2, roof
			// probe 60, drop probe 30.
			MoveSpeed = 0.5f * Speed;
			LadderSpeed = 0.35f * Speed;
			jumpSpeed = 1f * Speed;
			checkDistU = jumpSpeed * 30f;
			checkDistD = jumpSpeed * 15f;
			fireShotSpd = 2.5f * fireSpd;
			ladderFlg = 0;
			groundReset();
			mainSS.setAnimeActive(true);
			mainSS.setColor(1f, 0f, 0f, 0f);
			// The shield starts full, and the start animation depends on whether groundReset left
			// the lizard on the ground.
			shieldHp = maxShieldHp;
			switch (locMode)
			{
			case LocationMode.GROUND:
				startWalking();
				break;
			default:
				startFalling();
				break;
			}
			ladderFlg = 0;
			actCnt = 0;
		}
	}

	public override void Final()
	{
		// The color blend is destroyed while mainSS is still referenced, and before the base
		// cleanup.
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
