/*
 * Runs a small enemy as a per-tick state machine. groundFirst branches on the location mode
 * (ground, jump or air) and then on the step counter fz. The start helpers choose a
 * direction-specific animation, set the speeds and pick the next fz. On the ground the enemy
 * alternates timed waits with hops, jumps and turns, and takes off when the player is in sight; in
 * the air it hovers, turns by braking and drops after a time limit. groundInit must run before
 * resetActionCharacter, which uses the container and animation indices it caches.
 */
using UnityEngine;
using L2MobTask;

public class Sqvaider : GroundCharacter
{
	/// <summary>
	/// Movement speeds, recomputed from Speed on every successful reset.
	/// </summary>
	private float walkSpeed = 0.0f;
	private float flyingSpeed = 0.0f;
	private float brakeSpeed = 0.0f;

	SpriteStudioContainer mySS = null;

	/// <summary>
	/// Indices of the left-facing animations; every right-facing variant is played as the same
	/// index plus one.
	/// </summary>
	int anm_dead = 0;
	int anm_fly = 0;
	int anm_flyTurn = 0;
	int anm_turn = 0;
	int anm_flyStart = 0;
	int anm_jumpStart = 0;
	int anm_jumpUp = 0;
	int anm_jumpDown = 0;
	int anm_landing = 0;
	int anm_wait = 0;
	int anm_walk = 0;

	/// <summary>
	/// Tick counts for the short wait after a hop (intervalWait) and the longer idle wait
	/// (waitCount), both derived from Speed.
	/// </summary>
	int intervalWait = 0;
	int waitCount = 0;
	/// <summary>
	/// Shared counter: wait countdown on the ground, hover timer in the air, and briefly the sound
	/// handle returned by playSE.
	/// </summary>
	int actionCount = 0;
	/// <summary>
	/// Set when a wall, a limit or a floor edge is met; the next decision point then turns instead
	/// of moving on.
	/// </summary>
	bool turnFlg = false;
	/// <summary>
	/// Height at take-off, used for floor-edge checks while airborne.
	/// </summary>
	float baseY = 0.0f;

	override public void groundInit()
	{
		height = 10.0f;
		width = 20.0f;
		actionCount = 0;
		turnFlg = false;
		pl = sys.getPlayer();
		mySS = SSContainers[0];
		mySS.startColorBlend();
		preLocMode = LocationMode.GROUND;
		initMySSStatus();
		nowHp = 1;
	}

