/*
 * Runs the record write and delete menu as a state machine on the inherited sta field. StartSwitch
 * shows the canvas, rebuilds the slot list and either places the panel at rest or enters a
 * slide-in state; Farst then advances whichever state is current on each call. State 10 handles
 * list navigation, writing and deleting; 11 and 12 drive a one-line notice and a yes/no dialog; 13
 * waits after a write; 80 to 83 slide the base panel 80 units a step; 100 hides the menu and
 * clears the system flags set on opening. ListRefresh walks the system's record chain into
 * local_no and redraws all 40 slots. Init must run first, since it creates the canvases and
 * controllers the other methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using L2Menu;
using L2Base;

/// <summary>
/// 管理人の家での、記録の書き込み、消去のメニュー
/// 初期化	:Start	-> Init -> O
/// 開く	:Open	-> StartSwitch -> O
/// 改め	:First	-> Farst -> O
/// 求め	:Back	-> Back -> O
/// 切り替わる直前	:End	-> Hit -> O
/// 閉じる	:Close	-> EndSwitch -> O
/// 終わり	:Final	-> Final
/// パウズ	:Pause	-> Pause
/// </summary>
public class RecordWriteMenu : MenuObjBase
{
	/// <summary>
	/// Filled in call order by setMess(string) with StringCount as the index, so at most 10 strings
	/// fit between resets of StringCount.
	/// </summary>
	private string[] MessString = new string[10];

	/// <summary>
	/// Slide direction stored by setAdjust and read by StartSwitch: 0 places the panel at once, 2
	/// starts it at x -800, 1 at x +800.
	/// </summary>
	private int scroll;		// スクロールの向きのデータポインタ
	private float scroll_pos;	// スクロールの位置
	private int scroll_count;		// スクロールのフレームカウンタ
	private RectTransform RecordBase;	// ベースのトランスフォーム
	
	private GameObject dl_obj;			// 選択肢表示させるオブジェクト
	private SystemDialogController dl_con;	// 選択肢のコンポーネント

	private RecordMenuController con;
	private int cursol_y;		// カーソルのY位置
	private L2SystemCore L2Core;

	private int RecordCount;	// 全記録数
	/// <summary>
	/// Index of the topmost visible slot; eight rows show at a time, and the list panel's y is this
	/// value times 44.
	/// </summary>
	private int RecordStartCount;	// 表示する記録スロットの始まりの番号
	private int old_RecordStartCount;
	private int old_cursol_y;		// カーソルのY位置
	/// <summary>
	/// While 1, Farst moves the cursor and list panel from the old values towards the new ones,
	/// with cursol_v as the blend factor from 0 to 1.
	/// </summary>
	private int cursol_moveflg;		// カーソル移動中フラグ
	private float cursol_v;	// カーソル移動の進み具合
	
	private int StringCount;	// 入ってる引数の数

	private int RecoreMode;
	/// <summary>
	/// In write mode this is the index of the selectable "new" row, equal to RecordCount, or 39
	/// when all 40 slots hold records.
	/// </summary>
	private int RecordMax;		// 書き込める記録スロット数 = 記録数-1 記録がない場合は0
	private int SubMode;		// 下の書き込みか、削除かのモードポインタ
	/// <summary>
	/// Record handle of each slot index as found by ListRefresh; 41 entries because the value after
	/// the last record is also stored, at index RecordCount, which can reach 40.
	/// </summary>
	private int[] local_no = new int[41];
	private Sprite[] SpritesIconSekihi;		// 「文章右衛門の石碑」のスプライトポインタ
	private Sprite[] SpritesIconKataribe;	// 「語り部」のスプライトポインタ
	private Sprite[] SpritesIconShop;		// 「商店」のスプライトポインタ
	private Sprite[] SpritesIconSnap;		// 「スナップ」のスプライトポインタ

	private Camera camMenu;

	public RecordWriteMenu() : base() { }


	/// <summary>
	/// Does nothing until Init has cleared first.
	/// </summary>
	public override void StartSwitch()
	{
		if (!first)
		{
			
			sys.setSysFlag(SYSTEMFLAG.BKMENUKEY);
			sys.setSysFlag(SYSTEMFLAG.MSLIDEBLOCK);

			if(MessString[0]=="w")
			{
				RecoreMode = 1;
			}
			else
			{
				RecoreMode = 0;
			}

			RecoreMode = 1;

			// Both button labels are read from the system text script again on every open.
			con.SubSc.SetOpenText(sys.getMojiText(false, "system", "record3", GarvoZa.mojiScriptType.system));
			con.SubSc.SetDeleteText(sys.getMojiText(false, "system", "record2", GarvoZa.mojiScriptType.system));


			m_obj.SetActive(true);
			con.HelpContents.SetActive(false);
			con.HelpWriteMode.SetActive(true);
			con.HelpList.SetActive(false);

			con.List.gameObject.SetActive(true);
			con.Contents.gameObject.SetActive(false);

			((Component)con.ListScrBar).gameObject.SetActive(true);
			con.ListScrBar.value = 0f;
			con.ListScrBar.size = 0.025f;

			((Component)con.SlotSc[40]).gameObject.SetActive(false);
			((Component)con.SlotSc[41]).gameObject.SetActive(false);
			// Reset before ListRefresh, which in write mode recomputes it; with 12 records it
			// becomes 5, so the panel's y is set to 220.
			RecordStartCount = 0;
			ListRefresh();
			Vector3 movepos = ((Component)con.ListPanel).transform.localPosition;
			movepos.y = RecordStartCount * 44;
			((Component)con.ListPanel).transform.localPosition = movepos;

			// Slide-ins use 10 steps: from -800, state 80 adds 80 nine times to reach -80, then
			// snaps to 0 on the tenth call.
			switch (scroll)
			{
				case 0:
					((Component)RecordBase).transform.localPosition = new Vector3(0f, 0f, 400f);
					if (RecoreMode == 0)
					{
						sta = 1;
					}
					else
					{
						sta = 10;
					}
						break;

				case 2:
					scroll_pos = -800f;
					((Component)RecordBase).transform.localPosition = new Vector3(scroll_pos, 0f, 400f);
					sta = 80;
					scroll_count = 10;
					break;

				case 1:
					scroll_pos = 800f;
					((Component)RecordBase).transform.localPosition = new Vector3(scroll_pos, 0f, 400f);
					sta = 81;
					scroll_count = 10;
					break;
			}
		}
	}

	/// <summary>
	/// Moves to state 100 so the next Farst hides the menu; state 100 also calls finishBunsyouemon.
	/// </summary>
	public override void EndSwitch()
	{
		sta = 100;
		sys.finishBunsyouemon(0);
	}

	/// <summary>
	/// Starts the right-moving slide-out of state 83 and returns the menu the system reports to the
	/// left of MENUOBJECT.text.
	/// </summary>
	public override MENUOBJECT leftSlide()
	{
		sta = 83;
		scroll_count = 10;
		scroll_pos = 0f;
		return sys.getLeftSideMenu(MENUOBJECT.text);
	}

	/// <summary>
	/// Mirror of leftSlide: state 82 moves the panel left, and the right-hand neighbour is
	/// returned.
	/// </summary>
	public override MENUOBJECT rightSlide()
	{
		sta = 82;
		scroll_count = 10;
		scroll_pos = 0f;
		return sys.getRightSideMenu(MENUOBJECT.text);
	}

	public override void Init()
    {
		// Runs its body once, since first is cleared inside and StartSwitch needs it cleared.
		if (first)
		{
			m_obj = (GameObject)Instantiate(Resources.Load("Draderia/recordCanvasNew"), Vector3.zero, Quaternion.identity);																//	管理人の家での、記録の書き込み、消去のメニューCanvasオブジェクトをロード、インスタンス化する
			m_obj.transform.SetParent(this.transform, false);																																	//  InitScrMenuに含ませる
			m_obj.SetActive(false);
			camMenu=sys.getMenuCamera();
			m_obj.GetComponent<Canvas>().worldCamera = camMenu;
			// The canvas only renders through worldCamera in ScreenSpaceCamera mode, so the camera
			// and mode are set together.
			m_obj.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera; //これ大事！
			m_obj.GetComponent<Canvas>().planeDistance = 1;
			m_obj.GetComponent<Canvas>().sortingOrder = 0;

			dl_obj = (GameObject)Instantiate(Resources.Load("Draderia/sysdialogueCanvas"), Vector3.zero, Quaternion.identity);
			dl_obj.transform.SetParent(this.transform, false);
			dl_obj.transform.localPosition = new Vector3(0f, 0f, 100f);
			dl_obj.SetActive(false);
			// Sorting order 500 against the menu canvas's 0 draws dialogs above the record list.
			dl_obj.GetComponent<Canvas>().sortingOrder = 500;

			sys.setMenuObjectNF(this, (int)NFCANVAS.RecordWrite);	//	管理人の家での、記録の書き込み、消去のメニュー用方向キーの設定

			//	管理人の家での、記録の書き込み、消去のメニューCanvasオブジェクトをシーン上のInitScrMenuに含ませる
			this.transform.SetParent(sys_obj.transform, false);
			GameObject gobj;                                                                                                                   //  テンポラリのゲームオブジェクト
			
			gobj = ((Component)m_obj.transform.Find("RecordBase")).gameObject;
			RecordBase = gobj.GetComponent<RectTransform>();

			L2Core = sys.getL2SystemCore();

			con = m_obj.GetComponent<RecordMenuController>();
			dl_con = dl_obj.GetComponent<SystemDialogController>();

			first = false;

			StringCount = 0;
			
			con.SubSc.SetOpenText(sys.getMojiText(false, "system", "record3", GarvoZa.mojiScriptType.system));


			// Each array holds every sprite at that path; SetSlotContents then finds the one it
			// needs by name.
			SpritesIconSekihi = Resources.LoadAll<Sprite>("Textures/record thum1");						//  ResourcesフォルダからSpriteを読み込んでSprites[]配列に入れる(記録スロットの「石碑」
			SpritesIconKataribe = Resources.LoadAll<Sprite>("Textures/record thum2");					//  ResourcesフォルダからSpriteを読み込んでSprites[]配列に入れる(記録スロットの「語り部」
			SpritesIconShop = Resources.LoadAll<Sprite>("Textures/record thum3");                       //  ResourcesフォルダからSpriteを読み込んでSprites[]配列に入れる(記録スロットの「商店」
            SpritesIconSnap = Resources.LoadAll<Sprite>("Textures/record thum4");                       //  ResourcesフォルダからSpriteを読み込んでSprites[]配列に入れる(記録スロットの「スナップ」

			SubMode = 0;
			con.SubSc.HiLightSet(0);
		}

	}

/// <summary>
/// 「テキストボックス」や「タッチポイント」、「選択肢」表示中の処理をまとめて処理する
/// </summary>
/// <returns></returns>
public override bool Farst()
    {
        bool ansFlg;

        switch (sta)
        {
            case 0:     //　まだメニュー自体開いていない（ここで終わり
                break;

            case 1:
                break;

		    case 10: //	リスト一覧表示中

			// Up moves the cursor one row and scrolls the list when the cursor is on the top
			// visible row; for example, cursor 5 with start 5 becomes cursor 4 with start 4, with
			// the old values kept for the blend.
			if (sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT))
			{
				if (cursol_y != 0)		// 最上段以外
				{
					if(cursol_y==RecordStartCount)	//　スロット一番上で押した場合、スクロールアップ
					{
							old_RecordStartCount = RecordStartCount;
							RecordStartCount--;
							if (RecordStartCount < 0)
							{
							RecordStartCount = 0;
							cursol_y = 0;

							con.ListScrBar.value = 0f;
						}
					}
					else							//	スクロールしない時は0を入れておく
					{
						old_RecordStartCount = RecordStartCount;
					}

				old_cursol_y = cursol_y;	// カーソルの位置
				cursol_y--;
					if (cursol_y < 0)
					{
						cursol_y = 0;
					}

				cursol_moveflg = 1;
				cursol_v = 0f;
                        // The scroll bar follows the cursor out of 40 rows, so row 20 gives 0.5.
                        con.ListScrBar.value = cursol_y / 40f;

                    }
				else	//	最上段での上入力は最下段にジャンプ
				{
					// Wrapping from row 0 jumps to RecordMax; with RecordMax 20 the start becomes
					// 13 so the cursor sits on the bottom visible row.
					cursol_y = RecordMax;
					if(RecordMax>=8)
					{
						RecordStartCount = cursol_y - 7;
					}

					cursol_moveflg = 1;
					// A blend factor of 1 puts the cursor and panel on their targets in the first
					// blend step, with no gliding.
					cursol_v = 1f;

                        con.ListScrBar.value = cursol_y / 40f;

                    }


				L2Core.seManager.playSE(null, 18);

			}
			else if (sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT))
			{
				// Down scrolls when the cursor is on the bottom visible row, start + 7, with the
				// start capped at 32 and the cursor at 39; from RecordMax it wraps to the top.
				if (cursol_y < RecordMax)													//	最下段以外
				{
					if (cursol_y == RecordStartCount + 7)	//　スロット一番下で押した場合、スクロールダウン
					{
							old_RecordStartCount = RecordStartCount;
							RecordStartCount++;
							if (RecordStartCount > 32)
							{
							RecordStartCount = 32;
							cursol_y = 39;
							con.ListScrBar.value = cursol_y / 40f;
						}
					}
					else														//	スクロールしない時は0を入れておく
					{
						old_RecordStartCount = RecordStartCount;
					}

				old_cursol_y = cursol_y;
				cursol_y++;
					if (cursol_y > 39)
					{
						cursol_y = 39;
					}

				cursol_moveflg = 1;
				cursol_v = 0f;
                        con.ListScrBar.value = cursol_y / 40f;
                    }
				else	//	最下段での下入力は最上段にジャンプ
				{
					cursol_y = 0;
					RecordStartCount = 0;

					cursol_moveflg = 1;
					cursol_v = 1f;

					con.ListScrBar.value = cursol_y / 40f;
				}
				L2Core.seManager.playSE(null, 18);

			}
			else if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
			{
				// 左の"上書き＆書き込み"モードにする
				con.SubSc.HiLightSet(0);
				SubMode = 0;

				L2Core.seManager.playSE(null, 18);
			}
			else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
			{
				// 右の"削除"モードにする
				con.SubSc.HiLightSet(1);
				((Component)con.cursol).gameObject.SetActive(true);
				SubMode = 1;

				L2Core.seManager.playSE(null, 18);
			}
			// OK is tested apart from the direction keys, so a direction and OK can both act in
			// the same call.
			if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.REPEAT))
			{
				if (SubMode == 0)	// 上書き＆書き込みモード
				{
					// A full list cannot take a new record, so only a notice is shown and state 11
					// waits to close it.
					if (RecordCount == 40)	//書き込もうとしてるけど、空きがない
					{


						dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
						dl_con.DialogInitialize(DialogMessageState.Dialog_OneLine // 釣り文章表示
							, 0	// 選択なし
							, sys.getMojiText(true, "system", "record7", GarvoZa.mojiScriptType.system) );	// "記録できません。場所の空きがありません"


						sta = 11;
					}
					else
					{
						// Row 39 passes -1 to writeBunsyouemon instead of its index; every other
						// row passes the cursor row.
						if (cursol_y == 39)
						{
							sys.writeBunsyouemon(-1);
						}
						else
						{
							sys.writeBunsyouemon(cursol_y);
						}
						// The list is rebuilt at once so the written record shows while state 13
						// waits for a key.
						ListRefresh();
						L2Core.seManager.playSE(null, 120);		// MES050
						((Component)con.cursol).gameObject.SetActive(false);
						con.HelpWriteMode.SetActive(false);
						con.HelpContents.SetActive(true);

						sta = 13;
					}
				}
				else               // 削除モード
				{
					// Every row except RecordMax holds a record and asks for confirmation;
					// RecordMax does so only when all 40 slots are full, and otherwise it is the
					// empty "new" row and OK does nothing.
					if (cursol_y != RecordMax)	//　消す場所に記録の有りなし
					{
						dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
						dl_con.DialogInitialize(DialogMessageState.Dialog_Choice // "消去しますか？　...はい...いいえ" 
							, 1	// はいを最初に選択
							, sys.getMojiText(true, "system", "record5", GarvoZa.mojiScriptType.system));	// "記録を消去しますか？"
						
						sta = 12;
					}
					else if (RecordCount == 40)	//　最下スロットはかつ記録あり
					{
						dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
						dl_con.DialogInitialize(DialogMessageState.Dialog_Choice
							, 1	// はいを最初に選択
							, sys.getMojiText(true, "system", "record5", GarvoZa.mojiScriptType.system));	// "記録を消去しますか？"

						sta = 12;
					}
				}
			}

			// Cancel uses DOWN rather than REPEAT, so a held key closes the menu only once.
			if(sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
			{
				sta = 100;
			}

			//	カーソル移動中
			if (cursol_moveflg == 1)
			{
				Vector3 movepos;

				// Row 4 maps to y 2 and each row is 44 lower, so row 0 is at 178 and row 7 at
				// -130.
				float moveY = (cursol_y - 4) * (-44) + 2;
				float moveY2 = (old_cursol_y - 4) * (-44) + 2;
				movepos = ((Component)con.cursol).transform.localPosition;
				// The blend is read before cursol_v grows: at 0, 0.25, 0.5 and 0.75 it moves part
				// way, and the fourth call also snaps to the target once cursol_v reaches 1.
				movepos.y = moveY * cursol_v + moveY2 * (1 - cursol_v);
				((Component)con.cursol).transform.localPosition = movepos;

				float listY = RecordStartCount * 44;
				float listY2 = old_RecordStartCount * 44;
				movepos = ((Component)con.ListPanel).transform.localPosition;
				movepos.y = listY * cursol_v + listY2 * (1 - cursol_v);
				((Component)con.ListPanel).transform.localPosition = movepos;
					
				cursol_v += 0.25f;

				if (cursol_v >= 1f)
				{
					movepos = ((Component)con.cursol).transform.localPosition;
					movepos.y = moveY;
					((Component)con.cursol).transform.localPosition = movepos;

					movepos = ((Component)con.ListPanel).transform.localPosition;
					movepos.y = listY;
					((Component)con.ListPanel).transform.localPosition = movepos;

					cursol_moveflg = 0;
				}
			}

			break;


		// OK and cancel both just close the notice and return to the list.
		case 11:	// 釣り文章専用処理

				ansFlg=false;

				if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.REPEAT))
				{
					dl_con.DialogClose();
					sta = 10;
				}
				else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.REPEAT))
				{
					dl_con.DialogClose();
					sta = 10;
				}
				break;



		// Left and right move the choice inside the dialog; only OK can make DialogKeyAction
		// report a decision, while cancel closes it outright.
		case 12: // 削除の選択肢専用処理

			ansFlg = false;
			if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
            {
				ansFlg = dl_con.DialogKeyAction(L2KEYS.left);
			}
			else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
            {
				ansFlg = dl_con.DialogKeyAction(L2KEYS.right);
			}

			if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.REPEAT))
			{
				ansFlg = dl_con.DialogKeyAction(L2KEYS.ok);
			}
			else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.REPEAT))
			{
				dl_con.DialogClose();
				sta = 10;
			}

      		if(ansFlg)
            {
				//	選択肢確定
				if (dl_con.GetChoice())	// はいを選択してたら
				{
					dl_con.DialogClose();
					// The record is removed by its handle in local_no, then ListRefresh redraws
					// the list and, in write mode, moves the cursor to the "new" row.
					sys.delBunsyouemon(local_no[cursol_y]);
					ListRefresh();
					L2Core.seManager.playSE(null, 145);		// MES035 記録削除
					sta = 10;
				}
				else                   // いいえを選択してたら
				{
					dl_con.DialogClose();
					sta = 10;
				}
      		}
			break;


			// After a write, OK or cancel restores the write-mode help and closes the whole menu
			// through state 100.
			case 13:
				if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.REPEAT))
				{
					con.HelpWriteMode.SetActive(true);
					con.HelpContents.SetActive(false);
					sta = 100;
				}
				else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.REPEAT))
				{
					con.HelpWriteMode.SetActive(true);
					con.HelpContents.SetActive(false);
					sta = 100;
				}
			break;

		    case 14:
			break;


		// Same 10-step timing as StartSwitch; on the last step the panel snaps to x 0 and the list
		// state begins.
		case 80:	//　右からスクロールイン
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos += 80;
				((Component)RecordBase).transform.localPosition = new Vector3(scroll_pos, 0, 400);
			}
			else
			{
				((Component)RecordBase).transform.localPosition = new Vector3(0, 0, 400);
				sta = (RecoreMode == 0) ? 1 : 10;
			}
			break;


		case 81:	//　左からスクロールイン
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos -= 80;
				((Component)RecordBase).transform.localPosition = new Vector3(scroll_pos, 0, 400);
			}
			else
			{
				((Component)RecordBase).transform.localPosition = new Vector3(0, 0, 400);
				sta = (RecoreMode == 0) ? 1 : 10;
			}
			break;


		// Slide-outs start at 0 and take 10 steps; the panel is hidden and the system notified
		// only at the end.
		case 82:	//　左へスクロールアウト
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos -= 80;
				((Component)RecordBase).transform.localPosition = new Vector3(scroll_pos, 0, 400);
			}
			else
			{
				m_obj.SetActive(false);
				sta = 0;
				sys.callSlideEnd();
			}
			break;

		case 83:	//　右へスクロールアウト
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos += 80;
				((Component)RecordBase).transform.localPosition = new Vector3(scroll_pos, 0, 400);
			}
			else
			{
				m_obj.SetActive(false);
				sta = 0;
				sys.callSlideEnd();
			}
			break;



		// Undoes what StartSwitch set: the canvas is hidden, StringCount reset, and both system
		// flags cleared before returning to idle.
		case 100:	//	メニューを閉じる
			m_obj.SetActive(false);
			sys.finishBunsyouemon(0);			// 文章右衛門の石碑アセットバンドルのスクリプトデータを全部消去
			StringCount = 0;

			sys.delSysFlag(SYSTEMFLAG.BKMENUKEY);
			sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
			sta = 0;
			break;

		default:
			print("エラーだってよ");
			break;

	}
	// Every state, even an unknown one, ends with true.
	return true;
}

    /// <summary>
    /// 「記録閉じる」を押した際の処理。
    /// </summary>
    /// <returns></returns>
    public override bool Back()
    {
		// Only returns true, with no effect on the menu.
		return true;
	}

/// <summary>
/// 全記録数を計算して、
/// 各スロット位置の記録番号を配列に格納
/// 各スロットのスプライトを記録に合わせて表示
/// </summary>
private void ListRefresh()
	{
		int i,bako;
		L2Menu.BUNSYOEMON bn;

		// The chain loop relies on getBunsyouemon moving bako to the next record until it becomes
		// -1; each value it moves to is stored after the count is raised.
		bako = sys.getStartBunsyouemon();

		RecordCount = 0;			// 記録スロット数 ＝ 記録数 + 1 
		local_no[RecordCount] = bako;

		while (bako!= -1)
		{
			if (sys.getBunsyouemon(ref bako, out bn))
			{
                RecordCount++;
				local_no[RecordCount] = bako;
			}
		}

		// In this layout the cursor shows only when there are records; slots beyond the record
		// count show the empty marker and no "new" slot.
		if (RecoreMode == 0)	//　上書きモード
		{
			if(RecordCount==0)
			{
				((Component)con.cursol).gameObject.SetActive(false);
				RecordMax = 0;

			}
			else
			{
				((Component)con.cursol).gameObject.SetActive(true);
				RecordMax = RecordCount-1;
			}

			for (i = 0; i < 40; i++)
			{
			

			if (RecordCount > i)	//　記録数に対して、き//　新規記録表示
			{
				bako = local_no[i];
				sys.getBunsyouemon(ref bako, out bn);
				switch (bn.id)
				{
					case 0:
						con.SlotSc[i].SetSlotContents(bn, SpritesIconSekihi,sys);
						break;
					case 1:
						con.SlotSc[i].SetSlotContents(bn, SpritesIconKataribe,sys);
						break;
					case 2:
						con.SlotSc[i].SetSlotContents(bn, SpritesIconShop, sys);
						break;
					case 3:
						con.SlotSc[i].SetSlotContents(bn, SpritesIconSnap, sys);
						break;
				}

				((Component)con.SlotSc[i].Icon).gameObject.SetActive(true);
				((Component)con.SlotSc[i].PlaceText).gameObject.SetActive(true);
				((Component)con.SlotSc[i].MainText).gameObject.SetActive(true);
				((Component)con.SlotSc[i].NewText).gameObject.SetActive(false);
				((Component)con.SlotSc[i].NoText).gameObject.SetActive(false);
			}
			else                	//　まだ記録や新規記録を表示させるほどの記録数に満たしてないという設定　ケース２では、まだ９個記録がたまっていない
			{
				((Component)con.SlotSc[i].Icon).gameObject.SetActive(false);
				((Component)con.SlotSc[i].PlaceText).gameObject.SetActive(false);
				((Component)con.SlotSc[i].MainText).gameObject.SetActive(false);
				((Component)con.SlotSc[i].NewText).gameObject.SetActive(false);
				((Component)con.SlotSc[i].NoText).gameObject.SetActive(true);
			}
			}
		}
		else
		{
			((Component)con.cursol).gameObject.SetActive(true);

			// Write mode adds a selectable "new" row just after the last record unless all 40 are
			// used.
			if(RecordCount==40)
			{
				RecordMax = 39;
			}
			else
			{
				RecordMax = RecordCount;
			}
			// The cursor is placed on the "new" row as it is drawn; when the list is full no such
			// row exists and the cursor is set to 39 further down.
			cursol_y = 0;

			for (i = 0; i < 40; i++)
			{
				if (RecordCount > i)	//　記録数に対して、き//　新規記録表示
				{
					bako = local_no[i];
				sys.getBunsyouemon(ref bako, out bn);
					switch (bn.id)
					{
						case 0:
							con.SlotSc[i].SetSlotContents(bn, SpritesIconSekihi, sys);
							break;
						case 1:
							con.SlotSc[i].SetSlotContents(bn, SpritesIconKataribe,sys);
							break;
						case 2:
							con.SlotSc[i].SetSlotContents(bn, SpritesIconShop, sys);
							break;
						case 3:
							con.SlotSc[i].SetSlotContents(bn, SpritesIconSnap, sys);
							break;
					}

					((Component)con.SlotSc[i].Icon).gameObject.SetActive(true);
					((Component)con.SlotSc[i].PlaceText).gameObject.SetActive(true);
					((Component)con.SlotSc[i].MainText).gameObject.SetActive(true);
					((Component)con.SlotSc[i].NewText).gameObject.SetActive(false);
					((Component)con.SlotSc[i].NoText).gameObject.SetActive(false);
				}
				else if (RecordCount==i)                	//　まだ記録や新規記録を表示させるほどの記録数に満たしてないという設定　ケース２では、まだ９個記録がたまっていない
				{
					((Component)con.SlotSc[i].Icon).gameObject.SetActive(false);
					((Component)con.SlotSc[i].PlaceText).gameObject.SetActive(false);
					((Component)con.SlotSc[i].MainText).gameObject.SetActive(false);
					((Component)con.SlotSc[i].NewText).gameObject.SetActive(true);
					((Component)con.SlotSc[i].NoText).gameObject.SetActive(false);
					cursol_y = i;
				}
				else
				{
					((Component)con.SlotSc[i].Icon).gameObject.SetActive(false);
					((Component)con.SlotSc[i].PlaceText).gameObject.SetActive(false);
					((Component)con.SlotSc[i].MainText).gameObject.SetActive(false);
					((Component)con.SlotSc[i].NewText).gameObject.SetActive(false);
					((Component)con.SlotSc[i].NoText).gameObject.SetActive(true);
				}
			}
            con.ListScrBar.value = cursol_y / 40f;

			// Fewer than 8 records fit on screen, so the start stays 0; a full list starts at 32;
			// otherwise RecordCount - 7 puts the "new" row at the bottom, so 12 records show rows
			// 5 to 12.
			if (RecordCount < 8)
			{
				RecordStartCount = 0;
			}
			else if(RecordCount==40)
			{
				RecordStartCount = RecordCount - 8;
				cursol_y = 39;
			}
			else
			{
				RecordStartCount = RecordCount - 7;
			}

			Vector3 movepos = ((Component)con.cursol).transform.localPosition;
			// Same row-to-y rule as the blend in Farst, applied at once with no interpolation.
			movepos.y = (cursol_y - 4) * (-44) + 2;
			((Component)con.cursol).transform.localPosition = movepos;

			movepos = ((Component)con.ListPanel).transform.localPosition;
			movepos.y = RecordStartCount * 44;
			((Component)con.ListPanel).transform.localPosition = movepos;

		}
	}

	/// <summary>
	/// Stored for the next StartSwitch, which picks the slide-in from it.
	/// </summary>
	public override void setAdjust(int lr)
	{
		scroll = lr;
	}

	public override void Hit()
	{
	}
	public override void Final()
	{
	}
	public override void pause(int level)
	{
	}
	public override void setMess(int mess)
	{
	}

	/// <summary>
	/// Appends at StringCount; the count is reset only by Init and by state 100.
	/// </summary>
	public override void setMess(string mess)
	{
		MessString[StringCount] = mess;
		StringCount++;
	}
}
