/*
 * A flying enemy (location mode FIXED) drawn with a main and a wing SpriteStudio container, where
 * the wing is docked to the main every frame. After reset, fz 0 fades it in; then goddesType picks
 * fz 1, 2 or 3, which each frame move actionPosition along a sine-based path around startPosition
 * and run a shot state machine on attackSta. The shot machine waits attackInterval, plays a
 * transition animation, fires numShots bullets spaced by shotInterval, plays an end animation and
 * loops. fz 1024 freezes it and calls taskDead, and enemyDownColorChange then fades it out and
 * calls taskOut.
 */
using UnityEngine;
using L2MobTask;

public class Goddes : GroundCharacter {
	public enum GoddesType {
		URD,
		VERSANDY,
		SCRD
	};

	/// <summary>
	/// After the fade-in, URD moves to fz 1, SCRD to fz 2 and any other type to fz 3.
	/// </summary>
	public GoddesType goddesType;

	/// <summary>
	/// hardmode is read only by the SCRD pattern: it adds side bullets and a reversing orbit.
	/// </summary>
	public int hardModeDifficulty;

	public GameObject bulletPrefab;

	private SpriteStudioContainer mainSS;
	private GameObject m2w;

	private SpriteStudioContainer wingSS;
	private GameObject w2m;

	public int baseBulletPower = 6;
	public int hardestBulletPower = -1;
	private int bltPow;
	public float baseBulletSpeed = 3f;
	public float hardestBulletSpeed = -1f;
	private float bltSpd;
	private bool hardmode;
	private int attackId;
	private int waitId;
	/// <summary>
	/// SCRD orbit scale, growing from 0 toward 1 so the ellipse opens out from startPosition.
	/// </summary>
	private float moveLength;
	private float moveRad;
	/// <summary>
	/// Angular step per frame, ramped up toward a cap by each action method.
	/// </summary>
	private float radAcl;
	/// <summary>
	/// SCRD orbit direction: 0 turns positive, 1 turns negative.
	/// </summary>
	private int subSta;
	private int attackSta;
	public int baseAttackInterval = 60;
	public int hardestAttackInterval = -1;
	private int attackInterval;
	public int baseShotInterval = 5;
	public int hardestShotInterval = -1;
	private int shotInterval;
	public int baseShotCount = 10;
	public int hardestShotCount = -1;
	private int numShots;
	private int count;
	private int shotCount;
	private int moveCount;
	/// <summary>
	/// URD horizontal phase, advanced at half the rate of moveRad.
	/// </summary>
	private float hRad;

	protected override void changeEnemyDamageColor() {
		wingSS.setColor(1, 1, 0, mainSS.blue);
		mainSS.setColor(1, 1, 0, mainSS.blue);
	}

	/// <summary>
	/// Sets blue to full and keeps the current red.
	/// </summary>
	protected override void changeEnemyNoDamageColor() {
		wingSS.setColor(1, mainSS.red, 0, 1);
		mainSS.setColor(1, mainSS.red, 0, 1);
	}

	/// <summary>
	/// Skipped while fz is 0 so the white fade-in colour is not removed. Red and blue decay by 0.08
	/// per call toward 0.
	/// </summary>
	protected override void recoverEnemyDamageColor() {
		if (fz > 0) {
			float rd = mainSS.red, bd = mainSS.blue;
			bool flg = false;

			if (rd > 0) {
				flg = true;
				rd -= 0.08f;
				if (rd < 0) {
					rd = 0;
				}
			}

			if (bd > 0) {
				flg = true;
				bd -= 0.08f;
				if (bd < 0) {
					bd = 0;
				}
			}

			if (flg) {
				mainSS.setColor(1, rd, 0, bd);
				wingSS.setColor(1, rd, 0, bd);
			}
		}
	}

