/*
 * Drives a flying enemy through a per-frame state machine held in fz. groundBack starts it once
 * something touches it and forces the death state when HP runs out. groundFirst plays the entry,
 * cruises between the view's left and right limits, turns at each edge and fires feathers. Two
 * sprite containers share one set of animation indices: mainSS points at invSS while invMode holds
 * and at subSS otherwise, and groundFirst swaps them, keeping the current animation and frame,
 * once the TIMESTOP flag is set. In invMode, a turn made while no countdown runs starts a
 * 120-frame ENEMYSTOP period ending in a ring of ten time-stop feathers.
 */
using UnityEngine;

public class Anzu : L2MobTask.GroundCharacter {

	/// <summary>
	/// After a reset, mainSS aliases invSS or subSS, so changes made through it land on that
	/// container.
	/// </summary>
	private L2MobTask.SpriteStudioContainer mainSS, invSS, subSS;
	/// <summary>
	/// Indices are looked up on invSS and reused for subSS, so both containers need the same
	/// animation order; index + 1 is played for right-facing walk, death and time-stop, and for the
	/// second part of turn and start.
	/// </summary>
	private int deadId, startId, timeStopId, turnLId, turnRId, walkId;
	/// <summary>
	/// Level-scaled values set by resetParameter: featherPow feeds both feather kinds, featherSpd
	/// only the time-stop feathers.
	/// </summary>
	private int featherPow;
	private float featherSpd;
	public int baseFeatherPower = 8, hardestFeatherPower = -1;
	public float baseTimeStopFeatherSpeed = 6.0f, hardestTimeStopFeatherSpeed = -1.0f;

	public int hardModeDifficulty;			// 高難易度が有効になるゲームレベル
	public GameObject homingFeatherPrefab;	// 羽弾
	public GameObject timeStopFeatherPrefab;	// 攻撃時間停止弾
	public ParticleSystem timestopParticle;		// 停止開始時 表示パーティクル

	private bool hardMode;			// 高難易度モードかどうか
	private bool invMode;			// 無敵状態かどうか
	private float baseSpd, moveSpd;	// 基準速度、移動スピード
	/// <summary>
	/// Counts down the ENEMYSTOP period; zero means no stop is running, which is what lets a new
	/// one start at an edge turn.
	/// </summary>
	private int timecount;		// タイマー
	/// <summary>
	/// Reset to 60 by startTimeStop and raised by 40 after each time-stop volley.
	/// </summary>
	private float stopDist;		// 弾が停止する追尾半径
	/// <summary>
	/// Counts completed walk loops in state 5; a homing shot fires on the fourth and resets it.
	/// </summary>
	private int animeCycleCnt;	// 更新サイクル用カウンタ

