/*
 * Runs a boss fight as a per-frame state machine in groundFirst, keyed on fz, with two side
 * machines for aimed bullets (bltSta) and floor pillars (plSta) ticked after it each frame.
 * groundBack feeds damage in: it raises dmgFlg for the current frame and counts hits, and the main
 * states read both to decide when to jump, dive or crash to the ground. The cycle goes from a
 * grounded wait to flight, then hover-and-pillar attacks, a dive with shockwaves, a crash after
 * repeated hits, and a grounded dash before it flies again. resetActionCharacter must run before
 * the fight, since it sets hardMode, speeds, floorY and the level-scaled stats from
 * resetParameter. When HP runs out, the states from 1024 upward play the death sequence and fade
 * the sprite until the task removes itself.
 */
using L2Flag;
using L2MobTask;
using UnityEngine;

public class Heimdall : GroundCharacter
{

	/// <summary>
	/// Checked with sys.checkStartFlag in state 0; the fight stays idle until that returns true.
	/// </summary>
	public L2FlagBoxParent[] fightFlags;

	/// <summary>
	/// Set through sys.setEffectFlag once the death animation finishes.
	/// </summary>
	public L2FlagBoxEnd[] hornFlags;

	[Space]
	public int hardModeDifficulty;

	[Space]
	public GameObject bulletPrefab;

	public GameObject wavePrefab;

	public GameObject pillarPrefab;

	/// <summary>
	/// First sprite container; every animation, end check and color fade in this class goes through
	/// it.
	/// </summary>
	SpriteStudioContainer mainSS;

	/// <summary>
	/// The part joint named "joint"; its position is where each aimed bullet spawns.
	/// </summary>
	GameObject jointRod;

	int bulletPow;

	float bulletSpd;

	int wavePow;

	float waveSpd;

	int pillarPow;

	float pillarSpd;

	bool hardMode;

	/// <summary>
	/// Marks that the return dash has begun, so states 19 and 20 end the dash cycle instead of
	/// repeating it.
	/// </summary>
	bool doubleSlash;



	/// <summary>
	/// Animation indices looked up by name in groundInit; several are used with +1 or +2 to select
	/// the neighbouring animation for the non-left direction or a variant.
	/// </summary>
	int attack1Id;

    int attack2Id;

    int attack2RId;

    int attack2WaitId;

    int attack2PreId;

    int attack2EndId;

    int attack3Id;

    int dead2Id;

    int dead1PreId;

    int dead1Id;

    int dead1RId;

    int dead1EndId;

    int downId;

    int downAttackId;

    int flyId;

    int jumpId;

    int startId;

    int startWaitId;

    int waitId;

	/// <summary>
	/// Bullet sub-state: 0 idle, 1 counting the pause, 2 firing a burst; any other value resets the
	/// counters and returns to 1, so setting 3 restarts the pause.
	/// </summary>
	int bltSta;

	/// <summary>
	/// Frames the pause lasts; intervalCount must exceed it before a burst starts.
	/// </summary>
	int bltInterval;

	/// <summary>
	/// Frames between shots within a burst.
	/// </summary>
	int rapidInterval;

	/// <summary>
	/// Shots per burst.
	/// </summary>
	int maxBlts;



	int intervalCount;

	int rapidCount;

	int bltCount;



	/// <summary>
	/// Pillar sub-state: 0 idle, 1 pick the next pattern, 2 outward pairs, 3 pillars at the player,
	/// 4 full spread.
	/// </summary>
	int plSta;

	/// <summary>
	/// Position in the repeating pattern cycle chosen in state 1.
	/// </summary>
	int plSubSta;

	int plCount;

	/// <summary>
	/// Ring index of the outward pattern; ring n is spaced 60*(n+1) from plFloat.
	/// </summary>
	int plInt;



	/// <summary>
	/// The fz value that setFlyTarget and state 16 switch into.
	/// </summary>
	int targetSta;

	/// <summary>
	/// Boss x when the outward pattern started; its rings are centred on this value.
	/// </summary>
	float plFloat;

	/// <summary>
	/// Boss y at reset; used as landing height, pillar and wave height and hover reference.
	/// </summary>
	float floorY;

	float moveSpd;

	float assaultSpd;

	int rodPow;

	int assaultPow;

	Vector3 targetPos;



	public int baseBulletPower = 4;

	public int hardestBulletPower = -1;

	public float baseBulletSpeed = 4;

	public float hardestBulletSpeed = -1;

	public int baseBulletInterval = 120;

	public int hardestBulletInterval = -1;

	public int baseRapidInterval = 5;

	public int hardestRapidInterval = -1;

	public int baseMaxBulletCount = 5;

	public int hardestMaxBulletCount = -1;

	public int baseWavePower = 16;

