/*
 * A save and load menu that lists 15 save slots as three tabs of five rows and drives its screens
 * through the inherited sta step number. Init builds the menu and dialog canvases once and caches
 * the slot data from sys. setMess picks save or load mode, and StartSwitch then opens the window.
 * Each call to Farst runs one step: the opening animation, cursor input, a confirmation dialog,
 * then the save or load, and finally closing or fading out. LastSaveCountCheck finds the slot with
 * the newest timestamp, which sets the starting tab and row and the NEW mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SaveMenu_CS
{
	/// <summary>
	/// The menu canvas and the dialog canvas are created in Init and stay for the object's
	/// lifetime; Init must run before StartSwitch or Farst, because con, dl_con, ani and cv are
	/// only assigned there.
	/// </summary>
	public class SaveMenu : L2Menu.MenuObjBase
	{
		GameObject dl_obj;    //ダイアログ
		/// <summary>
		/// Index 0–14 of the slot whose stored date and time are newest. Splitting it by 5 gives
		/// the starting tab and row, and ContentsRefresh compares it with each slot to decide where
		/// the NEW mark shows.
		/// </summary>
		public int LastSaveCount;

		SaveMenuController con;
		SystemDialogController dl_con;

		/// <summary>
		/// Row within the current tab, kept in 0–4 by wrap-around in step 3; the slot index is
		/// always SaveTab * 5 + cursol_y, so tab 2, row 3 is slot 13.
		/// </summary>
		int cursol_y;
		/// <summary>
		/// Tab 0–2, wrapped by left and right input; only this tab's contents are filled and shown.
		/// </summary>
		int SaveTab;

		public Sprite[] sprites;						// キャラ画像
		public Sprite[] sprites_thumb;					// ヒーロースポット画像
		public Sprite[] sprites_spotname;               // ヒーロースポットネーム

		private Animator ani;

		// ヒーロースペースの変換リスト

		private string[] HolySpot_IdChenge = new string[]
		{
			"1","2","3","4","5","6","7","8","9","10",
			"13","14","15","16","17","18","11","12","19","20",
			"20","19","19","19","19","19","19","19","19",
			"19","19","19","19"
		};

		/// <summary>
		/// Both tables have 33 entries and are indexed by a slot's SaveAncherNo in ContentsRefresh,
		/// so that value must be 0–32. This table's entry serves both as the text key for the field
		/// name and as the name of the field-name sprite.
		/// </summary>
		private string[] HolySpot_NameChenge = new string[]
		{
			"field01","field00","field02","field03","field04","field05","field06","field07","field08","field09",
			"field10","field11","field12","field13","field14","field15","field03","field04","field00","fieldL02",
			"fieldL02","field00","field00","field00","field00","field00","field00","field00","fieldLast","field00",
            "fieldL02","field00","field00"
		};


        /// <summary>
        /// Set true at the end of SaveAction and set back to false by SaveFixed.
        /// </summary>
        private bool SaveWaitFlg;

		// セーブかロードか
		private L2Menu.SAVELOAD SaveMenuState;

		// ダイアログ閉じるフェード時間
		private int DialogColseCount;

		/// <summary>
		/// Alpha used by step 92; it starts at 1 and drops 0.1 per call, so the canvas reaches 0
		/// after about ten calls.
		/// </summary>
		private float fadeoutCount;

		// キャンバスグループ
		private CanvasGroup cv;

		// システムに置いて音再生
		private L2SystemCore L2Core;

		// セーブデータ枠
		public SaveData_Set[]			SaveDataSet = new SaveData_Set[15];

		// 左右矢印
		MenuSelectArrow[]				MenuSelectArrowSC = new MenuSelectArrow[2];

		/// <summary>
		/// Works only after Init has cleared first. The cursor, window and slot tabs are hidden
		/// here so that only the frame animation shows; step 2 turns them back on. LastSaveCount is
		/// recomputed from the SaveDataSet cached at Init or at the last save, and it is not
		/// fetched again from sys here.
		/// </summary>
		public override void StartSwitch()
		{
            if (!first) {

				// ヘッダーを設定
				switch(SaveMenuState)
				{
					case L2Menu.SAVELOAD.save:
						con.SL_HeaderText.text = sys.getMojiText(false, "menu", "fileMenu1", GarvoZa.mojiScriptType.system);
						break;

					case L2Menu.SAVELOAD.load:
						con.SL_HeaderText.text = sys.getMojiText(false, "menu", "fileMenu2", GarvoZa.mojiScriptType.system);
						break;
				}

				// 最初に画面を外に出して、ウィンドウを開く
                con.cursol.gameObject.SetActive(false);
                con.window.gameObject.SetActive(false);

                con.filewindow.gameObject.SetActive(true);
				con.SaveContentsTab[0].gameObject.SetActive(false);
				con.SaveContentsTab[1].gameObject.SetActive(false);
				con.SaveContentsTab[2].gameObject.SetActive(false);

				LastSaveCount = LastSaveCountCheck();

                // メニューを開いた時はゲーム画面を止める
                sys.setSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);

                sta = 1;
                m_obj.SetActive(true);
				// The plane starts at y 1000. Farst goes through steps 1, 12 and 2, in that order,
				// and step 12 puts the plane at the origin before step 2 waits for the open
				// animation.
				con.MovePlane.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);

				ani.Play("filewindowFrameOpen");
                cv.alpha = 1.0f;

                L2Core.seManager.playSE(null, 144);

            }

        }

        /// <summary>
        /// Step 100 hides the menu object on the next Farst and returns to idle step 0.
        /// </summary>
        public override void EndSwitch()
        {
            sta = 100;
        }

		//■■■□□□□□
		// メニューオープンか左クローズなら送る
		public override L2Menu.MENUOBJECT leftSlide()
        {
            // Left and right input never switch to another menu object from here; step 3 uses
            // those keys to change tabs.
            return L2Menu.MENUOBJECT.non;
        }

		//■■■□□□□□
		// メニューオープンか右クローズなら送る
		public override L2Menu.MENUOBJECT rightSlide()
        {
            return L2Menu.MENUOBJECT.non;
        }

		//■■■□□□□□
		// メニューをオブジェクトごと消しても維持してほしいメニューは、n_objを親の子供にする
		public override void Init()
        {
            // The dialog canvas gets sorting order 101, above the menu's 50, so confirmation
            // dialogs draw on top of the slot list. The three sprite arrays loaded below are what
            // GetSprite, GetSpriteThumb and GetSpriteFieldName search by name.
            if (first) {

				// スクリプトを取得
				// メニュー画面
				m_obj = GameObject.Instantiate(Resources.Load("Draderia/saveCanvas"), new Vector3(0.0f, 1000.0f, 0.0f), Quaternion.identity) as GameObject;
				m_obj.transform.SetParent(this.transform, false);
				m_obj.SetActive(false);
				m_obj.GetComponent<Canvas>().sortingOrder = 50;

				// ダイアログ画面
				dl_obj = GameObject.Instantiate(Resources.Load("Draderia/sysdialogueCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
				dl_obj.transform.SetParent(this.transform, false);
				dl_obj.transform.localPosition = new Vector3(0, 0, 0);  // なぜか勝手に動くので画面中心に
				dl_obj.SetActive(false);
				dl_obj.GetComponent<Canvas>().sortingOrder = 101;

				// 自分を登録
				sys.setMenuObjectNF(this, 0);
				this.transform.SetParent(sys_obj.transform, false);

				L2Core = sys.getL2SystemCore();

				// スクリプトを取得
				con = m_obj.GetComponent<SaveMenuController>();
				dl_con = dl_obj.GetComponent<SystemDialogController>();

				// キャラ画像
				sprites = Resources.LoadAll<Sprite>("Textures/chara_save");

				// ヒーロースポット画像
				sprites_thumb = Resources.LoadAll<Sprite>("Textures/holyspot_save");

				// ヒーロースポットネーム
				sprites_spotname = Resources.LoadAll<Sprite>("Textures/field name save");

				// セーブデータを取得して初期化
				InitializeSaveDataSet();

				// Animatorを取得しておく
				GameObject ob = con.filewindow.gameObject;
				ani = ob.GetComponent<Animator>();

				// 左右矢印取得
				MenuSelectArrowSC[0] = con.TabArrow[0].gameObject.GetComponent<MenuSelectArrow>(); ;
				MenuSelectArrowSC[1] = con.TabArrow[1].gameObject.GetComponent<MenuSelectArrow>(); ;

				// 画面を動かして置く
				con.MovePlane.localPosition = new Vector3(0.0f, 0.0f, 5000.0f);

				cv = GetComponent<CanvasGroup>();

				first = false;
            }
        }

        /// <summary>
        /// Each call performs one step of the sta machine and always returns true. Steps: 0 is
        /// idle; 1, 12 and 2 open the menu; 3 reads input; 4–5 and 6–7 close it; 10 and 11 confirm
        /// an overwrite or a load; 20 dismisses the save result; 90–92 dismiss the load result and
        /// fade out.
        /// </summary>
        public override bool Farst()
        {
            switch (sta) {
                case 0:
                    break;

                case 1:
                    con.MovePlane.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
                    sta = 12;
                    break;

                // 開きながらカーソルを作る
                case 2:
                    // normalizedTime reaches 1 once the open clip has played through once, so the
                    // cursor and slots appear only after the frame finishes opening.
                    if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
                        con.filewindow.gameObject.SetActive(true);
                        con.cursol.gameObject.SetActive(true);
                        con.window.gameObject.SetActive(true);
						ani.Play("filewindowFrame");

						// For example, a LastSaveCount of 7 opens tab 1 at row 2.
						SaveTab = LastSaveCount / 5;
						cursol_y = LastSaveCount % 5;

						// 該当の画面が明るくなるようにする
						ContentsRefresh();
						SlotFocusSet(cursol_y);

						// 矢印を一瞬光らせる
						MenuSelectArrowSC[0].ArrowSetAction(2);
						MenuSelectArrowSC[1].ArrowSetAction(2);

						// カーソルを移動
						con.cursol.localPosition = new Vector3(2.0f, 138.0f - ((float)cursol_y * 70), 0);

						sta = 3;
                    }
                    break;

                // メニュー操作 -------------------------- (start)
                case 3:
					// Because of the else-if chain, only one direction is handled per call. A tab
					// change resets the row to 0 but keeps the wrap-around, so pressing left on
					// tab 0 goes to tab 2.
					if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.DOWN)) {
						cursol_y--;
						if(cursol_y<0) cursol_y = 4;
						L2Core.seManager.playSE(null, 18);
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.DOWN)) {
						cursol_y++;
						if (cursol_y > 4) cursol_y = 0;
						L2Core.seManager.playSE(null, 18);
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)) {
						SaveTab--;
						if (SaveTab < 0) SaveTab = 2;
						L2Core.seManager.playSE(null, 18);
						MenuSelectArrowSC[0].ArrowSetAction(1);
						ContentsRefresh();
						cursol_y = 0;
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)) {
						SaveTab++;
						if (SaveTab > 2) SaveTab = 0;
						L2Core.seManager.playSE(null, 18);
						MenuSelectArrowSC[1].ArrowSetAction(1);
						ContentsRefresh();
						cursol_y = 0;
					}

					// 操作
					if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
						switch(SaveMenuState)
						{
							case L2Menu.SAVELOAD.save:	// セーブ
								// Saving to a used slot first asks for confirmation (step 10),
								// while an empty slot is saved at once. The dialog canvas borrows
								// the menu canvas's camera so both draw through the same view.
								if (SaveDataSet[SaveTab * 5 + cursol_y].SlotUseFlg) {
									dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
									dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "system", "diaOver", GarvoZa.mojiScriptType.system));
									sta = 10;
								}
								else {
									SaveAction();
								}
								break;

							case L2Menu.SAVELOAD.load:	// ロード
								// Loading only opens a confirmation for a used slot; pressing OK
								// on an empty slot does nothing.
								if (SaveDataSet[SaveTab * 5 + cursol_y].SlotUseFlg) {
									dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
									dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "system", "diaLoad", GarvoZa.mojiScriptType.system));
									sta = 11;
								}
								else {
								}
								break;
						}
                    }
					// 戻る
					else {
						if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
							sta = 6;
						}
					}

					// ホーリースポット周りの枠とカーソルを位置合わせ
					SlotFocusSet(cursol_y);

					con.cursol.localPosition = new Vector3(2.0f, 138.0f - ((float)cursol_y * 70), 0);
					break;

                // 閉じ始め
                case 4:
					con.cursol.gameObject.SetActive(false);
					con.window.gameObject.SetActive(false);

					con.SaveContentsTab[0].gameObject.SetActive(false);
					con.SaveContentsTab[1].gameObject.SetActive(false);
					con.SaveContentsTab[2].gameObject.SetActive(false);

					// Steps 4–5 match steps 6–7 except that they end in 100 rather than 101, and
					// Farst treats those two steps the same way.
					ani.Play("filewindowFrameClose");
					L2Core.seManager.playSE(null, 145);
                    sta = 5;
                    break;

                case 5:
                    // Waits until the close clip finishes before hiding the frame and calling
                    // closeMenuNF.
                    if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
                        con.filewindow.gameObject.SetActive(false);
                        sys.closeMenuNF();
                        sta = 100;
                    }
                    break;

                case 6:
					con.cursol.gameObject.SetActive(false);
					con.window.gameObject.SetActive(false);
					con.SaveContentsTab[0].gameObject.SetActive(false);
					con.SaveContentsTab[1].gameObject.SetActive(false);
					con.SaveContentsTab[2].gameObject.SetActive(false);
						
					ani.Play("filewindowFrameClose");
					L2Core.seManager.playSE(null, 145);
                    sta = 7;
                    break;

                case 7:
                    if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
                        con.filewindow.gameObject.SetActive(false);
                        sys.closeMenuNF();
                        sta = 101;
                    }
                    break;

                case 10:
					// d_flg becomes true when DialogKeyAction reports a decision. Left and right
					// move the choice, OK confirms, and cancel closes the dialog and returns to
					// slot selection. If the choice is yes, SaveAction takes over the step.
					bool d_flg = false;
					if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)) {
						d_flg = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)) {
						d_flg = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
					}

					if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
						d_flg = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
						dl_con.DialogClose();
						sta =3;
					}

					if(d_flg) {
						if(dl_con.GetChoice()) {
							dl_con.DialogClose();
							SaveAction();
						}
						else {
							dl_con.DialogClose();
							sta = 3;
						}
					}
					break;

                case 11:
					d_flg = false;
					if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)) {
						d_flg = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)) {
						d_flg = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
					}

					if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
						d_flg = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
					}
					else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
						dl_con.DialogClose();
						sta =3;
					}

					if(d_flg) {
						if(dl_con.GetChoice()) {
							// The no-sound close is used here because LoadAction plays its own
							// sound effect right after.
							dl_con.DialogCloseNoSound();
							LoadAction();
						}
						else {
							dl_con.DialogClose();
							sta = 3;
						}
					}
					break;

                case 12:
					// The middle step of the opening sequence, between step 1 and step 2.
					con.MovePlane.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    sta = 2;
                    break;

                case 20:
                    // Either OK or cancel dismisses the save result dialog and returns to slot
                    // selection.
                    if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
						dl_con.DialogClose();
						sta = 3;
                    }
					else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
						dl_con.DialogClose();
						sta = 3;
					}
					break;

                case 90:
                    // Reached only from LoadAction. Either key dismisses the load result and
                    // starts a ten-call delay in step 91.
                    if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
                        dl_con.DialogClose();
                        DialogColseCount = 0;
                        L2Core.seManager.playSE(null, 0);
						sta = 91;
                    }
					else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
						dl_con.DialogClose();
						DialogColseCount = 0;
						L2Core.seManager.playSE(null, 0);
						sta = 91;
					}
					break;

                case 91:
                    DialogColseCount++;
                    // After ten calls, preCloseMenuNF is called and the fade-out begins at full
                    // alpha.
                    if (DialogColseCount >= 10) {

                        sys.preCloseMenuNF();
                        fadeoutCount =1;
                        sta = 92;
                    }
                    break;

                case 92:
                    // Clamped at 0; nothing in this step sets a new sta, so the machine stays in
                    // step 92.
                    fadeoutCount -= 0.1f;
					if (fadeoutCount < 0) fadeoutCount = 0.0f;
                    cv.alpha = fadeoutCount;
                    break;

                case 100:
                    m_obj.SetActive(false);
                    sta = 0;
                    break;

                case 101:
                    m_obj.SetActive(false);
                    sta = 0;
                    break;

                default:
                    // Any step number without a case only prints a message and leaves sta as it
                    // is.
                    print("エラーだってよ");
                    break;
            }
            return true;
        }

        public override bool Back()
        {
            return true;
        }

        public void SaveFixed()
        {
            SaveWaitFlg = false;
        }

		/// <summary>
		/// On success, SaveDataSet is reloaded from sys so the new slot shows, and the tab, row,
		/// highlight and cursor move to the newest slot. Either way, a one-line result dialog opens
		/// and the machine waits in step 20.
		/// </summary>
		private void SaveAction() {

			int SaveSlot = cursol_y;

			// The value passed is the flat slot index 0–14; a false return leads to the error
			// dialog below.
			bool flg = sys.dataSave(SaveTab * 5 + SaveSlot);

			if(flg == true) {

				// 再描画したいのでリストを再取得
				InitializeSaveDataSet();
				L2Core.seManager.playSE(null, 146);

				// カーソルの位置と同じ位置に最後にセーブされたセーブスロットがあるので
				// そこを保存しておく
				LastSaveCount = LastSaveCountCheck();

				SaveTab = LastSaveCount / 5;
				cursol_y = LastSaveCount % 5;

				// 現在のページを明るくする
				ContentsRefresh();
				SlotFocusSet(cursol_y);

				// 矢印を一瞬光らせる
				MenuSelectArrowSC[0].ArrowSetAction(2);
				MenuSelectArrowSC[1].ArrowSetAction(2);

				con.cursol.localPosition = new Vector3(2.0f, 138.0f - ((float)cursol_y * 70), 0);

				// ダイアログ
				dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
				dl_con.DialogInitialize(DialogMessageState.Dialog_OneLine, 0, sys.getMojiText(true, "system", "diaSave", GarvoZa.mojiScriptType.system));
			}
			else {
				dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
				dl_con.DialogInitialize(DialogMessageState.Dialog_OneLine, 0, sys.getMojiText(true, "error", "errC13", GarvoZa.mojiScriptType.system));
			}
			sta = 20;
            SaveWaitFlg = true;
		}

		/// <summary>
		/// The used-slot flag is checked again before loading. The machine moves to step 90 even
		/// when the slot is empty or dataLoad fails, and in those cases no result dialog is opened
		/// here.
		/// </summary>
		private void LoadAction() {

			int LoadSlot = cursol_y;

			if(SaveDataSet[SaveTab * 5 + LoadSlot].SlotUseFlg) {
				L2Core.seManager.playSE(null, 146);
				if (sys.dataLoad(SaveTab * 5 + LoadSlot)) {
					dl_con.DialogInitializeNoSound(DialogMessageState.Dialog_OneLine, 0, sys.getMojiText(true, "system", "diaLoadEnd", GarvoZa.mojiScriptType.system));
				}
			}

			sta = 90;
		}

        private Sprite GetSprite(string SpriteName)
        {
            // Array.Find returns null when no sprite has that name, and the caller then assigns
            // the null sprite.
            return Array.Find(sprites, Sprite => Sprite.name.Equals(SpriteName));
        }

		private Sprite GetSpriteThumb(string SpriteName) {
			return Array.Find(sprites_thumb, Sprite => Sprite.name.Equals(SpriteName));
		}

		private Sprite GetSpriteFieldName(string SpriteName) {
			return Array.Find(sprites_spotname, Sprite => Sprite.name.Equals(SpriteName));
		}

		/// <summary>
		/// Prepends "0" and keeps the last two characters, so 5 gives "05", 12 gives "12", and 123
		/// gives "23".
		/// </summary>
		private string conv2character(int n) {
			string s = "0" + n.ToString();
			int h = s.Length;
			return s.Substring(h - 2, 2);
		}

		/// <summary>
		/// The same as conv2character, but three digits wide: 7 gives "007", 54 gives "054", and
		/// 1234 gives "234".
		/// </summary>
		private string conv3character(int n) {
			string s = "00" + n.ToString();
			int h = s.Length;
			return s.Substring(h - 3, 3);
		}

		// 下のタブについているセーブスロットの内容を書き換える
		private void ContentsRefresh() {

			// Only the current tab is filled and shown; the other two tab objects are hidden, so a
			// tab change needs this method to run again.
			for (int num_y = 0; num_y < 3; num_y++) {
				if (num_y == SaveTab) {
					SaveMenuContentsController SMCC = con.SaveContentsTab[num_y].gameObject.GetComponent<SaveMenuContentsController>();

					for (int num_x = 0; num_x < 5; num_x++) {
						RectTransform RT = SMCC.SaveSlot[num_x];
						SaveSlotController SSC = RT.gameObject.GetComponent<SaveSlotController>();

						if (SaveDataSet[num_y * 5 + num_x].SlotUseFlg) {
							// ------------------------------------ 画像
							Image img;
                            int iw;
							// キャラ
							img = SSC.UseCharacter;
							iw = SaveDataSet[num_y * 5 + num_x].UseCharacter;
							// The sprite name is built from the character number, so character 2
							// looks up "charabg_2".
							img.sprite = GetSprite("charabg_" + iw.ToString());
							SSC.UseCharacter.gameObject.SetActive(true);

							// なしテキスト
							SSC.NodataText.gameObject.SetActive(false);

							// サムネ
							SSC.Thumb.gameObject.SetActive(true);
							img = SSC.Thumb.gameObject.GetComponent<Image>();
							iw = SaveDataSet[num_y * 5 + num_x].SaveAncherNo;
							// The anchor number goes through HolySpot_IdChenge first, so anchor 10
							// maps to "13" and looks up "holyspot_save_13".
							img.sprite = GetSpriteThumb("holyspot_save_" + HolySpot_IdChenge[iw]);

							// サムネ枠灰色
							SSC.ThumbFrameG.gameObject.SetActive(true);
							// サムネ枠白
							SSC.ThumbFrame.gameObject.SetActive(false);

							// フィール名テキスト
							TextMeshProUGUI t;
							string nametag;
							t = SSC.FieldNameText;
							iw = SaveDataSet[num_y * 5 + num_x].SaveAncherNo;
							nametag = HolySpot_NameChenge[iw];
							t.text = sys.getMojiText(false, "field", nametag, GarvoZa.mojiScriptType.mapname);
							SSC.FieldNameText.gameObject.SetActive(true);

							// フィール画像
							SSC.FieldNameImage.gameObject.SetActive(true);
							SSC.FieldNameImage.sprite = GetSpriteFieldName(nametag);

							// ------------------------------------ テキスト
							string s;

							t = SSC.RealDateTime;
							// The year is written as is, followed by a two-digit month and day,
							// two spaces, then a two-digit hour, minute and second.
							s = SaveDataSet[num_y * 5 + num_x].SaveDataY.ToString() + "/";
							s += conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataM) + "/";
							s += conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataD) + "  ";
							s += conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataH) + ":";
							s += conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataMi) + ":";
							s += conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataS);
							t.text = s;
							SSC.RealDateTime.gameObject.SetActive(true);

							t = SSC.TimeH;
							// Play time hours are three digits wide, so 54 shows as "054"; minutes
							// and seconds are two digits wide.
							t.text = conv3character(SaveDataSet[num_y * 5 + num_x].SaveDataPT_H);
							SSC.TimeH.gameObject.SetActive(true);

							t = SSC.TimeM;
							t.text = conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataPT_M);
							SSC.TimeM.gameObject.SetActive(true);

							t = SSC.TimeS;
							t.text = conv2character(SaveDataSet[num_y * 5 + num_x].SaveDataPT_S);
							SSC.TimeS.gameObject.SetActive(true);

							// ★NEW
							if (LastSaveCount == num_y * 5 + num_x) {
								RectTransform New_Mark = SSC.NewMark;
								New_Mark.gameObject.SetActive(true);
							}
							else {
								RectTransform New_Mark = SSC.NewMark;
								New_Mark.gameObject.SetActive(false);
							}
						}
						else {
							// ------------------------------------ 画像
							// キャラ
							SSC.UseCharacter.gameObject.SetActive(false);

							// なしテキスト
							SSC.NodataText.gameObject.SetActive(true);

							// サムネ
							Image img;
							SSC.Thumb.gameObject.SetActive(true);
							img = SSC.Thumb.gameObject.GetComponent<Image>();
							// Empty slots still show a thumbnail, the one named "holyspot_save_0".
							img.sprite = GetSpriteThumb("holyspot_save_0");

							// サムネ枠灰色
							SSC.ThumbFrameG.gameObject.SetActive(true);
							// サムネ枠白
							SSC.ThumbFrame.gameObject.SetActive(false);

							// フィール名テキスト
							SSC.FieldNameText.gameObject.SetActive(false);

							// フィール画像
							SSC.FieldNameImage.gameObject.SetActive(false);

							// ★NEW
							RectTransform New_Mark = SSC.NewMark;
							New_Mark.gameObject.SetActive(false);

							// ------------------------------------ テキスト
							TextMeshProUGUI t;

							t = SSC.RealDateTime;
							t.text = "----/--/-- --:--:--";
							SSC.RealDateTime.gameObject.SetActive(true);

							t = SSC.TimeH;
							t.text = "---";
							SSC.TimeH.gameObject.SetActive(true);

							t = SSC.TimeM;
							t.text = "--";
							SSC.TimeM.gameObject.SetActive(true);

							t = SSC.TimeS;
							t.text = "--";
							SSC.TimeS.gameObject.SetActive(true);
						}
					}

					con.SaveContentsTab[num_y].gameObject.SetActive(true);
				}
				else {
					con.SaveContentsTab[num_y].gameObject.SetActive(false);
				}
			}
		}

		// セーブデータを初期化
		public void InitializeSaveDataSet() {

			// データタイトルを取得して、セーブデータ枠に格納する
			L2Menu.DataTitle[] temp_DT = sys.getDataTitles();

			// Assumes getDataTitles returns at least 15 entries, one per slot index. Empty slots
			// get year 1900, month 1, day 1 and time 0, which puts them below any save with a
			// later year when LastSaveCountCheck sorts by date. f_keyFlg is only reset for empty
			// slots.
			for(int i=0;i<15;i++) {
				if(temp_DT[i].isData) {
					// キャラ
					SaveDataSet[i].SlotUseFlg = true;
					SaveDataSet[i].SaveAncherNo = temp_DT[i].data_location_No;
					SaveDataSet[i].UseCharacter = temp_DT[i].charctor_No;

					SaveDataSet[i].SaveDataY = temp_DT[i].time_year;
					SaveDataSet[i].SaveDataM = temp_DT[i].time_month;
					SaveDataSet[i].SaveDataD = temp_DT[i].time_day;
					SaveDataSet[i].SaveDataH = temp_DT[i].time_hour;
					SaveDataSet[i].SaveDataMi = temp_DT[i].time_minute;
					SaveDataSet[i].SaveDataS = temp_DT[i].time_second;

					SaveDataSet[i].SaveDataPT_H = temp_DT[i].hours;
					SaveDataSet[i].SaveDataPT_M = temp_DT[i].minutes;
					SaveDataSet[i].SaveDataPT_S = temp_DT[i].seconds;
                }
				else {
					SaveDataSet[i].SlotUseFlg = false;
					SaveDataSet[i].UseCharacter = 0;
					SaveDataSet[i].SaveAncherNo = 0;

					SaveDataSet[i].SaveDataY = 1900;
					SaveDataSet[i].SaveDataM = 1;
					SaveDataSet[i].SaveDataD = 1;
					SaveDataSet[i].SaveDataH = 0;
					SaveDataSet[i].SaveDataMi = 0;
					SaveDataSet[i].SaveDataS = 0;

					SaveDataSet[i].SaveDataPT_H = 0;
					SaveDataSet[i].SaveDataPT_M = 0;
					SaveDataSet[i].SaveDataPT_S = 0;

					SaveDataSet[i].f_keyFlg = new bool[5];
					SaveDataSet[i].f_keyFlg[0] = false;
					SaveDataSet[i].f_keyFlg[1] = false;
					SaveDataSet[i].f_keyFlg[2] = false;
					SaveDataSet[i].f_keyFlg[3] = false;
					SaveDataSet[i].f_keyFlg[4] = false;
				}
            }
		}




		/// <summary>
		/// Fills all 15 slots with fixed sample values instead of the data from sys, marks only
		/// slots 1 and 2 as used, and then recomputes LastSaveCount from those values.
		/// </summary>
		private void InitializeSaveDataSetTest() {

			for (int i = 0; i < 15; i++) {
				SaveDataSet[i].SlotUseFlg = false;
				SaveDataSet[i].UseCharacter = 0;
				SaveDataSet[i].SaveAncherNo = 0;

				SaveDataSet[i].SaveDataY = 0;
				SaveDataSet[i].SaveDataM = 0;
				SaveDataSet[i].SaveDataD = 0;
				SaveDataSet[i].SaveDataH = 0;
				SaveDataSet[i].SaveDataMi = 0;
				SaveDataSet[i].SaveDataS = 0;

				SaveDataSet[i].SaveDataPT_H = 1;
				SaveDataSet[i].SaveDataPT_M = 17;
				SaveDataSet[i].SaveDataPT_S = 44;

				SaveDataSet[i].f_keyFlg = new bool[5];
				SaveDataSet[i].f_keyFlg[0] = true;
				SaveDataSet[i].f_keyFlg[1] = false;
				SaveDataSet[i].f_keyFlg[2] = false;
				SaveDataSet[i].f_keyFlg[3] = false;
				SaveDataSet[i].f_keyFlg[4] = false;
			}

			// ----------------------------------- 最新のセーブデータ

			SaveDataSet[1].SlotUseFlg = true;
			SaveDataSet[1].UseCharacter = 2;
			SaveDataSet[1].SaveAncherNo = 0;

			SaveDataSet[1].SaveDataY = 2017;
			SaveDataSet[1].SaveDataM = 1;
			SaveDataSet[1].SaveDataD = 30;
			SaveDataSet[1].SaveDataH = 23;
			SaveDataSet[1].SaveDataMi = 59;
			SaveDataSet[1].SaveDataS = 00;

			SaveDataSet[1].SaveDataPT_H = 54;
			SaveDataSet[1].SaveDataPT_M = 32;
			SaveDataSet[1].SaveDataPT_S = 10;

			SaveDataSet[1].f_keyFlg[0] = true;
			SaveDataSet[1].f_keyFlg[1] = false;
			SaveDataSet[1].f_keyFlg[2] = true;
			SaveDataSet[1].f_keyFlg[3] = false;
			SaveDataSet[1].f_keyFlg[4] = true;

			// ----------------------------------- 最古のセーブデータ
			SaveDataSet[2].SlotUseFlg = true;
			SaveDataSet[2].UseCharacter = 1;
			SaveDataSet[2].SaveAncherNo = 0;

			SaveDataSet[2].SaveDataY = 1969;
			SaveDataSet[2].SaveDataM = 1;
			SaveDataSet[2].SaveDataD = 31;
			SaveDataSet[2].SaveDataH = 23;
			SaveDataSet[2].SaveDataMi = 59;
			SaveDataSet[2].SaveDataS = 10;

			SaveDataSet[2].SaveDataPT_H = 54;
			SaveDataSet[2].SaveDataPT_M = 32;
			SaveDataSet[2].SaveDataPT_S = 10;

			SaveDataSet[2].f_keyFlg[0] = false;
			SaveDataSet[2].f_keyFlg[1] = true;
			SaveDataSet[2].f_keyFlg[2] = false;
			SaveDataSet[2].f_keyFlg[3] = true;
			SaveDataSet[2].f_keyFlg[4] = false;


			LastSaveCount = LastSaveCountCheck();
		}

		// 番号を指定して、該当のスロットだけ明るくする
		private void SlotFocusSet(int s) {
			GameObject gCT = con.SaveContentsTab[SaveTab].gameObject;
			SaveMenuContentsController SMCC = gCT.GetComponent<SaveMenuContentsController>();

			GameObject gC;
			CanvasGroup CG;
			SaveSlotController SSC;

			// 該当の枠のみ明るくする
			for (int i = 0; i < 5; i++) {
				gC = SMCC.SaveSlot[i].gameObject;
				CG = gC.GetComponent<CanvasGroup>();
				SSC = gC.GetComponent<SaveSlotController>();

				if (i == s) {
					CG.alpha = 1.0f;
					SSC.ThumbFrame.gameObject.SetActive(true);
				}
				else {
					CG.alpha = 0.6f;
					SSC.ThumbFrame.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 15個のセーブデータを日付に関しては演算できる数にして
		/// 一番大きい日付でソートした後、2個以上の値が同じならば
		/// 時分秒の時間を演算できる数にして日付で定めたセーブデータ番号の
		/// セーブ数配列を演算してソート、一番大きい数値を持つセーブスロットに
		/// 入っているセーブデータ番号を返す。
		/// </summary>
		/// <returns>セーブスロットに入っているセーブデータ番号</returns>
		private int LastSaveCountCheck() {
			int[] time15 = new int[15];
			int[] day15 = new int[15];
			int[] num15 = new int[15];

			for (int i = 0; i < 15; i++) {
				time15[i] = SaveDataSet[i].SaveDataH * 10000;
				time15[i] += SaveDataSet[i].SaveDataMi * 100;
				time15[i] += SaveDataSet[i].SaveDataS;

                day15[i] = SaveDataSet[i].SaveDataY * 10000;
				day15[i] += SaveDataSet[i].SaveDataM * 100;
				day15[i] += SaveDataSet[i].SaveDataD;

                num15[i] = i;
			}

			int max_n;
			int max_t;
			int max_i;

			// 日付の大きい順にソート
            for(int i = 0; i< 14; i++) {
				// 最大の値とその添え字
				max_n = day15[i];
				for(int h=i+1;h<15;h++) {
					if(max_n < day15[h]) {
						max_n = day15[h];

						// 大きい値をソートして交換
						max_t = day15[h];
						day15[h] = day15[i];
						day15[i] = max_t;

						// 中の配列を全部交換する
						max_t = time15[h];
						time15[h] = time15[i];
						time15[i] = max_t;

						max_t = num15[h];
						num15[h] = num15[i];
						num15[i] = max_t;
					}
				}
			}

			// 比較して同じ値があったらタイムを消しておく
			max_t = day15[0];
			// Position 0 is never cleared, so the slot with the newest date is always a candidate
			// even when its time is 0.
			for (int i = 1; i < 15; i++) {
				if(max_t != day15[i]) time15[i] = 0;
			}

			// 先頭の値を基準にする
			max_i = time15[0];
			max_n = num15[0];
			for(int i = 1;i< 15;i++) {
				if(max_i < time15[i]) {
					max_i = time15[i];
					max_n = num15[i];
				}
			}

			return max_n;
		}

		//■■■□□□□□
		public override void Hit()
        {
        }
        //■■■□□□□□
        public override void Final()
        {
        }
        //■■■□□□□□
        public override void pause(int level)
        {
        }
        //■■■□□□□□
        public override void setMess(int mess)
        {
            // Must be called before StartSwitch, because both the header text and the OK handling
            // in step 3 branch on this mode.
            SaveMenuState = (L2Menu.SAVELOAD)mess;
        }
	}
}
