/*
 * Arm that strikes to a target height, holds, and returns, driven by fz. setArmParameter sets
 * attack power, hold time and a fixed move speed. setArmAttack places the arm 240 units below its
 * target, picks the left or other-facing animation, plays two sounds and a crush particle, and
 * starts state 1 with vSpeed set upward. groundFirst stops the arm at targetY, waits waitCount
 * frames, reverses it, and goes idle once it is back below the start height. States 1024 and 1025
 * fade the arm out toward white.
 */
using UnityEngine;

public class Boss0Arm :L2MobTask.GroundCharacter {
		public ParticleSystem crushParticle;

		L2MobTask.SpriteStudioContainer mainSS;

		int armId;
		int waitId;
		float targetY;
		int waitCount;
		/// <summary>
		/// Derived in setArmParameter, then used as the vSpeed for both the strike and the return.
		/// </summary>
		float moveSpd;

		//初期化処理は子クラスに振ってるのでこっちは変に共通化しない
		public override void groundInit() {
				width = 10;      //当たり判定はこっちに差し替えたので更に矮小化（当たらねーよＯｗＯ）
				height = 10;
				gravity = 0;
				mainSS = SSContainers[0];
				mainSS.initSSData();
				mainSS.startColorBlend();       //色は直接変化なので実際消しても大丈夫
				mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				armId = mainSS.getAnimeIndexNo("attackL");
				waitId = mainSS.getAnimeIndexNo("waitL");
				mainSS.setAnimeActive(false);
				locMode = preLocMode = LocationMode.SPECIAL3;
				zDrawOffset = 4f;		//手は他より少し後ろに表示
				renderCheckSkip = true;       //レンダーチェックスキップ
		}

		/// <summary>
		/// The spd argument is not read. Speed is fixed at 1, so moveSpd is always 4.
		/// </summary>
		public void setArmParameter(int atkPow, float spd, int interval) {
				bodyAttackPower = weaponAttackPower = atkPow;
				waitCount = interval;
				Speed = 1f;
				moveSpd = 4f * Speed;
		}

		public bool isArmActive() {
				// Active means a motion in progress: idle (fz 0) and fz at or past DeadSTANo both
				// return false.
				return fz > 0 && fz < DeadSTANo;
		}

		//攻撃開始
		public void setArmAttack(L2MobTask.MoveCharacterBase.ObjectDirection dir, float xpos, float ypos) {
				actionPosition.x = xpos;
				// Example: ypos 100 gives targetY 60 and a starting y of -180, and the crush
				// particle is placed at y 70.
				targetY = ypos - 40;
				actionPosition.y = targetY - 240;
				MoveDirection = dir;
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
						mainSS.setAnime(armId, 1, 0, Speed);
						break;
				default:
						// Any direction other than LEFT uses the animation at the next index after
						// the left one; waitAnimation does the same with waitId.
						mainSS.setAnime(armId + 1, 1, 0, Speed);
						break;
				}
				vSpeed = moveSpd;
				mainSS.setAnimeActive(true);
				transform.position = actionPosition;
				playSE(246, 1.0f, 0.6f);
				playSE(83, 0.8f, 0.7f);
				Vector3 wkV = crushParticle.transform.position;
				wkV.x = xpos;
				wkV.y = ypos - 30;
				crushParticle.transform.position = wkV;
				crushParticle.Play();
				fz = 1;        //攻撃開始へ移行
		}

		protected override bool resetParameter() {
				if (base.resetParameter()) {
						return true;
				}
				return false;
		}

		//おろされた
		public void forceDown() {
				// An idle arm (fz 0) is left alone; any other state jumps to DeadSTANo.
				if (fz > 0) {
						fz = DeadSTANo;
				}
		}

		public override void resetActionCharacter(bool total_reset) {
				if (total_reset) {          //背景切り替え再生成
						resetParameter();
				}
		}

		//左のアームとかに攻撃効果はいらんな
		protected override void changeEnemyDamageColor() {
				//何もしない
		}

		protected override void recoverEnemyDamageColor() {
				//何もしない
		}

		void waitAnimation() {
				// Switches to the wait loop only once the current animation ends, so the strike
				// animation plays through first.
				if (mainSS.AnimeEndFlag) {
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
								mainSS.setAnime(waitId, 1, 0, Speed);
								break;
						default:
								mainSS.setAnime(waitId + 1, 1, 0, Speed);
								break;
						}
				}
		}

		int count;

		public override bool groundFirst() {
				switch (fz) {
				case 0:		//消滅中、復活待機
						break;
				case 1:		//攻撃開始へ移行
						if (actionPosition.y > targetY) {
								// Snaps an overshoot back to targetY so the hold happens at the
								// exact height.
								actionPosition.y = targetY;
								count = 0;
								vSpeed = 0;
								fz++;
						}
						waitAnimation();
						break;
				case 2:		//衝撃
						waitAnimation();
						count++;
						// The test is strictly greater, so the arm holds for waitCount + 1 frames
						// before moving back.
						if (count >waitCount) {
								vSpeed = -moveSpd;
								playSE(246, 1.0f, 0.6f);
								crushParticle.Play();
								fz++;
						}
						break;
				case 3:		//元の位置に戻る
						waitAnimation();
						// Returning below the start height (targetY - 240) ends the motion, and fz
						// 0 makes isArmActive false.
						if (actionPosition.y < targetY - 240) {
								mainSS.setAnimeActive(false);
								fz = 0;
								vSpeed = 0;
						}
						break;
				case 1024:	//クソ爺死亡なのでフェードアウト（残留思念？）
						mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
						fz ++;      //死んだことにして
						vSpeed = 0;
						break;
				// Alpha falls 0.016 per frame, about 63 frames from 1, while the red, green and
				// blue values rise 0.032 per frame up to 1. When alpha drops below zero, fz moves
				// to 1026, which has no case, so the arm stays hidden.
				case 1025:	//クソ爺死亡なのでフェードアウト
						float red = mainSS.red;
						float alp = mainSS.alpha;
						alp -= 0.016f;
						if (alp < 0) {
								mainSS.setAnimeActive(false);
								fz++;
						} else {
								red += 0.032f;
								if (red > 1f) {
										red = 1f;
								}
								mainSS.setColor(alp, red, red, red);
						}
						break;
				}
				return true;
		}

		public override bool groundBack() {
				return true;
		}

		public override void Final() {
				mainSS.destroyColorBlend();
				mainSS = null;
				base.Final();
		}
}