	public int hardestWavePower = -1;

	public float baseWaveSpeed = 7;

	public float hardestWaveSpeed = -1;

	public int basePillarPower = 16;

	public int hardestPillarPower = -1;

	public float basePillarSpeed = 1;

	public float hardestPillarSpeed = -1;

	public int baseRodPower = 16;

	public int hardestRodPower = -1;

	public int baseAssaultPower = 32;

	public int hardestAssaultPower = -1;



	//ダメージフラグ

	bool dmgFlg;

	/// <summary>
	/// Hits taken outside death; setFlyTarget crashes the boss once this exceeds 2 and resets it
	/// there.
	/// </summary>
	int count;





	/// <summary>
	/// While fz is below DeadSTANo, any positive totalDmg flags this frame as hit and counts it,
	/// and HP below 1 jumps straight to the death states; it always returns true.
	/// </summary>
	public override bool groundBack()

	{

		if (fz < DeadSTANo)

		{

			if (totalDmg > 0)

			{

				count++;

				dmgFlg = true;

            }

			if (nowHp < 1)

			{

				fz = (int)DeadSTANo;

			}

		}

		return true;

	}

	/// <summary>
	/// Fires only in hard mode. With interval 120, rapid 5 and max 5, it waits 121 frames, fires at
	/// once, since rapidCount starts at rapidInterval, then every 6 frames until 5 shots, then
	/// state 3 restarts the pause.
	/// </summary>
	void bulletAction()

	{

		if (hardMode)

		{

			switch (bltSta)

			{

				case 0:



					break;



				case 1:



					intervalCount++;

					if (intervalCount > bltInterval)

					{

						rapidCount = rapidInterval;

						bltCount = 0;

						bltSta++;

					}

					break;



				case 2:



					if (bltCount < maxBlts)

					{

						rapidCount++;

						if (rapidCount > rapidInterval)

						{

							rapidCount = 0;

							Vector3 position = pl.getPlayerPositon();

							Vector3 position2 = jointRod.transform.position;

							// Aims at a point 10 units above the player's reported position.
							position.y += 10f;

							// Angle in radians from the joint to that point, handed to the bullet
							// as its direction.
							float rz = Mathf.Atan2(position.y - position2.y, position.x - position2.x);

							StraitEnemyBullet component = Object.Instantiate(bulletPrefab, position2, Quaternion.identity).GetComponent<StraitEnemyBullet>();

							component.initTask();

							component.setBulletParameter(bulletPow, bulletSpd, 1f, rz, "bullet");

							playSE(52, 0.8f, 0.9f);

							bltCount++;

						}

					}

					else

					{

						// The default case on the next call clears the counters and starts a new
						// pause.
						bltSta = 3;

					}

					break;



				default:



					intervalCount = (rapidCount = (bltCount = 0));

					bltSta = 1;

					break;

			}

		}

	}

	/// <summary>
	/// plCount starts at 60 so the first pair spawns on the next call, as 61 already exceeds 30.
	/// </summary>
	void startNormalPillar()

	{

		plCount = 60;

		plFloat = actionPosition.x;

		plInt = 0;

		plSta = 2;

	}

	/// <summary>
	/// plCount starts at 0, so the first pillar at the player appears at count 80.
	/// </summary>
	void startHomingPillar()

	{

		plCount = 0;

		plFloat = actionPosition.x;

		plInt = 0;

		plSta = 3;

	}

	/// <summary>
	/// Fires the whole spread on the next call.
	/// </summary>
	void startMaxPillar()

	{

		plCount = 0;

		plFloat = actionPosition.x;

		plInt = 0;

		plSta = 4;

	}

	void pillarAction()

