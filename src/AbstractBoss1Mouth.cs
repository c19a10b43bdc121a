/*
 * Mouth part of a boss that follows a joint on its tentacle floor and fires projectiles through a
 * frame-by-frame state machine kept in fz. groundInit sets up the sprite container, reads the shot
 * joint and calls the subclass mouthInit. setParent links it to a LastBoss1TentacleFloor, and
 * mouthReset arms it by restoring HP and setting fz to 1. Each frame groundFirst copies the
 * joint's position and rotation, counts frames while the mouth faces upward above the view bottom,
 * plays the pre-attack animation, then calls attackAction until the facing or position check
 * fails. groundBack moves a mouth with no HP into the dead state, where it fades out.
 */
using UnityEngine;

/// <summary>
/// 抽象化された口部品構造体。
/// 投射攻撃を撃つ機構を抽象化したもの。
/// </summary>
public abstract class AbstractBoss1Mouth :L2MobTask.GroundCharacter {
		protected L2MobTask.SpriteStudioContainer mainSS;
		protected int shotInterval;
		protected int shotCount;
		protected int waitId;
		protected int attackPreId;
		protected int attackId;
		protected LastBoss1TentacleFloor parent;
		protected GameObject joint;
		protected GameObject shotJoint;
		protected int attackSta;

		public int baseShotIntervalFrame = 30;			//ショットの発射間隔基礎フレーム
		/// <summary>
		/// Passed together with baseShotIntervalFrame to getLevelModValue in resetParameter, and
		/// the result becomes shotInterval.
		/// </summary>
		public int hardestShotIntervalFrame=-1;	//ショットの発射間隔基礎フレーム(難易度ハード　負の値はレベルがないので作成しない）

		public abstract bool attackAction();
		public abstract void mouthInit();	//初期化
		public abstract void attackEnd();		//攻撃を強制終了（エリア移動とか）
		protected abstract void deadAction();
		protected abstract void setParentToAttack(GameObject sjoint);		//攻撃ジョイントポジションを把握可能な親オブジェクトに設定


		//初期化処理は子クラスに振ってるのでこっちは変に共通化しない
		public override void groundInit()
		{
				width = 10;      //当たり判定はこっちに差し替えたので更に矮小化（当たらねーよＯｗＯ）
				height = 10;
				gravity = 0;
				mainSS = SSContainers[0];
				mainSS.initSSData();
				mainSS.startColorBlend();		//これはほぼ消えないのでここでやる。
				mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				// setParent later hands shotJoint to setParentToAttack, so groundInit must run
				// before setParent or a null joint is passed on.
				shotJoint = mainSS.getPartsJointObject("joint");
				mouthInit();
				locMode = preLocMode =  LocationMode.SPECIAL3;
				resetActionCharacter(true);
				mainSS.setAnimeActive(false);
				renderCheckSkip = true;       //レンダーチェックスキップ
		}

		public void mouthFinish() {
				// Once fz has reached DeadSTANo further calls do nothing, so deadAction runs at
				// most once per life.
				if (fz < DeadSTANo) {
						nowHp = 0;
						weaponAttackPower = bodyAttackPower = 0;		//ダミー
						deadAction();		//クソ爺の所まで行く
						fz = DeadSTANo;
				}
		}

		public void setParent(LastBoss1TentacleFloor tf) {
				parent = tf;
				joint = parent.getJoint();
				setParentToAttack(shotJoint);
		}

		public virtual void mouthReset() {
				nowHp = maxHp;
				mainSS.setAnimeActive(true);
				mainSS.setAnime(waitId, 0, 0, Speed);
				// Full alpha with zero red, undoing the fade left by enemyDownColorChange, which
				// writes alpha first and red second.
				mainSS.setColor(1, 0, 0, 0);
				setMouthPosition();
				shotCount = 0;
				attackSta = 0;
				// Resets to interval counting; shotCount and attackSta were cleared above so the
				// first shot waits a full interval.
				fz = 1;
		}

		//クソ爺とのステータス関連の同期

		protected override bool resetParameter() {
				if (base.resetParameter()) {
						// shotInterval is recomputed only when the base reset reports success;
						// otherwise the previous value stays.
						shotInterval = getLevelModValue(baseShotIntervalFrame, hardestShotIntervalFrame);
						return true;
				}
				return false;
		}
		protected override void recoverEnemyDamageColor() {
				//無視
		}

