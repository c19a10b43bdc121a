/*
 * Runs a ground enemy as a state machine held in fz: it waits, walks, turns at walls and floor
 * edges, and attacks with a spawned beam while the player is in sight. Once it has turned twice
 * since its last jump, it also tries to jump to a floor above, below or across a gap. groundFirst
 * advances the state on each pass, and groundBack turns low hp into the dead state and a back hit
 * into a turn request. The start* helpers and setJumpParameter each set the animation, the speeds
 * and the next fz together. Left-facing clips use the stored index and right-facing clips use the
 * index plus one.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Basilisk : GroundCharacter
{
	/// <summary>
	/// Spawned at the joint part's position in attack state 4. The resulting DeathBeamScript stays
	/// in deathBeam until one of the stop paths clears it.
	/// </summary>
	public GameObject deathBeamPrefab;

	/// <summary>
	/// Passed with hardestWalkCount to getLevelModValue on each reset. The result becomes
	/// walkCount, the number of finished walk loops before the enemy may stop to wait.
	/// </summary>
	public int baseWalkCount = 3; //歩く回数

	public int hardestWalkCount = -1; //歩く回数

	private SpriteStudioContainer mainSS;	
	private int deadId;
	/// <summary>
	/// Clip indices looked up by name in groundInit. The attack ids are used plus 2 for the
	/// wind-up, plus 0 for the loop and plus 1 for the wind-down.
	/// </summary>
	private int attackLId;
	private int attackRId;
	private int jumpId;
	private int turnId;
	private int waitId;
	private int walkId;
	private int walkCount;
	private float walkSpeed;
	private int waitCount;
	/// <summary>
	/// A counter shared between states: it holds frames waited in state 0, walk loops finished in
	/// state 1, and hover frames left during a level hop.
	/// </summary>
	private int count;
	/// <summary>
	/// Counts turns since the last jump; startTurn sets upCheck from the second turn on.
	/// </summary>
	private int turnCount;
	private int jumpFrame;
	private int fringFrame;
	private DeathBeamScript deathBeam;
	private GameObject jointObj;
	/// <summary>
	/// Box extent for the floor probes' box casts: 18 by half the height (9) by 4.
	/// </summary>
	private Vector3 colRect;
	/// <summary>
	/// Height of the floor a jump aims for. setJumpParameter compares it with the current y to
	/// choose between rising, dropping and a level hop.
	/// </summary>
	private float targetY;
	/// <summary>
	/// While set, a floor edge triggers the jump search and walking checks for a higher ledge on
	/// every pass. startTurn sets it and startWait clears it.
	/// </summary>
	private bool upCheck;	
	/// <summary>
	/// Set by groundBack on a back hit and cleared at the end of groundFirst. It causes a turn only
	/// if that groundFirst pass is in the wait or walk state on the ground.
	/// </summary>
	private bool forceTurn;

	/// <summary>
	/// Stops movement, enters state 0 and drops upCheck, so after a pause the enemy must turn again
	/// before it searches for floors.
	/// </summary>
	private void startWait()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(waitId, 0, 0, Speed);
				break;

			default:
				mainSS.setAnime(waitId + 1, 0, 0, Speed);
				break;
		}
		upCheck = false;
		hSpeed = 0;
		vSpeed = 0;
		fz = 0;
	}

	/// <summary>
	/// Enters state 1 and sets horizontal speed by facing. count is left untouched, so each caller
	/// decides whether the walk-loop tally restarts.
	/// </summary>
	private void startWalk()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(walkId, 1, 0, Speed);
				hSpeed = -walkSpeed;
				break;

			default:
				mainSS.setAnime(walkId + 1, 1, 0, Speed);
				hSpeed = walkSpeed;
				break;
		}
		fz = 1;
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
		forceTurn = false;
		hSpeed = 0;
		vSpeed = 0;
		fz = 2;
		turnParticle.Play();
		// turnCount is cleared only when a jump starts, so the second turn without a jump, and
		// every turn after it, enables the floor search.
		turnCount++;
		if (turnCount > 1)
		{
			upCheck = true;
		}
	}

	/// <summary>
	/// Returns true if either probe finds a floor. The probe that succeeds leaves its height in
	/// targetY, and upfirst only decides which probe runs first.
	/// </summary>
	private bool searchFloor(bool upfirst)
	{
		if (upfirst)
		{
			if (checkUpFloor())
			{
				return true;
			}
			else if (checkDownFloor())
			{
				return true;
			}
		}
		else
		{
			if (checkDownFloor())
			{
				return true;
			}
			else if (checkUpFloor())
			{
				return true;
			}
		}		
		return false;
	}

	/// <summary>
	/// Looks for a higher ledge ahead. With y at 100 and width 20, it box-casts 30 ahead from y 110
	/// up to 132 and fails on any hit. From y 160 it then needs a 60-long ray with code 3 (left) or
	/// 1 (right) to hit nothing, and a 30-long code 2 ray 60 ahead of the body to hit. On success
	/// targetY becomes 132.
	/// </summary>
	private bool checkUpFloor()
	{
		RaycastHit Hit;
		Vector3 pos = actionPosition, posEnd;
		pos.y += 10;
		float h = 0;
		posEnd = pos;
		posEnd.y += 22;
		h = posEnd.y;

		if (h > myView.LimitTop)
		{
			return false;
		}
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				pos.x -= (20 + width * 0.5f);
				if (pos.x < myView.LimitLeft)
				{
					return false;
				}
				posEnd.x = pos.x;
				if (L2Math.MyBoxCast(ref pos, ref posEnd, ref colRect, out Hit, true, 8192u))
				{
					return false;
				}
				pos.y = actionPosition.y + 60;
				if (L2Math.MyRayCast(ref pos, 3, out Hit, 60))
				{
					return false;
				}
				pos.x = actionPosition.x - 60;
				if (!L2Math.MyRayCast(ref pos, 2, out Hit, 30))
				{
					return false;
				}
				break;

			default:
				pos.x += (20 + width * 0.5f);
				if (pos.x > myView.LimitRight)
				{
					return false;
				}
				posEnd.x = pos.x;
				if (L2Math.MyBoxCast(ref pos, ref posEnd, ref colRect, out Hit, true, 8192u))
				{
					return false;
				}
				pos.y = actionPosition.y + 60;
				if (L2Math.MyRayCast(ref pos, 1, out Hit, 60))
				{
					return false;
				}
				pos.x = actionPosition.x + 60;
				if (!L2Math.MyRayCast(ref pos, 2, out Hit, 30))
				{
					return false;
				}
				break;
		}
		targetY = h;
		return true;
	}

	/// <summary>
	/// Mirror of checkUpFloor for a lower ledge. The box cast runs from y+10 down to y-12, the rays
	/// start 60 below the body, and targetY becomes y-12 (88 when y is 100).
	/// </summary>
	private bool checkDownFloor()
	{
		RaycastHit Hit;
		Vector3 pos = actionPosition, posEnd;
		pos.y += 10;
		float h = 0;
		posEnd = pos;
		posEnd.y -= 22;
		h = posEnd.y;
		if (h < myView.LimitBottom)
		{
			return false;
		}
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				pos.x -= (20 + width * 0.5f);
				if (pos.x < myView.LimitLeft)
				{
					return false;
				}
				posEnd.x = pos.x;
				if (L2Math.MyBoxCast(ref pos, ref posEnd, ref colRect, out Hit, true, 8192u))
				{
					return false;
				}
				pos.y = actionPosition.y - 60;
				if (L2Math.MyRayCast(ref pos, 3, out Hit, 60))
				{
					return false;
				}
				pos.x = actionPosition.x - 60;
				if (!L2Math.MyRayCast(ref pos, 2, out Hit, 30))
				{
					return false;
				}
				break;

			default:
				pos.x += (20 + width * 0.5f);
				if (pos.x > myView.LimitRight)
				{
					return false;
				}
				posEnd.x = pos.x;
				if (L2Math.MyBoxCast(ref pos, ref posEnd, ref colRect, out Hit, true, 8192u))
				{
					return false;
				}
				pos.y = actionPosition.y - 60;
				if (L2Math.MyRayCast(ref pos, 1, out Hit, 60))
				{
					return false;
				}
				pos.x = actionPosition.x + 60;
				if (!L2Math.MyRayCast(ref pos, 2, out Hit, 30))
				{
					return false;
				}
				break;
		}
		targetY = h;
		return true;
	}

	/// <summary>
	/// When the sight check of 120 passes, starts the wind-up in state 3 and stops any living beam.
	/// It then returns true so the caller skips its own wait or walk logic.
	/// </summary>
	private bool checkPlayer()
	{
		if (checkPlayerInSight(120))
		{
			switch (MoveDirection)
			{
				case ObjectDirection.LEFT:
					mainSS.setAnime(attackLId + 2, 1, 0, Speed);
					break;

				default:
					mainSS.setAnime(attackRId + 2, 1, 0, Speed);
					break;
			}

			hSpeed = 0;
			vSpeed = 0;
			fz = 3;

			if (deathBeam != null)
			{
				deathBeam.stopDeathBeam();
				deathBeam = null;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Upward, vSpeed is jumpFrame*0.9*gravity: at Speed 1, jumpFrame is 32, so vSpeed is 3.6.
	/// Downward, it starts with a small hop of 5*gravity (0.625). At the same height it rises at 2
	/// in JUMP mode, and count holds fringFrame hover frames. fz returns to 0 so that landing leads
	/// to waiting.
	/// </summary>
	private void setJumpParameter()
	{
		count = 0;
		// Because turnCount is cleared here, two more turns are needed before upCheck is set
		// again.
		turnCount = 0;

		if (targetY > actionPosition.y)
		{ //上へジャンプ
			vSpeed = jumpFrame * 0.90f * gravity;
			locMode = LocationMode.THREWFALL;
		}
		else if (targetY < actionPosition.y)
		{ //下へ落ちる
			vSpeed = gravity * 5;
			locMode = LocationMode.THREWFALL;
		}
		else
		{ //フリングジャンプ
			vSpeed = 2;
			locMode = LocationMode.JUMP;
			count = fringFrame;
		}

		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(jumpId, 0, 0, Speed);
				break;

			default:
				mainSS.setAnime(jumpId + 1, 0, 0, Speed);
				break;
		}
		jumpParticle.Play();
		if (deathBeam != null)
		{
			deathBeam.stopDeathBeam();
			deathBeam = null;
		}
		fz = 0;
	}

	/// <summary>
	/// Dead states return early, and sinking past the bottom limit removes the task. Otherwise the
	/// branch depends on locMode and on preLocMode, which tells the first frame of landing or
	/// leaving the ground apart from steady ground frames.
	/// </summary>
	public override bool groundFirst()
	{
		float checkedFloorY;
		switch (fz)
		{
			/*************************************************
			 * hit後
			 */
			case DeadSTANo:
				// Moving past DeadSTANo sends later passes into the early return below, so the
				// death setup runs once.
				fz++;
				taskDead();
				changeEnemyDamageColor();
				switch (MoveDirection) {
					case ObjectDirection.LEFT:
						mainSS.setAnime (deadId, 1, 0, 1);
						break;

					default:
						mainSS.setAnime (deadId + 1, 1, 0, 1);
						break;
				}
				return true;

			default:
				if (fz > DeadSTANo)
				{
					return true;
				}
				break;
		}

		// With the checked limit bit set, sinking more than the body height past the limit removes
		// the enemy.
		if ((limitFlg & 4) != 0 && vOver < -height)
		{
			taskOut();
			return true;
		}

		switch (locMode)
		{
			//================================================================================================
			//接地
			//================================================================================================
			case LocationMode.GROUND:
				switch (preLocMode)
				{
					case LocationMode.GROUND:
						switch (fz)
						{
							//地上待機
							case 0:
								//プレイヤー捕捉
								if (checkPlayer())
								{
									//何もしない
								}
								else if (forceTurn)
								{
									count = 0;
									startTurn();
								}
								//待機アニメ終了待ち
								else
								{
									count++;
									// With Speed 1, waitCount is 60, so walking resumes on the
									// 61st waiting pass.
									if (count > waitCount)
									{
										count = 0;
										startWalk();
									}
								}
								break;
							//歩き
							case 1:
								//プレイヤー捕捉
								if (checkPlayer())
								{
									//何もしない
								}
								else if (forceTurn)
								{
									startTurn();
								}
								else
								{
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											// A wall hit or the left limit causes an immediate
											// turn, before any edge check.
											if ((collHitFlag & 8) != 0 || (limitFlg & 8) != 0)
											{
												startTurn();
											}
											else if (checkLeftFloorEdge(ref actionPosition, out checkedFloorY))
											{
												// Without upCheck, an edge always causes a turn.
												if (upCheck)
												{
													RaycastHit Hit;
													Vector3 pos = actionPosition;
													pos.y += 10;
													// Rolls 3, 6 and 9 try a level hop: the code 3 ray
													// must hit nothing, and a code 2 ray 60 further left
													// must hit, otherwise the enemy turns. Rolls 1, 4
													// and 7 search upward first, 0, 2 and 5 search
													// downward first, and any other value turns.
													switch (getRandom(10))
													{
														case 3:
														case 6:
														case 9:
															if (!L2Math.MyRayCast(ref pos, 3, out Hit, 60))
															{
																pos.x -= 60;
																if (pos.x < myView.LimitLeft)
																{
																	startTurn();
																}
																else
																{

																	if (L2Math.MyRayCast(ref pos, 2, out Hit, 20))
																	{
																		// Setting targetY to the current height makes
																		// setJumpParameter choose the level hop.
																		targetY = actionPosition.y;
																		setJumpParameter();
																	}
																	else
																	{
																		startTurn();
																	}
																}
															}
															else
															{
																startTurn();
															}
															break;
														case 1:
														case 4:
														case 7:
															if (searchFloor(true))
															{
																setJumpParameter();
															}
															else
															{
																startTurn();
															}
															break;
														case 0:
														case 2:
														case 5:
															if (searchFloor(false))
															{
																setJumpParameter();
															}
															else
															{
																startTurn();
															}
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
											else if (mainSS.AnimeEndFlag)
											{
												count++;
												// Past walkCount loops, every loop end rolls: 1, 4,
												// 5 or 9 stops to wait. Other rolls keep walking
												// without clearing count, so each later loop end
												// rolls again.
												if (count > walkCount)
												{
													switch (getRandom(10))
													{
														case 1:
														case 4:
														case 5:
														case 9:
															count = 0;
															startWait();
															break;
														default:
															startWalk();
															break;
													}
												}
												else
												{
													startWalk();
												}
											}
											else if (upCheck)
											{
												// While upCheck holds, a reachable higher ledge
												// ahead is taken even in mid-walk.
												if (checkUpFloor())
												{
													setJumpParameter();
												}
											}
											break;

										default:
											// Mirror of the left branch, using the right-side wall
											// and limit bits and probe codes 1 and 2.
											if ((collHitFlag & 4) != 0 || (limitFlg & 2) != 0)
											{
												startTurn();
											}
											//右狩り場の端
											else if (checkRightFloorEdge(ref actionPosition, out checkedFloorY))
											{
												if (upCheck)
												{
													RaycastHit Hit;
													Vector3 pos = actionPosition;
													pos.y += 10;
													switch (getRandom(10))
													{
														case 3:
														case 6:
														case 9:
															if (!L2Math.MyRayCast(ref pos, 1, out Hit, 60))
															{
																pos.x += 60;
																if (pos.x > myView.LimitRight)
																{
																	startTurn();
																}
																else
																{

																	if (L2Math.MyRayCast(ref pos, 2, out Hit, 20))
																	{
																		targetY = actionPosition.y;
																		setJumpParameter();
																	}
																	else
																	{
																		startTurn();
																	}
																}
															}
															else
															{
																startTurn();
															}
															break;
														case 1:
														case 4:
														case 7:
															if (searchFloor(true))
															{
																setJumpParameter();
															}
															else
															{
																startTurn();
															}
															break;
														case 0:
														case 2:
														case 5:
															if (searchFloor(false))
															{
																setJumpParameter();
															}
															else
															{
																startTurn();
															}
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
											else if (mainSS.AnimeEndFlag)
											{
												count++;
												if (count > walkCount)
												{
													switch (getRandom(10))
													{
														case 1:
														case 4:
														case 5:
														case 9:
															count = 0;
															startWait();
															break;
														default:
															startWalk();
															break;
													}
												}
												else
												{
													startWalk();
												}
											}
											else if (upCheck)
											{
												if (checkUpFloor())
												{
													setJumpParameter();
												}
											}
											break;
									}

								}

								break;
							//ターン
							case 2:
								// Facing flips only after the turn clip ends, so startWalk reads
								// the new direction.
								if (mainSS.AnimeEndFlag)
								{
									//方向反転
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											MoveDirection = ObjectDirection.RIGHT;
											break;

										default:
											MoveDirection = ObjectDirection.LEFT;
											break;
									}
									startWalk();
								}
								break;

							//攻撃
							case 3:
								// After the wind-up ends, the looping attack clip starts, and
								// state 4 spawns the beam on the next pass.
								if (mainSS.AnimeEndFlag)
								{
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											mainSS.setAnime(attackLId, 0, 0, Speed);
											break;

										default:
											mainSS.setAnime(attackRId, 0, 0, Speed);
											break;
									}
									fz++;
								}
								break;
							//攻撃中
							case 4:
								if (checkPlayerInSight(120))
								{
									// The beam is created at the joint part's world position and
									// given its owner and facing.
									deathBeam = Instantiate(deathBeamPrefab, jointObj.transform.position, Quaternion.identity).GetComponent<DeathBeamScript>();
									deathBeam.initTask();
									deathBeam.setDeathBeam(gameObject, MoveDirection);
									fz++;
								}
								else
								{
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											mainSS.setAnime(attackLId + 1, 1, 0, Speed);
											break;

										default:
											mainSS.setAnime(attackRId + 1, 1, 0, Speed);
											break;
									}
									if (deathBeam != null)
									{
										deathBeam.stopDeathBeam();
										deathBeam = null;
									}
									// If the player leaves sight before the beam spawns, state 5
									// is skipped and the wind-down plays.
									fz = 6;
								}
								break;
							//攻撃終了
							case 5:
								// The beam lasts while the player stays in sight; once sight is
								// lost, it is stopped and the wind-down plays.
								if (!checkPlayerInSight(120))
								{
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											mainSS.setAnime(attackLId + 1, 1, 0, Speed);
											break;

										default:
											mainSS.setAnime(attackRId + 1, 1, 0, Speed);
											break;
									}
									if (deathBeam != null)
									{
										deathBeam.stopDeathBeam();
										deathBeam = null;
									}
									fz ++;
								}
								break;

							case 6:
								if (mainSS.AnimeEndFlag)
								{
									startWait();
								}
								break;
						}
						break;
					default:
						// This is the first ground frame after being airborne, so it plays the
						// landing effect and waits, which also clears upCheck.
						landingParticle.Play();
						startWait();
						break;
				}
				break;

			//================================================================================================
			//頂点+下降
			//================================================================================================
			case LocationMode.THREWFALL:
				// When vertical speed turns negative, the rise is over and the mode becomes FALL.
				if (vSpeed < 0)
				{
					locMode = LocationMode.FALL;
				}
				break;

			//================================================================================================
			//上昇
			//================================================================================================
			case LocationMode.JUMP:
				// During a level hop, downward speed is clamped to zero while hover frames remain,
				// so the enemy holds its height.
				if (count > 0)
				{
					count--;
					if (vSpeed < 0)
					{
						vSpeed = 0;
					}
				}
				break;

			//================================================================================================
			//下降
			//================================================================================================
			case LocationMode.FALL:
				switch (preLocMode)
				{
					// Leaving the ground without a jump, such as when the floor ends under the
					// enemy, stops horizontal motion, shows the jump clip and cancels any beam.
					case LocationMode.GROUND:
						hSpeed = 0;
						vSpeed = 0;
						switch (MoveDirection)
						{
							case ObjectDirection.LEFT:
								mainSS.setAnime(jumpId, 0, 0, Speed);
								break;

							default:
								mainSS.setAnime(jumpId + 1, 0, 0, Speed);
								break;
						}
						if (deathBeam != null)
						{
							deathBeam.stopDeathBeam();
							deathBeam = null;
						}
						break;
				}
				break;

			default:
				break;
		}


		// Passes that return early above skip this clear.
		forceTurn = false;

		return true;
	}

	/// <summary>
	/// While alive, hp below 1 sets the dead state and stops the beam, and groundFirst then plays
	/// the death out. Otherwise a back hit requests a turn.
	/// </summary>
	public override bool groundBack()
	{
		if (fz < DeadSTANo)
		{
			if (nowHp < 1)
			{
				fz = DeadSTANo;
				if (deathBeam != null)
				{
					deathBeam.stopDeathBeam();
					deathBeam = null;
				}
			}
			else if (backHit)
			{
				forceTurn = true;
			}
		}

		return true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void groundInit()
	{
		width = 20;
		height = 18;
		gravity = 0.125f;
		terminalVelocity = -4;
		colRect.x = 18;
		colRect.y = height * 0.5f;
		colRect.z = 4;

		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
		// The animator stays inactive until resetActionCharacter activates it.
		mainSS.setAnimeActive(false);
		attackLId = mainSS.getAnimeIndexNo("attackL");
		attackRId = mainSS.getAnimeIndexNo("attackR");
		waitId = mainSS.getAnimeIndexNo("waitL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		jumpId = mainSS.getAnimeIndexNo("jumpL");
		deadId = mainSS.getAnimeIndexNo("deadL");
		jointObj = mainSS.getPartsJointObject("joint");
		pl = sys.getPlayer();
		// Starting hp is 1, so damage of 1 or more reaches the dead state in groundBack.
		nowHp = 1;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			walkCount = getLevelModValue(baseWalkCount, hardestWalkCount);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// A full reset restores hp. A dead enemy is removed, and so is one whose resetParameter
		// fails.
		if (total_reset)
		{
			nowHp = 1;
		}

		if (nowHp > 0)
		{
			if (resetParameter())
			{
                mainSS.setAnimeActive(true);
                mainSS.setColor(1, 0, 0, 0);
				groundReset();
				walkSpeed = 1.25f * Speed;
				// These values scale with Speed: at Speed 1, waitCount is 60, jumpFrame 32 and
				// fringFrame 48. At Speed 2, walkSpeed is 2.5, giving 30, 16 and 24.
				waitCount = Mathf.RoundToInt(60 / Speed);
				deathBeam = null;
				count = 0;
				jumpFrame = Mathf.RoundToInt(40 / walkSpeed);
				fringFrame = Mathf.RoundToInt(60 / walkSpeed);
				// Each successful reset starts in the walk state with count 0.
				startWalk();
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

	public override void Final()
	{
		// Releases the colour blend and drops the references before base cleanup.
		mainSS.destroyColorBlend();
		mainSS = null;
		jointObj = null;
		base.Final();
	}
}