	{

		switch (plSta)

		{

			case 0:



				break;



			case 1:



				// Hard mode cycles through 7 patterns: homing, normal, homing, max, normal, max,
				// normal. The other branch cycles through 4: normal, normal, max, homing.
				if (hardMode)

				{

					switch (plSubSta)

					{

						case 0:

							startHomingPillar();

							plSubSta++;

							break;

						case 1:

							startNormalPillar();

							plSubSta++;

							break;

						case 2:

							startHomingPillar();

							plSubSta++;

							break;

						case 3:

							startMaxPillar();

							plSubSta++;

							break;

						case 4:

							startNormalPillar();

							plSubSta++;

							break;

						case 5:

							startMaxPillar();

							plSubSta++;

							break;

						default:

							startNormalPillar();

							plSubSta = 0;

							break;

					}

				}

				else

				{

					switch (plSubSta)

					{

						case 0:

							startNormalPillar();

							plSubSta++;

							break;

						case 1:

							startNormalPillar();

							plSubSta++;

							break;

						case 2:

							startMaxPillar();

							plSubSta++;

							break;

						default:

							startHomingPillar();

							plSubSta = 0;

							break;

					}

				}

				break;



			case 2:



				// Every 31 frames it spawns one ring, one pillar on each side that still lies
				// inside the view. The pattern ends at the first ring where neither side fits:
				// with plFloat 300 and view 0–400, rings at 240/360, 180/420(out), 120, 60, then 0
				// and 600 both fail.
				plCount++;

				if (plCount > 30)

				{

					plCount = 0;

					float num = 60 * (plInt + 1);

					float num2 = plFloat + num;

					bool flag = true;

					Vector3 position;

					position.y = floorY;

					position.z = actionPosition.z;

					if (num2 < myView.LimitRight)

					{

						position.x = num2;

						HeimdallPillar component = Object.Instantiate(pillarPrefab, position, Quaternion.identity).GetComponent<HeimdallPillar>();

						component.initTask();

						component.setBulletParameters(pillarPow, pillarSpd);

						flag = false;

					}

					num2 = plFloat - num;

					if (num2 > myView.LimitLeft)

					{

						position.x = num2;

						HeimdallPillar component2 = Object.Instantiate(pillarPrefab, position, Quaternion.identity).GetComponent<HeimdallPillar>();

						component2.initTask();

						component2.setBulletParameters(pillarPow, pillarSpd);

						flag = false;

					}

					if (flag)

					{

						plSta = 0;

					}

					else

					{

						plInt++;

					}

				}

				break;



			case 3:



				{

					bool flag2 = false;

					plCount++;

					// Spawns at the player's x on counts 80 and 160; outside hard mode it stops
					// after 160 (2 pillars), and in hard mode it continues to 240 and 320 (4
					// pillars).
					switch (plCount)

					{

						case 80:

							flag2 = true;

							break;

						case 160:

							flag2 = true;

							if (!hardMode)

							{

								plSta = 0;

							}

							break;

						case 240:

							flag2 = true;

							break;

						case 320:

							flag2 = true;

							plSta = 0;

							break;

					}

					if (!flag2)

					{

						break;

					}

					Vector3 position;

					position.y = floorY;

					position.z = actionPosition.z;

					position.x = pl.getPlayerPositon().x;

					HeimdallPillar component;

					component = Object.Instantiate(pillarPrefab, position, Quaternion.identity).GetComponent<HeimdallPillar>();

					component.initTask();

					component.setBulletParameters(pillarPow, pillarSpd);

					break;

				}



			case 4:



				{

					// Centre of the view; the loop places 5 pairs at ±20, ±60, ±100, ±140 and ±180
					// from it, 10 pillars in one frame.
					float num3 = (myView.LimitLeft + myView.LimitRight) * 0.5f;

					Vector3 position;

					position.y = floorY;

					position.z = actionPosition.z;

					for (int i = 0; i < 5; i++)

					{

						float num4 = 40 * i;

						position.x = num3 + 20f + num4;

						HeimdallPillar component3 = Object.Instantiate(pillarPrefab, position, Quaternion.identity).GetComponent<HeimdallPillar>();

						component3.initTask();

						component3.setBulletParameters(pillarPow, pillarSpd);

						position.x = num3 - (20f + num4);

						HeimdallPillar component4 = Object.Instantiate(pillarPrefab, position, Quaternion.identity).GetComponent<HeimdallPillar>();

						component4.initTask();

						component4.setBulletParameters(pillarPow, pillarSpd);

					}

					plSta = 0;

					break;

				}



			default:



				plSta = 0;

				break;

		}

	}



	/// <summary>
	/// Returns true only once x equals targetPos.x exactly. It accelerates by 0.36*moveSpd up to
	/// moveSpd; within 6*moveSpd it brakes but keeps at least 0.36*moveSpd toward the target; if
	/// speed points away after passing, it snaps onto the target and stops. With moveSpd 3: top
	/// speed 3, creep 1.08, braking zone 18.
	/// </summary>
	bool xMove()

	{

		if (actionPosition.x > targetPos.x)

		{

			float num = actionPosition.x - targetPos.x;

			if (num < 6f * moveSpd)

			{

				if (hSpeed > 0f)

				{

					hSpeed = 0f;

					actionPosition.x = targetPos.x;

				}

				else

				{

					hSpeed += 0.36f * moveSpd;

					if (hSpeed > (-0.36f * moveSpd))

					{

						hSpeed = -0.36f * moveSpd;

					}

				}

			}

			else

			{

				hSpeed -= 0.36f * moveSpd;

				if (hSpeed < (-moveSpd))

				{

					hSpeed = -moveSpd;

				}

			}

		}

		else if (actionPosition.x < targetPos.x)

		{

			float num = targetPos.x - actionPosition.x;

			if (num < 6f * moveSpd)

			{

				if (hSpeed < 0f)

				{

					hSpeed = 0f;

					actionPosition.x = targetPos.x;

				}

				else

				{

					hSpeed -= 0.36f * moveSpd;

					if (hSpeed < (0.36f * moveSpd))

					{

						hSpeed = 0.36f * moveSpd;

					}

				}

			}

			else

			{

				hSpeed += 0.36f * moveSpd;

				if (hSpeed > moveSpd)

				{

					hSpeed = moveSpd;

				}

			}

		}

		else

		{

			return true;

		}

		return false;

	}