		protected override void enemyDownColorChange() {
				float alp;
				alp = mainSS.alpha;
				// Alpha drops 0.034 per frame, so from 1 it reaches zero in about 30 frames, while
				// red drops 0.08 per frame and is clamped at 0. On the frame after alpha hits
				// zero, animation stops and fz is incremented past the handled cases, so the mouth
				// stays inert until mouthReset sets fz back to 1.
				if (alp > 0) {		//赤はアクションを行わないので白に淡色かけて終切れ
						alp -= 0.034f;
						if (alp > 0) {
								float wk = mainSS.red;
								if (wk > 0) {
										wk = mainSS.red - 0.08f;
										if (wk < 0) {
												wk = 0f;
										}
								}
								mainSS.setColor(alp, wk, 0, 0);
						} else {
								mainSS.setColor(0, 0, 0, 0);
						}
				} else {
						mainSS.setAnimeActive(false);
						fz++;
				}
		}

		public override void Hit() {               //ヒット時の処理
				// With no HP the hit totals are cleared instead of running the base hit handling,
				// so a dead mouth takes no more damage processing.
				if (nowHp < 1) {     //HP?
						totalDmg = totalHit = 0;
						totalGuard = totalShield = 0;
						hitResCount = 0;
				} else {			//ある時のみ基底クラスの処理を行う
						base.Hit();       //ヒット時の処理
				}
		}

		public override void resetActionCharacter(bool total_reset) {
				if (total_reset) {          //背景切り替え再生成
						resetParameter();
				}
		}

		//座標が写ってる関数群
		protected virtual void setMouthPosition() {
				// Before setParent there is no joint, so the position and rotation are left as
				// they are.
				if (joint==null) {
						return;
				}
				Vector3 wkV = joint.transform.position;
				actionPosition.x = wkV.x;
				actionPosition.y = wkV.y;
				actionPosition.z = wkV.z-0.3f;
				// Copying the joint's rotation is what makes the z-angle test in groundFirst
				// follow the tentacle's orientation.
				gameObject.transform.rotation = joint.transform.rotation;
		}

		public override bool groundFirst() {

				setMouthPosition();
				float wkZ = gameObject.transform.rotation.eulerAngles.z;
				switch (fz) {
				case 0:		//消滅中、復活待機
						break;
				case 1:         //攻撃間隔チェック
						if (actionPosition.y > myView.LimitBottom) {
								// Only angles strictly between 30 and 150 degrees count: 90
								// counts, while 20 or 160 leave shotCount holding its value.
								if (wkZ > 30 && wkZ < 150) {		//上向いてなかったら攻撃カウント減らさない
										shotCount++;
										// The test is strictly greater, so with shotInterval 30
										// the attack starts on the 31st qualifying frame.
										if (shotCount > shotInterval) {
												shotCount = 0;
												mainSS.setCompletionAnime(attackPreId, 0, 10, Speed);
												fz = 2;
										}
								}
						} else {			//画面外だったら発射間隔リセットとく
								shotCount = 0;
						}
						break;
				case 2:		//攻撃状態へ
						if (mainSS.AnimeEndFlag) {
								mainSS.setAnime(attackPreId, 1, 0, Speed);
								fz = 3;
						}
						break;
				case 3:		//投射タスク生成状態
						// attackAction is called every frame while the mouth stays on screen and
						// faces up, and its result is not used. Turning or leaving the view ends
						// the attack and returns to counting, with shotCount already 0 from when
						// the attack began.
						if (actionPosition.y > myView.LimitBottom && wkZ > 30 && wkZ < 150) {
								attackAction();
						} else {
								attackEnd();
								fz = 1;
						}
						break;
				case 1024:	//死んだどー
						enemyDownColorChange();
						break;
				}
				return true;
		}

		public override bool groundBack() {
				// Runs after groundFirst, so a hit that empties HP switches to the dead state on
				// the following frame's update.
				if (fz < DeadSTANo && nowHp < 1) {
						fz = DeadSTANo;
				}
				return true;
		}

		public override void Final() {
				// Tears down the colour blend started in groundInit before releasing the
				// container.
				mainSS.destroyColorBlend();
				mainSS = null;
				base.Final();
		}
}
