/*
 * Runs a paged encyclopedia menu on a Unity canvas. It builds one list text per page from
 * per-entry flags, lets the player move a cursor across rows and pages, and opens a detail panel
 * for the chosen entry. Init loads the canvas once. StartSwitch rebuilds the pages with PageCheck
 * and picks a slide-in state. Farst then runs one step of a state machine on sta each call:
 * browsing (1), opening and viewing detail (2, 3), slide animations (80–83) and closing (100).
 * page, cursol_y, cursol_max and list_scroll are shared by every navigation method and describe
 * the current page, the row on it and the visible window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TMPro;

namespace BookMenuCS
{
	/// <summary>
	/// Menu object driven through the base-class overrides; Init must run before StartSwitch,
	/// because StartSwitch only acts once first is false.
	/// </summary>
	public class BookMenu : L2Menu.MenuObjBase
	{

		/// <summary>
		/// One rich-text list per displayed page, indexed by the compacted page number that
		/// PageCheck assigns, not by sheet number.
		/// </summary>
		public string[] ListText = new string[20];
		/// <summary>
		/// [page, row] state written by PageCheck: 1 is a discovered entry, 0 an undiscovered one,
		/// -2 a slot no sheet row fills; navigation loops skip rows that hold 0.
		/// </summary>
		private short[,] ListData = new short[20, 20];
		/// <summary>
		/// Maps a displayed page to the sheet index (0–15) passed to
		/// BookIndex.GetBookSheetStartCount.
		/// </summary>
		private int[] ListPage = new int[20];
		private int[] CursolPosition = new int[20];

		BookMenuController con;

		/// <summary>
		/// Set by setAdjust; StartSwitch treats 0 as no slide, 1 as entering from the right and 2
		/// as entering from the left.
		/// </summary>
		int scroll;                //左右どっちからスクロールしてくるか
		float scroll_pos;          //スクロールの移動量
		/// <summary>
		/// Countdown for slide states; starting at 10 gives nine 80-unit moves and then a snap to
		/// the final spot.
		/// </summary>
		int scroll_count;          //Rootフレームでのpos値を設定する際に使用

		RectTransform BookBase;            //本のベースのRectTransfomu

		int BookStatus;					//本の処理状態
		/// <summary>
		/// Row index within the current page, from 0 to cursol_max.
		/// </summary>
		int cursol_y;
		int page;                        //今現在表示中のページ数
		int page_max;                    //モンスター図鑑のページ最大数  九九というか、16ページ固定
		/// <summary>
		/// Last row index on the current page, which is the sheet's entry count minus 1.
		/// </summary>
		int cursol_max;
		/// <summary>
		/// Number of rows the list is scrolled up; visible rows run from list_scroll to
		/// list_scroll+11, twelve in all.
		/// </summary>
		int list_scroll;

		/// <summary>
		/// Absolute BookIndex row of the open entry (sheet start plus cursol_y); it also indexes
		/// BookTex.
		/// </summary>
		int ContentsIDNo;
		int ContentsNo;

		float PanelText_e;              // 説明文のテキスト量による行数
		/// <summary>
		/// True only while script_run runs inside SetContents.
		/// </summary>
		bool MetaFlg;                   // メタコール中であることを示すフラグ

		/// <summary>
		/// This and the following Contents fields are filled by BookMetacall during SetContents and
		/// are reset to null before each script run.
		/// </summary>
		string ContentsType;            // 何のデータかの表示
		string ContentsHP;
		string ContentsSoul;
		string ContentsDrop;
		string ContentsSex;
		string ContentsTribe;
		string ContentsAge;
		string ContentsRace;

		/// <summary>
		/// Texture cache indexed by ContentsIDNo, so entry indices must stay below 250.
		/// </summary>
		Texture[] BookTex = new Texture[250];      //最大数は今のところこれで200件でも余裕はいるはず

		// 必要なシステムを引っ張ってくる

		L2SystemCore L2Core;

		int ft;
 
		/// <summary>
		/// Display page whose entry matched the "d55" flag in the last PageCheck; StartSwitch opens
		/// on this page.
		/// </summary>
		int NewPage;
		
		

		/// <summary>
		/// All sprites loaded from the place-mark folder, matched by name in SetPlaceMark.
		/// </summary>
		public Sprite[] sprites_PlaceMark;

		private static Dictionary<string, int> eu;
		
		// コンストラクタ
		public BookMenu(){
		}

		// メニュー画面が出る直前に呼ばれる処理
		public override void StartSwitch ()
		{
			if (!first) {
				BookStatus = 0;
				MetaFlg = false;

				con.List.gameObject.SetActive(false);
	            // Resets the list's vertical offset before the page setup below positions it
	            // again.
	            Vector3 temp = con.ListText.transform.localPosition;
	            temp.y = 154;
	            con.ListText.transform.localPosition = temp;

	            ft = 0;

				// ページ数のチェック
				page_max = PageCheck();     // ページ総数の算出をする

				page = 0;                       // ページアップ・ダウン時のカウントを初期化する
				// With nothing discovered, the headers show "00" and the list, cursor, place mark
				// and contents are hidden; state 1 then ignores input because Farst checks
				// page_max > 0.
				if (page_max == 0)
	            {
	                //キャンセルを押したときの初期化
	                con.HeadBase.text = "00";
	                con.HeadNum.text = "00";
	                con.List.gameObject.SetActive(false);
	                con.Cursol.gameObject.SetActive(false);
	                con.FieldName.text = string.Empty;         // ヘッダーのFieldName表示
	                SetPlaceMark("null");       // 地名の画像を消す
	                con.contents.gameObject.SetActive(false);              // コンテントの表示を消す
	                page = 0;
	            }
	            else
	            {
	            	// PageCheck never resets NewPage, so when no entry matches it keeps its
	            	// previous value.
	            	page = NewPage;					// ページアップ・ダウンの表示を新しいフラグの立っているページにする
	                PageReset(page);                //pageの場所に移動
	            }

	            // Rows are spaced vertically from y 124 down; row 0 sits at 124.
	            con.Cursol.transform.localPosition = new Vector3(-320, 124 - cursol_y * 25, 0);

				SetHelpBar (0);

                m_obj.SetActive(true);

				// Entry style: 0 centres the book and goes straight to browsing. 1 and 2 start it
				// 800 units off to one side and slide it in. For example, starting at 800 with
				// nine steps of -80 it reaches 80, and then the count ending snaps it to 0.
				switch (scroll) {
				case 0://L2Menu.MENUSTYLE.TOP:   
	                BookBase.transform.localPosition = new Vector3(0, 0, 600);
					sta = 1;
					break;
				case 2://L2Menu.MENUSTYLE.LEFT:   
					scroll_pos = -800;
					BookBase.transform.localPosition = new Vector3(scroll_pos, -260, 600);
					sta = 80;
					scroll_count = 10;
					break;
				case 1://L2Menu.MENUSTYLE.RIGHT:  
					scroll_pos = 800;
					BookBase.transform.localPosition = new Vector3(scroll_pos, -260, 600);
					sta = 81;
					scroll_count = 10;
					break;
				} 
			}
		}
		
		// メニュー画面が消える直前に呼ばれる処理
		public override void EndSwitch ()
		{
			// Clears the flag set when the detail view opens; state 100 hides the canvas on the
			// next Farst call.
			sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
			sta = 100;
		}
		
		// メニュー画面が左側にスライドして消える時に呼ばれる処理
		public override L2Menu.MENUOBJECT leftSlide ()
		{
			// State 83 moves the book +80 per call from 0 for nine calls, then hides it and calls
			// callSlideEnd.
			sta = 83;
			sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
			scroll_count = 10;
			scroll_pos = 0;
			// The return value is whichever menu sys reports as the neighbour of the book menu on
			// that side.
			return sys.getLeftSideMenu (L2Menu.MENUOBJECT.book);
		}
		
		// メニュー画面が右側にスライドして消える時に呼ばれる処理
		public override L2Menu.MENUOBJECT rightSlide ()
		{
			// State 82 mirrors state 83 but moves -80 per call.
			sta = 82;
			sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
			scroll_count = 10;
			scroll_pos = 0;
			return sys.getRightSideMenu (L2Menu.MENUOBJECT.book);
		}
		
		// シーン開始時に呼ばれる初期化処理
		public override void Init ()
		{
			// Runs once: it instantiates the canvas prefab hidden, registers this menu with sys
			// and caches the controller and sprites.
			if (first==true) {
				m_obj = (GameObject)Instantiate(Resources.Load("Draderia/bookCanvas"),Vector3.zero,Quaternion.identity);
				m_obj.transform.SetParent(transform,false);
				m_obj.SetActive(false);

				m_obj.GetComponent<Canvas>().sortingOrder = 0;

				sys.setMenuObject (this, L2Menu.MENUOBJECT.book);
				// Reparents under sys_obj after the canvas is attached to this transform.
				transform.parent = sys_obj.transform;

				L2Core = sys.getL2SystemCore();
				sprites_PlaceMark =  Resources.LoadAll<Sprite>("Textures/book placemark");

				GameObject BookBaseObj = m_obj.transform.Find("BookBase").gameObject;
				BookBase = BookBaseObj.GetComponent<RectTransform> ();

				con = m_obj.GetComponent<BookMenuController>();

				// Empties the texture cache so GraphicLoad loads every entry on first use.
				for (int i = 0; i < 250; i++) {
					BookTex [i] = null;
				}

				first = false;           
			}
		}



		// シーン終了時に呼ばれる後始末処理
		public override bool Farst ()
		{
			// sta selects the step; each state either waits for input or advances an animation by
			// one step per call.
			switch (sta) {
			case 0:
				break;
			case 1:
			{
				// Remembers the starting row so the move sound plays only when the row actually
				// changes.
				int CPreset=cursol_y;
				if (page_max > 0)
				{
					// REPEAT lets a held key keep stepping, unlike the page keys below, which use
					// DOWN.
					if ((sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT)))
					{
						if (cursol_y > 0){
							cursol_y--;
							// When the cursor leaves the top of the 12-row window, the list text
							// shifts down one row height (25.5).
							if (cursol_y < list_scroll){
								list_scroll--;
								Vector3 temp1 = con.ListText.transform.localPosition;
								temp1.y -= 25.5f;
								con.ListText.transform.localPosition = temp1;
							}
							// Cursor y is 124 minus its window row times 25.5; e.g. cursol_y 13
							// with list_scroll 2 gives window row 11 and y -156.5.
							int cs1 = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320, 124-cs1*25.5f, 0);
							if(CPreset!=cursol_y){
								L2Core.seManager.playSE(null,18);
							}
						}
						else{
							// Wraps to the last row and scrolls until it fits; with cursol_max 19
							// from list_scroll 0, the loop stops at list_scroll 8 and the list has
							// moved up by 204.
							cursol_y=cursol_max;
							while(cursol_y > list_scroll+11){
								list_scroll++;
								Vector3 temp1 = con.ListText.transform.localPosition;
								temp1.y += 25.5f;
								con.ListText.transform.localPosition = temp1;
							}
							int cs1 = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320, 124-cs1*25.5f, 0);
							// On a one-row page the wrap lands on the same row, so no sound plays.
							if(CPreset!=cursol_y){
								L2Core.seManager.playSE(null,18);
							}
						}
					}
					
					else if ((sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT)))
					{
						if (cursol_y < cursol_max){
							cursol_y++;
							if (cursol_y > list_scroll+11){
								list_scroll++;
								Vector3 temp1 = con.ListText.transform.localPosition;
								temp1.y += 25.5f;
								con.ListText.transform.localPosition = temp1;
							}
							int cs1 = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320, 124-cs1*25.5f, 0);
							if(CPreset!=cursol_y){
								L2Core.seManager.playSE(null,18);
							}
						}
						else{
							// Wraps to row 0 and scrolls the list back until list_scroll is 0.
							cursol_y=0;
							while(cursol_y < list_scroll){
								list_scroll--;
								Vector3 temp1 = con.ListText.transform.localPosition;
								temp1.y -= 25.5f;
								con.ListText.transform.localPosition = temp1;
							}
							int cs1 = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320, 124-cs1*25.5f, 0);
							if(CPreset!=cursol_y){
								L2Core.seManager.playSE(null,18);
							}
						}
					}
					else if ((sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)))
					{
						// Pages wrap in both directions, and with a single page the left and right
						// keys do nothing.
						if (page_max != 1)//ページ数が１しかない状態だったら
						{
							page--;
							if (page < 0)
							{
								page = page_max - 1;
							}
							L2Core.seManager.playSE(null,18);
							PageReset(page);
						}
					}
					else if ((sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)))
					{
						if (page_max != 1)
						{
							page++;
							if (page > (page_max - 1))
							{
								page = 0;
							}
							L2Core.seManager.playSE(null,18);
							PageReset(page);
						}
					}
					
					// OK opens the detail only on a discovered row; the row is checked after any
					// movement made in this same call.
					if ((sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))&&(ListData[page,cursol_y]==1)){
						// The sheet's first BookIndex row plus the cursor row gives the absolute
						// entry index.
						int i = BookIndex.GetBookSheetStartCount(ListPage[page] , 0);
						ContentsIDNo = i + cursol_y;
						ContentsNo = cursol_y;
						SetHelpBar (1);
						sta = 2;
					}
				}
			} //の閉じ
			break;
			case 2: //新たなBookDataの表示 
			{
				// Detail setup runs for one call and then hands over to state 3.
				con.List.gameObject.SetActive(false);
				con.Cursol.gameObject.SetActive(false);
				con.contents.gameObject.SetActive(true);

				// The flag stays set while the detail is open; closing the detail, EndSwitch and
				// both slides clear it.
				sys.setSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
					
				// コンテンツデータ表示
					SetContents (ContentsIDNo);
	   
					
					
				//説明文の表示位置調整                                // 150は説明文表示欄と表示可能面積の誤差だと思われる
				PanelText_e = con.PanelText.preferredHeight - 150;	//pane画像が280
					
				//システムSE
					L2Core.seManager.playSE(null, 120);

				sta = 3;
			}
			break;
			case 3: //新たなBookDataの表示 
			{
				// In detail view, up and down step to the previous or next discovered entry across
				// page boundaries; left and right jump to the previous or next page. The sound
				// plays even when the step finds nothing new and returns -1.
				if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.DOWN)){
					BeforeBook(page, cursol_y);
					L2Core.seManager.playSE(null,18);
				}
				else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.DOWN)){
					NextBook(page, cursol_y);
					L2Core.seManager.playSE(null,18);
				}
				else if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)){
					BeforeBookPage(page, cursol_y);
					L2Core.seManager.playSE(null,18);
				}
				else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)){
					NextBookPage(page, cursol_y);
					L2Core.seManager.playSE(null,18);
				}
				else if (!sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)&&sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)){
					sta = 1;                                                      //1に戻ったカーソル画面に戻ってほしい
					con.ListText.text = ListText [page];
					con.List.gameObject.SetActive(true);
					Vector3 temp = con.ListText.transform.localPosition;

					con.Cursol.gameObject.SetActive(true);
					con.contents.gameObject.SetActive(false);

					SetHelpBar (0);

					sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);

					L2Core.seManager.playSE(null,121);
				}
			}
			break;
			
			// Slide-in from the left: +80 per call until the count reaches 0, then centre and
			// start browsing.
			case 80://L2Menu.MENUSTYLE.LEFT:       // left
				scroll_count--;            //フレームカウント１ずつ使用
				if (scroll_count!=0)        //カウント終了まで移動処理
				{
					scroll_pos = scroll_pos + 80;
					BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
				}
				else                    //カウント終了で中央に設定
				{
					BookBase.transform.localPosition = new Vector3(0, 0, 600);
					sta = 1;
				}
				break;
			case 81://L2Menu.MENUSTYLE.RIGHT:        // right
				scroll_count--;            //フレームカウント１ずつ使用
				if (scroll_count!=0)        //カウント終了まで移動処理
				{
					scroll_pos = scroll_pos - 80;                   //移動量　-の値を入れて
					BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
				}
				else                    //カウント終了で中央に設定
				{
					BookBase.transform.localPosition = new Vector3(0, 0, 600);
					sta = 1;
				}
				break;
			// Slide-out to the left side, ending with the canvas hidden and sys notified.
			case 82://L2Menu.MENUSTYLE.RIGHTOFF:   // rightoff
				scroll_count--;            //フレームカウント１ずつ使用
				if (scroll_count!=0)        //カウント終了まで移動処理
				{
					scroll_pos = scroll_pos - 80;                   //移動量　-の値を入れて
					BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
				}
				else                    //カウント終了で非表示にする
				{
					m_obj.SetActive(false);
					sta = 0;
					//終了処理
					sys.callSlideEnd();
				}
				break;
			case 83://L2Menu.MENUSTYLE.LEFTOFF:     // leftoff
				scroll_count--;            //フレームカウント１ずつ使用
				if (scroll_count!=0)        //カウント終了まで移動処理
				{
					scroll_pos = scroll_pos + 80;                  
					BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
				}
				else                    //カウント終了で非表示にする
				{
					m_obj.SetActive(false);
					sta = 0;
					sys.callSlideEnd();
				}
				break;
			// Close requested by EndSwitch: hide the canvas and go idle.
			case 100:   //終了
				m_obj.SetActive (false);
				sta = 0;
				break;
			// Unknown states only print a message; Farst returns true in every case.
			default:
				print ("エラーだってよ");
				break;
			}

			return true;
		}

		// システム画面のバックアップ（裏で回っていてので処理するところ）
		public override bool Back ()
		{


			return true;
		}  

			//ページ送りする際の設定
			void PageReset(int pg)
			{
				//header1番 名前代入コード
				int i = BookIndex.GetBookSheetStartCount(ListPage [pg], 0);
				// Column 1 of the sheet's first entry serves both as the text-sheet key for the
				// field name and as the place-mark sprite name.
				string fieldcode =  BookIndex.GetBookIndexData(i, 1);
				con.FieldName.text = sys.getMojiText(false, fieldcode, "fieldName", GarvoZa.mojiScriptType.moblib);
				
				//header1番 画像表示
				SetPlaceMark(fieldcode);
				
				//header2番設定
				con.HeadBase.text = conv2character2(page_max);
				// Headers show the two-digit total and the one-based page; page index 2 of 7 shows
				// "07" and "03".
				con.HeadNum.text = conv2character2(page + 1);
				
				// List表示への移行処理
				con.ListText.text = ListText [page]; 
				// Asks Unity to rebuild layout so the new list text is measured before it is
				// shown.
				LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
				con.List.gameObject.SetActive(true);
				con.contents.gameObject.SetActive(false);
				cursol_y = 0;           //カーソル位置初期化
				// Column count 1 gives the sheet's entry count; subtracting 1 turns it into the
				// last row index.
				cursol_max = BookIndex.GetBookSheetStartCount(ListPage [page], 1);
				cursol_max--;
				list_scroll = 0;        //リストのスクロール量初期化

				con.Cursol.gameObject.SetActive(true);

				// y 155 with list_scroll 0 shows the top row of the page.
				Vector3 temp = con.ListText.transform.localPosition;       //リストの初期位置はカーソル位置に初期化する
				temp.y = 155;                                          //リストを0位置にページの先頭位置を映している状態
				con.ListText.transform.localPosition = temp;   
				int cs = cursol_y - list_scroll;                    //カーソルの表示位置を初期化
				con.Cursol.transform.localPosition = new Vector3(-320, 124-cs*25.5f, 0);

			}
		
		//ページ数カウント処理（いくら存在するかチェックする処理）
		int PageCheck()
		{
			// Reused for every entry; getFlag writes the entry's state into it.
			short flg = 0;             // 0なら未発見、1既発見未閲読、2既発見閲読済み
			int BookTop, cc;                   //  開始位置、個数
			string st0, st1, st2;
			int j, k = 0;
			int pg = 0;
			short newFlg=0;
			// Reads the "d55" value; it is later compared as a string against column 0 of each
			// entry to find NewPage.
			sys.getFlag (sys.SeetNametoNo("00system"), "d55", ref newFlg);
			//新規発見　フラグを検索して、数値割り出す

				for (j = 0; j < 20; j++){
					// Marks every slot unused first, so rows beyond a sheet's entry count stay -2.
					for (int l = 0; l < 20; l++) {
						ListData [j, l] = -2;
					}
				}

			// Scans all 16 sheets but keeps only those with a discovered entry, compacting them.
			// For example, if sheets 0 and 2 have discoveries and sheet 1 has none, ListPage
			// becomes {0, 2} and the method returns 2.
			for (int i = 0; i < 16; i++) {								//変更ページ数をここに入力
				BookTop = BookIndex.GetBookSheetStartCount(i , 0);
				cc = BookIndex.GetBookSheetStartCount(i , 1);
				k = 0;
				// When a sheet has no discoveries pg does not advance, so the next sheet
				// overwrites this text.
				ListText [pg] = string.Empty;

				for (j = 0; j < cc; j++) {
					string numcode = BookIndex.GetBookIndexData(BookTop + j, 4);    //フラグチェック用のコード取得
					sys.getFlag (sys.SeetNametoNo("20book"), numcode, ref flg);	//該当のフラグがあるかどうか
					if (flg != 0) {													//ある→リストに表示

						// The row label is the one-based row number padded to three digits, e.g.
						// row 6 gives "007".
						string listf = conv2character (j + 1);
						
						st0 = BookIndex.GetBookIndexData(BookTop + j, 1);
						st1 = BookIndex.GetBookIndexData(BookTop + j, 2);
						st2 = sys.getMojiText(false, st0, st1, GarvoZa.mojiScriptType.moblib);			//st2に代入		//目標項目名とってきてList表示用のコード内に置く

						// Unread entries (flag 1) use the same colour tag as undiscovered rows;
						// read entries (2) use a different one.
						if(flg==1){
							ListText [pg] = ListText [pg] + "<color=#00ffffff>" + listf + ":" + st2 + "\n";
						}
						else{
							ListText [pg] = ListText [pg] + "<color=#ffffffff>" + listf + ":" + st2 + "\n";
						}
						ListData [pg, j] = 1;											//存在あり
						k++;															//ページ加算
						// When several entries match, the last one found decides NewPage.
						if(newFlg.ToString()==BookIndex.GetBookIndexData(BookTop + j, 0)){		
							NewPage=pg;                                           		//新規としてフラグが立っていたら、そのページをNewとして記録
						}
					} else {
						ListText [pg] = ListText [pg] + "<color=#00ffffff>  ????\n";
						ListData [pg, j] = 0;											//存在なし
					}
				}
				// Each page's text ends with a blank line.
				ListText [pg] = ListText [pg] + "\n";
				if (k != 0) {								//ページの所属個数に１個でもあったら(あるって事はページ使う
					ListPage [pg] = i;						//ページ所属情報
					pg++;									//総ページ数加算
				}
			}
			return pg;
		}

		// コンテンツデータ表示
		void SetContents(int cno)
		{
			// Column 1 is the text sheet and column 2 the id within it, for the title and for
			// script_run.
			string stb=BookIndex.GetBookIndexData(cno , 1);	   				//出力部分 
			string sttb=BookIndex.GetBookIndexData(cno , 2);

			//name1行分整形打込み//
			string name = conv2character (cursol_y + 1) + ":" + sys.getMojiText (false, stb, sttb, GarvoZa.mojiScriptType.moblib);		//基本、見出し、これをアウトプット(3)
			// The description text comes from the id in column 3 of the same sheet.
			string setumei = sys.getMojiText (false, stb, BookIndex.GetBookIndexData(cno , 3), GarvoZa.mojiScriptType.moblib);

			Texture cel;

			string anu =  BookIndex.GetBookIndexData(cno , 4);	

			// Marks the entry as read, then rebuilds ListText, ListData and ListPage so the row's
			// colour changes the next time the list shows; page_max is not updated here because
			// the return value is discarded.
			sys.setFlagData(sys.SeetNametoNo("20book"), anu, (short)2);		//読み済みのフラがたつ（フラグチェック用のコードを入れる）
			PageCheck ();		//New消す
					
			con.HeaderText.text = name;
					// コンテンツ情報を初期化する 
					ContentsType = null;		
					ContentsHP = null;
					ContentsSoul = null;
					ContentsDrop = null;
					ContentsSex = null;
					ContentsTribe = null;
					ContentsAge = null;
					ContentsRace = null;

					// コンテンツ情報取り出し用コール設置
					MetaFlg = true;
					// BookMetacall is registered as the meta callback around script_run; the
					// Contents fields read below hold whatever it stored during the run.
					sys.setMetaCallBack (BookMetacall);

					script_run (ref stb, ref sttb);
					
					// コンテンツ情報取り出し用コール解除
					MetaFlg = false;

			// Reloaded because script_run takes both by ref and can change them.
			stb = BookIndex.GetBookIndexData(cno , 1);		    	 // 必要かどうか不明
			sttb = BookIndex.GetBookIndexData(cno , 2);		    	 // 必要かどうか不明
			
			// Only the exact type "Enemy" uses the enemy cells; any other value, null included,
			// falls through to the person cells.
			if (ContentsType == "Enemy") { 
				con.CelSetPerson.gameObject.SetActive (false);
				con.CelSetEnemy.gameObject.SetActive (true);

				con.EnemyCelName1.text = sys.getMojiText (false, "00main", "enemy1", GarvoZa.mojiScriptType.moblib);
				con.CelText1.text = ContentsHP;
				con.EnemyCelName2.text = sys.getMojiText (false, "00main", "enemy2", GarvoZa.mojiScriptType.moblib);
				con.CelText2.text = ContentsSoul;
				con.EnemyCelName3.text = sys.getMojiText (false, "00main", "enemy3", GarvoZa.mojiScriptType.moblib);
				// The drop value is used as a key into the "00main" text sheet rather than shown
				// directly.
				con.CelText3.text = sys.getMojiText (false, "00main", ContentsDrop, GarvoZa.mojiScriptType.moblib);
			}
			else {
				con.CelSetEnemy.gameObject.SetActive (false);
				con.CelSetPerson.gameObject.SetActive (true);

				con.PersonsCelName1.text = sys.getMojiText (false, "00main", "person1", GarvoZa.mojiScriptType.moblib);
				con.CelText1.text = ContentsSex;
				con.PersonsCelName3.text = sys.getMojiText (false, "00main", "person3", GarvoZa.mojiScriptType.moblib );
				con.CelText3.text = ContentsRace;
				// BookMetacall clears age when tribe arrives and clears tribe when age arrives, so
				// whichever of the two came last decides this label; with neither, the tribe label
				// shows with empty text.
				if (ContentsAge == null) {
					con.PersonsCelName2.text = sys.getMojiText (false, "00main", "person4", GarvoZa.mojiScriptType.moblib);
					con.CelText2.text = ContentsTribe;
				}
				else
				{
					con.PersonsCelName2.text = sys.getMojiText (false, "00main", "person2", GarvoZa.mojiScriptType.moblib);
					con.CelText2.text = ContentsAge;
				}


			}

			con.PanelText.text = setumei;
				
			// Every caller sets ContentsIDNo to cno before calling, so the image matches the shown
			// entry.
			cel = GraphicLoad(ContentsIDNo);
			con.BookImage.texture = cel;
		}
		
		
		private Texture GraphicLoad(int No)
		{
			// A cached texture is returned without touching Resources; a failed load leaves the
			// slot null, so the next call tries to load it again.
			if (BookTex [No] != null) {
								return BookTex [No];  								//読み込まれています。
			}

			// The texture path uses the entry's id column (2) as the file name.
			string fil = "Textures/book/" + BookIndex.GetBookIndexData (No, 2);
			BookTex [No] = Resources.Load<Texture> (fil);
			return BookTex [No];
		}
		/////////////////////////

		string conv2character(int n)
		{
			string st;
			// Pads to three digits by keeping the last three characters: 7 gives "007", while 1234
			// gives "234".
			st = "000" + n.ToString();
			int len = st.Length;
			st = st.Substring (len - 3, 3);
			return st;
		}

		string conv2character2(int n)
		{
			string st;
			// Same idea for two digits: 5 gives "05", 123 gives "23".
			st = "0" + n.ToString();
			int len = st.Length;
			st = st.Substring (len - 2, 2);
			return st;
		}

		// スクリプト作動
		private bool script_run(ref string sheet, ref string id_name )
		{
			// Any exception ends the run, prints a message and returns false.
			try{
				int no, id;
				do{
					no = sys.mojiSheetNameToNo ( sheet, sys.getMojiScript ( GarvoZa.mojiScriptType.moblib ) );
					// Resolves the current sheet and id to numbers each time round, because
					// runScriptLine receives both by ref and may change them; the loop continues
					// while it returns true.
					id = sys.mojiIdToNo ( sheet, id_name, sys.getMojiScript ( GarvoZa.mojiScriptType.moblib ) );
				}while( sys.runScriptLine( sys.getMojiScriptData(no, id , sys.getMojiScript ( GarvoZa.mojiScriptType.moblib )),no, id, ref sheet, ref id_name));
			}catch(Exception){
				print ("BookMonsterTextスクリプトエラー");
				return false;
			}
			return true;
		}

		// コンテンツ情報取り出しコール
		public bool BookMetacall(string st1, string st2)
		{

			// Unknown keys are ignored. sex, tribe and race are looked up as keys in "00main",
			// while the other values are stored as given; the method always returns true.
			switch (st1) {

			case "type":
				ContentsType = st2;
				break;
			case "HP":
				ContentsHP = st2;
				break;
			case "Soul":
				ContentsSoul = st2;
				break;
			case "Drop":
				ContentsDrop = st2;
				break;
			case "sex":
				ContentsSex = sys.getMojiText( false,"00main", st2 , GarvoZa.mojiScriptType.moblib);
				break;
			case "tribe":
				ContentsTribe = sys.getMojiText( false,"00main", st2 , GarvoZa.mojiScriptType.moblib);
				ContentsAge = null;
				break;
			case "race":
				ContentsRace = sys.getMojiText( false,"00main", st2 , GarvoZa.mojiScriptType.moblib);
				break;
			case "age":
				ContentsTribe = null;
				ContentsAge = st2;
				break;
			}
			return true;
		}

		// ページ進む
		int NextBookPage(int pno, int cno)
		{
			// Moves to the first discovered row of the next page, wrapping from the last page to
			// the first, and opens that entry.
			int cur_cursol_max = cursol_max;	

			pno ++;
			cno = 0;													// 次の項目開始場所
			
			if (pno > page_max - 1) {									// ページ数分だけ
				pno = 0;												// ページ数を戻す
			}

			cur_cursol_max = BookIndex.GetBookSheetStartCount (ListPage [pno], 1);
			cur_cursol_max--;

			// Scans forward from row 0; running past the last row moves the search to the next
			// page.
			while (ListData [pno, cno] == 0) {							// ほんもレッツゴーだよ
				cno ++;													// 次の項目へ

				if(cno > cur_cursol_max){								// 最大値より大きい？
					cno = 0;											// 項目を戻す	
					pno ++;												// ページ加算
					if (pno > page_max - 1) {							// ページ数を超えていたら
						pno = 0;										// ページ数を戻す
						cur_cursol_max = BookIndex.GetBookSheetStartCount (ListPage [pno], 1);
						cur_cursol_max--;
					}
				}
			}
							
			// Returns -1 with no changes when the search comes back to the current page, e.g. when
			// only one page exists.
			if (pno == page) {											// とくに移動がないとき
				return -1;
			}

			int bin = BookIndex.GetBookSheetStartCount (ListPage [pno], 0);
			string str1 = BookIndex.GetBookIndexData(bin , 1);
			
			// メニュー情報更新
			con.FieldName.text = sys.getMojiText (false, str1, 
				"fieldName", GarvoZa.mojiScriptType.moblib);

			//header1番(地名)
			SetPlaceMark(str1);
			
			//header2番設定(ページ数)
			con.HeadNum.text = conv2character2(pno + 1);
			
			//List表示への移行処理
			con.ListText.text = ListText [pno];//menu.cs参照

			cursol_y = cno;           //カーソル位置初期化　cnoを入れて
			page = pno;

			//カーソルpcの最大値取得
			cursol_max = BookIndex.GetBookSheetStartCount (ListPage [page], 1);
			cursol_max--;
			list_scroll = 0;        //リストのスクロール量初期化
		

			Vector3 temp = con.ListText.transform.localPosition;       //リストの初期位置はカーソル位置に初期化する
			// Resets the anchored position before setting y to 155, so the list starts unscrolled.
			con.ListText.rectTransform.anchoredPosition = new Vector2 (18, 0);
			temp.y = 155;                                          //リストを0位置にページの先頭位置を映している状態
			con.ListText.transform.localPosition = temp;   

			// Scrolls until the row is inside the 12-row window; e.g. row 15 stops at list_scroll
			// 4, list y 257 and cursor window row 11.
			while(cursol_y>= list_scroll+12){
				list_scroll++;
				Vector3 temp1 = con.ListText.transform.localPosition;
				temp1.y += 25.5f;
				con.ListText.transform.localPosition = temp1;
			}//最後のコードの位置チェック処理 cnoがはみ出す場合も存在するので

			int cs = cursol_y - list_scroll;                    //カーソルの表示位置を初期化
			con.Cursol.transform.localPosition = new Vector3(-320, 124-cs*25.5f, 0);


			//カーソルの中にあるページ最大値を入れて調整
			//カーソル位置を入れて調整するしかない
			int ft = BookIndex.GetBookSheetStartCount (ListPage [page], 0);

			// Absolute entry index from the page's sheet start plus the chosen row, as in state 1.
			ContentsIDNo = ft + cursol_y;

			SetContents (ContentsIDNo);

			return 0;
		}

		// ページ戻る
		int BeforeBookPage(int pno, int cno)
		{
			// Moves to the last discovered row of the previous page, wrapping from the first page
			// to the last, and opens that entry.
			int cur_cursol_max = cursol_max;	

			pno --;

			if (pno < 0) {												// 項目数分だけ
				pno = page_max - 1;;									// 項目数を戻す
			}

			cur_cursol_max = BookIndex.GetBookSheetStartCount (ListPage [pno], 1);
			cur_cursol_max--;
			// Starts at the page's last row and scans backward; going below row 0 moves to the
			// previous page's last row.
			cno = cur_cursol_max;

			while (ListData [pno, cno] == 0) {							// ほんもレッツゴーだよ

				cno --;													// 次の項目へ

				if(cno < 0){											// 最小値を超えている場合
					pno --;												// ページ戻す	
					if (pno < 0) {										// ページ数に低以上になった場合修正
						pno = page_max-1;										// ページ数を戻す
					}
					cur_cursol_max = BookIndex.GetBookSheetStartCount (ListPage [pno], 1);
					cur_cursol_max--;
					cno = cur_cursol_max;
				}
			}
							
			// Returns -1 with no changes when the search ends on the current page.
			if (pno == page) {											// とくに移動がないとき
				return -1;
			}

			int bin = BookIndex.GetBookSheetStartCount (ListPage [pno], 0);
			string str1 = BookIndex.GetBookIndexData(bin , 1);
			
			// メニュー情報更新
			con.FieldName.text = sys.getMojiText (false, str1, 
				"fieldName", GarvoZa.mojiScriptType.moblib);

			//header1番(地名)
			SetPlaceMark(str1);
			
			//header2番設定(ページ数)
			con.HeadNum.text = conv2character2(pno + 1);
			
			//List表示への移行処理
			con.ListText.text = ListText [pno];//menu.cs参照

			cursol_y = cno;           //カーソル位置初期化　cnoを入れて
			page = pno;

			//カーソルpcの最大値取得
			cursol_max = BookIndex.GetBookSheetStartCount (ListPage [page], 1);
			cursol_max--;
			list_scroll = 0;        //リストのスクロール量初期化
		

			Vector3 temp = con.ListText.transform.localPosition;       //リストの初期位置はカーソル位置に初期化する
			con.ListText.rectTransform.anchoredPosition = new Vector2 (18, 0);
			temp.y = 155;                                          //リストを0位置にページの先頭位置を映している状態
			con.ListText.transform.localPosition = temp;   

			while(cursol_y>= list_scroll+12){
				list_scroll++;
				Vector3 temp1 = con.ListText.transform.localPosition;
				temp1.y += 25.5f;
				con.ListText.transform.localPosition = temp1;
			}//最後のコードの位置チェック処理 cnoがはみ出す場合も存在するので

			int cs = cursol_y - list_scroll;                    //カーソルの表示位置を初期化
			con.Cursol.transform.localPosition = new Vector3(-320, 124-cs*25.5f, 0);


			//カーソルの中にあるページ最大値を入れて調整
			//カーソル位置を入れて調整するしかない
			int ft = BookIndex.GetBookSheetStartCount (ListPage [page], 0);

			ContentsIDNo = ft + cursol_y;

			SetContents (ContentsIDNo);

			return 0;
		}

		/// <summary>
		/// Steps to the next discovered entry; the do-while always advances at least once.
		/// </summary>
		int NextBook(int pno, int cno)
		{
			int cur_cursol_max = cursol_max;
			do {
				cno ++;													// 次の項目へ
				
				// Crossing a page end updates the field name, place mark, page number and list
				// text at once, before the target row is known.
				if(cno > cur_cursol_max){								// 最大値より大きい？
					cno = 0;											// 項目を戻す
					pno ++;												// ページ加算
					if (pno > page_max - 1) {							// ページ数を超えていたら
						pno = 0;										// ページ数を戻す
					}
					cur_cursol_max = BookIndex.GetBookSheetStartCount (ListPage [pno], 1);		// ページ切り替えたら最大値を得る
					cur_cursol_max--;
					int bin = BookIndex.GetBookSheetStartCount (ListPage [pno], 0);
					string str1 = BookIndex.GetBookIndexData(bin , 1);

					con.FieldName.text = sys.getMojiText (false, str1, 
						"fieldName", GarvoZa.mojiScriptType.moblib);

					//header1番(地名)
					SetPlaceMark(str1);
					
					//header2番設定(ページ数)
					con.HeadNum.text = conv2character2(pno + 1);
					
					//List表示への移行処理
					con.ListText.text = ListText [pno];//menu.cs参照
				}
			}
			while (ListData [pno, cno] == 0) ;							// ほんもレッツゴーだよ
				
			// -1 means the search came back to the entry already shown, e.g. when only one entry
			// has been discovered.
			if (pno == page && cursol_y == cno) {							// とくに移動がないとき
				return -1;
			} 

			cursol_y = cno;           //カーソル位置初期化　cnoを入れて
			page = pno;

			//カーソルpcの最大値取得
			cursol_max = BookIndex.GetBookSheetStartCount (ListPage [page], 1);
			cursol_max--;
			list_scroll = 0;        //リストのスクロール量初期化
			
			Vector3 temp = con.ListText.transform.localPosition;       //リストの初期位置はカーソル位置に初期化する
			con.ListText.rectTransform.anchoredPosition = new Vector2 (18, 0);
			temp.y = 155;                                          //リストを0位置にページの先頭位置を映している状態
			con.ListText.transform.localPosition = temp;   
			
			while(cursol_y>= list_scroll+12){
				list_scroll++;
				Vector3 temp1 = con.ListText.transform.localPosition;
				temp1.y += 25.5f;
				con.ListText.transform.localPosition = temp1;
			}//最後のコードの位置チェック処理 cnoがはみ出す場合も存在するので
			
			int cs = cursol_y - list_scroll;                    //カーソルの表示位置を初期化
			con.Cursol.transform.localPosition = new Vector3(-320, 124-cs*25.5f, 0);
			
			
			//カーソルの中にあるページ最大値を入れて調整
			//カーソル位置を入れて調整するしかない
			int ft = BookIndex.GetBookSheetStartCount (ListPage [page], 0);
			
			ContentsIDNo = ft + cursol_y;

			SetContents (ContentsIDNo);

			return 0;
		}

		/// <summary>
		/// Mirror of NextBook: steps backward and enters the previous page at its last row.
		/// </summary>
		int BeforeBook(int pno, int cno)
		{
			int cur_cursol_max = cursol_max;
			
			do {
				cno --;													// 次の項目へ
				
				if(cno < 0){											// 最小値を超えている場合
					pno --;												// ページ戻す	
					if (pno < 0) {										// ページ数が低い場合
						pno = page_max - 1;										// ページ数以下に設置
					}
					cur_cursol_max = BookIndex.GetBookSheetStartCount (ListPage [pno], 1);		// ページ切り替えたら最大値を得る
					cur_cursol_max--;					// ページの変更に合わせて最大値変更
					cno = cur_cursol_max;
					int bin = BookIndex.GetBookSheetStartCount (ListPage [pno], 0);
					string str1 = BookIndex.GetBookIndexData(bin , 1);
					
					con.FieldName.text = sys.getMojiText (false, str1, 
						"fieldName", GarvoZa.mojiScriptType.moblib);

					//header1番(地名)
					SetPlaceMark(str1);
					
					//header2番設定(ページ数)
					con.HeadNum.text = conv2character2(pno + 1);
					
					//List表示への移行処理
					con.ListText.text = ListText [pno];//menu.cs参照
				}
				
			}
			while (ListData [pno, cno] == 0) ;							// ほんもレッツゴーだよ
			
			// -1 means no other discovered entry exists, so the view stays as it is.
			if (pno == page && cursol_y == cno) {							// とくに移動がないとき
				return -1;
			} 
			
			cursol_y = cno;           //カーソル位置初期化　cnoを入れて
			page = pno;
			
			//カーソルpcの最大値取得
			cursol_max = BookIndex.GetBookSheetStartCount (ListPage [page], 1);
			cursol_max--;
			list_scroll = 0;        //リストのスクロール量初期化
			
			Vector3 temp = con.ListText.transform.localPosition;       //リストの初期位置はカーソル位置に初期化する
			con.ListText.rectTransform.anchoredPosition = new Vector2 (18, 0);
			temp.y = 155;                                          //リストを0位置にページの先頭位置を映している状態
			con.ListText.transform.localPosition = temp;   
			
			while(cursol_y>= list_scroll+12){
				list_scroll++;
				Vector3 temp1 = con.ListText.transform.localPosition;
				temp1.y += 25.5f;
				con.ListText.transform.localPosition = temp1;
			}//最後のコードの位置チェック処理 cnoがはみ出す場合も存在するので
			
			int cs = cursol_y - list_scroll;                    //カーソルの表示位置を初期化
			con.Cursol.transform.localPosition = new Vector3(-320, 124-cs*25.5f, 0);
			
			
			//カーソルの中にあるページ最大値を入れて調整
			//カーソル位置を入れて調整するしかない
			int ft = BookIndex.GetBookSheetStartCount (ListPage [page], 0);
			
			ContentsIDNo = ft + cursol_y;
			
			SetContents (ContentsIDNo);
			
			return	0;
		}

		private void SetPlaceMark(string SpriteName){
			// The literal text "null" hides the mark; StartSwitch uses it when no page exists.
			if (SpriteName == "null") {
				con.PlaceMark.gameObject.SetActive(false);
				return;
			}
			con.PlaceMark.gameObject.SetActive(true);
			// Takes the first sprite whose name matches exactly; if none matches, Array.Find
			// returns null and the image gets no sprite.
			con.PlaceMark.sprite = Array.Find<Sprite> (sprites_PlaceMark, (Sprite Sprite) => {
				return Sprite.name.Equals(SpriteName);
			});
		}

		private void SetHelpBar(int no){
			// Shows only the bar at index no: 0 for the list, 1 for the detail view.
			for (int i = 0; i < 2; i++) {
				if(i == no) con.HelpBar[i].gameObject.SetActive(true);
				else con.HelpBar[i].gameObject.SetActive(false);
			}
		}

		public override void setAdjust (int lr)
		{
			// Stores the direction; it takes effect on the next StartSwitch.
			scroll = lr;
		}
		
		public override void Hit ()
		{
		}
		
		public override void Final ()
		{
		}
		
		public override void pause(int level)
		{
			
		}

		public override void setMess(int mess)
		{
			
		}
		
	}
}
