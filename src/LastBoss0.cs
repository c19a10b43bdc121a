/*
 * Runs a flying boss and its two arms as a per-frame state machine keyed on fz and locMode. While
 * flying it bobs on a sine wave around baseY and sweeps toward the player, reversing at the view
 * edges until turnCount runs out, then dives. After landing it sends the two Boss0Arm objects to
 * attack, then rises back to baseY and starts sweeping again. groundBack tallies damage, can knock
 * it into a stagger, and moves fz to DeadSTANo when HP runs out. The body and leg sprite
 * containers share colors and animations, and the legs are re-pinned to the body and tilted every
 * frame.
 */
using UnityEngine;

using MCB = L2MobTask.MoveCharacterBase;
using SC = L2MobTask.SpriteStudioContainer;

public class LastBoss0 : L2MobTask.GroundCharacter
{
	/// <summary>
	/// Each base/hardest pair is blended by getLevelModValue in resetParameter, and the result is
	/// pushed to both arms in resetActionCharacter.
	/// </summary>
	public int baseArmPower = 16;
	public int hardestArmPower = -1;
	public int baseArmInterval = 90;
	public int hardestArmInterval = -1;
	public float baseArmSpeed = 3.0f;
	public float hardestArmSpeed = -1.0f;

	/// <summary>
	/// Only indexes 0 and 1 are used, so the array must hold at least two arms.
	/// </summary>
	public Boss0Arm[] boss0Arms;

	[Tooltip("スタート演出終了確認フラグ")]
	public L2Flag.L2FlagBoxParent[] startFlags;

	[Tooltip("スタート撃破されたフラグ")]
	public L2Flag.L2FlagBoxEnd[] effectFlags;

	[Space]
	public ParticleSystem diveParticle;

	/// <summary>
	/// Body sprite; legSS is rooted under it in groundInit and always receives the same colors.
	/// </summary>
	private SC mainSS;
	private SC legSS;

	/// <summary>
	/// damageAction plays damageId + 1 for the other facing, so that variant must sit right after
	/// damageL in the animation index order.
	/// </summary>
	private int attack1Id;
	private int attack2Id;
	private int attack3Id;
	private int attack4Id;
	private int attack5Id;
	private int attack6Id;
	private int attack7Id;
	private int attack8Id;
	private int attack9PreLId;
	private int attack9PreRId;
	private int attack9LId;
	private int attack9RId;
	private int damageId;
	private int dead1Id;
	private int dead2Id;
	private int dead3Id;
	private int divePreId;
	private int diveId;
	private int getId;
	private int upId;
	private int waitId;

	/// <summary>
	/// nowLegDeg eases toward targetLegDeg at the end of groundFirst and becomes the legs' z
	/// rotation.
	/// </summary>
	private float nowLegDeg;
	private float targetLegDeg;
	/// <summary>
	/// vRad is the bob phase, wrapped into (-π, π]; the height is baseY plus 16·sin(vRad).
	/// </summary>
	private float vRad;
	private float baseY;
	/// <summary>
	/// Set to Speed on a full reset; it caps horizontal speed and scales every acceleration step.
	/// </summary>
	private float moveSpd;
	private float targetSpd;

	private GameObject jointL;
	private GameObject jointR;
	private GameObject jointC;
	/// <summary>
	/// b2l is the body joint on mainSS and l2b the body joint on legSS; they are paired each frame
	/// to keep the legs attached.
	/// </summary>
	private GameObject b2l;
	private GameObject l2b;

	/// <summary>
	/// Edge reversals left before a dive is allowed; fz 3 decrements it and it is re-rolled after
	/// each rise.
	/// </summary>
	private int turnCount;

	/// <summary>
	/// damageCount counts down a 30-frame window in which damageBuff keeps adding each frame's
	/// totalDmg.
	/// </summary>
	private int damageCount;
	private int damageBuff;

	private bool hardmode;
	/// <summary>
	/// Frames since the left arm was launched in hard mode; the right arm follows after 60.
	/// </summary>
	private int count;
	private The9ThChild parentSys;

	private int armPow;
	private float armSpd;
	private int armInterval;