	/// <summary>
	/// Nudges vSpeed by 0.125 toward targetPos.y, clamped to ±1.5; it never snaps, so y keeps
	/// oscillating around the target.
	/// </summary>
	void yMove()

	{

		if (actionPosition.y < targetPos.y)

		{

			vSpeed += 0.125f;

			if (vSpeed > 1.5f)

			{

				vSpeed = 1.5f;

			}

		}

		else if (actionPosition.y > targetPos.y)

		{

			vSpeed -= 0.125f;

			if (vSpeed < (-1.5f))

			{

				vSpeed = -1.5f;

			}

		}

	}

	/// <summary>
	/// Also re-arms idle bullets. For targetSta 6 it hovers 60 above the floor and shifts x by a
	/// random step, reversed when the result lands within 40 of a view edge: x 500, right limit
	/// 600, step +120 gives 620 &gt; 560, so 380. With three or more hits it crashes (state 14).
	/// Otherwise it goes over the player's x, 80 above the floor.
	/// </summary>
	void setFlyTarget()

	{

		if (bltSta == 0)

		{

			bltSta = 1;

		}

		mainSS.setAnime(flyId, 0, 0, Speed);

		if (targetSta == 6)

		{

			float num = 0f;

			switch (getRandom(10))

			{

				// Rolls 0 and 8 give +120, 2 and 6 give +80, 4 and 7 give -80, 3 and 9 give -120,
				// and any other roll gives -160.
				case 0:

				case 8:

					num = 120f;

					break;



				case 2:

				case 6:

					num = 80f;

					break;



				case 4:

				case 7:

					num = -80f;

					break;



				case 3:

				case 9:

					num = -120f;

					break;



				default:

					num = -160f;

					break;

			}

			targetPos.y = floorY + 60f;

			float num2 = targetPos.x + num;

			if (num2 < (myView.LimitLeft + 40f) || num2 > (myView.LimitRight - 40f))

			{

				targetPos.x = targetPos.x - num;

			}

			else

			{

				targetPos.x = num2;

			}

		}

		else if (count > 2)

		{

			targetSta = 14;

			locMode = LocationMode.THREWFALL;

			count = 0;

		}

		else

		{

			targetPos.y = floorY + 80f;

			targetPos.x = pl.getPlayerPositon().x;

		}

		fz = targetSta;

	}

	/// <summary>
	/// True when the player is less than 60 above the boss, or below it, and horizontally closer
	/// than distance; it also turns the boss to face the player as a side effect.
	/// </summary>
	public bool checkPlayerInSight2(float distance)

	{

		Vector3 playerPositon = pl.getPlayerPositon();

		float num = playerPositon.y - actionPosition.y;

		if (num < 60f)

		{

			float num2 = playerPositon.x - actionPosition.x;

			if (Mathf.Abs(num2) < distance)

			{

				if (num2 < 0f)

				{

					MoveDirection = ObjectDirection.LEFT;

				}

				else

				{

					MoveDirection = ObjectDirection.RIGHT;

				}

				return true;

			}

		}

		return false;

	}

	/// <summary>
	/// Each frame it runs one state step, then the bullet and pillar machines, then clears dmgFlg,
	/// so a hit is only visible during the frame groundBack reported it.
	/// </summary>
	public override bool groundFirst()

