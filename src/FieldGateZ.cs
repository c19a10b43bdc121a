/*
 * Rectangular trigger that sends the player to another field when the player stands inside it
 * while in the gate's room. AUTO mode triggers on entry; if warps are locked, it instead waits
 * until the player leaves. GATE mode also needs the up key, no flying, no special animation, and
 * permission for an action order. A trigger locks warps, fades the screen over 60 frames, counts
 * those frames down, then calls setJumpPosition. Scroll system, view and player are looked up on
 * the first frame that the scroll system exists.
 */
using UnityEngine;
using L2Base;

/**
* 画面更新後にプレイヤーが所定の範囲内にいればフィールド移動する機構
*/
public class FieldGateZ :L2Task.L2TaskSystemBase {
		public enum FieldGateMode {
				AUTO,			//自動
				GATE,			//プレイヤー操作
		}
		/// <summary>
		/// AUTO puts the rectangle's lower edge at the object's y; GATE centres it vertically.
		/// </summary>
		public FieldGateMode gateMode = FieldGateMode.AUTO;		//移動モード
		public float GateWidth=32;				//ゲートの横幅（有効範囲の横幅）
		public float GateHeight=128;			//ゲートの縦幅（有効範囲の横幅）
		public int FieldNo=0;				//移動先フィールド
		public int ViewX=0;				//移動先カメラ座標X
		public int ViewY=0;				//移動先カメラ座標Y
		public int ChipX=0;				//移動先チップ座標X
		public int ChipY=0;				//移動先チップ座標Y
		public float Z=0;				//移動後のプレイヤーのz座標
		L2SystemCore sysCore=null;			//システム管制官
		ViewProperty myView;			//監視対象ビュー
		int sta=0;					//ステータス
		GameObject plObj = null;
		Rect myRect;

		float lt_x, lt_y;
		BGScrollSystem bgsys=null;

		int count;

		private void Start() {			//初期化
				sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
				sys = sysCore.L2Sys;
				sys.setSceneTask(this, SCENE_ORDER.TASKS_AFTER_SCROLL,true);  //最後に実行する

				// Example: GATE mode at position (100, 200) with the defaults gives a rectangle
				// from x 84 to 116 and y 136 to 264.
				lt_x = GateWidth * 0.5f;
				switch (gateMode) {
				case FieldGateMode.AUTO:
						lt_y = 0;
						break;
				case FieldGateMode.GATE:
						lt_y = GateHeight * 0.5f;
						break;
				}
				myRect = new Rect((int)(transform.position.x - lt_x), (int)(transform.position.y - lt_y), GateWidth, GateHeight);
		}

		public override void Init() {
				sta = 0;
		}
		public override bool Farst() {				//毎フレーム

				if (bgsys == null) {
						bgsys = sysCore.ScrollSystem;
						if (bgsys == null) {	//現状システムなしで描画負荷テストを行う時に必要
								return true;
						}
						myView = bgsys.roomSetter.getCurrentView(transform.position.x, transform.position.y);

						plObj = sys.getPlayer().gameObject;
				}

				// Rebuilt each frame so a gate whose object moves keeps its area. The int casts
				// truncate the corner to whole units.
				myRect.xMin = (int)(transform.position.x - lt_x);
				myRect.yMin = (int)(transform.position.y - lt_y);
				myRect.xMax = myRect.xMin + GateWidth;
				myRect.yMax = myRect.yMin + GateHeight;

				switch (sta) {
				case 0:
						if (myView.Room == bgsys.getCurrentView().Room && myRect.Contains(plObj.transform.position)) {
								bool inAction = false;
								NewPlayer.PLAYER_MST wkSta = sys.getPlayer().getSta();
								// While the player is warping, the gate skips this frame and stays
								// in state 0.
								if (wkSta == NewPlayer.PLAYER_MST.WARP_ACTION || wkSta == NewPlayer.PLAYER_MST.WARP_ACTION_FADE) {
										return true;
								}
								switch (gateMode) {
								case FieldGateMode.AUTO:
										if (sysCore.isWarpLocked) {
												// State 255 blocks retriggering until the player
												// leaves the rectangle or the room.
												sta = 255;
										} else {
												inAction = true;
										}
										break;
								case FieldGateMode.GATE:
										L2Base.PLAYEREVENT wkEve;
										wkEve = sys.getPlayerEvent();
										if ((wkEve.actionEvent & (int)PLAYERACTION.fly) == 0 && !sys.getPlayer().isUsingAnimeActive() &&      //スペシャルムーブ禁止に入っていない
													(wkEve.actionKeys & (int)PLAYERACTIONKEYS.up) == (int)PLAYERACTIONKEYS.up &&			//上押していた
																sys.getPlayer().checkCanSetActionOrder(true)) {
												inAction = true;
										}
										break;
								}
								if (inAction) {
										sta = 1;
										sysCore.setWarpLock();
										sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
										sysCore.gameScreenFadeOut(60);
										// Matches the 60-frame fade-out, so the jump is requested
										// after the fade has run.
										count = 60;
										sysCore.setFadeInFlag(true);
								}
						}
						break;
				case 1:
						count--;
						if (count < 1) {
								sta = 2;
						}
						break;
				case 2:
						// Within the same field, the screen fades in over 10 frames and the gate
						// rearms. For another field, the gate stays in state 2 and setJumpPosition
						// is called again each frame.
						if (FieldNo == sysCore.SceaneNo) {
								sysCore.gameScreenFadeIn(10);
								sta = 0;
						} else {
								sysCore.setFadeInFlag(true);
						}
						sysCore.setJumpPosition(FieldNo, ViewX, ViewY, ChipX, ChipY, Z, true, false);
						break;
				case 255:
						if (!myRect.Contains(plObj.transform.position) || myView.Room != bgsys.getCurrentView().Room) {
								sta = 0;
						}
						break;
				}
				return true;
		}
		public override void Hit() {               //被ダメやめる
		}

		public override bool Back() {				//呼び出し順位２
				return true;
		}

		public override void Final() {
				sysCore = null;
				myView = null;
				plObj = null;
				bgsys = null;
		}

		public override void pause(int level) {

		}
}