	public LastBoss0 ()
	{
	}

	public void setParentSystem (The9ThChild p)
	{
		parentSys = p;
	}

	public override void groundInit ()
	{
		width = 40;
		height = 40;
		gravity = 0.25f;

		setCenterHeightMode (1);

		// The spawn height becomes both the bob center and the height the boss climbs back to
		// after a dive.
		baseY = actionPosition.y;

		mainSS = SSContainers [0];
		mainSS.initSSData ();
		mainSS.startColorBlend ();
		mainSS.setColorBlendMode (SC.COLOR_BLEND_MODE.DEC);

		legSS = SSContainers [1];
		legSS.initSSData ();
		legSS.startColorBlend ();
		legSS.setColorBlendMode (SC.COLOR_BLEND_MODE.DEC);

		attack1Id = mainSS.getAnimeIndexNo ("attack1");
		attack2Id = mainSS.getAnimeIndexNo ("attack2L");
		attack3Id = mainSS.getAnimeIndexNo ("attack3");
		attack4Id = mainSS.getAnimeIndexNo ("attack4");
		attack5Id = mainSS.getAnimeIndexNo ("attack5");
		attack6Id = mainSS.getAnimeIndexNo ("attack6");
		attack7Id = mainSS.getAnimeIndexNo ("attack7L");
		attack8Id = mainSS.getAnimeIndexNo ("attack8");
		attack9PreLId = mainSS.getAnimeIndexNo ("attack9Lpre");
		attack9PreRId = mainSS.getAnimeIndexNo ("attack9Rpre");
		attack9LId = mainSS.getAnimeIndexNo ("attack9L");
		attack9RId = mainSS.getAnimeIndexNo ("attack9R");
		damageId = mainSS.getAnimeIndexNo ("damageL");
		dead1Id = mainSS.getAnimeIndexNo ("dead1L");
		dead2Id = mainSS.getAnimeIndexNo ("dead2L");
		dead3Id = mainSS.getAnimeIndexNo ("dead3L");
		divePreId = mainSS.getAnimeIndexNo ("divePre");
		diveId = mainSS.getAnimeIndexNo ("dive");
		getId = mainSS.getAnimeIndexNo ("get");
		upId = mainSS.getAnimeIndexNo ("up");
		waitId = mainSS.getAnimeIndexNo ("wait");

		jointL = mainSS.getPartsJointObject ("joint_left");
		jointR = mainSS.getPartsJointObject ("joint_right");
		jointC = mainSS.getPartsJointObject ("joint_center");
		b2l = mainSS.getPartsJointObject ("joint_body");
		l2b = legSS.getPartsJointObject ("joint_body");

		// Roots the legs under the body so jointToOtherParts can align them each frame.
		legSS.setTargetRoot (mainSS);

		// Both sprites stay hidden until the start flags are met in fz 100.
		mainSS.setAnimeActive (false);
		legSS.setAnimeActive (false);

		locMode = preLocMode = LocationMode.FLY;

		pl = sys.getPlayer ();

		zDrawOffset = 5;

		renderCheckSkip = true;
	}

	/// <summary>
	/// Calls parentSys.isHardMode, so setParentSystem must already have been called. It ends in fz
	/// 100, which waits for the start flags.
	/// </summary>
	public void startBoss ()
	{
		resetActionCharacter (true);

		damageCount = 0;
		damageBuff = 0;

		fz = 100;
		locMode = preLocMode = LocationMode.FLY;

		vRad = 0;

		mainSS.setAnime (waitId, 0, 0, Speed);
		legSS.setAnime (waitId, 0, 0, Speed);

		hardmode = parentSys.isHardMode ();

		if (hardmode) {
			turnCount = 1 + getRandom (2);
		} else {
			turnCount = 1 + getRandom (4);
		}
	}

