/*
 * Runs a title-screen book menu: it lists which book entries the player has unlocked, grouped into
 * pages, and opens one to show its header, stat cells, body text and image. The menu framework
 * calls Init once, StartSwitch to open the menu, and Farst every frame. Farst is a state machine
 * on sta that slides the panel in, handles list and reading input, and slides the panel out before
 * handing control back through sys.endOfTitleMenus. PageCheck builds the shared ListText, ListData
 * and ListPage tables, which PageReset, the four book-navigation methods and SetContents all read
 * by page and cursol_y. SetContents runs an entry's script, and TitleBookMetacall fills the
 * Contents fields that SetContents then displays.
 */
using UnityEngine;

using L2Base;
using L2Menu;

using TMPro;

public class TitleBookMenu : MenuObjBase {
	BookMenuController con;

	private int scroll;
	/// <summary>
	/// X offset of BookBase during the slides. The last frame of a slide only snaps the transform
	/// to 0, so this field keeps its last stepped value (80 after slide-in).
	/// </summary>
	private float scroll_pos;
	/// <summary>
	/// Frames left in a slide. Each slide state decrements it once per Farst call and finishes at
	/// 0, so 10 gives nine 80-unit steps and then a final snap.
	/// </summary>
	private int scroll_count;
	private RectTransform BookBase;


	int BookStatus;

	/// <summary>
	/// Rich-text list for each compact page index, built by PageCheck with one line per entry.
	/// </summary>
	public string[] ListText = new string[20];
	/// <summary>
	/// cursol_y is the selected row on the current page, cursol_max is the page's last row index,
	/// and list_scroll is the first visible row. Twelve rows are visible, so navigation keeps
	/// cursol_y between list_scroll and list_scroll+11.
	/// </summary>
	int cursol_y;
	int page;
	int page_max;
	int cursol_max;
	int list_scroll;
	/// <summary>
	/// For each compact page and row: 1 means an unlocked entry, 0 a locked entry shown as ????,
	/// and -2 a row past the end of the page's entries.
	/// </summary>
	short[,] ListData = new short[20,20];
	/// <summary>
	/// Maps a compact page index to the BookIndex page it came from. Only pages with at least one
	/// unlocked entry get a slot.
	/// </summary>
	int[] ListPage = new int[20];
	int[] CursolPosition = new int[20];

	/// <summary>
	/// Absolute BookIndex row of the open entry: the page's start row plus cursol_y.
	/// </summary>
	int ContentsIDNo;
	int ContentsNo;
	float PanelText_e;

	/// <summary>
	/// True only while SetContents runs the entry script.
	/// </summary>
	bool MetaFlg;
	string ContentsType;
	string ContentsHP;
	string ContentsSoul;
	string ContentsDrop;
	string ContentsSex;
	string ContentsTribe;
	string ContentsAge;
	string ContentsRace;

	L2SystemCore L2Core;
	int ft;

	/// <summary>
	/// Texture cache indexed by BookIndex row, filled on first use by GraphicLoad.
	/// </summary>
	Texture[] BookTex = new Texture[250];

	/// <summary>
	/// Messages received through setMess(string), stored in arrival order.
	/// </summary>
	string[] MessString = new string[10];
	int StringCount;



