/*
 * Plays the ending sequence after a guardian is beaten. Once CheckFlags pass, it sets ActionFlags,
 * forces dummy input, starts music, shows the victory canvas, updates the one-weapon achievement
 * counters and drives the player's fanfare animations. When the fanfare finishes, it fades out
 * over fadeOutFrame and requests a jump to FieldNo and anchorName. After both the fade frames and
 * the async load are done, it clears the event flags, makes the player invincible, sets the wait
 * order and parks in state 255. subCount counts frames in which a sub weapon other than shields,
 * the ankh jewel or none was selected.
 */
using UnityEngine;
using L2Base.Charcter;
using L2Base;
using TMPro;
using L2Base.Db;

public class GuardianFinisher:L2Task.L2TaskSystemBase {

		[Tooltip("終了演出後に移動するシーン番号です。")]
		public int FieldNo;

		[Tooltip("終了演出後に移動するアンカー名です。")]
		public string anchorName;

		[Tooltip("ガーディアン撃破メッセージ用Canvasです。")]
		public Canvas messageBox;

		public TextMeshProUGUI congratulationMessage;

		public TextMeshProUGUI gurdianMessage;
		public TextMeshProUGUI adventureMessage;

		[Tooltip("ガーディアン撃破メッセージに対応させる為のボスIDです。０から９で順番はsystemのbossfinishと同じになっています。")]
		public int bossMessageId;

		[Tooltip("フェードアウトのフレーム数です。")]
		public int fadeOutFrame=240;

		[Tooltip("シャドウとは別に発動チェックを行うためのフラグです。")]
		public L2Flag.L2FlagBoxParent[] CheckFlags;
		
		[Tooltip("発動時に動かすフラグです。")]
		public L2Flag.L2FlagBoxEnd[] ActionFlags;

		[Tooltip("フェードアウト終了後に反映するフラグです。シーンをロードする直前になります。")]
		public L2Flag.L2FlagBoxEnd[] ExtraActionFlags;


		protected L2SystemCore sysCore=null;        //システム管制官オブジェクト
		protected ViewProperty myView = null;           //監視対象ビュー
		protected int sta = 0;             //ステータス
		protected int animeSta = 0;
		/// <summary>
		/// Shared counter: it times the fanfare wait and replays, then counts fade-out frames.
		/// </summary>
		protected int count = 0;
		protected Animator animator = null;

		protected NewPlayer pl = null;

		/// <summary>
		/// Counted in Farst while waiting and in Back every frame, and cleared only in Init. Any
		/// nonzero value when the message shows blocks the one-weapon count.
		/// </summary>
		protected int subCount = 0;

		private void Start() {                  //初期化
				sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
				sys = sysCore.L2Sys;

				sys.setSceneTask(this, SCENE_ORDER.TASKS_AFTER_SCROLL, true);  //最後に実行するSCENE_BACKの一つ前
		}

		public override void Init() {
				sta = 0;
				pl = sys.getPlayer();
				animator = gameObject.GetComponentInChildren<Animator>();

				// The canvas is drawn by the menu camera 290 units away and stays hidden until
				// showVictoryMessage.
				messageBox.worldCamera = sys.getMenuCamera();
				messageBox.planeDistance = 290f;
				messageBox.enabled = false;
				subCount = 0;
				myView = sys.getL2SystemCore().ScrollSystem.roomSetter.getCurrentView(transform.position.x, transform.position.y);
		}

		protected void showVictoryMessage() {
				messageBox.enabled = true;
				congratulationMessage.text = sys.getMojiText(true, "system", "bossFinish1", GarvoZa.mojiScriptType.system);
				switch (bossMessageId) {
				case 9:		//全部終わった？
						gurdianMessage.text = sys.getMojiText(true, "system", "bossFinish14", GarvoZa.mojiScriptType.system);
						adventureMessage.text = sys.getMojiText(true, "system", "bossFinish4", GarvoZa.mojiScriptType.system);
						break;
				default:
						int wkCol = bossMessageId+5;
						string key = "bossFinish" + wkCol;
						gurdianMessage.text = sys.getMojiText(true, "system", key, GarvoZa.mojiScriptType.system);
						short wkShort=0;
						sys.getFlag((int)CHARACTORTYPE.SYSTEMFLAG, "guardians", ref wkShort);     //ガーディアンの撃破数を取得
						// Fewer than 7 beaten guardians selects bossFinish2; 7 or more selects
						// bossFinish3.
						if (wkShort < 7) {
								adventureMessage.text = sys.getMojiText(true, "system", "bossFinish2", GarvoZa.mojiScriptType.system);
						} else {
								adventureMessage.text = sys.getMojiText(true, "system", "bossFinish3", GarvoZa.mojiScriptType.system);
						}
						break;
				}
				pl.setGurdianFinishRecoverFlag();
				short wk1=0;
				short wk3 = 0;
				sys.getFlag((int)CHARACTORTYPE.ACHIVEMENTFLAG, (int)AchivementManager.ACH_ID.ACH_A1_ONEHAND, ref wk1);     //一武器撃破回数を取得
				sys.getFlag((int)CHARACTORTYPE.ACHIVEMENTFLAG, (int)AchivementManager.ACH_ID.ACH_A2_ONEHANDHARD, ref wk3);     //一武器撃破回数を取得
				
				// The one-weapon count rises only if no disallowed sub weapon was seen. The
				// hard-mode count below depends only on the BOSS3_HARD flag, not on subCount.
				if (subCount < 1) {
						wk1++;
						sys.setFlagData((int)CHARACTORTYPE.ACHIVEMENTFLAG, (int)AchivementManager.ACH_ID.ACH_A1_ONEHAND, wk1);		//倒したのでカウントアップ
				}
				short wk2 = 0;
				sys.getFlag((int)CHARACTORTYPE.SYSTEMFLAG, (int)SYSTEMFLAGNO.BOSS3_HARD, ref wk2);     //ハードモードの撃破数を取得
				if (wk2 > 0) {
						wk3 ++;
						sys.setFlagData((int)CHARACTORTYPE.ACHIVEMENTFLAG, (int)AchivementManager.ACH_ID.ACH_A2_ONEHANDHARD, wk3);		//倒したのでカウントアップ
				}

				// Nothing opens below 10 one-weapon wins. Example: 10 and 4 opens only
				// ACH_A1_ONEHAND with true; 10 and 10 opens both, with only the second call
				// passing true.
				if (wk1 > 9) {
						if (wk3 > 9) {
								sysCore.openAchivement(AchivementManager.ACH_ID.ACH_A1_ONEHAND, false);
								sysCore.openAchivement(AchivementManager.ACH_ID.ACH_A2_ONEHANDHARD, true);
						} else {
								sysCore.openAchivement(AchivementManager.ACH_ID.ACH_A1_ONEHAND, true);
						}
				}
				animator.Play("finishGuardian", 0, 0f);
		}