	/// <summary>
	/// Lowers each nonzero color channel by 0.16 per call, clamped at 0. Example: a channel at 1
	/// reaches 0 on the 7th call. Nothing is written when all three are already 0. It is skipped
	/// during the fz 101 fade and from DeadSTANo on, so those sequences control the color.
	/// </summary>
	protected override void recoverEnemyDamageColor ()
	{
		float r = mainSS.red;
		float g = mainSS.green;
		float b = mainSS.blue;
		bool f = false;
		if (fz == 101) {	//	ボス0スタート演出中
			return;
		}
		if (fz >= DeadSTANo) {	//	死亡演出
			return;
		}
		if (r > 0f) {
			f = true;
			r -= 0.16f;
			if (r < 0f) {
				r = 0f;
			}
		}
		if (b > 0f) {
			f = true;
			b -= 0.16f;
			if (b < 0f) {
				b = 0f;
			}
		}
		if (g > 0f) {
			f = true;
			g -= 0.16f;
			if (g < 0f) {
				g = 0f;
			}
		}
		if (f) {
			mainSS.setColor (1, r, g, b);
			legSS.setColor (1, r, g, b);
		}
	}

	/// <summary>
	/// Sets red 0 and green 1 and keeps the current blue; recoverEnemyDamageColor then fades the
	/// tint out.
	/// </summary>
	protected override void changeEnemyDamageColor ()
	{
		float g = mainSS.blue;
		mainSS.setColor (1, 0, 1f, g);
		legSS.setColor (1, 0, 1f, g);
	}

	protected override void changeEnemyNoDamageColor ()
	{
		float r = mainSS.red;
		mainSS.setColor (1, r, 1f, 0);
		legSS.setColor (1, r, 1f, 0);
	}

	protected override void enemyDownColorChange ()
	{
	}

	/// <summary>
	/// Faces the player and tilts the legs 10 degrees toward that side. fz 2 then accelerates the
	/// boss that way.
	/// </summary>
	private void startMoving ()
	{
		if (actionPosition.x < pl.getPlayerPositon ().x) {
			MoveDirection = ObjectDirection.RIGHT;
			targetLegDeg = -10;
		} else {
			MoveDirection = ObjectDirection.LEFT;
			targetLegDeg = 10;
		}
		fz = 2;
	}

	/// <summary>
	/// Re-rolls turnCount the same way as startBoss. fz 1 then brakes to a stop and dives.
	/// </summary>
	private void startStopping ()
	{
		if (hardmode) {
			turnCount = 1 + getRandom (2);
		} else {
			turnCount = 1 + getRandom (4);
		}
		targetLegDeg = 0;
		fz = 1;
	}

	public void bossFight ()
	{
		mainSS.setAnime (waitId, 0, 0, Speed);
		legSS.setAnime (waitId, 0, 0, Speed);
		fz = 100;
	}

	/// <summary>
	/// fz 255 makes groundFirst return at once, so the boss is frozen and hidden.
	/// </summary>
	public void hideBoss ()
	{
		fz = 255;

		locMode = preLocMode = LocationMode.FLY;

		mainSS.setAnimeActive (false);
		legSS.setAnimeActive (false);
	}

	protected override bool resetParameter ()
	{
		if (base.resetParameter ()) {
			armPow = getLevelModValue (baseArmPower, hardestArmPower);
			armSpd = getLevelModValue (baseArmSpeed, hardestArmSpeed);
			armInterval = getLevelModValue (baseArmInterval, hardestArmInterval);
			return true;
		}

		return false;
	}

	/// <summary>
	/// A partial reset does nothing. A full reset re-derives the arm values and hands them to both
	/// arms.
	/// </summary>
	public override void resetActionCharacter (bool total_reset)
	{
		if (!total_reset) { return; }

		resetParameter ();
		moveSpd = 1 * Speed;

		boss0Arms [0].setArmParameter (armPow, armSpd, armInterval);
		boss0Arms [1].setArmParameter (armPow, armSpd, armInterval);
	}

	public override void Hit ()
	{
		// Zeroing every total before skipping base.Hit means groundBack sees no damage while
		// waiting for the start.
		if (fz == 100) {	//	ボス0スタート演出中
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
			return;
		}
		base.Hit ();
	}