	{

		switch (fz)

		{

			case 0:



				if (sys.checkStartFlag(fightFlags))

				{

					fz = 1;

					mainSS.setAnime(startId, 1, 0, Speed);

				}

				break;



			case 1:



				if (mainSS.AnimeEndFlag)

				{

					mainSS.setAnime(waitId, 0, 0, Speed);

					fz++;

					bltSta = 1;

				}

				break;



			case 2:



				// Grounded wait: any hit makes it jump; a player less than 65 to the left and
				// under 40 above triggers the rod swing and pauses bullets. Only the left side is
				// checked.
				if (dmgFlg)

				{

					mainSS.setAnime(jumpId, 1, 0, Speed);

					jumpParticle.Play();

					fz = 3;

				}

				else

				{

					Vector3 playerPositon = pl.getPlayerPositon();

					float num = playerPositon.x - actionPosition.x;

					float num2 = playerPositon.y - actionPosition.y;

					if (num2 < 40f && num < 0f && num > -65f)

					{

						weaponAttackPower = rodPow;

						mainSS.setAnime(attack1Id, 1, 0, Speed);

						fz = 4;

						bltSta = 0;

					}

				}

				break;



			case 3:



				// After the jump animation it flies toward 60 inside the right edge and 60 higher;
				// bltSta 3 restarts the bullet pause if it was idle.
				if (mainSS.AnimeEndFlag)

				{

					locMode = LocationMode.FLY;

					mainSS.setAnime(flyId, 0, 0, Speed);

					targetPos.x = myView.LimitRight - 60f;

					targetPos.y = actionPosition.y + 60f;

					targetPos.z = actionPosition.z;

					hSpeed = -moveSpd;

					vSpeed = 0f;

					fz = 6;

					if (bltSta == 0)

					{

						bltSta = 3;

					}

				}

				break;



			case 4:



				// Hit during the rod swing: it jumps now if the swing has ended, or waits for it
				// in state 5.
				if (dmgFlg)

				{

					if (mainSS.AnimeEndFlag)

					{

						mainSS.setAnime(jumpId, 1, 0, Speed);

						jumpParticle.Play();

						fz = 3;

					}

					else

					{

						fz++;

					}

				}

				else if (mainSS.AnimeEndFlag)

				{

					mainSS.setAnime(waitId, 0, 0, Speed);

					fz = 2;

					bltSta = 3;

				}

				break;



			case 5:



				if (mainSS.AnimeEndFlag)

				{

					mainSS.setAnime(jumpId, 1, 0, Speed);

					jumpParticle.Play();

					fz = 3;

				}

				break;



			case 6:



				yMove();

				if (xMove())

				{

					// On arrival, the pillar attack starts only when no pattern is running and no
					// burst is mid-fire; otherwise it picks the next flight target, a dive over
					// the player if hit this frame.
					if (plSta == 0 && bltSta != 2)

					{

						bltSta = 0;

						fz = 7;

						targetSta = 6;

						// Wind-up animation; state 7 then plays attack3Id and starts a pattern by
						// setting plSta to 1, and state 8 plays attack3Id+1.
						mainSS.setAnime(attack3Id + 2, 1, 0, Speed);

					}

					else

					{

						targetSta = 6;

						if (dmgFlg)

						{

							targetSta = 10;

						}

						setFlyTarget();

					}

				}

				break;



			case 7:



				yMove();

				// A hit during the attack only sets the next target, so state 9's setFlyTarget
				// dives over the player unless the hit count forces a crash.
				if (dmgFlg)

				{

					targetSta = 10;

				}

				if (mainSS.AnimeEndFlag)

				{

					fz = 8;

					mainSS.setAnime(attack3Id, 1, 0, Speed);

					plSta = 1;

				}

				break;



			case 8:



				yMove();

				if (dmgFlg)

				{

					targetSta = 10;

				}

				if (mainSS.AnimeEndFlag)

				{

					fz = 9;

					mainSS.setAnime(attack3Id + 1, 1, 0, Speed);

				}

				break;



			case 9:



				yMove();

				if (dmgFlg)

				{

					targetSta = 10;

				}

				if (mainSS.AnimeEndFlag)

				{

					setFlyTarget();

				}

				break;



			case 10:



				yMove();

				if (xMove())

				{

					mainSS.setAnime(downAttackId + 1, 1, 0, Speed);

					fz = 11;

				}

				break;



			case 11:



				yMove();

				// Waits for the animation and a near-zero or falling vSpeed before dropping with
				// THREWFALL.
				if (mainSS.AnimeEndFlag && vSpeed < 0.1f)

				{

					mainSS.setAnime(downAttackId + 2, 0, 0, Speed);

					targetPos.y = floorY + 60f;

					locMode = LocationMode.THREWFALL;

					fz = 12;

				}

				break;



			case 12:



				// On landing, two shockwaves start 20 units either side and travel outward; state
				// 13 then returns to hovering through setFlyTarget.
				if (actionPosition.y < floorY)

				{

					actionPosition.y = floorY;

					vSpeed = 0f;

					locMode = LocationMode.FLY;

					landingParticle.Play();

					Vector3 position;

					position.y = floorY;

					position.z = actionPosition.z;

					position.x = actionPosition.x - 20f;

					HeimdallWave component;

					component = Object.Instantiate(wavePrefab, position, Quaternion.identity).GetComponent<HeimdallWave>();

					component.initTask();

					component.setBulletParameters(wavePow, waveSpd, ObjectDirection.LEFT);

					position.x = actionPosition.x + 20f;

					component = Object.Instantiate(wavePrefab, position, Quaternion.identity).GetComponent<HeimdallWave>();

					component.initTask();

					component.setBulletParameters(wavePow, waveSpd, ObjectDirection.RIGHT);

					mainSS.setAnime(downAttackId, 1, 0, Speed);

					playSE(275, 1f, 1f);

					targetSta = 6;

					fz = 13;

				}

				break;



			case 13:



				if (mainSS.AnimeEndFlag)

				{

					setFlyTarget();

				}

				break;



			case 14:



				// Crash landing after repeated hits: it stops all motion and bullets and plays the
				// down animation.
				if (actionPosition.y < floorY)

				{

					actionPosition.y = floorY;

					vSpeed = 0f;

					hSpeed = 0f;

					locMode = LocationMode.FLY;

					landingParticle.Play();

					mainSS.setAnime(downId, 1, 0, Speed);

					bltSta = 0;

					fz = 15;

				}

				break;



			case 15:



				if (mainSS.AnimeEndFlag)

				{

					mainSS.setAnime(waitId, 1, 0, Speed);

					fz = 16;

					targetSta = 3;

					bltSta = 3;

				}

				break;



			case 16:



				// Re-checked every frame of the wait; on animation end it either jumps back into
				// flight (3) or winds up a dash toward the player (17).
				if (checkPlayerInSight2(800f))

				{

					targetSta = 17;

				}

				else

				{

					targetSta = 3;

				}

				if (mainSS.AnimeEndFlag)

				{

					if (targetSta == 3)

					{

						mainSS.setAnime(jumpId, 1, 0, Speed);

						jumpParticle.Play();

					}

					else

					{

						// Cleared here so the first dash can get a return slash; the double
						// slash only follows from state 20.
						doubleSlash = false;

						if (MoveDirection == ObjectDirection.LEFT)

						{

							mainSS.setAnime(attack2PreId, 1, 0, Speed);

						}

						else

						{

							mainSS.setAnime(attack2PreId + 1, 1, 0, Speed);

						}

						weaponAttackPower = assaultPow;

						bltSta = 0;

					}

					fz = targetSta;

				}

				break;



			case 17:



				if (mainSS.AnimeEndFlag)

				{

					if (MoveDirection == ObjectDirection.LEFT)

					{

						mainSS.setAnime(attack2Id, 1, 0, Speed);

					}

					else

					{

						mainSS.setAnime(attack2RId, 1, 0, Speed);

					}

					playSE(59, 1f, 0.7f);

					fz = 18;

				}

				break;



			case 18:



				if (mainSS.AnimeEndFlag)

				{

					turnParticle.Play();

					if (MoveDirection == ObjectDirection.LEFT)

					{

						mainSS.setAnime(attack2WaitId, 0, 0, Speed);

						hSpeed = 0f - assaultSpd;

						// The dash target is 30*assaultSpd ahead, clamped 40 inside the view; with
						// Speed 1 that is 150 units.
						targetPos.x = actionPosition.x - 30f * assaultSpd;

						if (targetPos.x < myView.LimitLeft + 40f)

						{

							targetPos.x = myView.LimitLeft + 40f;

						}

					}

					else

					{

						mainSS.setAnime(attack2WaitId + 1, 0, 0, Speed);

						hSpeed = assaultSpd;

						targetPos.x = actionPosition.x + 30f * assaultSpd;

						if (targetPos.x > myView.LimitRight - 40f)

						{

							targetPos.x = myView.LimitRight - 40f;

						}

					}

					locMode = LocationMode.AIR;

					fz = 19;

					playSE(228, 1f, 1.4f);

				}

				break;



			case 19:

				// Braking only begins once the target is passed, shedding 0.2*assaultSpd per frame
				// until speed crosses zero. A rightward stop uses attack2EndId+1 before the
				// hard-mode return dash and +2 otherwise.
				if (MoveDirection == ObjectDirection.LEFT)

				{

					if (actionPosition.x < targetPos.x)

					{

						hSpeed += 0.2f * assaultSpd;

						if (hSpeed > 0f)

						{

							hSpeed = 0f;

							bltSta = 3;

							fz = 20;

							mainSS.setAnime(attack2EndId, 1, 0, Speed);

							turnParticle.Play();

						}

					}

				}

				else if (actionPosition.x > targetPos.x)

				{

					hSpeed -= 0.2f * assaultSpd;

					if (hSpeed < 0f)

					{

						hSpeed = 0f;

						bltSta = 3;

						fz = 20;

						if (hardMode && !doubleSlash)

						{

							mainSS.setAnime(attack2EndId + 1, 1, 0, Speed);

						}

						else

						{

							mainSS.setAnime(attack2EndId + 2, 1, 0, Speed);

						}

						turnParticle.Play();

					}

				}

				break;

			case 20:



				if (mainSS.AnimeEndFlag)

				{

					// In hard mode the first dash is followed by one dash the other way, with
					// doubleSlash limiting it to once; otherwise it jumps back to flight facing
					// left.
					bool flag = false;

					if (MoveDirection == ObjectDirection.LEFT)

					{

						if (hardMode && !doubleSlash)

						{

							doubleSlash = true;

							MoveDirection = ObjectDirection.RIGHT;

							mainSS.setAnime(attack2PreId + 1, 1, 0, Speed);

							weaponAttackPower = assaultPow;

							bltSta = 0;

							fz = 17;

						}

						else

						{

							flag = true;

							MoveDirection = ObjectDirection.LEFT;

							mainSS.setAnime(jumpId, 1, 0, Speed);

						}

					}

					else if (hardMode && !doubleSlash)

					{

						doubleSlash = true;

						MoveDirection = ObjectDirection.LEFT;

						mainSS.setAnime(attack2PreId, 1, 0, Speed);

						weaponAttackPower = assaultPow;

						bltSta = 0;

						fz = 17;

					}

					else

					{

						flag = true;

						MoveDirection = ObjectDirection.LEFT;

						mainSS.setAnime(jumpId, 1, 0, Speed);

					}

					if (flag)

					{

						jumpParticle.Play();

						fz = 3;

					}

				}

				break;

			// Death start: sets DUMMYINPUT, knocks the boss back against its facing with an upward
			// launch, and fades the music out.
			case 1024:



				sys.setSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);

				changeEnemyDamageColor();

				if (MoveDirection == ObjectDirection.LEFT)

				{

					mainSS.setAnime(dead1PreId, 0, 0, 1f);

					hSpeed = 2f;

				}

				else

				{

					hSpeed = -2f;

					mainSS.setAnime(dead1PreId + 1, 0, 0, 1f);

				}

				bltSta = 0;

				plSta = 0;

				vSpeed = 2f;

				gravity = 0.125f;

				fz++;

				locMode = LocationMode.THREWFALL;

				sys.getL2SystemCore().musicManager.masterMusicVolumeFade(0f, 240);

				playSE(138, 1f, 0.6f);

				break;



			case 1025:



				{

					recoverEnemyDamageColor();

					// Waits out the knock-back arc: it switches to FALL once vSpeed turns
					// negative, and plays the facing death animation on GROUND.
					switch (locMode)

					{

						case LocationMode.GROUND:



							hSpeed = 0f;

							if (MoveDirection == ObjectDirection.LEFT)

							{

								mainSS.setAnime(dead1Id, 1, 0, 1f);

							}

							else

							{

								mainSS.setAnime(dead1RId, 1, 0, 1f);

							}

							fz++;

							break;



						case LocationMode.THREWFALL:

							if (vSpeed < 0f)

							{

								locMode = LocationMode.FALL;

							}

							break;



						default:



							break;

					}

					break;

				}



			case 1026:



				recoverEnemyDamageColor();

				if (mainSS.AnimeEndFlag)

				{

					if (MoveDirection == ObjectDirection.LEFT)

					{

						mainSS.setAnime(dead2Id, 1, 0, 1f);

					}

					else

					{

						mainSS.setAnime(dead2Id + 1, 1, 0, 1f);

					}

					fz++;

				}

				break;

			case 1027:



				// Waits for animation flag 1 before playing the sound.
				if (mainSS.getAnimeFlag(1) != 0)

				{

					sys.getL2SystemCore().seManager.playSE(null, 244);

					fz++;

				}

				break;

			case 1028:



				if (mainSS.AnimeEndFlag)

				{

					if (MoveDirection == ObjectDirection.LEFT)

					{

						mainSS.setAnime(dead1EndId, 1, 0, 1f);

					}

					else

					{

						mainSS.setAnime(dead1EndId + 1, 1, 0, 1f);

					}

					// At the end it sets hornFlags, restores music volume, clears DUMMYINPUT and
					// switches the blend to DEC for the fade.
					sys.setEffectFlag(hornFlags);

					sys.getL2SystemCore().musicManager.masterMusicVolumeFade(1f, 100);

					mainSS.setColor(1f, 0f, 0f, 0f);

					mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

					sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);

					fz++;

				}