	/// <summary>
	/// At 1025 the damage tint decays until red is below 0.01; then both parts switch to DEC
	/// blending with a black colour and fz moves on. After that, alpha drops 0.016 per call (63
	/// calls from 1) while all three colour channels rise by 0.08 up to 1. At alpha ≤ 0 the parts
	/// stop animating, the shadow is ended and taskOut is called.
	/// </summary>
	protected override void enemyDownColorChange() {
		switch (fz) {
		case 1025:
			recoverEnemyDamageColor();

			if (mainSS.red < 0.01f) {
				// 焼き込み
				mainSS.setColor(1, 0, 0, 0);
				wingSS.setColor(1, 0, 0, 0);
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

				fz++;
			}
			break;
		default:
			float a = mainSS.alpha;
			float rd = mainSS.red;

			a -= 0.016f;
			if (a > 0) {
				if (rd < 1) {
					rd += 0.08f;
					if (rd > 1) {
						rd = 1;
					}
				}

				mainSS.setColor(a, rd, rd, rd);
				wingSS.setColor(a, rd, rd, rd);
			} else {
				a = 0f;

				mainSS.setAnimeActive(false);
				wingSS.setAnimeActive(false);

				if (shdowtask != null) {
					getShadowObject().pause((int)L2Task.TPAUSE.SETEND);
				}

				taskOut();
			}
			break;
		}
	}

	/// <summary>
	/// The main part is updated before the wing is pinned to it, so the wing follows this frame's
	/// pose.
	/// </summary>
	protected void dockAnimation() {
		mainSS.forceUpdate();
		wingSS.forceUpdate();
		wingSS.jointToOtherParts(w2m, m2w);
	}

	public override bool groundBack() {
		// Only moves to the death state; unlike the boss, no damage is accumulated here.
		if (fz < DeadSTANo && nowHp < 1) {
			fz = DeadSTANo;
		}
		return true;
	}

	/// <summary>
	/// Sets event flag bit 8, starts recovery, pops the drop item if one is set, and clears the
	/// force-update flag on every container.
	/// </summary>
	public override void taskDead() {
		eventActiveFlg |= 8;

		recoveryObj.startRecovery();

		if (dropitem != null) {
			dropitem.popDropItem();
		}

		int i;
		for (i = 0; i < SSContainers.Length; i++) {
			SSContainers[i].resetForceUpdateFlag();
		}
	}

	/// <summary>
	/// State 1 waits attackInterval + 1 frames, then plays attackId + 2. State 2 waits for that to
	/// end and loops attackId. State 3 advances shotCount every shotInterval + 1 frames and fires
	/// while shotCount ≤ numShots, then plays attackId + 1. For example, with 10 shots and interval
	/// 5, a shot comes every 6 frames and the end animation starts at frame 66.
	/// </summary>
	void urdShot() {
		switch (attackSta) {
		case 0:
			// wait
			break;
		case 1:
			// attack pre (interval)
			count++;
			if (count > attackInterval) {
				// attack transition
				count = 0;
				shotCount = 0;

				attackSta++;
				mainSS.setAnime(attackId + 2, 1, 0, Speed);
			}
			break;
		case 2:
			// attack transition
			if (mainSS.AnimeEndFlag) {
				// attack
				mainSS.setAnime(attackId, 0, 0, Speed);

				attackSta++;
			}
			break;
		case 3:
			// attack
			count++;
			if (count > shotInterval) {
				count = 0;
				shotCount++;
				if (shotCount > numShots) {
					// attack end
					attackSta++;
					mainSS.setAnime(attackId + 1, 1, 0, Speed);
				} else {
					// shot
					Vector3 tg = pl.getPlayerPositon();
					HomingEnemyBullet b = ((GameObject)Instantiate(bulletPrefab, actionPosition, Quaternion.identity)).GetComponent<HomingEnemyBullet>();
					b.initTask();
					// Aims 13 units above the player's position and passes the angle in degrees;
					// the straight bullets below take radians.
					b.setBulletParameter(bltPow, 1f, Mathf.Atan2(tg.y + 13f - actionPosition.y, tg.x - actionPosition.x) * Mathf.Rad2Deg, "bullet");

					playSE(52, 0.7f, 1.3f);
					playSE(111, 0.5f, 1.5f);
				}
			}
			break;
		default:
			// attack post
			if (mainSS.AnimeEndFlag) {
				// wait
				mainSS.setAnime(waitId, 0, 0, Speed);
				attackSta = 1;
			}
			break;
		}
	}

