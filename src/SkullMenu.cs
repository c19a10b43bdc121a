/*
 * Drives a menu page that lists up to twelve entries, each opening a scrollable text panel; the
 * shared menu system calls these overrides. Init must run once first to load the canvas prefab and
 * cache its controller. StartSwitch then reads the entry count and the packed read flags, lays out
 * the list and starts the entry slide. Farst is polled as a state machine on sta: 1 is list
 * navigation, 2 is the open panel, 80 to 83 are ten-frame slides, 100 closes and 0 is idle.
 * Leaving through EndSwitch or a slide packs the read flags back into the system.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkullMenu:L2Menu.MenuObjBase
{
	/// <summary>
	/// Set by setAdjust. For StartSwitch, 0 appears in place, 2 starts 800 units left and 1 starts
	/// 800 units right.
	/// </summary>
	private int scroll;
	private float scroll_pos;
	/// <summary>
	/// Each slide state decrements this and finishes at zero, so 10 gives nine moving frames plus
	/// one final frame.
	/// </summary>
	private int scroll_count;
	//表示物
	private RectTransform SkullBase;
	private SkullMenuController con;
	private int	cursol_y;
	private short SkullCount;
	/// <summary>
	/// One flag per row, index 0 being the top row. Read rows are drawn white, unread ones reddish.
	/// </summary>
	private bool[] SkullRead=new bool[12];
    private bool onceCheck;
	private L2SystemCore L2Core;
	private float TextScrollPosition;

	/// <summary>
	/// The twelve flags as bits, with SkullRead[0] in the highest bit (2048) and SkullRead[11] in
	/// bit 0.
	/// </summary>
	int SkullMemory;

	public override void StartSwitch(){
		if (first==false)
		{
			//セーブデータを取得
			sys.getFlag(sys.SeetNametoNo("00system"),"Crystal S-b",ref SkullCount);

			SkullMemory=sys.getSkullRead();
			// Unpacks from the lowest bit upward, so bit 0 lands in SkullRead[11]. For example,
			// 2048 sets only SkullRead[0], matching SetSkullMemory.
			for (int i = 0; i < 12; i++) {
				if ((SkullMemory &1)==1) {
					SkullRead [(11 - i)] = true;
				} else {
					SkullRead[(11 - i)] = false;
				}
				SkullMemory = SkullMemory / 2;
			}

			if (SkullCount == 0) {
				con.cursol.gameObject.SetActive (false);
			} else {
				con.cursol.gameObject.SetActive (true);
				cursol_y = 0;
				// Rows are 26 units apart starting at y 386, so row 3 sits at 308.
				con.cursol.transform.localPosition = new Vector3 (-284, 386 - cursol_y * 26, 0);
			}


				sta = 1;

			SkullRefresh ();

			m_obj.SetActive(true);
			switch (scroll)
			{
			case 0://ポーズ
				SkullBase.transform.localPosition = new Vector3(-86, -260, 600);

				sta = 1;
				break;
			case 2://UIは自分の左にある。左に移動しつつ表示。＞出て
				// State 80 adds 80 per frame, reaching -80 after nine frames, then snaps to the
				// resting x of -86.
				scroll_pos = -800;
				SkullBase.transform.localPosition = new Vector3(scroll_pos-86, -260, 600);

				sta = 80;
				scroll_count = 10;
				break;
			case 1://UIは自分の右にある。右に移動しつつ表示。＜出て
				scroll_pos = 800;
				SkullBase.transform.localPosition = new Vector3(scroll_pos-86, -260, 600);
				sta = 81;
				scroll_count = 10;
				break;
			}
		}
	}

	public override void EndSwitch(){//出るときのスイッチ
		sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
		sta=100;
	}

	public override L2Menu.MENUOBJECT leftSlide(){
		sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
		// State 83 moves right 80 per frame from 0, then hides the canvas, saves the flags and
		// reports the slide end; state 82 mirrors this to the left.
		sta=83;
		//スクロールは次のオブジェクトがアタッチ方向に対して反対方向へ、退出方向へ移動する。
		//スクロールするカウントを決める
		scroll_count=10;
		//アタッチ方向に対して反対方向へ画面外に移動してから、元位置に戻す感じで

		//スクロール座標の最終移動場所を決める
		scroll_pos=0;
		return sys.getLeftSideMenu(L2Menu.MENUOBJECT.skull);
	}

	public override L2Menu.MENUOBJECT rightSlide(){
		sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
		sta = 82;
		scroll_count = 10;
		scroll_pos = 0;
		return sys.getRightSideMenu (L2Menu.MENUOBJECT.skull);
	}

	public override void Init(){//readyメソッドと切り分けるためにあしまつ
		if (first==true)
		{
			// The canvas stays hidden until StartSwitch shows it.
			m_obj = (GameObject)Instantiate(Resources.Load("Draderia/skullCanvas"), Vector3.zero,Quaternion.identity);
			m_obj.transform.SetParent(this.transform,false);
			//プレファブは常にアクティブ状態で作られる
			m_obj.SetActive(false);
			m_obj.GetComponent<Canvas>().sortingOrder=0;
			//UIオブジェクトのアドレスを登録
			sys.setMenuObject(this,L2Menu.MENUOBJECT.skull);
			//プレファブ変数に親子付け設定
			this.transform.SetParent(sys_obj.transform,false);
			GameObject obj11 = ((RectTransform)m_obj.transform.Find("SkullBase")).gameObject;
			SkullBase =obj11.GetComponent<RectTransform>();

			L2Core = sys.getL2SystemCore();

			con = m_obj.GetComponent<SkullMenuController>();

			first = false;
		}
	}

	public override bool Farst(){
		//このクラスで最初の弾かれる
		RectTransform Text = (RectTransform)con.PanelText.gameObject.GetComponent<RectTransform> ();
		switch (sta)
		{
		case 0://ゲームシステムからの封印
			break;
		case 1:
			//通常処理時
			if (SkullCount > 0) {
				//カーソル上移動
				if (sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT)) {
					// Up wraps from the top row to the last, e.g. from 0 to 4 with five entries;
					// down wraps from the last row back to 0.
					cursol_y--;
					if (cursol_y < 0) {
						cursol_y = SkullCount - 1;
					}
					//コア経由で音を鳴らす
					L2Core.seManager.playSE (null,18);
					con.cursol.transform.localPosition = new Vector3 (-284, 386f - cursol_y * 26, 0);
				}
				//カーソル下移動
				else if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT)) {
					cursol_y++;
					if (cursol_y == SkullCount) {
						cursol_y = 0;
					}

					//コア経由で音を鳴らす
					L2Core.seManager.playSE (null,18);
					con.cursol.transform.localPosition = new Vector3 (-284, 386f - cursol_y * 26, 0);
					// After a down move this leaves Farst for the frame, so ok is not checked on
					// that frame. An up move falls through to the ok check.
					break;
				}


				//操作決定
				if (sys.getL2Keys (L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
					SkullAction ();
					//ボタン操作をリセット
					sys.setSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
				}
			}
			//操作項目査定
			if (sys.getL2Keys (L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
			}

			break;
		case 2://操作説明を取る　panellen　テキストいれてから取る。それで縦幅を維持し、実行時にアンカー変化を与える
			// On the first frame of state 2 only: SkullRefresh case 2 hides the list but does not
			// show SkullContents, so this does.
			if (onceCheck) {
				con.SkullContents.gameObject.SetActive (true);
				con.HelpList.SetActive (false);
				con.HelpContents.SetActive (true);
				onceCheck = false;
			}


			Vector2 panellen=(Vector2)Text.sizeDelta;
			// Text shorter than 290 counts as 290, so the scroll limit below is never negative.
			if (panellen.y<=290)
			{
				panellen.y=290;
			}
			Vector2 textpos=(Vector2)Text.anchoredPosition;//290以上なら適度に設定しないとやばい
			// The scroll limit is the height beyond 290; e.g. a text 400 high can scroll 110
			// units.
			textpos.y=panellen.y-290;
			if (textpos.y==0)
			{
				textpos.y=0;
			}

			//カーソル上移動
			if (sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL)) {
				// NORMAL key state scrolls 4 units on every frame the key is held, clamped to 0 to
				// textpos.y.
				TextScrollPosition -= 4;
				if (TextScrollPosition<0)
				{
					TextScrollPosition=0;
				}
			}else if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
				TextScrollPosition += 4;
				if (TextScrollPosition>textpos.y)
				{
					TextScrollPosition=textpos.y;
				}
			}

			//操作項目査定
			if (sys.getL2Keys (L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
				//ボタン操作をリセット
				SkullCancel ();


				sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
			}


			Text.anchoredPosition=new Vector2(340,TextScrollPosition-24);

			break;

		case 80:
			// Slide-in states 80 and 81 end at the resting position and hand control to list
			// navigation.
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos + 80;
				SkullBase.transform.localPosition = new Vector3(scroll_pos-86, -260, 600);
			}
			else//繰り返し終了
			{
				//集合位置を確定
				SkullBase.transform.localPosition = new Vector3(-86, -260, 600);
				sta = 1;
			}
			break;
		case 81:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos - 80;
				SkullBase.transform.localPosition = new Vector3(scroll_pos-86, -260, 600);
			}
			else//繰り返し終了
			{
				//集合位置を確定
				SkullBase.transform.localPosition = new Vector3(-86, -260, 600);
				sta = 1;
			}
			break;
		case 82:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos - 80;
				SkullBase.transform.localPosition = new Vector3(scroll_pos-86, -260, 600);
			}
			else//繰り返し終了
			{
				// Slide-out states end hidden and idle, after storing the read flags and notifying
				// the system.
				m_obj.SetActive(false);
				SetSkullMemory();
				sta = 0;
				sys.callSlideEnd();
			}
			break;
		case 83:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos + 80;
				SkullBase.transform.localPosition = new Vector3(scroll_pos-86, -260, 600);
			}
			else//繰り返し終了
			{
				m_obj.SetActive(false);
				SetSkullMemory();
				sta = 0;
				sys.callSlideEnd();
			}
			break;





		case 100:
			SetSkullMemory();
			m_obj.SetActive(false);
			sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
				sta=0;
			break;
		default:
			print("エラーだってよ");
			break;
		}
		return (true);
	}


	public override bool Back(){
		//このクラスで最後のほうで弾かれる
		return(true);

	}
	/// <summary>
	/// Shifts left before adding each flag, so index 0 ends in the highest of twelve bits; e.g.
	/// only SkullRead[11] set gives 1.
	/// </summary>
	private void SetSkullMemory(){
		SkullMemory = 0;
		for (int i = 0; i < 12; i++) {
			SkullMemory = SkullMemory * 2;
			if (SkullRead [(i)]) {
				SkullMemory = SkullMemory | 1;
			}
		}
		sys.setSkullRead (SkullMemory);
	}
	private void SkullRefresh(){
		switch (sta) {
		case 1:		
			//パネルテキストの削除
			con.SkullContents.gameObject.SetActive(false);
			con.SkullList.gameObject.SetActive(true);
			con.HelpList.SetActive (true);
			con.HelpContents.SetActive (false);
			sys.getFlag(sys.SeetNametoNo("00system"),"Crystal-b",ref SkullCount);
			//カーソル処理
			if (SkullCount == 0) {
				con.cursol.gameObject.SetActive (false);
			} else {
				con.cursol.gameObject.SetActive (true);
				con.cursol.transform.localPosition = new Vector3 (-284, 386f - cursol_y * 26, 0);
			}
			//リスト
			int count = 0;
			// One visible row per entry, stopped at twelve because SkullListN and SkullRead are
			// used for twelve rows. The loop below hides the remaining rows.
			while (count < SkullCount) {
				con.SkullListN [count].gameObject.SetActive (true);
				GameObject obj31 = ((RectTransform)con.SkullListN [count].transform.Find ("Text")).gameObject;
				TextMeshProUGUI SKULLTEXT = (TextMeshProUGUI)obj31.GetComponent<TextMeshProUGUI> ();
				if (SkullRead [count] == true) {
					SKULLTEXT.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				} else {
					SKULLTEXT.color = new Color (1.0f, 0.556863f, 0.556863f, 1.0f);
				}
				count++;
				if (count>11)
				{
					break;
				}
			}
				
			for (; count < 12; count++) {
				con.SkullListN [count].gameObject.SetActive (false);
			}

			break;
		case 2:
			con.SkullList.gameObject.SetActive(false);
			con.HelpList.SetActive (false);
			con.HelpContents.SetActive (true);
			con.cursol.gameObject.SetActive (false);
			// Text keys are one-based, so cursor row 0 loads "skullList1" and "skullText1".
			con.HeaderText.text = sys.getMojiText (false, "menuTexts", "skullList" + (cursol_y + 1).ToString (), GarvoZa.mojiScriptType.system);
			con.PanelText.text = sys.getMojiText (false, "menuTexts", "skullText" + (cursol_y + 1).ToString (), GarvoZa.mojiScriptType.system);

			break;

		}
	}

	private void SkullAction(){
		sta = 2;
		// Marked before the redraw, so the row is white when the panel closes.
		SkullRead [cursol_y] = true;
		TextScrollPosition = 0;
			SkullRefresh ();

		onceCheck = true;
		//コア経由で音を鳴らす
		L2Core.seManager.playSE (null,120);
	}
	private void SkullCancel(){
		// sta must be 1 so SkullRefresh rebuilds the list and the cursor returns to its previous
		// row.
		sta = 1;
		SkullRefresh ();

		//コア経由で音を鳴らす
		L2Core.seManager.playSE (null,121);
	}

	private void SkullReadConv_Sys2Data(){
		int bi,li;
		bi = 1;
		li = 1;
		for (int i=0;i<12;i++)
		{
			if ((bi&li)==1)
			{
				SkullRead [(i)] = true;
			} else {
				SkullRead [(i)] = false;				
			}
			bi = bi *2;

		}
	}




	public override void setAdjust(int lr){
		scroll = lr; 
	}

	public override void Hit(){
		//何かに使う
	}

	public override void Final(){
	}

	public override void pause(int level){
	}

	public override void setMess(int mess){
	}

}