	override public void resetActionCharacter(bool total_reset)
	{
		turnFlg = false;
		if (total_reset)
		{
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				gravity = 0.1f;
				// Example with Speed 1: walk 1.0, fly 0.8, brake 0.08, so stopping from full
				// flying speed takes 10 ticks.
				walkSpeed = 1.0f * Speed;
				flyingSpeed = 0.8f * Speed;
				brakeSpeed = flyingSpeed / 10.0f;
				// With Speed 1 this gives intervalWait 8 and waitCount 32; with Speed 2 it gives 6
				// and 24.
				intervalWait = (int)((5.0f - Speed) * 2);
				waitCount = (int)((5.0f - Speed) * 2 * 4);
				fz = 0;
				mySS.setAnimeActive(true);
				mySS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
				preLocMode = LocationMode.GROUND;
				MoveDirection = InitDirection;
				groundReset();
				hSpeed = 0;
				vSpeed = 0;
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

	private void initMySSStatus()
	{
		anm_dead = mySS.getAnimeIndexNo("deadL");
		anm_fly = mySS.getAnimeIndexNo("flyL");
		anm_flyTurn = mySS.getAnimeIndexNo("flyTurnL");
		anm_turn = mySS.getAnimeIndexNo("turnL");
		anm_flyStart = mySS.getAnimeIndexNo("jumpL");
		// The rising and falling jump phases reuse the walk animation.
		anm_jumpUp = mySS.getAnimeIndexNo("walkL");
		anm_jumpDown = mySS.getAnimeIndexNo("walkL");
		anm_jumpStart = mySS.getAnimeIndexNo("jumpL");
		anm_landing = mySS.getAnimeIndexNo("landingL_loop");
		anm_wait = mySS.getAnimeIndexNo("waitL_loop");
		anm_walk = mySS.getAnimeIndexNo("walkL");
		mySS.startNormalColorBlendEnemy();
	}

	private void startWait()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mySS.setAnime(anm_wait, 0, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mySS.setAnime(anm_wait + 1, 0, 0, Speed);
				break;
		}
	}

	private void startWalkJump()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				// Loop argument 1 makes the hop play once; ground state 1 watches for its end.
				mySS.setAnime(anm_walk, 1, 0, Speed);
				hSpeed = -1.0f * walkSpeed;
				break;
			case ObjectDirection.RIGHT:
				mySS.setAnime(anm_walk + 1, 1, 0, Speed);
				hSpeed = walkSpeed;
				break;
		}
		fz = 1;
	}

	private void startJump()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				// At a floor edge the enemy turns instead of jumping, so it never jumps off a
				// ledge.
				if (checkLeftFloorEdge(ref actionPosition, out float f))
				{
					startTurn();
					return;
				}
				mySS.setAnime(anm_jumpStart, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				if (checkRightFloorEdge(ref actionPosition, out float f2))
				{
					startTurn();
					return;
				}
				mySS.setAnime(anm_jumpStart + 1, 1, 0, Speed);
				break;
		}
		baseY = actionPosition.y;
		// Horizontal speed stays zero during the wind-up; ground state 3 sets it when the
		// jump-start animation ends.
		hSpeed = 0;
		fz = 3;
	}

	private void startFlying()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mySS.setAnime(anm_flyStart, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mySS.setAnime(anm_flyStart + 1, 1, 0, Speed);
				break;
		}
		baseY = actionPosition.y;
		fz = 4;
	}

	private void startFalling()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mySS.setAnime(anm_jumpDown, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mySS.setAnime(anm_jumpDown + 1, 1, 0, Speed);
				break;
		}
		vSpeed = 0;
		locMode = LocationMode.FALL;
		fz = 0;
	}

	private void startTurn()
	{
		int TurnAnime;
		// On the ground the direction flips at once and the turn animation is chosen from the old
		// direction. In any other mode the direction is kept and fz 3 starts air braking; air
		// state 4 flips the direction after the turn animation.
		switch (locMode)
		{
			case LocationMode.GROUND:
				switch (MoveDirection)
				{
					case ObjectDirection.LEFT:
						TurnAnime = anm_turn;
						MoveDirection = ObjectDirection.RIGHT;
						break;
					default:
						TurnAnime = anm_turn + 1;
						MoveDirection = ObjectDirection.LEFT;
						break;
				}
				fz = 5;
				break;
			default:
				switch (MoveDirection)
				{
					case ObjectDirection.LEFT:
						TurnAnime = anm_flyTurn;
						break;
					default:
						TurnAnime = anm_flyTurn + 1;
						break;
				}
				fz = 3;
				break;
		}
		turnFlg = false;
		turnParticle.Play();
		mySS.setAnime(TurnAnime, 1, 0, Speed);
	}

	override public bool groundFirst()
	{
		// Limit bit 4 removes the enemy once its vertical overshoot exceeds its height; otherwise
		// bit 1 pushes it back by vOver.
		if ((limitFlg & 4) == 4)
		{
			if (vOver > height)
			{
				taskOut();
				return true;
			}
		}
		else if ((limitFlg & 1) == 1)
		{
			actionPosition.y += vOver;
		}
		// 10 is bits 2 and 8, the right and left limits, as tested in the walk and hover checks
		// below.
		if ((limitFlg & 10) != 0)
		{
			actionPosition.x += hOver;
			turnFlg = true;
		}
		// Death is entered through groundBack; this block runs for one tick because fz is advanced
		// past DeadSTANo, and later ticks return early.
		if (fz == DeadSTANo)
		{
			taskDead();
			if (locMode == LocationMode.GROUND)
			{
				hSpeed = 0;
			}
			else
			{
				locMode = LocationMode.FALL;
			}
			switch (MoveDirection)
			{
				case ObjectDirection.LEFT:
					mySS.setAnime(anm_dead, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					mySS.setAnime(anm_dead + 1, 1, 0, Speed);
					break;
			}
			// Reduced gravity makes the death fall slow.
			gravity = 0.0125f;
			fz++;
			return true;
		}
		else if (fz > DeadSTANo)
		{
			return true;
		}
		switch (locMode)
		{
			case LocationMode.GROUND:
				// Landing: the previous mode was falling or jumping and the enemy is now on the
				// ground.
				switch (preLocMode)
				{
					case LocationMode.FALL:
					case LocationMode.JUMP:
						switch (MoveDirection)
						{
							case ObjectDirection.LEFT:
								mySS.setAnime(anm_landing, 1, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								mySS.setAnime(anm_landing + 1, 1, 0, Speed);
								break;
						}
						vSpeed = 0;
						hSpeed = 0;
						fz = 6;
						// The handle is only needed to release the sound; actionCount is
						// reassigned when the landing animation ends.
						actionCount = getL2Core().seManager.playSE(base.gameObject, 161, 0.7f, 1.25f);
						getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
						break;
					case LocationMode.GROUND:
						switch (fz)
						{
							case 0:
								// Post-decrement countdown: starting from 32, the test fails for
								// 32 down to 0 and passes on the 34th tick, when the value is -1.
								if (actionCount-- < 0)
								{
									// 2 or 5 jumps, 9 restarts the idle wait, any other result
									// hops.
									switch (getRandom(10))
									{
										case 2:
										case 5:
											startJump();
											break;
										case 9:
											actionCount = waitCount;
											break;
										default:
											startWalkJump();
											break;
									}
								}
								else if (checkPlayerInSight(200.0f))
								{
									startFlying();
								}
								break;
							case 1:
								switch (MoveDirection)
								{
									case ObjectDirection.LEFT:
										// Wall hit, limit or floor edge ahead stops the hop and
										// flags a turn for when the hop animation ends.
										if ((collHitFlag & 8) == 8 || (limitFlg & 8) == 8 || checkLeftFloorEdge(ref actionPosition, out float f))
										{
											hSpeed = 0;
											turnFlg = true;
										}
										break;
									case ObjectDirection.RIGHT:
										if ((collHitFlag & 4) == 4 || (limitFlg & 2) == 2 || checkRightFloorEdge(ref actionPosition, out float f2))
										{
											hSpeed = 0;
											turnFlg = true;
										}
										break;
								}
								if (mySS.AnimeEndFlag)
								{
									hSpeed = 0;
									if (turnFlg)
									{
										startTurn();
									}
									else
									{
										startWait();
										actionCount = intervalWait;
										fz = 2;
									}
								}
								break;
							case 2:
								// Same countdown as state 0, but a pending turn takes precedence,
								// and result 9 falls back to the long idle state.
								if (actionCount-- < 0)
								{
									if (turnFlg)
									{
										startTurn();
									}
									else
									{
										switch (getRandom(10))
										{
											case 1:
												startTurn();
												break;
											case 5:
											case 7:
												startJump();
												break;
											case 9:
												actionCount = waitCount;
												fz = 0;
												break;
											default:
												startWalkJump();
												break;
										}
									}
								}
								else if (checkPlayerInSight(200.0f))
								{
									startFlying();
								}
								break;
							case 3:
								// Jump wind-up finished: launch with walk speed and an upward
								// speed of 1.5.
								if (mySS.AnimeEndFlag)
								{
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											mySS.setAnime(anm_jumpUp, 1, 0, Speed);
											hSpeed = -1.0f * walkSpeed;
											break;
										case ObjectDirection.RIGHT:
											mySS.setAnime(anm_jumpUp + 1, 1, 0, Speed);
											hSpeed = walkSpeed;
											break;
									}
									fz = 0;
									vSpeed = 1.5f;
									baseY = actionPosition.y;
									locMode = LocationMode.JUMP;
									jumpParticle.Play();
									actionCount = getL2Core().seManager.playSE(base.gameObject, 160, 0.7f, 1.25f);
									getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
								}
								break;
							case 4:
								// Flight wind-up finished: take off at flying speed with an upward
								// speed of 1.75.
								if (mySS.AnimeEndFlag)
								{
									switch (MoveDirection)
									{
										case ObjectDirection.LEFT:
											mySS.setAnime(anm_fly, 0, 0, Speed);
											hSpeed = -1.0f * flyingSpeed;
											break;
										case ObjectDirection.RIGHT:
											mySS.setAnime(anm_fly + 1, 0, 0, Speed);
											hSpeed = flyingSpeed;
											break;
									}
									fz = 0;
									vSpeed = 1.75f;
									locMode = LocationMode.AIR;
									jumpParticle.Play();
									actionCount = getL2Core().seManager.playSE(base.gameObject, 28, 0.7f, 1.25f);
									getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
								}
								break;
							case 5:
								if (mySS.AnimeEndFlag)
								{
									startWait();
									actionCount = intervalWait;
									fz = 2;
								}
								break;
							case 6:
								if (mySS.AnimeEndFlag)
								{
									startWait();
									actionCount = waitCount;
									fz = 0;
								}
								break;
						}
						break;
				}
				break;
			case LocationMode.JUMP:
				// The edge is checked at the take-off height, because the current position is
				// above the floor during the jump.
				if (!turnFlg)
				{
					Vector3 vector = actionPosition;
					vector.y = baseY;
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							if (checkLeftFloorEdge(ref vector, out float f))
							{
								hSpeed = 0;
								turnFlg = true;
							}
							if ((collHitFlag & 8) == 8)
							{
								turnFlg = true;
							}
							break;
						case ObjectDirection.RIGHT:
							if (checkRightFloorEdge(ref vector, out float f2))
							{
								hSpeed = 0;
								turnFlg = true;
							}
							if ((collHitFlag & 4) == 4)
							{
								turnFlg = true;
							}
							break;
					}
				}
				// fz 0 to 1 makes the falling animation start only once per jump.
				if (fz == 0 && vSpeed < 1.0f)
				{
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							mySS.setAnime(anm_jumpDown, 0, 0, Speed);
							break;
						case ObjectDirection.RIGHT:
							mySS.setAnime(anm_jumpDown + 1, 0, 0, Speed);
							break;
					}
					fz = 1;
				}
				break;
			case LocationMode.AIR:
				switch (fz)
				{
					case 0:
						// With gravity 0.1 and a start of 1.75, about 18 ticks pass before
						// hovering begins.
						vSpeed -= gravity;
						if (vSpeed < 0)
						{
							vSpeed = 0;
							fz = 1;
							actionCount = 0;
						}
						break;
					case 1:
						actionCount++;
						// Turning ticks also count, so a hover ends after more than 120 ticks in
						// total, or sooner if the player is out of sight.
						if (actionCount > 120 || !checkPlayerInSight(200.0f))
						{
							locMode = LocationMode.FALL;
							switch (MoveDirection)
							{
								case ObjectDirection.LEFT:
									mySS.setAnime(anm_jumpDown, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									mySS.setAnime(anm_jumpDown + 1, 1, 0, Speed);
									break;
							}
							actionCount = 0;
							fz = 0;
						}
						else
						{
							switch (MoveDirection)
							{
								case ObjectDirection.LEFT:
									// Hitting a wall or limit starts startTurn, which sets fz 3
									// for braking.
									if ((collHitFlag & 8 | limitFlg & 8) != 0)
									{
										startTurn();
									}
									break;
								case ObjectDirection.RIGHT:
									if ((collHitFlag & 4 | limitFlg & 2) != 0)
									{
										startTurn();
									}
									break;
							}
						}
						break;
					case 3:
						actionCount++;
						switch (MoveDirection)
						{
							case ObjectDirection.LEFT:
								// Braking toward zero; crossing zero clamps the speed and waits
								// for the turn animation in state 4.
								hSpeed += brakeSpeed;
								if (hSpeed > 0)
								{
									hSpeed = 0;
									fz = 4;
								}
								break;
							case ObjectDirection.RIGHT:
								hSpeed -= brakeSpeed;
								if (hSpeed < 0)
								{
									hSpeed = 0;
									fz = 4;
								}
								break;
						}
						break;
					case 4:
						actionCount++;
						// Only after the turn animation does the enemy reverse and resume hovering
						// at full flying speed.
						if (mySS.AnimeEndFlag)
						{
							switch (MoveDirection)
							{
								case ObjectDirection.LEFT:
									hSpeed = flyingSpeed;
									MoveDirection = ObjectDirection.RIGHT;
									mySS.setAnime(anm_fly + 1, 0, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									hSpeed = -1.0f * flyingSpeed;
									MoveDirection = ObjectDirection.LEFT;
									mySS.setAnime(anm_fly, 0, 0, Speed);
									break;
							}
							fz = 1;
						}
						break;
				}
				break;
		}
		return true;
	}

	override public bool groundBack()
	{
		// Once hit points drop below 1, fz moves to the death state on the next groundFirst.
		if (nowHp < 1 && fz < deadSta)
		{
			fz = deadSta;
		}
		return true;
	}

	override public void Final()
	{
		// The container reference is dropped before the base class cleans up.
		mySS = null;
		base.Final();
	}
}