	/// <summary>
	/// radAcl's cap of 0.6° (≈ 0.0105 rad) is below the 0.025 step, so it is reached on the first
	/// frame. The vertical phase turns twice as fast as the horizontal one, tracing a figure-eight
	/// 180 wide and 80 high. The horizontal period is about 600 frames. The wraps keep both phases
	/// within one turn.
	/// </summary>
	void urdAction() {
		if (radAcl < 0.6f * Mathf.Deg2Rad) {
			radAcl += 0.025f;
			if (radAcl > 0.6f * Mathf.Deg2Rad) {
				radAcl = 0.6f * Mathf.Deg2Rad;
			}
		}

		hRad += radAcl;
		if (hRad > Mathf.PI) {
			hRad -= Mathf.PI * 2f;
		}

		moveRad += radAcl * 2f;
		if (moveRad > Mathf.PI) {
			moveRad -= Mathf.PI * 2f;
		}

		actionPosition.x = startPosition.x + 180f * Mathf.Sin(hRad);
		actionPosition.y = startPosition.y + 80f * Mathf.Sin(moveRad);

		urdShot();
	}

	/// <summary>
	/// Same attack cycle as urdShot, but it fires straight bullets at bltSpd with radian angles;
	/// hard mode adds two more bullets at ±20°.
	/// </summary>
	void scrdShot() {
		switch (attackSta) {
		case 0:
			// wait
			break;
		case 1:
			// attack pre (interval)
			count++;
			if (count > attackInterval) {
				// attack transition
				count = 0;
				shotCount = 0;

				attackSta++;
				mainSS.setAnime(attackId + 2, 1, 0, Speed);
			}
			break;
		case 2:
			// attack transition
			if (mainSS.AnimeEndFlag) {
				// attack
				mainSS.setAnime(attackId, 0, 0, Speed);

				attackSta++;
			}
			break;
		case 3:
			// attack
			count++;
			if (count > shotInterval) {
				count = 0;
				shotCount++;
				if (shotCount > numShots) {
					// attack end
					attackSta++;
					mainSS.setAnime(attackId + 1, 1, 0, Speed);
				} else {
					// shot
					Vector3 tg = pl.getPlayerPositon();
					float rad = Mathf.Atan2(tg.y + 13f - actionPosition.y, tg.x - actionPosition.x);

					StraitEnemyBullet b = ((GameObject)Instantiate(bulletPrefab, actionPosition, Quaternion.identity)).GetComponent<StraitEnemyBullet>();
					b.initTask();
					b.setBulletParameter(bltPow, bltSpd, 1f, rad, "bullet", false);

					if (hardmode) {
						StraitEnemyBullet c;

						c = ((GameObject)Instantiate(bulletPrefab, actionPosition, Quaternion.identity)).GetComponent<StraitEnemyBullet>();
						c.initTask();
						c.setBulletParameter(bltPow, bltSpd, 1f, rad - 20f * Mathf.Deg2Rad, "bullet", false);

						c = ((GameObject)Instantiate(bulletPrefab, actionPosition, Quaternion.identity)).GetComponent<StraitEnemyBullet>();
						c.initTask();
						c.setBulletParameter(bltPow, bltSpd, 1f, rad + 20f * Mathf.Deg2Rad, "bullet", false);
					}
					playSE(71, 0.7f, 1f);
					playSE(128, 0.8f, 0.7f);
				}
			}
			break;
		default:
			// attack post
			if (mainSS.AnimeEndFlag) {
				// wait
				mainSS.setAnime(waitId, 0, 0, Speed);
				attackSta = 1;
			}
			break;
		}
	}

