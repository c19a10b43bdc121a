/*
 * Starts a guardian fight. On the first frame with a scroll system, it finds its view and moves
 * its parent object to that view's camera origin. When the current view is this view and
 * CheckFlags pass, it ends invincibility, sets the drama and guardian flags, plays the start
 * animation and begins loading the guardian field. The player's position is stored relative to the
 * camera for the jump. It then waits for the Animator to reach animeEndLabel and for the async
 * load to finish, and then applies ActionFlags and ends the async scene.
 */
using UnityEngine;
using L2Base;

public class GurdianStarter:L2Task.L2TaskSystemBase {
		[Tooltip("発動アニメです。同じゲームオブジェクトがAnimatorを持っている必要があるので注意してください。")]
		public string animeStartLabel = "FadeWhiteOut";        //発動アニメ
		[Tooltip("アニメ終了ステートです。発動アニメが終了して次のステートに遷移するように作成してください。")]
		public string animeEndLabel = "WhiteOutEnd";        //アニメ終了ステート

		[Tooltip("発動演出後に移動するシーン名です。")]
		public string FieldName;

		[Tooltip("シャドウとは別に発動チェックを行うためのフラグです。")]
		public L2Flag.L2FlagBoxParent[] CheckFlags;
		
		[Tooltip("発動後に動かすフラグです。発動時、ではなく発動後、シーンを移動する直前になります。")]
		public L2Flag.L2FlagBoxEnd[] ActionFlags;

		L2SystemCore sysCore;
		ViewProperty myView;            //監視対象ビュー
		int sta;					//ステータス
		int endHash;
		GameObject plObj;
		BGScrollSystem bgsys = null;
		Animator myAnime;

		bool loadStartFlg;

		private void Start() {
				sysCore = GameObject.Find ("SystemMain").GetComponent<L2SystemCore> ();
				myAnime = GetComponent<Animator>();
				sys = sysCore.L2Sys;
				// The end state is matched by short name hash, so an Animator state must carry
				// exactly this name.
				endHash = Animator.StringToHash(animeEndLabel);
				loadStartFlg = false;
				myAnime.enabled = false;
				sys.setSceneTask (this, SCENE_ORDER.TASKS_AFTER_SCROLL, true);		//シーン移動等の処理の前
		}

		public override void Init() {
				sta = 0;
		}

		public void loadBossStage() {
				// Stops a second load request. The flag is cleared only in Start, not in Init.
				if (loadStartFlg) {
						return;
				}
				loadStartFlg = true;
				Vector3 wkV = sys.getPlayer().transform.position;
				// Example: a player at (500, 300) with camera (320, 240) gives jump coordinates
				// (180, 60) at the player's z.
				float x = wkV.x - myView.CameraX;
				float y = wkV.y - myView.CameraY;
				sysCore.setJumpPosition(x,y,wkV.z);
				sysCore.changeFieldSceane(sysCore.getGurdianMapNoAndSetLoadAnime(FieldName), false,true);
		}

		public override bool Farst() {                              //呼び出し順位１
				if (bgsys == null) {
						bgsys = sysCore.ScrollSystem;
						if (bgsys == null) {	//現状システムなしで描画負荷テストを行う時に必要
								return true;
						}
						myView = bgsys.roomSetter.getCurrentView(transform.position.x, transform.position.y);
						plObj = sys.getPlayer().gameObject;
						Vector3 wkPos1;
						// Needs a parent transform; the parent, not this object, is moved onto the
						// camera origin.
						GameObject wkObj = transform.parent.gameObject;
						wkPos1.x = myView.CameraX;
						wkPos1.y = myView.CameraY;
						wkPos1.z = wkObj.transform.position.z;
						wkObj.transform.position = wkPos1;
				}

				switch (sta) {
				case 0:
						// Compares view references directly, where FieldGateZ compares Room
						// values.
						if (myView == bgsys.getCurrentView() && sys.checkStartFlag(CheckFlags)) {
								sta = 1;
								sys.setHolyLive(false);	//無敵解除
								sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
								myAnime.enabled=true;
								myAnime.Play(animeStartLabel);
								sys.setSysFlag(SYSTEMFLAG.ONGURDIAN);		//ここでガーディアン戦のフラグ立てる
								loadBossStage();
						}
						break;
				case 1:
						if (myAnime.GetCurrentAnimatorStateInfo(0).shortNameHash == endHash) {
								// Replays the end state once it is reached, then waits for the
								// load.
								myAnime.Play(animeEndLabel);
								sta = 2;
						}
						break;
				case 2:		//非同期読み込み完了まちっと
						if (sysCore.isAsyncLoadDone()) {
								sys.setEffectFlag(ActionFlags);
								sysCore.setFadeInFlag(false);
								sta = 3;
								sysCore.setAsyncScene(true);		//非同期シーン移動終了
						}
						break;

				case 255:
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


		/// <summary>
		/// Animation event handlers that do nothing here.
		/// </summary>
		public void setSeVol(AnimationEvent anmEv) {
		}
		public void playSE(string seName) {
		}
		public void stopSE(string seName) {
		}
		public void fadeinSe(AnimationEvent anmEv) {
		}
		public void fadeoutSe(AnimationEvent anmEv) {
		}
		public void stopAllSe() {
		}
}
