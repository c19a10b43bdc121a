/*
 * Drives a ground enemy as a per-frame state machine: fz holds the current action and locMode says
 * whether it stands, jumps, falls or flies. groundFirst advances the action each frame. From
 * waiting or walking, attackSearchAction compares positions with the player and picks a turn, a
 * close attack, a dash, a lunge, a jump or a walk. Each later step hands on when its animation
 * ends or the enemy lands. groundBack turns damage into a knockback request or death, and raises a
 * shield against sub-weapon hits from the front. resetActionCharacter sets speeds, attack powers
 * and hard mode from the game level before the first wait.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class Svipdagr : GroundCharacter
{
	/// <summary>
	/// Unscaled powers of the three attacks. resetParameter combines each one with the matching
	/// hardest value to get atk1Pow, atk2Pow and atk3Pow.
	/// </summary>
	public int baseAttack1Power;

	public int baseAttack2Power;

	public int baseAttack3Power;

	/// <summary>
	/// Game level at or above which hard mode is on. Hard mode adds the mid-range dash or lunge and
	/// the follow-up dash after landing (state 20).
	/// </summary>
	public int hardModeDifficulty;

	private bool hardmode;

	/// <summary>
	/// Animation indices looked up by name in groundInit. For clips with only an L name, the
	/// right-facing clip is taken as the next index, so setAnime uses id + 1 when facing right.
	/// Pairs with separate L and R names are used directly.
	/// </summary>
	private int attack1PreId;

	private int attack1LId;

	private int attack1RId;

	private int attack2PreId;

	private int attack2LId;

	private int attack2RId;

	private int attack2EndId;

	private int attack3Id;

	private int damageId;

	private int dashPreId;

	private int dashLId;

	private int dashRId;

	private int deadId;

	private int jumpPreId;

	private int jumpLId;

	private int jumpRId;

	private int jumpEndId;

	private int shieldId;

	private int turnId;

	private int waitId;

	private int walkId;

	/// <summary>
	/// The only sprite container used, taken from the first entry of SSContainers.
	/// </summary>
	private SpriteStudioContainer bodySS;

	private float walkSpeed;

	private float dashSpeed;

	private float atk2Spd;

	private float atk3Spd;

	/// <summary>
	/// Copied into weaponAttackPower while the matching move runs: atk1Pow for the ground dash,
	/// atk2Pow on every JUMP frame and atk3Pow for the aerial lunge.
	/// </summary>
	private int atk1Pow;

	private int atk2Pow;

	private int atk3Pow;

	private int count;

	/// <summary>
	/// Picks the variant of the next action. For a jump (state 4), 0 gives vSpeed 5 and 1 gives
	/// vSpeed 2. For a dash start (state 6), 0 runs along the ground and 1 lunges through the air.
	/// For attack 1 (state 10), 0 stays grounded and 1 jumps.
	/// </summary>
	private int jumpMode;

	/// <summary>
	/// 1 while walking, 0 while waiting. Only a waiting enemy turns to face the player, and after a
	/// turn this value decides whether to wait or walk.
	/// </summary>
	private int walkMode;

	/// <summary>
	/// Height at take-off. The low hop stays in THREWFALL until it has dropped more than 20 below
	/// this.
	/// </summary>
	private float jumpBase;

	/// <summary>
	/// Player x read when a dash starts; the aerial lunge ends once the enemy passes it.
	/// </summary>
	private float attackDist;

	/// <summary>
	/// Passed with the matching base power to getLevelModValue.
	/// </summary>
	public int hardestAttack1Power = -1;

	public int hardestAttack2Power = -1;

	public int hardestAttack3Power = -1;

	/// <summary>
	/// When set, groundBack does not turn damage into knockback. It is raised during dashes, jumps,
	/// falls and landings, and lowered by startWalk, startWait, startAttack2 and startBackStep.
	/// </summary>
	private bool superArmor;

	/// <summary>
	/// Knockback request set by groundBack and consumed at the start of the next groundFirst.
	/// </summary>
	private bool damageAction;

	public override void groundInit()
	{
		// The shield check in groundBack accepts shots up to height + 5 above the feet.
		height = 18f;
		width = 16f;
		gravity = 0.25f;
		bodySS = SSContainers[0];
		bodySS.initSSData();
		bodySS.startColorBlend();
		// The same blend mode and color are set again on every reset in resetActionCharacter.
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1f, 0f, 0f, 0f);
		deadId = bodySS.getAnimeIndexNo("deadL");
		jumpEndId = bodySS.getAnimeIndexNo("jumpEndL");
		jumpPreId = bodySS.getAnimeIndexNo("jumpPreL");
		jumpLId = bodySS.getAnimeIndexNo("jumpL");
		jumpRId = bodySS.getAnimeIndexNo("jumpR");
		turnId = bodySS.getAnimeIndexNo("turnL");
		walkId = bodySS.getAnimeIndexNo("walkL");
		waitId = bodySS.getAnimeIndexNo("waitL");
		shieldId = bodySS.getAnimeIndexNo("shieldL");
		damageId = bodySS.getAnimeIndexNo("damageL");
		dashPreId = bodySS.getAnimeIndexNo("dashPreL");
		dashLId = bodySS.getAnimeIndexNo("dashL");
		dashRId = bodySS.getAnimeIndexNo("dashR");
		attack1PreId = bodySS.getAnimeIndexNo("attack1PreL");
		attack1LId = bodySS.getAnimeIndexNo("attack1L");
		attack1RId = bodySS.getAnimeIndexNo("attack1R");
		attack2PreId = bodySS.getAnimeIndexNo("attack2PreL");
		attack2LId = bodySS.getAnimeIndexNo("attack2L");
		attack2RId = bodySS.getAnimeIndexNo("attack2R");
		attack2EndId = bodySS.getAnimeIndexNo("attack2EndL");
		attack3Id = bodySS.getAnimeIndexNo("attack3L");
		// nowHp starts at 1, so a first resetActionCharacter call passes its alive check and
		// reaches resetParameter.
		nowHp = 1;
		pl = sys.getPlayer();
		backUpStartPositon = (startPosition = actionPosition);
	}

	protected override bool resetParameter()
	{
		// Powers are recomputed only when the base reset succeeds; a false result makes
		// resetActionCharacter remove the task with taskOut.
		if (base.resetParameter())
		{
			atk1Pow = getLevelModValue(baseAttack1Power, hardestAttack1Power);
			atk2Pow = getLevelModValue(baseAttack2Power, hardestAttack2Power);
			atk3Pow = getLevelModValue(baseAttack3Power, hardestAttack3Power);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset revives a dead enemy by restoring nowHp before the alive check; without
		// it, a dead enemy is removed.
		if (total_reset)
		{
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				// Speeds scale with Speed. At Speed 1, the walk is 0.35, the dash 2 and both
				// attack moves 4.
				walkSpeed = 0.35f * Speed;
				dashSpeed = 2f * Speed;
				atk2Spd = 4f * Speed;
				atk3Spd = 4f * Speed;
				// Hard mode is fixed at reset time from the current game level.
				hardmode = sys.getGameLevel() >= hardModeDifficulty;
				bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				bodySS.setColor(1f, 0f, 0f, 0f);
				bodySS.setAnimeActive(true);
				groundReset();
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

	/// <summary>
	/// Starts walking in the facing direction. The fz == 1 guard makes this a no-op while already
	/// walking; attackSearchAction calls it on walking frames and would otherwise restart the walk
	/// clip each time. It also restores contact damage to bodyAttackPower after an attack.
	/// </summary>
	private void startWalk()
	{
		if (fz == 1)
		{
			return;
		}
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(walkId, 0, 0, Speed);
			hSpeed = 0f - walkSpeed;
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			bodySS.setAnime(walkId + 1, 0, 0, Speed);
			hSpeed = walkSpeed;
			break;
		}
		weaponAttackPower = bodyAttackPower;
		count = 0;
		walkMode = 1;
		superArmor = false;
		fz = 1;
	}

	/// <summary>
	/// Stops all motion and enters state 0, where attackSearchAction runs each frame. walkMode 0
	/// lets the next search turn toward the player.
	/// </summary>
	private void startWait()
	{
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(waitId, 0, 0, Speed);
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			bodySS.setAnime(waitId + 1, 0, 0, Speed);
			break;
		}
		count = 0;
		hSpeed = 0f;
		vSpeed = 0f;
		walkMode = 0;
		superArmor = false;
		fz = 0;
	}

	/// <summary>
	/// Begins the leaping attack with a hop of vSpeed 2 in JUMP state 1. groundFirst's JUMP branch
	/// switches to the attack 2 clip once vSpeed falls below 1, and landing from state 2 plays the
	/// attack 2 end clip.
	/// </summary>
	private void startAttack2()
	{
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(attack2PreId, 1, 0, Speed);
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			bodySS.setAnime(attack2PreId + 1, 1, 0, Speed);
			break;
		}
		vSpeed = 2f;
		playSE(160, 1f, 1.1f);
		playSE(65, 0.8f, 1.5f);
		fz = 1;
		superArmor = false;
		locMode = MoveCharacterBase.LocationMode.JUMP;
	}

	/// <summary>
	/// Halts and plays the crouch clip in state 12. When the clip ends, groundFirst launches a hop
	/// opposite to the facing direction.
	/// </summary>
	private void startBackStep()
	{
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			bodySS.setAnime(jumpPreId, 1, 0, Speed);
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			bodySS.setAnime(jumpPreId + 1, 1, 0, Speed);
			break;
		}
		fz = 12;
		superArmor = false;
		vSpeed = 0f;
		hSpeed = 0f;
	}

	/// <summary>
	/// Classifies the vertical offset from the player: 0 within 30 either way, 1 when the enemy's y
	/// is more than 30 lower, and 2 when it is more than 30 higher. For example, enemy y 100 and
	/// player y 140 give -40, so the result is 1.
	/// </summary>
	private int playerPosCheck()
	{
		int result = 0;
		Vector3 playerPositon = pl.getPlayerPositon();
		float yDiff = actionPosition.y - playerPositon.y;
		if (yDiff < -30f)
		{
			result = 1;
		}
		else if (yDiff > 30f)
		{
			result = 2;
		}
		return result;
	}

	/// <summary>
	/// Chooses the next action from states 0 and 1. The left and right branches are mirrored
	/// copies, with distances measured ahead of the facing direction.
	/// </summary>
	private void attackSearchAction()
	{
		Vector3 playerPositon = pl.getPlayerPositon();
		RaycastHit hitInfo;
		switch (MoveDirection)
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			// A waiting enemy turns when the player is behind it. A walking enemy turns only on a
			// wall hit, read from bit 8 of collHitFlag when facing left and bit 4 when facing
			// right.
			if ((walkMode == 0 && playerPositon.x > actionPosition.x) || (collHitFlag & 8) != 0)
			{
				bodySS.setAnime(turnId, 1, 0, Speed);
				fz = 2;
			}
			else
			{
				switch (playerPosCheck())
				{
				case 0:
				{
					// Same level: under 40 ahead gives a grounded attack 1 and over 130 gives the
					// aerial lunge. Between them, hard mode dashes and normal mode walks; for
					// example, 100 ahead in hard mode reaches the checkHall branch.
					float xDist = actionPosition.x - playerPositon.x;
					if (xDist < 40f)
					{
						fz = 10;
						hSpeed = 0f;
						jumpMode = 0;
						bodySS.setAnime(attack1PreId, 1, 0, Speed);
					}
					else if (xDist > 130f)
					{
						jumpMode = 1;
						fz = 6;
						superArmor = true;
						hSpeed = 0f;
						bodySS.setAnime(dashPreId, 1, 0, Speed);
					}
					else if (hardmode)
					{
						// The probe point is halfway to the player and 3 below the feet. checkHall
						// returning true there picks the lunge (jumpMode 1) over the ground dash.
						Vector3 to = new Vector3((actionPosition.x + playerPositon.x) * 0.5f, actionPosition.y - 3f, actionPosition.z);
						fz = 6;
						superArmor = true;
						hSpeed = 0f;
						bodySS.setAnime(dashPreId, 1, 0, Speed);
						jumpMode = (checkHall(ref to, xDist) ? 1 : 0);
					}
					else
					{
						startWalk();
					}
					break;
				}
				case 1:
				{
					// Player higher by more than 30 but under 50 is handled like near-level, with
					// a jumping attack 1 when close. At 50 or more, the enemy jumps high only when
					// MyRayCast from its position hits within 50; otherwise it walks.
					float dist = playerPositon.y - actionPosition.y;
					if (dist < 50f)
					{
						dist = actionPosition.x - playerPositon.x;
						if (dist < 40f)
						{
							fz = 10;
							hSpeed = 0f;
							jumpMode = 1;
							bodySS.setAnime(attack1PreId, 1, 0, Speed);
							break;
						}
						if (checkHall(ref playerPositon, dist))
						{
							fz = 6;
							superArmor = true;
							hSpeed = 0f;
							bodySS.setAnime(dashPreId, 1, 0, Speed);
							jumpMode = 0;
						}
						else
						{
							startWalk();
						}
					}
					else if (L2Math.MyRayCast(ref actionPosition, 0, out hitInfo, 50f, true))
					{
						jumpMode = 0;
						bodySS.setAnime(jumpPreId, 1, 0, Speed);
						fz = 4;
					}
					else
					{
						startWalk();
					}
					break;
				}
				case 2:
					// Enemy more than 30 above the player: a low hop (jumpMode 1) that stays in
					// THREWFALL until it is 20 below take-off.
					jumpMode = 1;
					fz = 4;
					bodySS.setAnime(jumpPreId, 1, 0, Speed);
					break;
				}
			}
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			// Mirror of the left branch, with x differences reversed and the right-facing clips.
			if ((walkMode == 0 && playerPositon.x < actionPosition.x) || (collHitFlag & 4) != 0)
			{
				bodySS.setAnime(turnId + 1, 1, 0, Speed);
				fz = 2;
			}
			else
			{
				switch (playerPosCheck())
				{
				case 0:
				{
					float xDist = playerPositon.x - actionPosition.x;
					if (xDist < 40f)
					{
						fz = 10;
						hSpeed = 0f;
						jumpMode = 0;
						bodySS.setAnime(attack1PreId + 1, 1, 0, Speed);
					}
					else if (xDist > 130f)
					{
						jumpMode = 1;
						fz = 6;
						superArmor = true;
						hSpeed = 0f;
						bodySS.setAnime(dashPreId + 1, 1, 0, Speed);
					}
					else if (hardmode)
					{
						Vector3 to2 = new Vector3((actionPosition.x + playerPositon.x) * 0.5f, actionPosition.y - 3f, actionPosition.z);
						fz = 6;
						superArmor = true;
						hSpeed = 0f;
						bodySS.setAnime(dashPreId + 1, 1, 0, Speed);
						jumpMode = (checkHall(ref to2, xDist) ? 1 : 0);
					}
					else
					{
						startWalk();
					}
					break;
				}
				case 1:
				{
					float dist = playerPositon.y - actionPosition.y;
					if (dist < 50f)
					{
						dist = playerPositon.x - actionPosition.x;
						if (dist < 40f)
						{
							fz = 10;
							hSpeed = 0f;
							jumpMode = 1;
							bodySS.setAnime(attack1PreId + 1, 1, 0, Speed);
							break;
						}
						if (checkHall(ref playerPositon, dist))
						{
							fz = 6;
							superArmor = true;
							hSpeed = 0f;
							bodySS.setAnime(dashPreId + 1, 1, 0, Speed);
							jumpMode = 0;
						}
						else
						{
							startWalk();
						}
					}
					else if (L2Math.MyRayCast(ref actionPosition, 0, out hitInfo, 50f, true))
					{
						jumpMode = 0;
						bodySS.setAnime(jumpPreId + 1, 1, 0, Speed);
						fz = 4;
					}
					else
					{
						startWalk();
					}
					break;
				}
				case 2:
					jumpMode = 1;
					fz = 4;
					bodySS.setAnime(jumpPreId + 1, 1, 0, Speed);
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Per-frame update. Death is handled first and stops everything else; a pending knockback is
	/// applied next. The rest dispatches on locMode, and on GROUND also on preLocMode, so the first
	/// frame after landing sets up the landing and later frames run the fz state.
	/// </summary>
	public override bool groundFirst()
	{
		Vector3 playerPos;
		float dist;
		// The death clip and death handling run once; fz++ moves past DeadSTANo so later frames
		// return at the next check.
		if (fz == DeadSTANo)
		{
			switch (MoveDirection)
			{
			case MoveCharacterBase.ObjectDirection.LEFT:
				bodySS.setAnime(deadId, 1, 0, Speed);
				break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
				bodySS.setAnime(deadId + 1, 1, 0, Speed);
				break;
			}
			taskDeadNoFlag();
			changeEnemyDamageColor();
			fz++;
			return true;
		}
		if (fz > DeadSTANo)
		{
			return true;
		}
		// Knockback pushes by 2, with backHit reversing the direction. On the ground the enemy
		// also hops with vSpeed 2; in the air horizontal motion stops. Either way FALL makes the
		// next landing end in state 5 or 20.
		if (damageAction)
		{
			switch (MoveDirection)
			{
			case MoveCharacterBase.ObjectDirection.LEFT:
				bodySS.setAnime(damageId, 1, 0, Speed);
				if (backHit)
				{
					hSpeed = -2f;
				}
				else
				{
					hSpeed = 2f;
				}
				break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
				bodySS.setAnime(damageId + 1, 1, 0, Speed);
				if (backHit)
				{
					hSpeed = 2f;
				}
				else
				{
					hSpeed = -2f;
				}
				break;
			}
			switch (locMode)
			{
			case MoveCharacterBase.LocationMode.GROUND:
				vSpeed = 2f;
				playSE(160, 1f, 1.1f);
				break;
			default:
				hSpeed = 0f;
				break;
			}
			locMode = MoveCharacterBase.LocationMode.FALL;
		}
		// Cleared every frame, so one request from groundBack gives one knockback.
		damageAction = false;
		switch (locMode)
		{
		case MoveCharacterBase.LocationMode.GROUND:
			zDrawOffset = 0f;
			switch (preLocMode)
			{
			case MoveCharacterBase.LocationMode.GROUND:
				switch (fz)
				{
				// Shield state does nothing here; groundBack ends it on a frame with no blocked
				// shot.
				case 3:
					break;
				case 5:
					if (bodySS.AnimeEndFlag)
					{
						startWait();
					}
					break;
				case 11:
					if (bodySS.AnimeEndFlag)
					{
						startBackStep();
					}
					break;
				case 0:
					attackSearchAction();
					break;
				// Walking keeps searching each frame, and a walk ends when its clip ends.
				case 1:
					attackSearchAction();
					if (bodySS.AnimeEndFlag)
					{
						hSpeed = 0f;
						startWait();
					}
					break;
				// The direction flips only when the turn clip ends; walkMode then picks wait or
				// walk.
				case 2:
					if (bodySS.AnimeEndFlag)
					{
						switch (MoveDirection)
						{
						case MoveCharacterBase.ObjectDirection.LEFT:
							MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
							break;
						case MoveCharacterBase.ObjectDirection.RIGHT:
							MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
							break;
						}
						switch (walkMode)
						{
						case 0:
							startWait();
							break;
						case 1:
							startWalk();
							break;
						}
					}
					break;
				// Take-off uses vSpeed 5 for jumpMode 0 and 2 for jumpMode 1. jumpBase and a draw
				// offset to the scroll front z are set for the THREWFALL phase.
				case 4:
					if (bodySS.AnimeEndFlag)
					{
						switch (MoveDirection)
						{
						case MoveCharacterBase.ObjectDirection.LEFT:
							bodySS.setAnime(jumpLId, 0, 0, Speed);
							break;
						case MoveCharacterBase.ObjectDirection.RIGHT:
							bodySS.setAnime(jumpRId, 0, 0, Speed);
							break;
						}
						switch (jumpMode)
						{
						case 0:
							vSpeed = 5f;
							break;
						case 1:
							vSpeed = 2f;
							break;
						}
						playSE(160, 1f, 1.1f);
						jumpBase = actionPosition.y;
						locMode = MoveCharacterBase.LocationMode.THREWFALL;
						zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
						count = 0;
					}
					break;
				// The player's x is fixed here as attackDist. jumpMode 0 runs along the ground in
				// state 7; jumpMode 1 lunges in AIR state 0 until it passes that x.
				case 6:
					if (bodySS.AnimeEndFlag)
					{
						Vector3 playerPositon2 = pl.getPlayerPositon();
						attackDist = playerPositon2.x;
						switch (jumpMode)
						{
						case 0:
							playSE(160, 0.7f, 1.3f);
							switch (MoveDirection)
							{
							case MoveCharacterBase.ObjectDirection.LEFT:
								bodySS.setAnime(dashLId, 1, 0, Speed);
								hSpeed = 0f - dashSpeed;
								break;
							case MoveCharacterBase.ObjectDirection.RIGHT:
								bodySS.setAnime(dashRId, 1, 0, Speed);
								hSpeed = dashSpeed;
								break;
							}
							weaponAttackPower = atk1Pow;
							fz = 7;
							break;
						case 1:
							playSE(147, 1f, 1.3f);
							switch (MoveDirection)
							{
							case MoveCharacterBase.ObjectDirection.LEFT:
								bodySS.setAnime(attack3Id, 0, 0, Speed);
								hSpeed = 0f - atk3Spd;
								break;
							case MoveCharacterBase.ObjectDirection.RIGHT:
								bodySS.setAnime(attack3Id + 1, 0, 0, Speed);
								hSpeed = atk3Spd;
								break;
							}
							weaponAttackPower = atk3Pow;
							locMode = MoveCharacterBase.LocationMode.AIR;
							fz = 0;
							break;
						}
					}
					break;
				// Ground dash, checked each frame. At a floor edge it leaps with attack 2 only if
				// the player is 0 to 70 higher and under 70 ahead; otherwise it stops. At a wall
				// it turns and walks on. The dash continues only while checkRoof returns true, and
				// attack 2 starts once it returns false.
				case 7:
					playerPos = pl.getPlayerPositon();
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						if (checkLeftFloorEdge(ref actionPosition, out dist))
						{
							dist = playerPos.y - actionPosition.y;
							if (dist > 0f && dist < 70f)
							{
								dist = actionPosition.x - playerPos.x;
								if (dist < 70f)
								{
									startAttack2();
								}
								else
								{
									startWait();
								}
							}
							else
							{
								startWait();
							}
						}
						else if (checkLeftWall(ref actionPosition, out dist, true))
						{
							walkMode = 1;
							bodySS.setAnime(turnId, 1, 0, Speed);
							fz = 2;
							weaponAttackPower = bodyAttackPower;
							hSpeed = 0f;
						}
						else if (!checkRoof(ref actionPosition, out dist))
						{
							startAttack2();
						}
						break;
					case MoveCharacterBase.ObjectDirection.RIGHT:
						if (checkRightFloorEdge(ref actionPosition, out dist))
						{
							dist = playerPos.y - actionPosition.y;
							if (dist > 0f && dist < 70f)
							{
								dist = playerPos.x - actionPosition.x;
								if (dist < 70f)
								{
									startAttack2();
								}
								else
								{
									startWait();
								}
							}
							else
							{
								startWait();
							}
						}
						else if (checkRightWall(ref actionPosition, out dist, true))
						{
							walkMode = 1;
							bodySS.setAnime(turnId + 1, 1, 0, Speed);
							fz = 2;
							weaponAttackPower = bodyAttackPower;
							hSpeed = 0f;
						}
						else if (!checkRoof(ref actionPosition, out dist))
						{
							startAttack2();
						}
						break;
					}
					break;
				// Slide after the lunge lands: speed drops by atk3Spd * 0.08 each frame. At Speed
				// 1 that is 0.32 from 4, so it reaches zero in about 13 frames; a floor edge stops
				// it at once.
				case 8:
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						if (hSpeed < 0f)
						{
							hSpeed += atk3Spd * 0.08f;
						}
						else
						{
							hSpeed = 0f;
						}
						if (checkLeftFloorEdge(ref actionPosition, out dist))
						{
							hSpeed = 0f;
						}
						break;
					case MoveCharacterBase.ObjectDirection.RIGHT:
						if (hSpeed > 0f)
						{
							hSpeed -= atk3Spd * 0.08f;
						}
						else
						{
							hSpeed = 0f;
						}
						if (checkRightFloorEdge(ref actionPosition, out dist))
						{
							hSpeed = 0f;
						}
						break;
					}
					if (bodySS.AnimeEndFlag)
					{
						hSpeed = 0f;
						vSpeed = 0f;
						startWait();
					}
					break;
				// When the wind-up ends, jumpMode 0 swings on the ground and then backsteps
				// through states 11 and 12. jumpMode 1 jumps with vSpeed 3 into JUMP state 1,
				// which the JUMP branch turns into attack 2.
				case 10:
					if (bodySS.AnimeEndFlag)
					{
						switch (MoveDirection)
						{
						case MoveCharacterBase.ObjectDirection.LEFT:
							bodySS.setAnime(attack1LId, 1, 0, Speed);
							break;
						case MoveCharacterBase.ObjectDirection.RIGHT:
							bodySS.setAnime(attack1RId, 1, 0, Speed);
							break;
						}
						playSE(65, 0.8f, 1.5f);
						if (jumpMode == 0)
						{
							vSpeed = 0f;
							fz = 11;
						}
						else
						{
							locMode = MoveCharacterBase.LocationMode.JUMP;
							vSpeed = 3f;
							playSE(160, 1f, 1.1f);
							fz = 1;
						}
					}
					break;
				// Backstep hop: hSpeed points away from the facing direction, and FALL leads into
				// the normal landing states.
				case 12:
					if (bodySS.AnimeEndFlag)
					{
						switch (MoveDirection)
						{
						case MoveCharacterBase.ObjectDirection.LEFT:
							bodySS.setAnime(jumpLId, 0, 0, Speed);
							hSpeed = dashSpeed;
							break;
						case MoveCharacterBase.ObjectDirection.RIGHT:
							bodySS.setAnime(jumpRId, 0, 0, Speed);
							hSpeed = 0f - dashSpeed;
							break;
						}
						locMode = MoveCharacterBase.LocationMode.FALL;
						vSpeed = 1f;
						playSE(160, 1f, 1.1f);
					}
					break;
				// Hard-mode landing keeps armor up. When the clip ends, a player on the same level
				// and 0 to 70 ahead draws an immediate ground dash; otherwise the enemy waits.
				case 20:
					superArmor = true;
					if (bodySS.AnimeEndFlag)
					{
						if (playerPosCheck() == 0)
						{
							Vector3 playerPositon = pl.getPlayerPositon();
							float xDist = 0f;
							switch (MoveDirection)
							{
							case MoveCharacterBase.ObjectDirection.LEFT:
								xDist = actionPosition.x - playerPositon.x;
								if (xDist < 70f && xDist > 0f)
								{
									fz = 6;
									hSpeed = 0f;
									bodySS.setAnime(dashPreId, 1, 0, Speed);
									jumpMode = 0;
								}
								else
								{
									startWait();
								}
								break;
							case MoveCharacterBase.ObjectDirection.RIGHT:
								xDist = playerPositon.x - actionPosition.x;
								if (xDist < 70f && xDist > 0f)
								{
									fz = 6;
									hSpeed = 0f;
									bodySS.setAnime(dashPreId + 1, 1, 0, Speed);
									jumpMode = 0;
								}
								else
								{
									startWait();
								}
								break;
							}
						}
						else
						{
							startWait();
						}
					}
					break;
				}
				break;
			// First ground frame after a JUMP: state 2 (attack 2 under way) plays the attack 2 end
			// clip, and states 0 and 1 play the jump end clip. Armor then stays up through state
			// 5, or state 20 in hard mode.
			case MoveCharacterBase.LocationMode.JUMP:
				switch (fz)
				{
				case 0:
				case 1:
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						bodySS.setAnime(jumpEndId, 1, 0, Speed);
						break;
					case MoveCharacterBase.ObjectDirection.RIGHT:
						bodySS.setAnime(jumpEndId + 1, 1, 0, Speed);
						break;
					}
					break;
				case 2:
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						bodySS.setAnime(attack2EndId, 1, 0, Speed);
						break;
					case MoveCharacterBase.ObjectDirection.RIGHT:
						bodySS.setAnime(attack2EndId + 1, 1, 0, Speed);
						break;
					}
					break;
				}
				vSpeed = 0f;
				hSpeed = 0f;
				superArmor = true;
				if (hardmode)
				{
					fz = 20;
				}
				else
				{
					fz = 5;
				}
				break;
			// Every landing from FALL, including knockback and backstep, plays the jump end clip.
			case MoveCharacterBase.LocationMode.FALL:
				superArmor = true;
				switch (MoveDirection)
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					bodySS.setAnime(jumpEndId, 1, 0, Speed);
					break;
				case MoveCharacterBase.ObjectDirection.RIGHT:
					bodySS.setAnime(jumpEndId + 1, 1, 0, Speed);
					break;
				}
				vSpeed = 0f;
				hSpeed = 0f;
				if (hardmode)
				{
					fz = 20;
				}
				else
				{
					fz = 5;
				}
				break;
			}
			break;
		// Each JUMP frame uses attack 2 power and armor. In state 1 the clip changes to attack 2
		// once the rise slows below vSpeed 1.
		case MoveCharacterBase.LocationMode.JUMP:
			superArmor = true;
			weaponAttackPower = atk2Pow;
			switch (fz)
			{
			case 1:
				if (vSpeed < 1f)
				{
					fz = 2;
					switch (MoveDirection)
					{
					case MoveCharacterBase.ObjectDirection.LEFT:
						bodySS.setAnime(attack2LId, 1, 0, Speed);
						break;
					case MoveCharacterBase.ObjectDirection.RIGHT:
						bodySS.setAnime(attack2RId, 1, 0, Speed);
						break;
					}
				}
				break;
			}
			break;
		case MoveCharacterBase.LocationMode.FALL:
			superArmor = true;
			break;
		// A jump stays in THREWFALL, drawn with the front z offset, until the high jump starts to
		// descend or the low hop has dropped more than 20 below jumpBase. FALL then takes over and
		// the offset is cleared.
		case MoveCharacterBase.LocationMode.THREWFALL:
			switch (jumpMode)
			{
			case 0:
				if (vSpeed < 0f)
				{
					locMode = MoveCharacterBase.LocationMode.FALL;
					zDrawOffset = 0f;
				}
				break;
			case 1:
				if (jumpBase - actionPosition.y > 20f)
				{
					locMode = MoveCharacterBase.LocationMode.FALL;
					zDrawOffset = 0f;
				}
				break;
			}
			break;
		// Aerial lunge: once past attackDist, it lands into the state 8 slide if checkFloor finds
		// floor, and falls otherwise. A wall hit on the leading side also ends it in a fall.
		case MoveCharacterBase.LocationMode.AIR:
			switch (fz)
			{
			case 0:
				switch (MoveDirection)
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					if (actionPosition.x < attackDist)
					{
						if (checkFloor(ref actionPosition, out dist))
						{
							locMode = MoveCharacterBase.LocationMode.GROUND;
							bodySS.setAnime(attack2EndId, 1, 0, Speed);
							fz = 8;
						}
						else
						{
							fz = 1;
							locMode = MoveCharacterBase.LocationMode.FALL;
							bodySS.setAnime(jumpLId, 0, 0, Speed);
						}
					}
					else if ((collHitFlag & 8) != 0)
					{
						fz = 1;
						locMode = MoveCharacterBase.LocationMode.FALL;
						bodySS.setAnime(jumpLId, 0, 0, Speed);
					}
					break;
				case MoveCharacterBase.ObjectDirection.RIGHT:
					if (actionPosition.x > attackDist)
					{
						if (checkFloor(ref actionPosition, out dist))
						{
							locMode = MoveCharacterBase.LocationMode.GROUND;
							bodySS.setAnime(attack2EndId + 1, 1, 0, Speed);
							fz = 8;
						}
						else
						{
							fz = 1;
							locMode = MoveCharacterBase.LocationMode.FALL;
							bodySS.setAnime(jumpRId, 0, 0, Speed);
						}
					}
					else if ((collHitFlag & 4) != 0)
					{
						fz = 1;
						locMode = MoveCharacterBase.LocationMode.FALL;
						bodySS.setAnime(jumpRId, 0, 0, Speed);
					}
					break;
				}
				break;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Runs each frame after groundFirst's logic. Damage either requests knockback (only without
	/// armor) or moves a dead enemy to deadSta. On undamaged frames, unless the system stop flag is
	/// set, a grounded enemy in state 0, 1 or 3 checks sub-weapon hits for blocking.
	/// </summary>
	public override bool groundBack()
	{
		if (totalDmg > 0)
		{
			if (nowHp > 0)
			{
				if (!superArmor)
				{
					damageAction = true;
				}
			}
			else if (fz < deadSta)
			{
				fz = deadSta;
			}
		}
		else
		{
			if (sys.getSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
			{
				return true;
			}
			switch (locMode)
			{
			case MoveCharacterBase.LocationMode.GROUND:
				switch (fz)
				{
				case 0:
				case 1:
				case 3:
				{
					// A shot counts as blocked when it is 0 to height + 5 (23) above the feet, on
					// the facing side and moving toward the enemy. For example, facing left, a hit
					// 10 to the left with vec.x > 0 is blocked. The scan stops at the first such
					// hit.
					L2Hit.HITBUFFER hitDatas = sys.getHitDatas(L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.PLAYER);
					bool shieldHit = false;
					for (int j = 0; j < hitDatas.count; j++)
					{
						L2Hit.HITDATA hitData = hitDatas.data[j];
						if ((hitData.flag & L2Hit.HITELEMENT.SUB_WEAPON) == 0)
						{
							continue;
						}
						float diff = hitData.go.transform.position.y - actionPosition.y;
						if (diff > 0f && diff < height + 5f)
						{
							diff = hitData.go.transform.position.x - actionPosition.x;
							switch (MoveDirection)
							{
							case MoveCharacterBase.ObjectDirection.LEFT:
								if (diff < 0f && hitData.vec.x > 0f)
								{
									shieldHit = true;
								}
								break;
							case MoveCharacterBase.ObjectDirection.RIGHT:
								if (diff > 0f && hitData.vec.x < 0f)
								{
									shieldHit = true;
								}
								break;
							}
							if (shieldHit)
							{
								break;
							}
						}
					}
					if (shieldHit)
					{
						// State 3 is entered only once, so the shield clip is not restarted while
						// blocked hits keep coming.
						if (fz != 3)
						{
							switch (MoveDirection)
							{
							case MoveCharacterBase.ObjectDirection.LEFT:
								bodySS.setAnime(shieldId, 0, 0, Speed);
								break;
							case MoveCharacterBase.ObjectDirection.RIGHT:
								bodySS.setAnime(shieldId + 1, 0, 0, Speed);
								break;
							}
							count = 0;
							fz = 3;
							hSpeed = 0f;
							vSpeed = 0f;
						}
					}
					else if (fz == 3)
					{
						startWait();
					}
					break;
				}
				}
				break;
			}
		}
		return true;
	}

	public override void Final()
	{
		base.Final();
	}
}
