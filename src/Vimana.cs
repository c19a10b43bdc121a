/*
 * Runs a walking boss that paces between view limits, drops bombs when the player is far enough
 * below, and fires a straight shot forward when the player comes into sight. groundFirst drives
 * two state machines each frame: fz for movement (walk, slow down, turn, death) and atkSta for the
 * shot (ready, fire, wait for the clip). resetActionCharacter derives speeds, limits and bomb
 * timing from Speed and starts the walk, and groundBack sends fz to the death state once hit
 * points run out.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Vimana : GroundCharacter
{
	public GameObject bulletPrefab = null;

	public GameObject bombPrefab = null;


	public int baseBulletPower = 0;
	public int hardestBulletPower = 0;

	public float baseBulletSpeed = 0;
	public float hardestBulletSpeed = 0;


	public int baseBombPower = 0;
	public int hardestBombPower = 0;


	SpriteStudioContainer mainSS = null;
	SpriteStudioContainer baseSS = null;

	/// <summary>
	/// canL and canR are the shot origins for each facing; weaponJoint gives the bomb start
	/// position.
	/// </summary>
	GameObject canL;
	GameObject canR;
	GameObject weaponJoint;

	int bulletPower;
	float bulletSpeed;
	int bombPower;

	//移動
	float moveSpeed;
	/// <summary>
	/// addSpeed is the per-frame speed change, and targetSpeed is the signed top speed the walk
	/// accelerates to.
	/// </summary>
	float addSpeed;
	float targetSpeed;

	//ani
	int fireId = 0;
	int turnId = 0;
	int walkId = 0;
	int deadId = 0;

	/// <summary>
	/// X bounds inset from the view edges by moveSpeed*15; walking past them ends the walk.
	/// </summary>
	float leftLimit;
	float rightLimit;

	/// <summary>
	/// Shot state: 0 ready, 1 fire this frame, 2 wait for the fire clip to end.
	/// </summary>
	int atkSta;

	/// <summary>
	/// Frames between bomb checks, and the countdown to the next check.
	/// </summary>
	int bombInterval = 0;
	int bombCounter = 0;


	/// <summary>
	/// Fades alpha by 0.034 per call, about 30 calls from full, and red by 0.08. Once alpha is used
	/// up the particle systems are stopped, and the task leaves only when their remaining particle
	/// count reaches zero, so running particles finish first.
	/// </summary>
	protected override void enemyDownColorChange()
	{
		float al = mainSS.alpha;
		float r;
		bool keep = false;

		if (al > 0)
		{
			al -= 0.034f;


			if (al > 0.0f)
			{
				r = mainSS.red;
				if (r > 0.0f)
				{
					r = mainSS.red - 0.08f;
					if (r < 0.0f)
					{
						r = 0.0f;
					}
				}
				mainSS.setColor(al, r, 0, 0);
				baseSS.setColor(al, r, 0, 0);
			}
			else
			{
				keep = true;
			}
		}
		else
		{
			keep = true;
		}

		if (keep)
		{
			int totalParticleCnt = 0;
			for (int i = 0; i < ptclCnt; i++)
			{
				if (mcParticles[i].isPlaying)
				{
					mcParticles[i].Stop(true);
				}
				totalParticleCnt += mcParticles[i].particleCount;
			}
			if (totalParticleCnt < 1)
			{
				taskOut();
			}
		}

	}

	public override bool groundBack()
	{
		if (nowHp < 1 && fz < deadSta)
		{
			fz = deadSta;
		}
		return true;
	}

	public override bool groundFirst()
	{
		switch (fz)
		{
			// Death entry: marks the task dead, applies the damage tint, stops motion and parks in
			// 1025.
			case 1024:
				taskDead();
				changeEnemyDamageColor();
				hSpeed = 0.0f;
				vSpeed = 0;
				fz++;
				return true;
			case 1025:
				return true;
			case 0:
				{
					// Bombing runs while walking and turning, but not while slowing down in state
					// 1.
					bombAction();
					if (atkSta == 0)
					{
						if (checkPlayerInSight(416))
						{
							atkSta = 1;
						}
					}

					RaycastHit temp;

					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							hSpeed -= addSpeed;
							if (hSpeed < targetSpeed)
							{
								hSpeed = targetSpeed;
							}

							// Walking ends on the wall-collision bit for the facing side (8 left,
							// 4 right), on passing the limit, or when a ray ahead of length
							// moveSpeed*40 hits something.
							if ((collHitFlag & 8) != 0)
							{
								fz = 1;
							}
							else if (actionPosition.x < leftLimit)
							{
								fz = 1;
							}
							else
							{
								if (L2Math.MyRayCast(ref actionPosition, 3, out temp, moveSpeed * 40, true))
								{
									fz = 1;
								}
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
							else
							{
								if (L2Math.MyRayCast(ref actionPosition, 1, out temp, moveSpeed * 40, true))
								{
									fz = 1;
								}
							}
							break;
					}
				}
				break;
			case 1:
				{
					if (atkSta == 0)
					{
						if (checkPlayerInSight(416))
						{
							atkSta = 1;
						}
					}
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							// Speed moves toward zero by addSpeed. The turn starts only with no
							// shot in progress; otherwise the state stays here at zero speed and
							// retries next frame.
							hSpeed += addSpeed;
							if (hSpeed > 0)
							{
								hSpeed = 0;
								if (atkSta == 0)
								{
									fz = 2;
									mainSS.setAnime(turnId, 1, 0, Speed);

								}
							}
							break;
						default:
							hSpeed -= addSpeed;
							if (hSpeed < 0)
							{
								hSpeed = 0;
								if (atkSta == 0)
								{
									fz = 2;
									mainSS.setAnime(turnId + 1, 1, 0, Speed);
								}
							}
							break;
					}
				}
				break;
			case 2:
				bombAction();
				// After the turn clip ends the facing flips, and startMove resumes the walk from
				// zero speed.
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
			default:
				break;
		}
		switch (atkSta)
		{
			case 0:
				break;
			case 1:
				{
					GameObject dummy;
					StraitEnemyBullet dummyb;
					Vector3 tci;

					float ang;
					// The shot leaves the cannon on the facing side at angle PI for left and 0 for
					// right, with bulletSpeed*3 and bulletSpeed as its speed values.
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							mainSS.setAnime(fireId, 1, 0, Speed);
							tci = canL.transform.position;
							ang = Mathf.PI;
							break;
						default:
							mainSS.setAnime(fireId + 1, 1, 0, Speed);
							tci = canR.transform.position;
							ang = 0;
							break;
					}
					dummy = Instantiate(bulletPrefab, tci, Quaternion.identity);
					dummyb = dummy.GetComponent<StraitEnemyBullet>();
					dummyb.initTask();
					dummyb.setBulletParameter(bulletPower, bulletSpeed*3, bulletSpeed, ang, "fire",false);

					playSE(46, 1, 1.2f);
					atkSta = 2;

				}
				break;
			case 2:
				// When the fire clip ends, the walk clip for the current facing resumes.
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

	/// <summary>
	/// Counts down on each call and reloads bombInterval once it drops below 1, whether or not a
	/// bomb drops. dist is own y minus player y minus 10, e.g. 200 and 100 give 90. Under 20 no
	/// bomb drops; otherwise one drops only if a ray of that length in direction 2 hits nothing.
	/// </summary>
	void bombAction()
	{
		bombCounter--;

		if (bombCounter < 1)
		{
			RaycastHit t;
			float dist = actionPosition.y - pl.getPlayerPositon().y - 10.0f;

			bombCounter = bombInterval;
			if (dist < 20.0f)
			{
				return;
			}

			if(!L2Math.MyRayCast(ref actionPosition, 2, out t, dist, true))
			{
				playSE(226, 1, 1);
				Vector3 tempBombPos = weaponJoint.transform.position;
				// The bomb is created at the body position, then given the weapon joint position
				// and bombPower through SubWeaponInit.
				GameObject obj = Instantiate(bombPrefab, actionPosition, Quaternion.identity);

				VimanaBomb eim = obj.GetComponent<VimanaBomb>();
				eim.MoveDirection = MoveDirection;
				eim.initTask();
				eim.setSpeed(Speed);
				eim.SubWeaponInit(ref tempBombPos, bombPower);
			}
		}
	}

	public override void groundInit()
	{
		width = 24;
		height = 24;

		setCenterHeightMode(1);

		pl = sys.getPlayer();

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


		// Both layers stay inactive until resetActionCharacter.
		mainSS.setAnimeActive(false);
		baseSS.setAnimeActive(false);
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			bulletPower = getLevelModValue(baseBulletPower, hardestBulletPower);
			bombPower = getLevelModValue(baseBombPower, hardestBombPower);

			bulletSpeed = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plays the walk clip for the current facing and sets the speed to grow from zero toward plus
	/// or minus moveSpeed in state 0.
	/// </summary>
	void startMove()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(walkId, 0, 0, Speed);

				targetSpeed = -moveSpeed;

				break;
			default:
				mainSS.setAnime(walkId + 1, 0, 0, Speed);
				targetSpeed = moveSpeed;
				break;
		}
		hSpeed = 0.0f;

		fz = 0;
	}

	/// <summary>
	/// Plays the turn clip for the current facing, stops, and enters state 2.
	/// </summary>
	void startTurn()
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
		hSpeed = 0;

		fz = 2;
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
				mainSS.setAnimeActive(true);
				baseSS.setAnimeActive(true);
				mainSS.setColor(1, 0, 0, 0);
				baseSS.setColor(1, 0, 0, 0);

				baseSS.setAnime(0, 0, 0, Speed);

				atkSta = 0;

				// With Speed 1, moveSpeed is 0.75 and addSpeed 0.025, so full speed takes 30
				// frames, the limits sit 11.25 units inside the view, and bomb checks come every
				// 120 frames.
				moveSpeed = 0.75f* Speed;
				addSpeed = moveSpeed / (30.0f / Speed);

				leftLimit = myView.LimitLeft + (moveSpeed * 15.0f);
				rightLimit = myView.LimitRight - (moveSpeed * 15.0f);

				startMove();
				// Replaces startMove's zero speed so the first walk begins at full speed.
				hSpeed = targetSpeed;
				vSpeed = 0.0f;

				bombInterval = (int)Mathf.Round(120.0f / Speed);
				bombCounter = bombInterval;

				preLocMode = locMode = LocationMode.BOSS;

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
		// Both layers release their colour blend before the base cleanup.
		mainSS.destroyColorBlend();
		baseSS.destroyColorBlend();
		mainSS = null;
		baseSS = null;
		base.Final();
	}
}