	/// <summary>
	/// moveLength grows 0.0025 per frame, about 400 frames to reach 1. radAcl reaches its 2° (≈
	/// 0.0349 rad) cap after 14 frames, giving an ellipse 160 by 90.
	/// </summary>
	void scrdAction() {
		if (moveLength < 1) {
			moveLength += 0.0025f;
		}

		switch (subSta) {
		case 0:
			radAcl += 0.0025f;
			if (radAcl > 2f * Mathf.Deg2Rad) {
				radAcl = 2f * Mathf.Deg2Rad;

				// In hard mode, after 241 frames at full speed the orbit decelerates through zero
				// and reverses; state 1 returns after another 241 frames at the negative cap. In
				// normal mode subSta stays 0.
				if (hardmode) {
					moveCount++;
					if (moveCount > 240) {
						moveCount = 0;
						subSta = 1;
					}
				}
			}
			moveRad += radAcl;
			if (moveRad > Mathf.PI) {
				moveRad -= Mathf.PI * 2f;
			}
			break;
		case 1:
			radAcl -= 0.0025f;
			if (radAcl < -2f * Mathf.Deg2Rad) {
				radAcl = -2f * Mathf.Deg2Rad;
				moveCount++;
				if (moveCount > 240) {
					moveCount = 0;
					subSta = 0;
				}
			}
			moveRad += radAcl;
			if (moveRad < -Mathf.PI) {
				moveRad += Mathf.PI * 2f;
			}
			break;
		}

		actionPosition.x = startPosition.x + 160 * moveLength * Mathf.Cos(moveRad);
		actionPosition.y = startPosition.y + 90 * moveLength * Mathf.Sin(moveRad);

		scrdShot();
	}

	/// <summary>
	/// Ignores the player. Each shot goes 10, 20 or 30° either side of 90°, never exactly 90°.
	/// Values 0–11 map two per offset, and any other value gets +30.
	/// </summary>
	void verdShot() {
		switch (attackSta) {
		case 0:
			// wait
			break;
		case 1:
			// attack pre (interval)
			count++;
			if (count > attackInterval) {
				// attack transition
				count = 0;
				shotCount = 0;

				attackSta++;
				mainSS.setAnime(attackId + 2, 1, 0, Speed);
			}
			break;
		case 2:
			// attack transition
			if (mainSS.AnimeEndFlag) {
				// attack
				mainSS.setAnime(attackId, 0, 0, Speed);

				attackSta++;
			}
			break;
		case 3:
			// attack
			count++;
			if (count > shotInterval) {
				count = 0;
				shotCount++;
				if (shotCount > numShots) {
					// attack end
					attackSta++;
					mainSS.setAnime(attackId + 1, 1, 0, Speed);
				} else {
					// shot
					StraitEnemyBullet b;

					float mod = 90f;
					switch (getRandom(12)) {
					case 0:
					case 10:
						mod -= 30f;
						break;
					case 1:
					case 7:
						mod -= 20f;
						break;
					case 4:
					case 8:
						mod -= 10f;
						break;
					case 2:
					case 5:
						mod += 10f;
						break;
					case 6:
					case 9:
						mod += 20f;
						break;
					case 3:
					case 11:
					default:
						mod += 30f;
						break;
					}

					b = ((GameObject)Instantiate(bulletPrefab, actionPosition, Quaternion.identity)).GetComponent<StraitEnemyBullet>();
					b.initTask();
					b.setBulletParameter(bltPow, bltSpd, 1f, mod * Mathf.Deg2Rad, "bullet", false);

					playSE(51, 0.7f, 1f);
					playSE(127, 0.8f, 0.7f);
				}
			}
			break;
		default:
			// attack post
			if (mainSS.AnimeEndFlag) {
				// wait
				mainSS.setAnime(waitId, 0, 0, Speed);
				attackSta = 1;
			}
			break;
		}
	}

	/// <summary>
	/// radAcl reaches its 1° cap on the first frame, giving a period of 360 frames. x swings 180
	/// either side; both branches give y = start + 20·|sin|, so the path rises at both ends and
	/// dips through the centre.
	/// </summary>
	void verdAction() {
		if (radAcl < Mathf.Deg2Rad) {
			radAcl += 0.025f;
			if (radAcl > Mathf.Deg2Rad) {
				radAcl = Mathf.Deg2Rad;
			}
		}
		moveRad += radAcl;
		if (moveRad > Mathf.PI) {
			moveRad -= Mathf.PI * 2f;
		}

		float hmod = Mathf.Sin(moveRad);

		actionPosition.x = startPosition.x + 180f * hmod;
		if (hmod > 0) {
			actionPosition.y = startPosition.y + 20f * hmod;
		} else {
			actionPosition.y = startPosition.y - 20f * hmod;
		}

		verdShot();
	}