	/// <summary>
	/// A hit that is not from behind flips the facing and scales hSpeed. It then plays the damage
	/// animation for the new facing, damageId for LEFT and damageId + 1 otherwise. The leg tilt is
	/// cleared so the legs straighten during the stagger.
	/// </summary>
	protected void damageAction ()
	{
		if (!backHit) {
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				MoveDirection = ObjectDirection.RIGHT;
				hSpeed *= 0.5f * moveSpd;
				break;
			default:
				MoveDirection = ObjectDirection.LEFT;
				hSpeed *= -0.5f * moveSpd;
				break;
			}
		}

		targetSpd = 0;
		targetLegDeg = 0;

		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setCompletionAnime (damageId, 0, 10, Speed);
			targetSpd = -0.5f * moveSpd;
			break;
		default:
			mainSS.setCompletionAnime (damageId + 1, 0, 10, Speed);
			targetSpd = 0.5f * moveSpd;
			break;
		}
	}

	/// <summary>
	/// divePre plays once, and fz 7 waits for it to end before the actual dive begins.
	/// </summary>
	private void startDiving ()
	{
		mainSS.setAnime (divePreId, 1, 0, Speed);
		legSS.setAnime (divePreId, 1, 0, Speed);
		targetLegDeg = 0;
		fz = 7;
	}

	/// <summary>
	/// Outer cases 1024, 1025 and 255 handle death and idling. Every other fz dispatches on
	/// locMode. Whichever branch runs, the leg easing, sprite update and leg pinning at the end
	/// always run.
	/// </summary>
	public override bool groundFirst ()
	{
		switch (fz) {
		case 1024:	//	最終形態、死亡アニメ
			// Enters the death sequence: a final stagger, both arms forced down, and sprites set
			// black. locMode becomes DESTROY, and the next frame goes to 1025.
			damageAction ();

			boss0Arms [0].forceDown ();
			boss0Arms [1].forceDown ();

			++fz;

			mainSS.setColor (1, 0, 0, 0);
			legSS.setColor (1, 0, 0, 0);

			playSE (32, 1f, 0.5f);
			locMode = preLocMode = LocationMode.DESTROY;
			break;

		case 1025:	//	暗転復活
			// Brightens by 0.016 per frame, so from black it takes 63 frames to reach 1. It also
			// ends early once the boss sinks 80 below LimitBottom.
			float r = mainSS.red;
			if (r < 1f) {
				r += 0.016f;
				if (r > 1f) {
					r = 1;
				}
				mainSS.setColor (1, r, r, r);
				legSS.setColor (1, r, r, r);
			}

			if (r >= 1f || actionPosition.y < myView.LimitBottom - 80) {
				sys.setEffectFlag (effectFlags);
				taskDead ();
				taskOut ();
				fz = 255;
			}
			break;

		case 255:
			return true;

		default:
			switch (locMode) {
			case LocationMode.FLY:
				// Bobbing runs only in the sweep, stagger and dive-prep states (fz below 8).
				// During the climb in fz 8 and 9, vSpeed moves the boss instead. At 0.04 rad per
				// frame a full bob lasts about 157 frames.
				if (fz < 8) {
					vRad += 0.04f;
					if (vRad > 3.1415927f) {
						vRad -= 6.2831855f;
					}
					actionPosition.y = baseY + 16 * Mathf.Sin (vRad);
				}

				switch (fz) {
				case 0:	//	滑空中
					break;

				case 1:	//	ホバリング開始
					targetLegDeg = 0;
					// Removes an eighth of hSpeed per frame. Example: from 1.0 it drops below 0.01
					// after 35 frames, and the dive starts.
					hSpeed -= hSpeed * 0.125f;
					if (Mathf.Abs (hSpeed) < 0.01f) {
						hSpeed = 0;
						startDiving ();
					}
					break;

				case 2:	//	ホバリング移動中
					// Accelerates by 5% of moveSpd per frame up to moveSpd. Once turnCount is
					// below 1, the boss dives when within 70 px of the player or at the edge.
					// Otherwise reaching the edge starts a reversal in fz 3.
					switch (MoveDirection) {
					default:
						targetLegDeg = -10;
						hSpeed += moveSpd * 0.05f;
						if (hSpeed > moveSpd) {
							hSpeed = moveSpd;
						}
						if (turnCount < 1) {
							float absX = Mathf.Abs (actionPosition.x - pl.getPlayerPositon ().x);
							if (absX < 70 && absX > -70f) {
								startDiving ();
							}
						}
						if (actionPosition.x > myView.LimitRight - 70) {
							if (turnCount < 1) {
								startDiving ();
								break;
							}

							fz = 3;
						}
						break;

					case ObjectDirection.LEFT:
						targetLegDeg = 10;
						hSpeed -= moveSpd * 0.05f;
						if (hSpeed < -moveSpd) {
							hSpeed = -moveSpd;
						}
						if (turnCount < 1) {
							float absX = Mathf.Abs (actionPosition.x - pl.getPlayerPositon ().x);
							if (absX < 70 && absX > -70f) {
								startDiving ();
							}
						}
						if (actionPosition.x < myView.LimitLeft + 70) {
							if (turnCount < 1) {
								startDiving ();
								break;
							}
							fz = 3;
						}
						break;
					}

					// The fz != 7 check keeps the just-started divePre animation from being
					// replaced by wait.
					if (fz != 7 && mainSS.AnimeEndFlag) {
						mainSS.setAnime (waitId, 0, 0, Speed);
						legSS.setAnime (waitId, 0, 0, Speed);
					}
					break;

				case 3:	//	逆転開始
					if (mainSS.AnimeEndFlag) {
						mainSS.setAnime (waitId, 0, 0, Speed);
						legSS.setAnime (waitId, 0, 0, Speed);
					}

					// hSpeed is pushed through zero at 5% of moveSpd per frame. The crossing flips
					// the facing, uses up one turn and resumes the sweep.
					targetLegDeg = 0;
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
						hSpeed += moveSpd * 0.05f;
						if (hSpeed > 0f) {
							--turnCount;
							MoveDirection = ObjectDirection.RIGHT;
							fz = 2;
						}
						break;

					default:
						hSpeed -= moveSpd * 0.05f;
						if (hSpeed < 0f) {
							--turnCount;
							MoveDirection = ObjectDirection.LEFT;
							fz = 2;
						}
						break;
					}
					break;

				case 4:	//	ダメージを受けて１ぺんきーん
					// groundBack sets fz 4 when one frame's damage exceeds 8 during fz 1 to 3.
					damageAction ();
					fz = 5;
					break;

				case 5:	//	ダメージ中
					// Cuts 40% of the remaining hSpeed each frame and snaps it to 0 inside ±0.01.
					// Example: 1.0 becomes 0.6, then 0.36.
					if (0f > hSpeed) {
						hSpeed += (0 - hSpeed) * 0.4f;
						if (hSpeed > -0.01f) {
							hSpeed = 0f;
						}
					} else {
						hSpeed += (0 - hSpeed) * 0.4f;
						if (hSpeed < 0.01f) {
							hSpeed = 0f;
						}
					}

					if (mainSS.AnimeEndFlag) {
						mainSS.setCompletionAnime (waitId, 0, 10, Speed);
						legSS.setCompletionAnime (waitId, 0, 10, Speed);
						fz = 6;
					}
					break;

				// Same braking as fz 5. When the wait blend finishes, the sweep restarts without
				// re-rolling turnCount.
				case 6:	//	ダメージから復帰して４５°で下に落ちる
					if (0f > hSpeed) {
						hSpeed += (0 - hSpeed) * 0.4f;
						if (hSpeed > -0.01f) {
							hSpeed = 0f;
						}
					} else {
						hSpeed += (0 - hSpeed) * 0.4f;
						if (hSpeed < 0.01f) {
							hSpeed = 0f;
						}
					}

					if (mainSS.AnimeEndFlag) {
						startMoving ();
					}
					break;

				case 7:	//	アップから角度が斜め下の直進
					if (mainSS.AnimeEndFlag) {
						mainSS.setAnime (diveId, 0, 0, Speed);
						legSS.setAnime (diveId, 0, 0, Speed);
						// fz 0 does nothing in FLY, and locMode FALL hands the descent to the
						// other locMode branches. vRad is reset so the bob restarts cleanly later.
						fz = 0;
						locMode = preLocMode = LocationMode.FALL;
						playSE (156, 1f, 1.4f);
						playSE (157, 1f, 1f);
						vRad = 0;
					}
					break;

				case 8:	//	上昇開始
					// Climbs with vSpeed growing 0.125 per frame, capped at 2, until
					// actionPosition.y passes baseY.
					vSpeed += 0.125f;
					if (vSpeed > 2f) {
						vSpeed = 2f;
					}

					if (actionPosition.y > baseY) {
						fz = 9;
						mainSS.setAnime (upId, 1, 0, Speed);
						legSS.setAnime (upId, 1, 0, Speed);
					}
					break;

				case 9:	//	上昇終了までの時間
					// Brakes by 0.25 per frame. Once stopped, vRad is recovered from the overshoot
					// so the bob resumes without a jump. Example: 8 above baseY gives asin(0.5) ≈
					// 0.524, and 16·sin of that is 8 again.
					vSpeed -= 0.25f;
					if (vSpeed < 0) {
						vSpeed = 0;
						float vf = (actionPosition.y - baseY) / 16;
						vRad = Mathf.Asin (vf);
						turnCount = 1 + getRandom (hardmode ? 2 : 4);
						startMoving ();
					}

					if (mainSS.AnimeEndFlag) {
						mainSS.setAnime (waitId, 0, 0, Speed);
						legSS.setAnime (waitId, 0, 0, Speed);
					}

					break;

				case 100:
					// Shows both sprites at full white; fz 101 then fades the color to black
					// before the first sweep.
					if (sys.checkStartFlag (startFlags)) {
						mainSS.setColor (1, 1, 1, 1);
						legSS.setColor (1, 1, 1, 1);
						mainSS.setAnimeActive (true);
						legSS.setAnimeActive (true);
						fz = 101;
					}
					break;

				case 101:
					// The fade takes about 63 frames at 0.016 per frame, and
					// recoverEnemyDamageColor stays out of the way while fz is 101.
					float x = mainSS.red;
					x -= 0.016f;
					if (x < 0) {
						x = 0;
						fz = 0;
						startMoving ();
					}
					mainSS.setColor (1, x, x, x);
					legSS.setColor (1, x, x, x);
					break;
				}
				break;

			case LocationMode.GROUND:
				switch (preLocMode) {
				// Runs on the frame where preLocMode is not yet GROUND, which is the landing. It
				// stops the boss and plays the impact animation, particle, sound and shake.
				default:
					fz = 0;
					hSpeed = 0;
					mainSS.setCompletionAnime (attack1Id, 0, 30, Speed);
					diveParticle.Play ();
					playSE (159, 1f, 1f);
					setYShakeOrder (5f, 0.7f);

					break;
				case LocationMode.GROUND:
					switch (fz) {
					case 0:	//	左右の腕に攻撃指示
						// After the landing animation, the left arm is aimed at the player's
						// current x at the boss's height. Hard mode then also launches the right
						// arm in fz 1, while normal mode only waits on the left arm in fz 3.
						if (mainSS.AnimeEndFlag) {
							Vector3 vPos = pl.getPlayerPositon ();
							ObjectDirection dir;
							if (actionPosition.x < vPos.x) {
								dir = ObjectDirection.RIGHT;
							} else {
								dir = ObjectDirection.LEFT;
							}
							boss0Arms [0].setArmAttack (dir, vPos.x, actionPosition.y);
							count = 0;

							if (hardmode) {
								fz = 1;
							} else {
								fz = 3;
							}
						}
						break;

					case 1:	//	左の腕が放たれてるなら
						count++;
						// On the 61st frame, the right arm is placed 80 px from the left arm's
						// current x toward the player. It is flipped if that would pass the view
						// edge. Example: arm at 100, player at 300 and LimitRight 400 give RIGHT
						// and 180.
						if (count > 60) {
							Vector3 armPos = boss0Arms [0].getActionPosition ();
							ObjectDirection dir;
							float xx = armPos.x;

							Vector3 vPos = pl.getPlayerPositon ();
							if (xx < vPos.x) {	//	プレイヤーのが右なら
								if (xx + 80 > myView.LimitRight) {
									dir = ObjectDirection.LEFT;
									xx -= 80;
								} else {
									dir = ObjectDirection.RIGHT;
									xx += 80;
								}
							} else {
								if (xx - 80 < myView.LimitLeft) {
									dir = ObjectDirection.RIGHT;
									xx += 80;
								} else {
									dir = ObjectDirection.LEFT;
									xx -= 80;
								}
							}
							boss0Arms [1].setArmAttack (dir, xx, actionPosition.y);
							fz = 2;
						}
						break;

					case 2:
						// In hard mode the boss only waits on the right arm, which was launched
						// last.
						if (!boss0Arms [1].isArmActive ()) {
							fz = 4;
						}
						break;

					case 3:
						if (!boss0Arms [0].isArmActive ()) {
							fz = 4;
						}
						break;

					case 4:	//	下に構える
						// Switches back to FLY, and fz 8 climbs to baseY with vSpeed starting from
						// 0.
						mainSS.setCompletionAnime (upId, 0, 30, Speed);
						legSS.setCompletionAnime (upId, 0, 30, Speed);
						vSpeed = 0;
						locMode = preLocMode = LocationMode.FLY;
						fz = 8;

						playSE (156, 0.8f, 1f);
						break;
					}
					break;
				}

				break;

			default:	//	ホバー移動
				// Fallback for any other locMode: the boss drifts toward the player at 0.02 per
				// frame, capped at moveSpd.
				Vector3 pp = pl.getPlayerPositon ();
				if (pp.x > actionPosition.x) {
					hSpeed += 0.02f;
					if (hSpeed > moveSpd) {
						hSpeed = moveSpd;
					}
				} else if (pp.x < actionPosition.x) {
					hSpeed -= 0.02f;
					if (hSpeed < -moveSpd) {
						hSpeed = -moveSpd;
					}
				}
				break;
			}
			break;
		}

		// Closes 1.25% of the remaining gap per frame and snaps once within 0.01. Example: from 0
		// toward -10, the first step is -0.125.
		if (nowLegDeg != targetLegDeg) {
			if (nowLegDeg > targetLegDeg) {
				nowLegDeg += (targetLegDeg - nowLegDeg) * 0.0125f;
				if (nowLegDeg - targetLegDeg < 0.01f) {
					nowLegDeg = targetLegDeg;
				}
			} else {
				nowLegDeg += (targetLegDeg - nowLegDeg) * 0.0125f;
				if (nowLegDeg - targetLegDeg > -0.01f) {
					nowLegDeg = targetLegDeg;
				}
			}
		}

		// Both sprites are updated before pinning, so the legs align with the body's pose for this
		// frame.
		mainSS.forceUpdate ();
		legSS.forceUpdate ();

		legSS.jointToOtherParts (l2b, b2l);
		legSS.MyObject.transform.localRotation = Quaternion.AngleAxis (nowLegDeg, Vector3.forward);

		return true;
	}

	/// <summary>
	/// Damage is counted only while fz is below DeadSTANo. The first hit opens a 30-frame window,
	/// and later hits add to damageBuff. The stagger check uses only this frame's totalDmg.
	/// </summary>
	public override bool groundBack ()
	{
		if (fz < DeadSTANo) {
			if (damageCount > 0) {
				--damageCount;
				if (damageCount < 1) {
					damageBuff = 0;
				}
			}

			if (nowHp < 1) {
				fz = DeadSTANo;
			} else if (totalDmg > 0) {
				if (damageCount > 0) {
					damageBuff += totalDmg;
				} else {
					damageBuff = totalDmg;
					damageCount = 30;
				}
				switch (fz) {
				case 1:
				case 2:
				case 3:
					if (totalDmg > 8) {
						fz = 4;
					}
					break;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Releases the color blends and cached references before the base cleanup.
	/// </summary>
	public override void Final ()
	{
		mainSS.destroyColorBlend ();
		mainSS = null;
		legSS.destroyColorBlend ();
		legSS = null;

		jointL = null;
		jointR = null;
		jointC = null;
		l2b = null;
		b2l = null;

		base.Final ();
	}
}