				break;



			case 1029:



				{

					// Each frame alpha drops by 0.01 while green and blue rise by 0.016, capped at
					// 1; from alpha 1 the task ends after about 100 frames.
					float num3 = mainSS.alpha;

					num3 -= 0.01f;

					if (num3 < 0f)

					{

						taskDead();

						taskOut();

						return true;

					}

					float num4 = mainSS.green;

					num4 += 0.016f;

					if (num4 > 1f)

					{

						num4 = 1f;

					}

					mainSS.setColor(num3, 0f, num4, num4);

					break;

				}

		}

		bulletAction();

		pillarAction();

		dmgFlg = false;

		return true;

	}



	/// <summary>
	/// One-time setup: size, gravity, additive color blend with animation off, and every animation
	/// index looked up by name; resetActionCharacter later turns the animation on.
	/// </summary>
	public override void groundInit()

	{

		systemStopFlg = 66680u;

		width = 16f;

		height = 20f;

		gravity = 0.25f;

		mainSS = SSContainers[0];

		mainSS.initSSData();

		mainSS.startColorBlend();

		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

		mainSS.setColor(1f, 0f, 0f, 0f);

		mainSS.setAnimeActive(false);

		// Bullets fire from this joint, so it must resolve before bulletAction runs.
		jointRod = mainSS.getPartsJointObject("joint");

		attack1Id = mainSS.getAnimeIndexNo("attack1");

		attack2Id = mainSS.getAnimeIndexNo("attack2");

		attack2RId = mainSS.getAnimeIndexNo("attack2R");

		attack2PreId = mainSS.getAnimeIndexNo("attack2Pre");

		attack2WaitId = mainSS.getAnimeIndexNo("attack2Wait");

		attack2EndId = mainSS.getAnimeIndexNo("attack2End");

		attack3Id = mainSS.getAnimeIndexNo("attack3");

		dead2Id = mainSS.getAnimeIndexNo("dead2");

		dead1PreId = mainSS.getAnimeIndexNo("deadPre");

		dead1Id = mainSS.getAnimeIndexNo("dead");

		dead1RId = mainSS.getAnimeIndexNo("deadR");

		dead1EndId = mainSS.getAnimeIndexNo("deadEnd");

		downId = mainSS.getAnimeIndexNo("down");

		downAttackId = mainSS.getAnimeIndexNo("downAttack");

		flyId = mainSS.getAnimeIndexNo("fly");

		jumpId = mainSS.getAnimeIndexNo("jump");

		startId = mainSS.getAnimeIndexNo("start");

		startWaitId = mainSS.getAnimeIndexNo("startWait");

		waitId = mainSS.getAnimeIndexNo("wait");

		pl = sys.getPlayer();

		nowHp = 1;

	}



	/// <summary>
	/// Recomputes every attack stat from its base and hardest pair through getLevelModValue; false
	/// from the base reset is passed on, and the caller then removes the task.
	/// </summary>
	protected override bool resetParameter()

	{

		if (base.resetParameter())

		{

			bulletPow = getLevelModValue(baseBulletPower, hardestBulletPower);

			bulletSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);

			wavePow = getLevelModValue(baseWavePower, hardestWavePower);

			waveSpd = getLevelModValue(baseWaveSpeed, hardestWaveSpeed);

			pillarPow = getLevelModValue(basePillarPower, hardestPillarPower);

			pillarSpd = getLevelModValue(basePillarSpeed, hardestPillarSpeed);

			bltInterval = getLevelModValue(baseBulletInterval, hardestBulletInterval);

			rapidInterval = getLevelModValue(baseRapidInterval, hardestRapidInterval);

			maxBlts = getLevelModValue(baseMaxBulletCount, hardestMaxBulletCount);

			rodPow = getLevelModValue(baseRodPower, hardestRodPower);

			assaultPow = getLevelModValue(baseAssaultPower, hardestAssaultPower);

			return true;

		}

		return false;

	}

	/// <summary>
	/// total_reset restores HP to 1 first; with no HP left, or if the parameter reset fails, the
	/// task is removed. Otherwise every sub-machine returns to idle and the boss waits in state 0.
	/// </summary>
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

				groundReset();

				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

				mainSS.setColor(1f, 0f, 0f, 0f);

				mainSS.setAnimeActive(true);

				mainSS.setAnime(startWaitId, 0, 0, Speed);

				fz = 0;

				// Decided here only, so a level change takes effect on the next reset.
				hardMode = nowGameLevel >= hardModeDifficulty;

				preLocMode = (locMode = LocationMode.AIR);

				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

				bltCount = 0;

				bltSta = 0;

				rapidCount = 0;

				plSta = 0;

				plSubSta = 0;

				plCount = 0;

				targetSta = 0;

				plFloat = 0f;

				// With Speed 1: flight speed 3, dash speed 5.
				moveSpd = 2f + Speed;

				assaultSpd = 5f * Speed;

				// Captured from the current position, so pillars, waves and hover heights depend
				// on where the boss stands at reset.
				floorY = actionPosition.y;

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
	/// Releases the color blend and drops the sprite and joint references before the base cleanup.
	/// </summary>
	public override void Final()

	{

		mainSS.destroyColorBlend();

		mainSS = null;

		jointRod = null;

		base.Final();

	}

}