	public override bool groundFirst() {
		switch (fz) {
		case 0:
			// Fade-in: alpha rises 0.1 per frame from 0. Once it passes 1, the equal white tint
			// falls 0.032 per frame (about 32 frames). At 0, attacks start and the movement
			// pattern is chosen.
			float a = mainSS.alpha;
			float rd = mainSS.red;

			// 起動
			a += 0.1f;
			if (a > 1) {
				a = 1;

				rd -= 0.032f;
				if (rd < 0) {
					rd = 0;

					attackSta = 1;

					switch (goddesType) {
					case GoddesType.URD:
						fz = 1;
						break;
					case GoddesType.SCRD:
						fz = 2;
						break;
					default:
						fz = 3;
						break;
					}
				}
			}
			mainSS.setColor(a, rd, rd, rd);
			wingSS.setColor(a, rd, rd, rd);
			break;
		case 1:
			urdAction();
			break;
		case 2:
			scrdAction();
			break;
		case 3:
			verdAction();
			break;
		case 1024:
			// Tints, freezes both animations, stops motion, plays the death sound at a pitch
			// chosen by type, and calls taskDead. fz becomes 1025, which enemyDownColorChange
			// handles.
			changeEnemyDamageColor();

			mainSS.stopAnime();
			wingSS.stopAnime();
			fz++;

			hSpeed = 0;
			vSpeed = 0;

			switch (goddesType) {
			case GoddesType.URD:
				playSE(137, 1, 0.7f);
				break;
			case GoddesType.SCRD:
				playSE(137, 1, 1.7f);
				break;
			default:
				playSE(137, 1, 1);
				break;
			}

			taskDead();
			break;
		}

		// Runs for every fz, including death states that groundFirst does not handle.
		dockAnimation();

		return true;
	}

	/// <summary>
	/// Both parts start with ADD blending, a black colour and animations off. The wing is rooted to
	/// main and joined at "joint_wing" on each side. nowHp = 1 lets the first reset pass.
	/// </summary>
	public override void groundInit() {
		mainSS = SSContainers[0];
		mainSS.setAnimeActive(false);
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);

		wingSS = SSContainers[1];
		wingSS.setAnimeActive(false);
		wingSS.startColorBlend();
		wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		wingSS.setColor(1, 0, 0, 0);

		wingSS.setTargetRoot(mainSS);

		m2w = mainSS.getPartsJointObject("joint_wing");
		w2m = wingSS.getPartsJointObject("joint_wing");

		attackId = mainSS.getAnimeIndexNo("attack");
		waitId = mainSS.getAnimeIndexNo("wait");

		pl = sys.getPlayer();

		nowHp = 1;
	}

	protected override bool resetParameter() {
		if (base.resetParameter()) {
			bltPow = getLevelModValue(baseBulletPower, hardestBulletPower);
			bltSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
			attackInterval = getLevelModValue(baseAttackInterval, hardestAttackInterval);
			shotInterval = getLevelModValue(baseShotInterval, hardestShotInterval);
			numShots = getLevelModValue(baseShotCount, hardestShotCount);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			nowHp = 1;
		}

		if (nowHp > 0) {
			if (resetParameter()) {
				// Starts fully transparent and white so the fz 0 fade-in can raise alpha and lower
				// the tint.
				locMode = preLocMode = LocationMode.FIXED;

				fz = 0;

				hardmode = nowGameLevel >= hardModeDifficulty;

				mainSS.setAnimeActive(true);
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(0, 1, 1, 1);

				wingSS.setAnimeActive(true);
				wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				wingSS.setColor(0, 1, 1, 1);

				moveLength = 0;
				moveRad = 0;
				radAcl = 0;
				hSpeed = 0;
				vSpeed = 0;
				subSta = 0;
				attackSta = 0;
				moveCount = 0;
				hRad = 0;
				wingSS.setAnime(waitId, 0, 0, Speed);
				mainSS.setAnime(waitId, 0, 0, Speed);

				// Sets a z offset so the enemy is drawn at the scroll system's front z position.
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	/// <summary>
	/// Releases colour blending and drops the joint references before base.Final.
	/// </summary>
	public override void Final() {
		mainSS.destroyColorBlend();
		wingSS.destroyColorBlend();

		m2w = null;
		w2m = null;

		base.Final();
	}
}