	// 初期化開始
	public override void StartSwitch() {
		// Runs only after Init has set first to false, so Init must be called first.
		if(first == false) {
			// ページスキップ禁止
			sys.setSysFlag(SYSTEMFLAG.MSLIDEBLOCK);

			BookStatus = 0;
			MetaFlg = false;

			con.List.gameObject.SetActive(false);
			Vector3 sp = con.ListText.transform.localPosition;
			sp.y = 154f;
			con.ListText.transform.localPosition = sp;
			ft = 0;

			// Rebuilds the list from the current flags each time the menu opens, so newly unlocked
			// entries appear.
			page_max = PageCheck();
			page = 0;

			// With no unlocked page, the list, cursor and contents stay hidden, and the list state
			// ignores the arrows and OK, accepting only cancel.
			if(page_max == 0) {
				// 何のページも開かれていない
				con.HeadBase.text = "00";
				con.HeadNum.text = "00";
				con.List.gameObject.SetActive(false);
				con.Cursol.gameObject.SetActive(false);
				con.FieldName.text = string.Empty;
				con.contents.gameObject.SetActive(false);
				page = 0;
			}
			else {
				page = 0;
				PageReset(page);
			}

			// カーソル位置
			con.Cursol.transform.localPosition = new Vector3(-320f,124f-(cursol_y*25f),0f);

			SetHelpBar(0);

			m_obj.SetActive(true);
			// Starts off-screen at x=800. State 81 steps it left 80 per frame (720, 640 … 80) and
			// snaps it to 0 on the tenth frame.
			scroll_pos = 800f;
			BookBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600f);
			sta = 81;
			scroll_count = 10;
		}
	}

	public override void EndSwitch() {
		// Closes without animation: state 100 saves and closes on the next Farst call.
		sta = 100;
		sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
	}

	public override MENUOBJECT leftSlide() {
		// Slides the panel right (scroll_pos grows) and closes when scroll_count runs out. The
		// returned neighbour is whatever sys gives for MENUOBJECT.text.
		sta = 83;
		return sys.getLeftSideMenu(MENUOBJECT.text);
	}
	public override MENUOBJECT rightSlide() {
		// Slides the panel left, then closes as in state 83.
		sta = 82;
		return sys.getRightSideMenu(MENUOBJECT.text);
	}

	/// <summary>
	/// スクリプトデータの初期化
	/// </summary>
	public override void Init() {
		if (first == true) {
			// Builds the canvas once and keeps it hidden until StartSwitch. Sorting order 100
			// draws it above canvases with a lower order.
			m_obj = (GameObject)Instantiate(Resources.Load ("Draderia/bookCanvas"), Vector3.zero, Quaternion.identity);
			m_obj.transform.SetParent(this.transform, false);
			m_obj.SetActive(false);
			m_obj.GetComponent<Canvas>().sortingOrder = 100;

			// このメニューに親の設定
			sys.setMenuObjectNF(this, 5);
			transform.parent = sys_obj.transform;

			L2Core = sys.getL2SystemCore();

			// 初期の本文の位置
			{
				var dobj = m_obj.transform.Find("BookBase").gameObject;
				BookBase = dobj.GetComponent<RectTransform>();
			}

			con = m_obj.GetComponent<BookMenuController>();

			// Empties the texture cache so GraphicLoad loads each image on first use.
			for(int i=0;i<250;i++) {
				BookTex[i] = null;
			}

			first = false;
		}
	}

	public override bool Farst() {
		bool rt = true;		// 動作中

		switch(sta) {
		case 0:		// メニュー開き待ち。なにも動作していない。
			break;

		case 1:		// リスト
			{
				int rn;

				// cursol_y;カーソル位置
				rn = cursol_y;
				// The arrow keys and OK act only when at least one page exists; cancel works
				// either way.
				if(page_max > 0) {
					if(sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT)) {
						if(cursol_y > 0) {
							cursol_y--;

							// 表示位置より上に移った場合は、
							// 値が1つずつずれていく。
							if(cursol_y < list_scroll) {
								list_scroll--;
								// Each scrolled row moves the list text by 25.5 units, the same
								// spacing the cursor uses.
								Vector3 v = con.ListText.transform.localPosition;
								v.y -= 25.5f;
								con.ListText.transform.localPosition = v;
							}

							// カーソル位置
							int pos = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320,124-(pos*25.5f),0);
							if(rn != cursol_y) {
								L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
							}
						}
						else {
							// y0から最終行へ移る
							cursol_y = cursol_max;

							// 値が1つずつずれていく。
							while(cursol_y > list_scroll + 11) {
								list_scroll++;
								Vector3 v = con.ListText.transform.localPosition;
								v.y += 25.5f;
								con.ListText.transform.localPosition = v;
							}

							// カーソル位置
							int pos = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320,124-(pos*25.5f),0);
							if(rn != cursol_y) {
								L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
							}
						}
					}
					else if(sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT)) {
						if(cursol_y < cursol_max) {
							cursol_y++;

							// 最終行を表示位置につかないような状態で、
							// カーソルが下に移った場合は、値が1つずつずれていく。
							if(cursol_y > list_scroll + 11) {
								list_scroll++;
								Vector3 v = con.ListText.transform.localPosition;
								v.y += 25.5f;
								con.ListText.transform.localPosition = v;
							}

							// カーソル位置
							int pos = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320,124-(pos*25.5f),0);
							if(rn != cursol_y) {
								L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
							}
						}
						else {
							// 最終行から先頭へ移動
							cursol_y = 0;
							while(cursol_y < list_scroll) {
								list_scroll--;
								Vector3 v = con.ListText.transform.localPosition;
								v.y -= 25.5f;
								con.ListText.transform.localPosition = v;
							}

							// カーソル位置
							int pos = cursol_y - list_scroll;
							con.Cursol.transform.localPosition = new Vector3(-320,124-(pos*25.5f),0);
							if(rn != cursol_y) {
								L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
							}
						}
					}

					// ページをめくる
					else if(sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) {
						// Page turning does nothing when there is only one page. Otherwise the
						// page wraps at both ends, and PageReset puts the cursor back on row 0.
						if(page_max != 1) {
							page--;
							if(page < 0) {
								page = page_max-1;
							}
							L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
							PageReset(page);
						}
					}

					else if(sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) {
						if(page_max != 1) {
							page++;
							if(page > page_max-1) {
								page = 0;
							}
							L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
							PageReset(page);
						}
					}

					if(sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN)) {
						// Only unlocked rows (1) open; OK is ignored on locked ???? rows.
						if(ListData[page,cursol_y] == 1) {
							// ContentsIDNo is the page's first BookIndex row plus the selected
							// row; for example, start 40 and row 3 give 43.
							int i = BookIndex.GetBookSheetStartCount(ListPage[page],0);
							// 本文を設定する
							ContentsIDNo = i + cursol_y;
							ContentsNo = cursol_y;
							SetHelpBar(1);
							sta = 2;
						}
					}
				}

				// Cancel restarts the 10-frame count, so state 83 slides out from the current
				// scroll_pos.
				if(sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN) == true) {
					sta = 83;
					scroll_count = 10;
				}
			}
			break;

		case 2:			// 本文なう
			// リストからページを開く
			{
				// Runs for one frame: swaps the list for the contents and sets MSDNTCANCEL, which
				// the cancel branch of state 3 clears.
				con.List.gameObject.SetActive(false);
				con.Cursol.gameObject.SetActive(false);
				con.contents.gameObject.SetActive(true);
				sys.setSysFlag(SYSTEMFLAG.MSDNTCANCEL);
				SetContents(ContentsIDNo);
				PanelText_e = con.PanelText.preferredHeight - 150;
				L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.softIns);
				sta = 3;
			}
			break;

		case 3:		// 本文表示中
			{
				// Up and down step to the previous or next unlocked entry, and left and right jump
				// to the previous or next page. Each method redraws the contents itself, and the
				// sound plays even when a method returns -1 without moving.
				if(sys.getL2Keys(L2KEYS.up, KEYSTATE.DOWN)) {
					BeforeBook(page,cursol_y);
					L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
				}
				else if(sys.getL2Keys(L2KEYS.down, KEYSTATE.DOWN)) {
					NextBook(page,cursol_y);
					L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
				}
				else if(sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) {
					BeforeBookPage(page,cursol_y);
					L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
				}
				else if(sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) {
					NextBookPage(page,cursol_y);
					L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.moveCousol);
				}
				else if(sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN)) {

				}
				else if(sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN)) {
					sta = 1;
					int i = page;
					// The PageCheck inside SetContents has rebuilt ListText[page], so entries
					// opened while reading now show in white.
					con.ListText.text = ListText[i];
					con.List.gameObject.SetActive(true);
					con.Cursol.gameObject.SetActive(true);
					con.contents.gameObject.SetActive(false);
					SetHelpBar(0);
					L2Core.seManager.playSE(null,(int)MENUSOUNDNAME.softunIns);
					sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
				}
			}
			break;

		// Moves the panel right 80 per frame, then snaps it to 0 and returns to the list.
		case 80:		// TITLEに戻るとき黒板をスライドする
			scroll_count--;
			if(scroll_count != 0) {
				scroll_pos += 80;
				BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else {
				BookBase.transform.localPosition = new Vector3(0, 0, 600);
				sta = 1;
			}
			break;

		case 81:		// TITLEから開くとき黒板をスライド
			scroll_count--;
			if(scroll_count != 0) {
				scroll_pos -= 80;
				BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else {
				BookBase.transform.localPosition = new Vector3(0, 0, 600);
				sta = 1;
			}
			break;

		case 82:		// 右へスライド(menu_exe)
			scroll_count--;
			if(scroll_count != 0) {
				scroll_pos -= 80;
				BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else {
				// After the slide-out, saves system data, hides the canvas, idles in state 0 and
				// hands control back.
				sys.saveSystemFile3();
				m_obj.SetActive(false);
				sta = 0;
				sys.endOfTitleMenus(0);
			}
			break;

		case 83:		// 左へスライド(menu_exe)
			scroll_count--;
			if(scroll_count != 0) {
				scroll_pos += 80;
				BookBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else {
				sys.saveSystemFile3();
				m_obj.SetActive(false);
				sta = 0;
				sys.endOfTitleMenus(0);
			}
			break;

		case 100:		// メニュー表示OFFで次へ
			// Same close sequence without the animation, reached from EndSwitch.
			sys.saveSystemFile3();
			m_obj.SetActive(false);
			sys.endOfTitleMenus(0);
			sta = 0;
			break;

		default:
			print("エラーだってよ");
			break;
		}
		return rt;
	}

	/// <summary>
	/// ウィンドウを変えるとき、Farstのあとで呼ばれレンダーが動作する
	/// 記載がないときは関数を通過する。
	/// </summary>
	public override bool Back() {
		return true;
	}


	// カーソルをリセットして
	// ページを送る
	// pg はページ
	void PageReset(int pg) {
		int i;
		string txt = string.Empty;
		// The header shows the field name from the page's first BookIndex row, the page count and
		// the 1-based page number; for example, page index 2 of 5 shows 05 and 03.
		i = BookIndex.GetBookSheetStartCount(ListPage[pg],0);
		txt = BookIndex.GetBookIndexData(i,1);
		con.FieldName.text = sys.getMojiText(false,txt,"fieldName",GarvoZa.mojiScriptType.moblib);


		con.HeadBase.text = conv2character2(page_max);
		con.HeadNum.text = conv2character2(pg+1);
		con.ListText.text = ListText[pg];
		UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);

		con.List.gameObject.SetActive(true);
		con.contents.gameObject.SetActive(false);
		// カーソル0
		cursol_y = 0;
		// Reads ListPage[page] rather than ListPage[pg]. Every caller passes page itself, so both
		// give the same result.
		cursol_max = BookIndex.GetBookSheetStartCount(ListPage[page],1);
		cursol_max--;
		list_scroll = 0;

		con.Cursol.gameObject.SetActive(true);
		// 本文と位置交換
		Vector3 v = con.ListText.transform.localPosition;
		// Puts the list text back at its unscrolled spot, y 155, to match list_scroll 0.
		con.ListText.rectTransform.anchoredPosition = new Vector2(18,0);
		v.y = 155;
		con.ListText.transform.localPosition = v;

		// カーソル
		int rn;
		rn = cursol_y - list_scroll;
		con.Cursol.transform.localPosition = new Vector3(-320,124-(rn*25.5f),0);
	}

	/// <summary>
	/// 開かれた本のあるページを調べてリストを作る
	/// </summary>
	/// <returns>ページ数</returns>
	int PageCheck() {
		short flg = 0;
		int i,j;
		string str;
		string str2;
		int ferr;		// 本が見つかったらカウント

		int rtn = 0;	// ページ数


		// Sets every row to -2 so rows beyond a page's entries never count as locked or unlocked.
		for(j=0;j<20;j++) {
			for(i=0;i<20;i++) {
				ListData[j,i] = -2;
			}
		}

		// Scans BookIndex pages 0 to 15. Mode 0 of GetBookSheetStartCount gives a page's first
		// row, and mode 1 gives its row count.
		for(int pageno=0;pageno<16;pageno++) {		// 16の本段落
			i = BookIndex.GetBookSheetStartCount(pageno,0);
			j = BookIndex.GetBookSheetStartCount(pageno,1);

			ferr = 0;		// 本が見つかったらカウント
			// rtn advances only when a page has an unlocked entry, so the next page overwrites the
			// text and rows of a page that has none.
			ListText[rtn] = string.Empty;
			for(int booklineno=0;booklineno<j;booklineno++) {
				// 本を開いたのかどうかをチェックする。
				string fln = BookIndex.GetBookIndexData(i+booklineno,4);
				// An entry is unlocked when its flag in the 20book sheet, named by BookIndex
				// column 4, is nonzero.
				sys.getFlag(sys.SeetNametoNo("20book"),fln,ref flg);

				// 本の行No
				str = conv2character(booklineno + 1);

				// 本の名前
				string sheetName,idName;
				sheetName = BookIndex.GetBookIndexData(i+booklineno,1);
				idName = BookIndex.GetBookIndexData(i+booklineno,2);
				str2 = sys.getMojiText(false,sheetName,idName,GarvoZa.mojiScriptType.moblib);

				if(flg != 0) {
					// フラグのとき

					// リスト
					if(sys.isBookOpen(i+booklineno) == true) {
						ListText[rtn] += "<color=#ffffffff>" + str + ":" + str2 + "\n";
					}
					else {
						ListText[rtn] += "<color=#00ffffff>" + str + ":" + str2 + "\n";
					}
					ListData[rtn,booklineno] = 1;
					ferr++;
				}
				else {
					ListText[rtn] += "<color=#00ffffff>" + "  ????\n";
					ListData[rtn,booklineno] = 0;
				}
			}
			ListText[rtn] += "\n";
			if(ferr!=0 ) {			// 本が１つ以上みつかったとき
				ListPage[rtn] = pageno;
				rtn++;
			}
		}

		// 本の総数
		return rtn;
	}

	/// <summary>
	///
	/// cno はブックインデックスデータ
	/// </summary>
	/// <param name="cno">The contents no.</param>
	void SetContents(int cno) {
		string txt = string.Empty;
		string txt2 = string.Empty;
		string txt3 = string.Empty;
		string txt4 = string.Empty;
		Texture ttex;

		// ブックインデックスデータ
		txt = BookIndex.GetBookIndexData(cno,1);
		txt2 = BookIndex.GetBookIndexData(cno,2);
		txt3 = BookIndex.GetBookIndexData(cno,3);
		// The header number uses cursol_y, so callers must set cursol_y to the entry's row before
		// calling.
		txt4 = conv2character(cursol_y+1) + ":" + sys.getMojiText(false,txt,txt2,GarvoZa.mojiScriptType.moblib);
		string text = sys.getMojiText(false,txt,txt3,GarvoZa.mojiScriptType.moblib);

		string gtxt4 = BookIndex.GetBookIndexData(cno,4);
		// フラグに書く。
		sys.openBookNo(cno);
		PageCheck();

		// 名前
		con.HeaderText.text = txt4;
		// 敵は、「種類」「弱点」「ドロップ品」
		// 人物は、「性別」「種族」「能力」

		// 初期化
		ContentsType = null;
		ContentsHP = null;
		ContentsSoul = null;
		ContentsDrop = null;
		ContentsSex = null;
		ContentsTribe = null;
		ContentsAge = null;
		ContentsRace = null;

		MetaFlg = true;
		// The script reports its meta lines through TitleBookMetacall. txt and txt2 are passed by
		// ref and may be changed by the script, so they are read again afterwards.
		sys.setMetaCallBack(TitleBookMetacall);
		script_run(ref txt, ref txt2);
		MetaFlg = false;

		txt = BookIndex.GetBookIndexData(cno,1);
		txt2 = BookIndex.GetBookIndexData(cno,2);

		// Only type "Enemy" selects the enemy cells; any other type, or none, shows the person
		// cells.
		if(ContentsType == "Enemy") {
			con.CelSetPerson.gameObject.SetActive(false);
			con.CelSetEnemy.gameObject.SetActive(true);
			txt = sys.getMojiText(false,"00main","enemy1",GarvoZa.mojiScriptType.moblib);
			con.EnemyCelName1.text = txt;
			txt = ContentsHP;
			con.CelText1.text = txt;
			txt = sys.getMojiText(false,"00main","enemy2",GarvoZa.mojiScriptType.moblib);
			con.EnemyCelName2.text = txt;
			txt = ContentsSoul;
			con.CelText2.text = txt;
			txt = sys.getMojiText(false,"00main","enemy3",GarvoZa.mojiScriptType.moblib);
			con.EnemyCelName3.text = txt;
			// Drop is stored as a raw id and translated here. Sex, tribe and race are already
			// translated by TitleBookMetacall.
			txt = sys.getMojiText(false,"00main",ContentsDrop,GarvoZa.mojiScriptType.moblib);
			con.CelText3.text = txt;
		}
		else {
			con.CelSetEnemy.gameObject.SetActive(false);
			con.CelSetPerson.gameObject.SetActive(true);
			txt = sys.getMojiText(false,"00main","person1",GarvoZa.mojiScriptType.moblib);
			con.PersonsCelName1.text = txt;
			txt = ContentsSex;
			con.CelText1.text = txt;
			txt = sys.getMojiText(false,"00main","person3",GarvoZa.mojiScriptType.moblib);
			con.PersonsCelName3.text = txt;
			txt = ContentsRace;
			con.CelText3.text = txt;		// 種族ID

			// Tribe and age share the second cell. TitleBookMetacall clears one when it sets the
			// other, so the later meta line wins.
			if(ContentsAge == null) {
				txt = sys.getMojiText(false,"00main","person4",GarvoZa.mojiScriptType.moblib);
				con.PersonsCelName2.text = txt;
				txt = ContentsTribe;
				con.CelText2.text = txt;		// 能力ID
			}
			else {
				txt = sys.getMojiText(false,"00main","person2",GarvoZa.mojiScriptType.moblib);
				con.PersonsCelName2.text = txt;
				txt = ContentsAge;
				con.CelText2.text = txt;		// 能力ID
			}
		}

		// 本文
		con.PanelText.text = text;

		// 画像
		ttex = GraphicLoad(ContentsIDNo);
		con.BookImage.texture = ttex;
	}

	// 画像をロードする役
	Texture GraphicLoad(int No) {
		// Returns a cached texture directly. A failed load leaves null in the cache, so the load
		// is tried again next time.
		if(BookTex[No] != null) {
			return BookTex[No];
		}

		// The image path uses the entry's title id from column 2. No must be below 250, the cache
		// size.
		string path = "Textures/book/" + BookIndex.GetBookIndexData(No,2);
		BookTex[No] = Resources.Load<Texture>(path);
		return BookTex[No];
	}


	// 3桁の0埋め文字列
	string conv2character(int n) {
		string str;
		int z;

		// Pads with zeros and keeps the last three characters: 7 gives 0007, then 007; 1234 gives
		// 234.
		str = "000" + n.ToString();
		z = str.Length;

		return str.Substring(z-3,3);
	}
	// 2桁版
	string conv2character2(int n) {
		string str;
		int z;

		// 5 gives 05; 12 gives 012, then 12.
		str = "0" + n.ToString();
		z = str.Length;

		return str.Substring(z-2,2);
	}



	/// <summary>
	/// スクリプトを実行する
	/// </summary>
	/// <param name="sheet">Sheet.</param>
	/// <param name="id_name">Identifier name.</param>
	bool script_run(ref string sheet, ref string id_name) {
		int sno,ino;
		try {
			// Resolves the sheet and id to numbers and runs one line. runScriptLine may redirect
			// sheet and id through ref, and returns true to run another line.
			do {
				sno = sys.mojiSheetNameToNo(sheet,sys.getMojiScript(GarvoZa.mojiScriptType.moblib));
				ino = sys.mojiIdToNo(sheet,id_name,sys.getMojiScript(GarvoZa.mojiScriptType.moblib));
			}while(sys.runScriptLine(sys.getMojiScriptData(sno,ino,sys.getMojiScript(GarvoZa.mojiScriptType.moblib)),sno,ino,ref sheet,ref id_name) == true);
		}
		catch(System.Exception) {
			print("BookMonsterTextスクリプトエラー");
			return false;
		}
		return true;
	}

	/// <summary>
	/// スクリプト起動時に呼ばれる。and continue
	/// </summary>
	/// <returns>trueで続行</returns>
	public bool TitleBookMetacall(string st1, string st2) {
		// trueで次のmeta命令を呼び出す
		switch(st1) {
		// type, HP and Soul are stored as given; sex, tribe and race are translated through the
		// 00main sheet. Unknown keys are ignored.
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
			ContentsSex = sys.getMojiText(false,"00main",st2,GarvoZa.mojiScriptType.moblib);
			break;
		case "tribe":
			ContentsTribe = sys.getMojiText(false,"00main",st2,GarvoZa.mojiScriptType.moblib);
			ContentsAge = null;
			break;
		case "race":
			ContentsRace = sys.getMojiText(false,"00main",st2,GarvoZa.mojiScriptType.moblib);
			break;
		case "age":
			ContentsTribe = null;
			ContentsAge = st2;
			break;
		}

		// Always returns true, so the script keeps running.
		return true;
	}

	/// <summary>
	/// 次の本ページへ移動(ページ単位)
	/// </summary>
	/// <param name="cno">クントローラの本のNo</param>
	int NextBookPage(int pno, int cno) {
		// Moves to the first unlocked entry of the next page, wrapping to page 0. The loop ends
		// because every listed page has at least one unlocked entry.
		int lst = cursol_max;
		pno++;
		cno = 0;
		if(pno > page_max-1) {
			pno = 0;
		}
		lst = BookIndex.GetBookSheetStartCount(ListPage[pno],1);
		lst--;
		// Skips locked rows from the top; past the last row, it moves on to the next page.
		while(ListData[pno,cno] == 0) {
			cno++;
			if(cno > lst) {
				cno = 0;
				pno++;
				if(pno > page_max-1) {
					pno = 0;
					lst = BookIndex.GetBookSheetStartCount(ListPage[pno],1);
					lst--;
				}
			}
		}
		// Landing on the current page, as happens when there is only one page, changes nothing and
		// returns -1.
		if(pno == page) {
			// -1で通過
			// 本のページ/行の変更がない。
			return -1;
		}

		int i;
		string txt = string.Empty;
		i = BookIndex.GetBookSheetStartCount(ListPage[pno],0);
		txt = BookIndex.GetBookIndexData(i,1);
		con.FieldName.text = sys.getMojiText(false,txt,"fieldName",GarvoZa.mojiScriptType.moblib);

		// HeadBase keeps the page count; only the page number changes.
		con.HeadNum.text = conv2character2(pno+1);
		con.ListText.text = ListText[pno];
		cursol_y = cno;
		page = pno;
		cursol_max = BookIndex.GetBookSheetStartCount(ListPage[page],1);
		cursol_max--;
		list_scroll = 0;

		// 本文と位置交換
		Vector3 v = con.ListText.transform.localPosition;
		con.ListText.rectTransform.anchoredPosition = new Vector2(18,0);
		v.y = 155;
		con.ListText.transform.localPosition = v;

		// カーソル位置修正
		if(cursol_y >= list_scroll + 12) {
			while(cursol_y >= list_scroll + 12) {
				list_scroll++;
				Vector3 x = con.ListText.transform.localPosition;
				x.y += 25.5f;
				con.ListText.transform.localPosition = x;
			}
		}

		int rn;		// カーソル位置を本文中に入れる
		rn = cursol_y - list_scroll;
		con.Cursol.transform.localPosition = new Vector3(-320,124-(rn*25.5f),0);

		i = BookIndex.GetBookSheetStartCount(ListPage[page],0);
		// Shows the new entry; SetContents also rebuilds the lists.
		ContentsIDNo = i + cursol_y;
		SetContents(ContentsIDNo);

		return 0;
	}

	/// <summary>
	/// 前の本ページへ移動(ページ単位)
	/// </summary>
	/// <param name="pno">現在の本のページNo</param>
	int BeforeBookPage(int pno, int cno) {
		// Moves to the last unlocked entry of the previous page, wrapping to the last page and
		// scanning rows upward.
		int lst = cursol_max;
		pno--;
		if(pno < 0) {
			pno = page_max-1;
		}
		lst = BookIndex.GetBookSheetStartCount(ListPage[pno],1);
		lst--;
		cno = lst;
		while(ListData[pno,cno] == 0) {
			cno--;
			if(cno < 0) {
				pno--;
				if(pno < 0) {
					pno = page_max-1;
				}
				lst = BookIndex.GetBookSheetStartCount(ListPage[pno],1);
				lst--;
				cno = lst;
			}
		}
		// Landing on the same page means nothing moved, so it returns -1.
		if(pno == page) {
			// -1で通過
			return -1;
		}

		int i;
		string txt = string.Empty;
		i = BookIndex.GetBookSheetStartCount(ListPage[pno],0);
		txt = BookIndex.GetBookIndexData(i,1);
		con.FieldName.text = sys.getMojiText(false,txt,"fieldName",GarvoZa.mojiScriptType.moblib);

		// 本の移動
		con.HeadNum.text = conv2character2(pno+1);
		con.ListText.text = ListText[pno];
		cursol_y = cno;
		page = pno;
		cursol_max = BookIndex.GetBookSheetStartCount(ListPage[page],1);
		cursol_max--;
		list_scroll = 0;

		// 本文と位置交換
		Vector3 v = con.ListText.transform.localPosition;
		con.ListText.rectTransform.anchoredPosition = new Vector2(18,0);
		v.y = 155;
		con.ListText.transform.localPosition = v;

		// カーソル位置修正
		if(cursol_y >= list_scroll + 12) {
			while(cursol_y >= list_scroll + 12) {
				list_scroll++;
				Vector3 x = con.ListText.transform.localPosition;
				x.y += 25.5f;
				con.ListText.transform.localPosition = x;
			}
		}

		int rn;		// カーソル位置を本文中に入れる
		rn = cursol_y - list_scroll;
		con.Cursol.transform.localPosition = new Vector3(-320,124-(rn*25.5f),0);

		i = BookIndex.GetBookSheetStartCount(ListPage[page],0);
		ContentsIDNo = i + cursol_y;
		SetContents(ContentsIDNo);

		return 0;
	}

	/// <summary>
	/// 次の本へ移動
	/// </summary>
	/// <param name="cno">クントローラの本のNo</param>
	int NextBook(int pno, int cno) {
		// Steps to the next unlocked entry after cno, crossing into later pages and wrapping to
		// page 0. While crossing, the field name, page number and list text follow each page
		// visited.
		int lst = cursol_max;

		do {
			cno++;
			if(cno > lst) {
				cno = 0;
				pno++;
				if(pno > page_max-1) {
					pno = 0;
				}
				lst = BookIndex.GetBookSheetStartCount(ListPage[pno],1);
				lst--;

				int si;
				string txt = string.Empty;
				si = BookIndex.GetBookSheetStartCount(ListPage[pno],0);
				txt = BookIndex.GetBookIndexData(si,1);
				con.FieldName.text = sys.getMojiText(false,txt,"fieldName",GarvoZa.mojiScriptType.moblib);

				con.HeadNum.text = conv2character2(pno+1);
				con.ListText.text = ListText[pno];
			}
		}while(ListData[pno,cno] == 0);

		// Returns -1 only when the search comes back to the same entry, which happens when that
		// entry is the only unlocked one.
		if(pno == page && cursol_y == cno) {
			// -1で通過
			// 本のページ/行の変更がない。
			return -1;
		}

		cursol_y = cno;
		page = pno;
		cursol_max = BookIndex.GetBookSheetStartCount(ListPage[page],1);
		cursol_max--;
		// list_scroll restarts at 0 and is advanced below to bring the row into view.
		list_scroll = 0;

		// 本文と位置交換
		Vector3 v = con.ListText.transform.localPosition;
		con.ListText.rectTransform.anchoredPosition = new Vector2(18,0);
		v.y = 155;
		con.ListText.transform.localPosition = v;

		// カーソル位置修正
		if(cursol_y >= list_scroll + 12) {
			while(cursol_y >= list_scroll + 12) {
				list_scroll++;
				Vector3 x = con.ListText.transform.localPosition;
				x.y += 25.5f;
				con.ListText.transform.localPosition = x;
			}
		}

		int rn;		// カーソル位置を本文中に入れる
		rn = cursol_y - list_scroll;
		con.Cursol.transform.localPosition = new Vector3(-320,124-(rn*25.5f),0);

		int i;
		i = BookIndex.GetBookSheetStartCount(ListPage[page],0);
		ContentsIDNo = i + cursol_y;
		SetContents(ContentsIDNo);

		return 0;
	}


	/// <summary>
	/// 前の本へ移動
	/// </summary>
	/// <param name="cno">クントローラの本のNo</param>
	int BeforeBook(int pno, int cno) {
		// Mirror of NextBook: steps to the previous unlocked entry, moving to the last row of
		// earlier pages and wrapping to the last page.
		int lst = cursol_max;

		do {
			cno--;
			if(cno < 0) {
				pno--;
				if(pno < 0) {
					pno = page_max-1;
				}
				lst = BookIndex.GetBookSheetStartCount(ListPage[pno],1);
				lst--;
				cno = lst;

				int si;
				string txt = string.Empty;
				si = BookIndex.GetBookSheetStartCount(ListPage[pno],0);
				txt = BookIndex.GetBookIndexData(si,1);
				con.FieldName.text = sys.getMojiText(false,txt,"fieldName",GarvoZa.mojiScriptType.moblib);

				con.HeadNum.text = conv2character2(pno+1);
				con.ListText.text = ListText[pno];
			}
		}while(ListData[pno,cno] == 0);

		if(pno == page && cursol_y == cno) {
			// -1で通過
			// 本のページ/行の変更がない。
			return -1;
		}

		cursol_y = cno;
		page = pno;
		cursol_max = BookIndex.GetBookSheetStartCount(ListPage[page],1);
		cursol_max--;
		list_scroll = 0;

		// 本文と位置交換
		Vector3 v = con.ListText.transform.localPosition;
		con.ListText.rectTransform.anchoredPosition = new Vector2(18,0);
		v.y = 155;
		con.ListText.transform.localPosition = v;

		// カーソル位置修正
		if(cursol_y >= list_scroll + 12) {
			while(cursol_y >= list_scroll + 12) {
				list_scroll++;
				Vector3 x = con.ListText.transform.localPosition;
				x.y += 25.5f;
				con.ListText.transform.localPosition = x;
			}
		}

		int rn;		// カーソル位置を本文中に入れる
		rn = cursol_y - list_scroll;
		con.Cursol.transform.localPosition = new Vector3(-320,124-(rn*25.5f),0);

		int i;
		i = BookIndex.GetBookSheetStartCount(ListPage[page],0);
		ContentsIDNo = i + cursol_y;
		SetContents(ContentsIDNo);

		return 0;
	}

	private void SetHelpBar(int no) {
		// Shows HelpBar[no] and hides the other bar; 0 is used for the list and 1 for reading.
		for(int i=0;i<2;i++) {
			if(i == no) {
				con.HelpBar[i].gameObject.SetActive(true);
			}
			else {
				con.HelpBar[i].gameObject.SetActive(false);
			}
		}
	}


	public override void setAdjust(int lr) {
	}

	public override void Hit() {
	}

	public override void Final() {
	}

	public override void pause(int level) {
	}

	public override void setMess(int mess) {
	}

	public override void setMess(string mess) {
		// Appends at StringCount; MessString holds up to 10 messages.
		MessString[StringCount] = mess;
		StringCount++;
	}
}