		protected virtual bool fanfaleAnimation() {
				switch (animeSta) {
				case 0:
						// Waits until the player stops flying or falls 40 below the view bottom.
						// After 540 waiting frames it returns true and skips the fanfare.
						if ((sys.getPlayerEvent().actionEvent & (int)PLAYERACTION.fly)==0 || pl.transform.position.y < myView.LimitBottom-40 ) {
								pl.setPlayerAnimeOverride(PLAYERANIME.fanfale,1,false);
								pl.setAnimeOverrideGroundCheck(true);
								animeSta=1;
								count = 0;
						} else {
								count++;
								if (count > 540) {
										return true;
								}
						}
						break;
				case 1:      //アニメ終了待ち
						// Each time the fanfare ends, count rises and the fanfare replays while
						// count is below 6. With the first play, it runs 6 times before anime16
						// starts.
						if (pl.isOverrideAnimeEnd()) {
								count++;
								if (count<6) {
										pl.setPlayerAnimeOverride(PLAYERANIME.fanfale,1,false);
								}else{
										pl.setPlayerAnimeOverride(PLAYERANIME.anime16,1,false);
										animeSta=2;
								}
						}
						break;
				case 2:
						if (pl.isOverrideAnimeEnd()) {
								count = 0;
								pl.setPlayerAnimeOverride(PLAYERANIME.anime17,0,false);
								animeSta = 3;
								return true;
						}
						break;    //アニメ待ち
				}
				return false;
		}

		protected void checkSubWeapon() {
				switch (pl.getSubAttackFlag()) {
				case L2Hit.SUBWEAPON.SUB_SHIELD1:
				case L2Hit.SUBWEAPON.SUB_SHIELD2:
				case L2Hit.SUBWEAPON.SUB_SHIELD3:
				case L2Hit.SUBWEAPON.SUB_ANKJEWEL:
				case L2Hit.SUBWEAPON.NON:
						break;
				default:
						subCount++;
						break;
				}
		}
		public override bool Farst() {
				switch (sta) {
				case 0:		//始動
						checkSubWeapon();
						// checkSubWeapon runs before the flag check, so the trigger frame itself
						// is counted.
						if (sys.checkStartFlag(CheckFlags)) {
								sta = 1;
								sys.setEffectFlag(ActionFlags);
								sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);			//ダミー入力を有効化
								sysCore.musicManager.fadeInMusic(13,1,1.0f);
								showVictoryMessage();
								count = 0;
								animeSta = 0;
								// First step runs on the trigger frame, so a grounded player
								// starts the fanfare at once.
								fanfaleAnimation();
						}
						break;
				case 1:		//アニメ終了待ち
						if (fanfaleAnimation()) {
								animator.Play("finishGuardianEnd");
								sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
								sysCore.setForceLoadAnimeMode(0);
								sysCore.gameScreenFadeOut(fadeOutFrame);
								sysCore.setJumpPosition(FieldNo, anchorName, false, false);
								count = 0;
								sta = 2;
						}
						break;
				case 2:		//フェードアウト中
						count++;
						// Needs more than fadeOutFrame frames and a finished async load; either
						// one alone keeps waiting.
						if (count > fadeOutFrame && sysCore.isAsyncLoadDone()) {		//非同期が完了していたら
								messageBox.enabled = false;
								sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);    //演出フラグ解除
								sys.delSysFlag(SYSTEMFLAG.DUMMYINPUT);			//ダミー入力を無効化
								sys.setHolyLive(true);		//プレイヤー無敵化
								sys.setPlayerActionOder(PLAYERACTIONODER.wait);
								sysCore.setFadeInFlag(true);
								sysCore.musicManager.masterMusicVolumeFade(0f, 60);	//おーでぃおを６０フレーム分でフェードアウト
								sys.delSysFlag(SYSTEMFLAG.ONGURDIAN);           //ガーディアン戦のフラグを下ろす
								sysCore.setAsyncScene(false);
								sta = 255;
						}
						break;
				case 255:		//待機すんなよ
						break;
				}
				return true;
		}

		public override void Hit() {               //被ダメやめる
		}

		public override bool Back() {				//呼び出し順位２
				checkSubWeapon();
				return true;
		}

		public override void Final() {
				sysCore = null;
				myView = null;
				pl = null;
		}

		public override void pause(int level) {

		}
}