	/// <summary>
	/// Resumes cruising (state 5) in MoveDirection at full moveSpd. vSpeed is forced to -1 within
	/// 80 units of LimitTop and +1 within 80 of LimitBottom, is +1 when its y exceeds the player's,
	/// and is otherwise picked at random; state 5 then eases it toward a magnitude of 1/80.
	/// </summary>
	private void startFly() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(walkId, 1, 0, Speed);
			hSpeed = -moveSpd;
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(walkId + 1, 1, 0, Speed);
			hSpeed = moveSpd;
			break;
		}
		playSE (157, 1.0f, 1.2f);	// 移動サウンド

		// 高さセット
		if (actionPosition.y > myView.LimitTop - 80.0f)
			vSpeed = -1.0f;
		else if (actionPosition.y < myView.LimitBottom + 80.0f)
			vSpeed = 1.0f;
		else if (actionPosition.y > pl.getPlayerPositon().y)
			vSpeed = 1.0f;
		else {
			// Five listed values of getRandom(10) give +1 and any other value gives -1.
			switch (getRandom(10)) {
			case 1: case 2: case 5: case 7: case 8:	// 5ヒットで上昇
				vSpeed = 1.0f;
				break;
			default:		// 5ヒットで下降
				vSpeed = -1.0f;
				break;
			}
		}

		animeCycleCnt = 0;
		fz = 5;
	}

	/// <summary>
	/// Does nothing in invMode. Each feather spawns on an ellipse of width by height around the
	/// body, lifted 30 units. For example, normal mode facing left uses -75°, giving x +
	/// 40·cos(-75°) ≈ x + 10.4 and y + 30 + 32·sin(-75°) ≈ y - 0.9. Hard mode fires two, the second
	/// 58° less (left: -38° and -96°).
	/// </summary>
	private void shotHomingFeather() {
		if (invMode)
			return;

		playSE(71, 0.8f, 1.3f);
		playSE(73, 0.7f, 1.2f);
		int num;
		float baseDeg, subDeg;
		Vector3 basePos = new Vector3(0.0f, 0.0f, actionPosition.z);	// 発射ベース座標
		if (hardMode) {
			num = 2;
			switch (MoveDirection) {
			case ObjectDirection.LEFT:	// 左方向
				baseDeg = -38.0f;	// 左上方向、上
				break;
			default:
				baseDeg = -156.0f;	// 右上方向、上
				break;
			}
			subDeg = -58.0f;
		} else {
			num = 1;
			switch (MoveDirection) {
			case ObjectDirection.LEFT:	// 左方向
				baseDeg = -75.0f;		// 左上
				break;
			default:
				baseDeg = -105.0f;		// 右上
				break;
			}
			subDeg = 0.0f;
		}
		for (int i = 0;i < num;++i) {
			float deg = baseDeg + subDeg * i;
			float dr = deg * Mathf.Deg2Rad;
			basePos.x = actionPosition.x + width * Mathf.Cos(dr);
			basePos.y = actionPosition.y + 30.0f + height * Mathf.Sin(dr);

			HomingEnemyBullet ofeb = (Instantiate(homingFeatherPrefab, basePos, Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
			ofeb.initTask();
			ofeb.setBulletParameter(featherPow, 1.0f, deg, "fether");
		}
	}

	/// <summary>
	/// Fires ten feathers at 36° steps from a random start between 3° and 27°, covering the full
	/// circle. A start of 21° gives 21, 57, ..., 165, then 201 wraps to -159, and so on to -15.
	/// Every feather gets the same target (the player position taken once and raised 10 units) and
	/// the current stopDist.
	/// </summary>
	private void shotTimeStopFeather() {
		playSE(71, 1.0f, 1.3f);
		playSE(73, 1.0f, 1.5f);
		float baseDeg;
		switch (getRandom(10)) {
		case 0: baseDeg = 21.0f; break;
		case 1: baseDeg = 3.0f; break;
		case 2: baseDeg = 12.0f; break;
		case 3: baseDeg = 9.0f; break;
		case 4: baseDeg = 24.0f; break;
		case 5: baseDeg = 15.0f; break;
		case 7: baseDeg = 6.0f; break;
		case 8: baseDeg = 18.0f; break;
		default: baseDeg = 27.0f; break;
		}

		AnzuFeather afth;
		Vector3 tpos = pl.getPlayerPositon();	// ターゲット座標
		tpos.y += 10.0f;
		Vector3 basePos = new Vector3(0.0f, 0.0f, actionPosition.z);	// 発射ベース座標
		for (int i = 0;i < 10;++i) {
			float dr = baseDeg * Mathf.Deg2Rad;
			basePos.x = actionPosition.x + width * Mathf.Cos(dr);
			basePos.y = actionPosition.y + height * Mathf.Sin(dr);

			afth = (Instantiate(timeStopFeatherPrefab, actionPosition, Quaternion.identity) as GameObject).GetComponent<AnzuFeather>();
			afth.initTask();
			afth.setBulletParameter(ref tpos, stopDist, featherPow, featherSpd, baseDeg);
			baseDeg += 36.0f;
			// Keeps the angle within (-180, 180] for setBulletParameter.
			baseDeg = baseDeg > 180.0f ? baseDeg - 360.0f : baseDeg;
		}
		stopDist += 40.0f;
	}

	/// <summary>
	/// Enters state 7 and raises ENEMYSTOP; groundFirst counts timecount down from 120 and clears
	/// the flag at zero. The particle is stopped and cleared before Play so each stop restarts it
	/// from empty.
	/// </summary>
	private void startTimeStop() {
		fz = 7;
		timecount = 4 * 30;
		stopDist = 60.0f;
		sys.setSysFlag(L2Base.SYSTEMFLAG.ENEMYSTOP);	// 他のタスク停止
		timestopParticle.Stop(true);
		timestopParticle.Clear(true);
		playSE(72, 0.8f, 0.8f);	// 停止サウンド
		timestopParticle.Play();
	}

	// 敵キャラ倒したときの消える演出
	protected override void enemyDownColorChange() {
		// Fades alpha by 0.034 per call, about 30 calls from 1, while lifting red, green and blue
		// together by 0.08 toward 1; once alpha is 0 nothing more changes.
		float a = mainSS.alpha;
		if (a > 0.0f) {
			a -= 0.034f;
			if (a < 0.0f)
				a = 0.0f;

			float v = mainSS.red;
			if (v < 1.0f) {
				v += 1 / 12.5f;
				if (v > 1.0f)
					v = 1.0f;
			}
			mainSS.setColor(a, v, v, v);
		}
	}

	// 被弾時演出(色変える)
	protected override void changeEnemyDamageColor() {
		float a = mainSS.alpha;
		// Switches to additive blend and sets full red, leaving alpha and blue as they are;
		// recoverEnemyDamageColor fades the red back out.
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(a, 1.0f, 0.0f, mainSS.blue);
	}

	// 被弾時演出戻し
	protected override void recoverEnemyDamageColor() {
		// Lowers red and blue by 0.08 per call, clamped at 0, and writes the color only while
		// either is still above 0; from full red this takes 13 calls.
		float r, b, a;			// 変更色保存用
		bool rb = false;		// 色変わってるかどうか

		a = mainSS.alpha;
		// 赤
		if (mainSS.red > 0.0f) {
			rb = true;
			r = mainSS.red - (1.0f / 12.5f);
			if (r < 0.0f)
				r = 0.0f;
		} else
			r = 0.0f;
		// 青
		if (mainSS.blue > 0.0f) {
			rb = true;
			b = mainSS.blue - (1.0f / 12.5f);
			if (b < 0.0f)
				b = 0.0f;
		} else
			b = 0.0f;

		if (rb) {
			mainSS.setColor(a, r, 0.0f, b);
		}
	}

	/// <summary>
	/// Runs every frame: first the stop timer, then the state in fz, then the invMode-to-normal
	/// swap. States 1 to 4 play the entry and rise, 5 cruises, 6 brakes and turns at an edge, 7 and
	/// 8 regain speed after a turn, and 1024 to 1026 play the death.
	/// </summary>
	public override bool groundFirst() {
		// 時間停止タイマーの更新
		if (timecount > 0) {
			--timecount;
			// Cleared on the frame the count reaches zero, 120 frames after startTimeStop.
			if (timecount < 1) {
				sys.delSysFlag(L2Base.SYSTEMFLAG.ENEMYSTOP);
			}
		}

		switch (fz) {
		case 0:
			break;
		case 1:
			mainSS.setAnime(startId, 1, 0, Speed);
			playSE (157, 1.0f, 1.0f);	// 移動サウンド
			++fz;
			break;
		case 2:
			if (mainSS.AnimeEndFlag) {	// 入場アニメ終了
				// Depth is set once here, relative to the scroll system's front plane.
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;	// depth初期化
				mainSS.setAnime(walkId, 1, 0, Speed);
				playSE (157, 1.0f, 1.2f);	// 移動サウンド
				++fz;
			}
			break;
		case 3:
			if (mainSS.AnimeEndFlag) {		// 移動アニメーション開始
				mainSS.setAnime(walkId, 1, 0, Speed);
				playSE (157, 1.0f, 1.2f);	// 移動サウンド
				// Starts a rise that state 4 decays by 0.035 per frame; from 1.25 it turns
				// negative after 36 frames.
				vSpeed = 1.25f;
				hSpeed = 1.25f;
				++fz;
			}
			break;
		case 4:							// 移動準備
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime(walkId, 1, 0, Speed);
				playSE (157, 1.0f, 1.2f);	// 移動サウンド
			}
			vSpeed -= 0.035f;
			if (vSpeed < 0.0f) {
				vSpeed = -1.0f;
				hSpeed = -moveSpd;
				fz = 5;
			}
			break;
		case 5:							// 方向転換チェック
			// Eases vSpeed by 1/80 per frame toward zero but stops at -1/80 or 1/80, keeping the
			// sign; from -1 this takes about 79 frames.
			if (vSpeed < 0.0f) {		// 上下速度補正
				vSpeed += 1/80.0f;
				if (vSpeed > -1/80.0f)
					vSpeed = -1/80.0f;
			} else if (vSpeed > 0.0f) {
				vSpeed -= 1/80.0f;
				if (vSpeed < 1/80.0f)
					vSpeed = 1/80.0f;
			}
			switch (MoveDirection) {
			case ObjectDirection.LEFT:	// 進行方向が左
				// The turn starts 20·moveSpd units before the limit, so state 6 can brake before
				// reaching it; moveSpd 2.3 gives 46 units.
				if (actionPosition.x < myView.LimitLeft + 20.0f * moveSpd) {	// 端なら方向転換開始
					++fz;
					vSpeed = 0.0f;
					mainSS.setAnime(turnLId, 1, 0, Speed);
				} else if (mainSS.AnimeEndFlag) {
					mainSS.setAnime(walkId, 1, 0, Speed);		// 羽発射用フェイント
					++animeCycleCnt;
					playSE (157, 1.0f, 1.2f);	// 移動サウンド
					// shotHomingFeather returns at once in invMode, so this only fires after the
					// swap to subSS.
					if (animeCycleCnt > 3) {
						animeCycleCnt = 0;
						shotHomingFeather();
					}
				}
				break;
			case ObjectDirection.RIGHT:	// 進行方向が右
				if (actionPosition.x > myView.LimitRight - 20.0f * moveSpd) {	// 端なら方向転換開始
					++fz;
					vSpeed = 0.0f;
					mainSS.setAnime(turnRId, 1, 0, Speed);
				} else if (mainSS.AnimeEndFlag) {
					mainSS.setAnime(walkId + 1, 1, 0, Speed);		// 羽発射用フェイント
					++animeCycleCnt;
					playSE (157, 1.0f, 1.2f);	// 移動サウンド
					if (animeCycleCnt > 3) {
						animeCycleCnt = 0;
						shotHomingFeather();
					}
				}
				break;
			default:
				break;
			}
			break;
		case 6:	// 移動停止・方向転換
			switch (MoveDirection) {
			case ObjectDirection.LEFT:	// 進行方向が左
				// Braking adds 0.05·moveSpd per frame, reaching 0 from -moveSpd in 20 frames; a
				// body past the limit is snapped back onto it.
				if (actionPosition.x < myView.LimitLeft) {		// 満了まで移動
					actionPosition.x = myView.LimitLeft;
					hSpeed = 0.0f;
				} else {
					hSpeed += 0.05f * moveSpd;
					if (hSpeed > 0.0f)
						hSpeed = 0.0f;
				}
				if (mainSS.AnimeEndFlag) {	// アニメ終わったら方向転換
					MoveDirection = ObjectDirection.RIGHT;
					hSpeed = 0.0f;
					// A new stop begins only in invMode with no countdown running; otherwise the
					// second half of the turn plays and state 8 follows.
					if (invMode && timecount == 0) {
						mainSS.setAnime(timeStopId+1, 1, 0, Speed);
						startTimeStop();
					} else {
						mainSS.setAnime(turnRId + 1, 1, 0, Speed);
						fz = 8;
					}
				}
				break;
			case ObjectDirection.RIGHT:	// 進行方向が右
				if (actionPosition.x > myView.LimitRight) {		// 満了まで移動
					actionPosition.x = myView.LimitRight;
					hSpeed = 0.0f;
				} else {
					hSpeed -= 0.05f * moveSpd;
					if (hSpeed < 0.0f)
						hSpeed = 0.0f;
				}
				if (mainSS.AnimeEndFlag) {	// アニメ終わったら方向転換
					MoveDirection = ObjectDirection.LEFT;
					hSpeed = 0.0f;
					if (invMode && timecount == 0) {
						mainSS.setAnime(timeStopId, 1, 0, Speed);
						startTimeStop();
					} else {
						mainSS.setAnime(turnLId + 1, 1, 0, Speed);
						fz = 8;
					}
				}
				break;
			}
			break;
		case 7:		// 移動を停止して弾を撃つ
			// Regains speed at 0.05·moveSpd per frame up to moveSpd while the time-stop animation
			// plays, then fires when it ends; if the swap to normal mode happened meanwhile,
			// homing feathers fire instead.
			if (mainSS.AnimeEndFlag) {
				if (invMode) {
					shotTimeStopFeather();
				} else {
					shotHomingFeather();
				}
				startFly();
			} else {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:	// 進行方向が左
					hSpeed -= 0.05f * moveSpd;
					if (hSpeed < -moveSpd)
						hSpeed = -moveSpd;
					break;
				case ObjectDirection.RIGHT:	// 進行方向が右
					hSpeed += 0.05f * moveSpd;
					if (hSpeed > moveSpd)
						hSpeed = moveSpd;
					break;
				}
			}
			break;
		case 8:		// 方向転換の勢い減算
			if (mainSS.AnimeEndFlag) {
				startFly();
			} else {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:	// 進行方向が左
					hSpeed -= 0.05f * moveSpd;
					if (hSpeed < -moveSpd)
						hSpeed = -moveSpd;
					break;
				case ObjectDirection.RIGHT:	// 進行方向が右
					hSpeed += 0.05f * moveSpd;
					if (hSpeed > moveSpd)
						hSpeed = moveSpd;
					break;
				}
			}
			break;

		// The state advances first so this runs once, ENEMYSTOP is released in case a stop is
		// running, and the death animation plays at speed 1 regardless of Speed.
		case 1024:
			++fz;
			// 被弾時演出(色変える)
			changeEnemyDamageColor();
			sys.delSysFlag(L2Base.SYSTEMFLAG.ENEMYSTOP);	// 時間停止解除
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setAnime(deadId, 1, 0, 1.0f);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
				break;
			}
			break;
		case 1025 :	// 被弾時演出戻し
			recoverEnemyDamageColor();
			// Once red is nearly gone, switches to DEC blend with zero color before state 1026
			// fades it.
			if (mainSS.red < (1.0f / 12.5f)) {
				++fz;
				mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
			}
			break;
		// Stops every particle system and waits until none has live particles and alpha is 0
		// before removing the task; the state then moves past every handled case.
		case 1026:
			enemyDownColorChange();		// 撃破時演出
			int ptcl = 0;		// カウント用
			for (int i = 0;i < ptclCnt;++i) {
				if (mcParticles[i].isPlaying) {
					mcParticles[i].Stop (true);
				}
				ptcl += mcParticles[i].particleCount;
			}
			if (mainSS.alpha <= 0.0f && ptcl < 1) {
				taskDead();
				taskOut();	// 消して
				++fz;
			}
			break;
		}

		// Leaves invMode on the first frame TIMESTOP is set. The current animation index and frame
		// are copied to subSS, and speed drops back from the 1.15× boost, for example Speed 1.15
		// back to 1.0 with moveSpd 2.0. hSpeed is rescaled, keeping its sign, only while cruising.
		// State 0 reuses play mode 0 as the reset does.
		if (invMode && sys.getSysFlag(L2Base.SYSTEMFLAG.TIMESTOP) != 0) {
			invMode = false;
			int da = mainSS.CurrentAnimeIndex;
			int df = mainSS.getCurrentFrameNo();
			invSS.setAnimeActive (false);
			subSS.setAnimeActive (true);
			mainSS = subSS;
			Speed = baseSpd;
			moveSpd = 2.0f * Speed;
			if (fz == 5) {
				if (hSpeed < 0.0f) {
					hSpeed = -moveSpd;
				} else {
					hSpeed = moveSpd;
				}
			}
			if (fz == 0) {
				mainSS.setAnime(da, 0, df, Speed);
			} else {
				mainSS.setAnime(da, 1, df, Speed);
			}
		}

		return true;
	}

	/// <summary>
	/// Once in the death range it stays there. In state 0 it waits for a contact to start the
	/// entry; in every other state it switches to deadSta when HP is gone.
	/// </summary>
	public override bool groundBack() {
		if (fz >= deadSta)	// 死亡モードの時は最初に戻らない
			return true;

		switch (fz) {
		case 0:
			if (somethingHit)		// 判定対象物接触
				fz = 1;				// 入場モードに
			break;
		default:
			if (nowHp < 1) {
				fz = deadSta;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Both containers start hidden with additive blend and zero color, and resetActionCharacter
	/// picks which one to show. The particle is moved under the parent transform so it no longer
	/// follows this object's transform.
	/// </summary>
	public override void groundInit() {
		width = 40.0f;
		height = 32.0f;
		gravity = 1.0f/8f;		// 地面とのあたり判定

		// とりあえず二枚取得
		invSS = SSContainers[0];
		invSS.initSSData();
		invSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		invSS.setColor (1.0f, 0.0f, 0.0f, 0.0f);
		invSS.setAnimeActive(false);
		subSS = SSContainers[1];
		subSS.initSSData();
		subSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		subSS.setColor (1.0f, 0.0f, 0.0f, 0.0f);
		subSS.setAnimeActive(false);

		deadId = invSS.getAnimeIndexNo("deadL");
		startId = invSS.getAnimeIndexNo("start");
		timeStopId = invSS.getAnimeIndexNo("timestopL");
		turnLId = invSS.getAnimeIndexNo("turnL");
		turnRId = invSS.getAnimeIndexNo("turnR");
		walkId = invSS.getAnimeIndexNo("walkL");

		pl = sys.getPlayer();

		// 地面パーティクルの親を変更
		timestopParticle.transform.SetParent (transform.parent);

		nowHp = 1;
	}

	/// <summary>
	/// Adds feather power and time-stop speed, scaled by getLevelModValue, only when the base reset
	/// succeeds.
	/// </summary>
	protected override bool resetParameter() {
		if (base.resetParameter()) {
			featherPow = getLevelModValue(baseFeatherPower, hardestFeatherPower);
			featherSpd = getLevelModValue(baseTimeStopFeatherSpeed, hardestTimeStopFeatherSpeed);
			return true;
		}
		return false;
	}

	// キャラクタ復活時の初期設定
	public override void resetActionCharacter(bool total_reset) {
		// A full reset revives; otherwise a body with no HP is removed.
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			if (resetParameter() == true) {
				fz = 0;
				animeCycleCnt = 0;

				groundReset();

				hSpeed = 0.0f;
				vSpeed = 0.0f;
				invSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				subSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				invSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
				subSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
				MoveDirection = ObjectDirection.LEFT;
				// baseSpd keeps the unboosted speed for the later swap. Speed 2.0 becomes 2.3 with
				// moveSpd 4.6, and drops back to 2.0 and 4.0 if TIMESTOP is already set.
				baseSpd = Speed;
				Speed *= 1.15f;
				moveSpd = 2.0f * Speed;
				preLocMode = locMode = LocationMode.VIEW_INOUT;
				zDrawOffset = 0;

				// Invalidの取得
				if (sys.getSysFlag(L2Base.SYSTEMFLAG.TIMESTOP) != 0) {
					invMode = false;
					mainSS = subSS;
					Speed = baseSpd;
					moveSpd = 2.0f * Speed;
					invSS.setAnimeActive(false);
				} else {
					invMode = true;
					mainSS = invSS;
					subSS.setAnimeActive(false);
				}
				mainSS.setAnimeActive(true);
				mainSS.setAnime(startId+1, 0, 0, Speed);

				// 高難易度かどうか
				hardMode = nowGameLevel >= hardModeDifficulty;
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	/// <summary>
	/// Releases ENEMYSTOP so a stop still counting down is not left active after this object ends,
	/// then the blend on the active container.
	/// </summary>
	public override void Final() {
		sys.delSysFlag(L2Base.SYSTEMFLAG.ENEMYSTOP);
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
