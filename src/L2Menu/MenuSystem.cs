/*
 * Runs the game's menu, pause and stone-tablet screens, and keeps the bookkeeping those screens
 * read. The constructor loads the frame, tab-bar and two slide-in info-bar canvases from Resources
 * and caches their parts. Opening or closing is a small state machine: masta steps through
 * openMenuAnimation or closeMenuAnimation, then calls the mam callback the caller chose, such as
 * menuOpen2 or pauseClose2. run() must be called once per frame to advance those animations, the
 * delayed dmcb callback, pending message waits, left/right page switching, the tab slide, the info
 * bars and the frame fade. Alongside the display it holds equipped-item flags, three app sets,
 * queued script flags and items, a 500-entry message history and a 40-slot linked list of viewer
 * records with sort and compaction, and menuSysReStart clears all of these for a new run.
 */
using L2Base;
using L2Flag;
using GarvoZa;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using L2Hit;
using TMPro;

namespace L2Menu
{
	/// <summary>
	/// Plain class with no Unity base type, so it gets no engine callbacks; nothing here advances
	/// per frame unless run() is called.
	/// </summary>
	public class MenuSystem
	{
		//----外部参照(メニューとPAUSE画面)
		private PauseMenu pumu;

		// アニメーション用
		private delegate void menuAnimetionMethod();
		/// <summary>
		/// Callback run once the open or close animation reaches state 100. Callers assign it and
		/// reset masta to 0 before starting an animation, because both animation methods call it
		/// without a null check.
		/// </summary>
		private MenuSystem.menuAnimetionMethod mam;
		/// <summary>
		/// Step of the open/close animation: 0 starts the clip, 1 scales the screen until the
		/// animator clip ends, and 100 calls mam on every later step.
		/// </summary>
		private int masta;

		//外部参照システム
		private L2System sys;

		// 持ち物リストのマネージャ郡
		private string[] itemNames;
		/// <summary>
		/// Parallel to itemNames, one entry per row of the "02Items" sheet; an item counts as
		/// equipped while its entry is true.
		/// </summary>
		private bool[] itemEquip; //装備しているかどうか

		// メニュー表示のオブジェクト
		private GameObject menu_frame;
		/// <summary>
		/// Tab-bar canvas, created inactive; openMenuFrame shows it, and menuClose and the other
		/// close paths hide it again.
		/// </summary>
		private GameObject menu_bar;

		// メニューの表示
		private Image[] bar_titles;
		private GameObject[] bar_title_obj;
		private TextMeshProUGUI[] bar_title_name;
		/// <summary>
		/// World x of each tab as laid out in the prefab, read once in the constructor. The bar
		/// code reuses it as slot positions: the k-th visible tab is moved to bar_ini_pos_x[k],
		/// whichever tab that index first belonged to.
		/// </summary>
		private float[] bar_ini_pos_x;
		private const int bar_move_frame_time = 5;	//タイトルサイドバーの移動時間(frame数)
		/// <summary>
		/// Frames left in the tab slide, 0 meaning idle; changeMenuBarTitle sets it to
		/// bar_move_frame_time and moveMenuBarTitle counts it down.
		/// </summary>
		private int bar_move_count;
		/// <summary>
		/// Visibility each tab had before the last change. changeMenuBarTitle snaps tabs that were
		/// hidden straight to their slot and lets tabs that were already shown slide.
		/// </summary>
		private bool[] beforActive_flag;
		/// <summary>
		/// Target x of each tab's slide, written by changeMenuBarTitle and reached by
		/// moveMenuBarTitle.
		/// </summary>
		private float[] bar_next_pos_x;
		private RectTransform[] bar_pos;

		// バーライト効果
		private bool[] bar_light;
		/// <summary>
		/// Tints for a lit and a dimmed tab. bar_light, declared just above, marks the lit tab, and
		/// setLighting dims only the first true entry it finds, so at most one entry is expected to
		/// be true.
		/// </summary>
		private Color c_white;
		/// <summary>
		/// White at half alpha, so dimmed tabs fade through transparency rather than changing hue.
		/// </summary>
		private Color c_gray;

		/// <summary>
		/// Stored by setHolyLive and read by getHolyLive; the constructor and menuSysReStart set it
		/// to true.
		/// </summary>
		private bool holy_live_flag;

		// メニュー画面の管理
		private MENUOBJECT mob_keep;
		/// <summary>
		/// Page shown before the last left/right switch; mob_keep, just above, is the page shown
		/// now. mob_old is kept until callSlideEnd so that menuClose can also shut a page that is
		/// still sliding out.
		/// </summary>
		private MENUOBJECT mob_old;

		//カメラ
		private Camera menucam;

		//関所用
		private SekihiMenu sekihiobj;

		//ソフトの常駐管理
		private bool[][] softlive;
		/// <summary>
		/// Index of the app set in use; softlive and soft_nos each hold three rows, one per set, so
		/// valid values are 0 to 2.
		/// </summary>
		private int setNow;
		/// <summary>
		/// Per set, the soft index placed at each position, or -1 for an empty position.
		/// </summary>
		private int[][] soft_nos;

		//メニューの有効無効判別
		private bool[] startMenuFlag;

		// もじもじ君スクリプトフラグバッファ
		private int flagq_count;
		/// <summary>
		/// Fixed-size queues, 1000 flags and 100 items, filled by setMojiFlagQue and setMojiItemQ
		/// and emptied by runToMojiScFlagQ.
		/// </summary>
		private MojiScFlagQ[] flagq;
		private int itemq_count;
		private MojiScItemQ[] itemq;

		// マントラの習得フラグ
		private int MantraFlag;

		// ドクロの見たフラグ
		private int sukallFlag;

		// レポートの見たフラグ
		private int reportFlag;

		public XELPTTERDATA[] xelptterstuck;	//独自履歴データ（１ラインぶん４ＢＹＴＥ）floatでの数字で保存
		public XELPTTERDATA[] xelonebuffer;	//メッセージの結果待ち用ゼレプッターバッファー
		/// <summary>
		/// Number of history entries used; the next message is written at this index, up to 500.
		/// </summary>
		private int xeleptter_stuck_cout;	//xelptterstuckのカウント
		/// <summary>
		/// Number of pending-message slots. The same constant also sets the text-line count of
		/// every viewer record and the 10-step length of the info-bar slides.
		/// </summary>
		private const int xeleptter_one_buffer_cout = 10;	//xelonebufferの個数

		// フレームMASKに埋め込む処理を字
		private drawMenuCallBack dmcb;
		/// <summary>
		/// Calls of run() left before dmcb fires; setMenuCameraActive sets it to 2.
		/// </summary>
		private int dmcb_count;

		//--セーブ処理に使うマスターデータ
		private uint seihaiFiled_flag;

		//----左右ボタンのフラグ
		//外部参照からの呼び出し用
		private MenuSelectArrow lbt;
		/// <summary>
		/// Arrow buttons; run() flashes the matching one with ArrowSetAction(1) when it switches
		/// pages left or right.
		/// </summary>
		private MenuSelectArrow rbt;

		//----ゲーム内の数字（私財１０桁・重さ３桁・プレイ時間４桁＋３０桁
		private Text bar_gold;  //財宝
		/// <summary>
		/// Each *_bk field caches the value last drawn, so setNumbers and setMenubarTimes rewrite a
		/// text only when its value changes; -1 forces a redraw.
		/// </summary>
		private int bar_gold_bk;
		private Text bar_wait;  //重さ
		private int bar_wait_bk;
		private Text bar_time_h;    //プレイ時間
		private int bar_time_h_bk;
		private Text bar_time_m;
		private int bar_time_m_bk;
		private Text bar_time_s;
		private int bar_time_s_bk;

		//----
		// キャラデータの入ったエンブレム
		private UnityEngine.UI.Image title_icon;
		private TextMeshProUGUI title_text;
		private UnityEngine.UI.Image title_char;

		//----
		private bool menuSlideEnd;	//メニュー項目アニメーション終了フラグ

		//----アラートメッセージ
		private int alertNo;	//Noがマイナスになるか、現在のアラートと違うMessの時のみ表示

		//--セキヒ追跡者ルーチン
		private const int bunsyoubuff_max = 40;	//バッファコピーの最大数
		/// <summary>
		/// Forty slots linked by next/parent indexes into one chain. Used records run from
		/// bunsyou_start to bunsyou_end, the free slots follow from bunsyou_pooint, and a slot
		/// whose id is -1 is dead.
		/// </summary>
		private BUNSYOEMON[] bunsyoubuff;  //閲覧者リストバッファ
		/// <summary>
		/// Slot indexes in sorted order, with -1 marking empty positions; bunsyouSort fills it and
		/// bunsyouSortLink turns it back into chain links.
		/// </summary>
		private int[] bunsyou_sort_buff;    //閲覧者ソート用バッファ
		private BUNSYOEMON null_bynsyou;   //NULL表示用（ポイントが現状無しの時に返す情報）
		private int bunsyou_start;  //開始ポイント
		private int bunsyou_end;     //終了ポイント
		private int bunsyou_pooint;  //現在ポイント
		/// <summary>
		/// Stamped on each written record and then incremented, which gives records the creation
		/// order the time sorts use.
		/// </summary>
		private uint bunsyou_sireal;    //シリアル番号（前後関係を見るためのもの）
		/// <summary>
		/// Staging record: setBunsyouData fills it and writeBunsyouemon_sub copies it into a slot.
		/// </summary>
		private BUNSYOEMON bunsyou_data;  //書きだすデータ

		//----情報ウインドウ用
		private bunsyouEndCallBack bunsyoucall; //割り込み終了ルーチン

		/// <summary>
		/// The canvases are switched on and off by setInfoBar; the moveobj children are what the
		/// slide code moves.
		/// </summary>
		private GameObject leftinfobar;
		private GameObject rightinfobar;
		private GameObject leftinfobar_obj;
		private GameObject rightinfobar_obj;
		private TextMeshProUGUI left_bar_text;
		private TextMeshProUGUI right_bar_text;
		/// <summary>
		/// Last value passed to setInfoBar, returned by getInfoBar.
		/// </summary>
		private bool infobar_live;
        /// <summary>
        /// Offsets set by setInfoBar when sabun is true, and added to every position the slide code
        /// computes.
        /// </summary>
        private float rightinfo_sabun_x;
        private float leftinfo_sabun_x;
        private float info_sabun_y;

        /// <summary>
        /// Resting x of each bar once it has slid in; the slid-out positions are 282 and 802.
        /// </summary>
        private float left_bar_in_max_x = 570;
		private float right_bar_in_max_x = 514;

		//----------
		private GameObject mframe_msx3;
		private GameObject mframe_msx3p;

		//----------
		private L2RESBUFF[] reslution_array;

		//----------
		// メニューフレームを見えにくくする処理用
		private Material maskmate;
        /// <summary>
        /// Frame images tinted by setFrameMaskColor together with the mask material.
        /// </summary>
        private Image msx3;
        private Image msx3p;
        private Image framelite;
        /// <summary>
        /// True while a fade started by setMenuMaskFadeOut is running; run() calls maskTask only
        /// while it is set.
        /// </summary>
        private bool frameMaskTask;
        private CanvasGroup menuframecanvasgroup;

        //------------
        // メニューフレーム制御用
        float MenuFrameScale;

		//---- プレイ時間のフラグ
		private L2FlagBase hourFlg;
		private L2FlagBase minFlag;
		private L2FlagBase secFlag;

		//---- 関所の一時保存
		private bool sekihi_bk_color_f;
		/// <summary>
		/// Arguments of setUpSekihi, kept until setUpSekihi2 runs after the open animation.
		/// </summary>
		private int sekihi_bk_sheet_no;
		private int sekihi_bk_line_no;
		private string sekihi_bk_langage;
		private int sekihi_bk_raceno;
		private int sekihi_bk_placeno;
		private Texture sekihi_bk_BG;

		/// <summary>
		/// Language number in effect when the title was last set; run() rebuilds the title when sys
		/// reports a different one.
		/// </summary>
		private int localNowLangage;

		//---- 情報バーの移動
		private bool left_bar_live;
		/// <summary>
		/// State of each info bar. live means shown or coming in; inflag 1 slides in, 2 slides out
		/// and 0 is idle; move_count is the current slide step.
		/// </summary>
		private int left_bar_inflag;
		private int left_bar_move_count;
		private bool right_bar_live;
		private int right_bar_inflag;
		private int right_bar_move_count;

		//---- メニューフェードアウト用
		private int mmfo_count;
		/// <summary>
		/// Fade-out state for maskTask: frame count, state (0 fading, 10 holding), amount
		/// subtracted per frame, current value, and total frames.
		/// </summary>
		private int mmfo_sta;
		private float fade_add;
		private float fadedata;
		private int mmfo_counter;

		private int nk_int;
		private bool nk_bool;
		private float nk_float;
		private Vector3 nk_vec3;

        //---------

        public string[] holyFlags = { "HollyA0", "HollyA1", "HollyA2", "HollyA3", "HollyA4", "HollyA5", "HollyA6", "HollyA7", "HollyA8", "HollyA9", "HollyB1", "HollyB2", "HollyB3", "HollyB4", "HollyB5", "HollyB6", "HollyB7", "HollyB8", "HollyB9", "HollyC0" };

        /// <summary>
        /// Needs sys with its sheets and flag system ready. It reads "02Items", "00system" and the
        /// play-time flags, loads every prefab from Resources and finds children by fixed names, so
        /// a renamed child in a prefab makes its Find return null.
        /// </summary>
        public MenuSystem(L2System l2sys)
		{
			sys = l2sys;
			// Queue capacities are fixed here; setMojiFlagQue and setMojiItemQ print a message and
			// drop entries once 1000 flags or 100 items are waiting.
			flagq_count = 0;
			flagq = new MojiScFlagQ[1000];
			itemq_count = 0;
			itemq = new MojiScItemQ[100];

			c_white = new Color(1f, 1f, 1f, 1f);
			c_gray = new Color(1f, 1f, 1f, 0.5f);

			//----- アイテムマネージャの作製
			List<L2FlagBase> l = new List<L2FlagBase>();
			// getSheetData returns the sheet's row count and fills l. When it returns -1 both item
			// arrays stay null, yet allUnEquip and the equip lookups index them.
			int items = sys.getSheetData("02Items", out l);
			if (items > -1)
			{
				itemNames = new string[items];
				itemEquip = new bool[items];
				for (int i = 0; i < items; i++)
				{
					// Equip lookups compare against these names, so index i here is the same row
					// as itemEquip[i].
					itemNames[i] = l[i].flagName;
				}
				allUnEquip();
			}

			//----- ソフトマネージャの作製
			softlive = new bool[3][];
			soft_nos = new int[3][];
			// Three app sets, each with one live flag and one position per SOFTID name; positions
			// start empty at -1.
			for (int i = 0; i < 3; i++)
			{
				softlive[i] = new bool[Enum.GetNames(typeof(SOFTID)).Length];
				soft_nos[i] = new int[Enum.GetNames(typeof(SOFTID)).Length];
				for (int j = 0; j < Enum.GetNames(typeof(SOFTID)).Length; j++)
				{
					softlive[i][j] = false;
					soft_nos[i][j] = -1;
				}
			}
			setNow = 0;
			// -1 means no alert has been shown, so the next setAlertMessNo shows any number, 0
			// included.
			alertNo = -1;

			// カメラ(まだ)取得
			menucam = sys.getL2SystemCore().mainCamera;

			// PAUSE画面の初期化
			pumu = new PauseMenu(this, sys);

			//----外部参照用メニューの作製
			menu_frame = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Draderia/menuframeCanvas"), Vector3.zero, Quaternion.identity);
			// Its alpha is what maskTask fades, and setMenuFrame(true) restores it to 1.
			menuframecanvasgroup = menu_frame.GetComponent<CanvasGroup>();
			menu_frame.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			// Order 501 draws the frame canvas above the tab-bar and info-bar canvases, which use
			// 0.
			menu_frame.GetComponent<Canvas>().sortingOrder = 501;
            menu_frame.GetComponent<Canvas>().planeDistance = 0; //RENDERMODE.CameraはPLUSでニアクリップと平面のＺ距離になる
            menu_frame.transform.SetParent(sys.transform);

			var wc = menu_frame.GetComponent<Canvas>();
            // Every canvas built here renders through the same menucam.
            wc.worldCamera = menucam;

            // The z values set in this constructor are 500 for the frame, 240 for the mask, 550
            // for the tab bar and 560 for the info bars.
            Vector3 v = menu_frame.transform.Find("menufrme").GetComponent<RectTransform>().localPosition;
            v.z = 500;
            menu_frame.transform.Find("menufrme").GetComponent<RectTransform>().localPosition = v;
            mframe_msx3 = menu_frame.transform.Find("menufrme").transform.Find("TabletFrameMSX3").gameObject;
            mframe_msx3p = menu_frame.transform.Find("menufrme").transform.Find("TabletFrameMSX3p").gameObject;
            // Hidden until an open animation calls setMenuFrame(true), which also picks which of
            // the two frame images shows.
            setMenuFrame(false);

			//----奥の方のMaskで決まるやつ用
			v = menu_frame.transform.Find("maskframe").transform.Find("Mask").transform.localPosition;
			v.z = 240;
			menu_frame.transform.Find("maskframe").transform.Find("Mask").transform.localPosition = v;
			// The mask starts as fully transparent black; setFrameMaskColor raises its alpha as
			// the frame dims.
			maskmate = menu_frame.transform.Find("maskframe").transform.Find("Mask").GetComponent<MeshRenderer>().material;
			Color mcol = new Color(0f, 0f, 0f, 0f);
			maskmate.SetColor("_Color", mcol);
            msx3 = mframe_msx3.GetComponent<Image>();
            msx3p = mframe_msx3p.GetComponent<Image>();
            framelite = menu_frame.transform.Find("menufrme").transform.Find("TabletFrameRef").GetComponent<Image>();

			// No fade is running; setMenuMaskFadeOut turns this on, and maskTask turns it off when
			// its frame count is reached.
			frameMaskTask = false;

			//----メニュー一列目より前面に出す処理（メニュー２の構え）
			menu_frame.transform.SetSiblingIndex(100);

			// The tab bar starts inactive and is shown by openMenuFrame.
			menu_bar = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Draderia/menubarCanvas2"), Vector3.zero, Quaternion.identity);
			menu_bar.SetActive(false);
			menu_bar.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			menu_bar.GetComponent<Canvas>().sortingOrder = 0; //このsortingはメニューフレーム内での描画順序　メニューフレームより遅ければ下になる
            menu_bar.GetComponent<Canvas>().planeDistance = 1;
            menu_bar.transform.SetParent(sys.transform);

			wc = menu_bar.GetComponent<Canvas>();
			wc.worldCamera = menucam;

            //--------------
            leftinfobar = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Draderia/slideDialogueL2"), Vector3.zero, Quaternion.identity);
            leftinfobar.transform.SetParent(sys.transform);
			leftinfobar.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			leftinfobar.GetComponent<Canvas>().sortingOrder = 0; //このsortingはメニューフレーム内での描画順序　メニューフレームより遅ければ下になる
			leftinfobar.GetComponent<Canvas>().planeDistance = 1;
			leftinfobar.GetComponent<Canvas>().worldCamera = menucam;

			rightinfobar = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Draderia/slideDialogueR2"), Vector3.zero, Quaternion.identity);
            rightinfobar.transform.SetParent(sys.transform);
			rightinfobar.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			rightinfobar.GetComponent<Canvas>().sortingOrder = 0; //このsortingはメニューフレーム内での描画順序　メニューフレームより遅ければ下になる
			rightinfobar.GetComponent<Canvas>().planeDistance = 1;
			rightinfobar.GetComponent<Canvas>().worldCamera = menucam;

            //----
            bar_titles = new Image[Enum.GetNames(typeof(MENUOBJECT)).Length];
			bar_title_obj = new GameObject[Enum.GetNames(typeof(MENUOBJECT)).Length];
			bar_pos = new RectTransform[Enum.GetNames(typeof(MENUOBJECT)).Length];
			bar_ini_pos_x = new float[Enum.GetNames(typeof(MENUOBJECT)).Length];
			beforActive_flag = new bool[Enum.GetNames(typeof(MENUOBJECT)).Length];
			bar_next_pos_x = new float[Enum.GetNames(typeof(MENUOBJECT)).Length];
			bar_title_name = new TextMeshProUGUI[Enum.GetNames(typeof(MENUOBJECT)).Length];

			bar_light = new bool[Enum.GetNames(typeof(MENUOBJECT)).Length];

			//----
			GameObject temp;
			// temp2 holds the numbers, icon and character art; temp, its tabbar_bg child, holds
			// the tabs and arrow buttons.
			GameObject temp2 = menu_bar.transform.Find("moveobj").gameObject;
			temp = temp2.transform.Find("tabbar_bg").gameObject;

			//------- Z軸
			v = menu_bar.transform.Find("moveobj").transform.localPosition;
            v.z = 550;
            menu_bar.transform.Find("moveobj").transform.localPosition = v;

            // These base positions, x 282 and 802 at y 300, are the ones setInfoBar and the
            // slide-out code return the bars to.
            v.x = 282;
            v.y = 300;
			v.z = 560;
			leftinfobar_obj = leftinfobar.transform.Find("moveobj").gameObject;
			leftinfobar_obj.transform.localPosition = v;
			left_bar_text = leftinfobar_obj.transform.Find("slideDialogueL").transform.Find("Text").GetComponent<TextMeshProUGUI>();

			v.x = 802;
			rightinfobar_obj = rightinfobar.transform.Find("moveobj").gameObject;
			rightinfobar_obj.transform.localPosition = v;
			right_bar_text = rightinfobar_obj.transform.Find("slideDialogueR").transform.Find("Text").GetComponent<TextMeshProUGUI>();

			// Starts with both info bars hidden and no offset.
			setInfoBar(false);

			// 数字
			bar_gold = temp2.transform.Find("Value_g").GetComponent<Text>();
			bar_wait = temp2.transform.Find("Value_w").GetComponent<Text>();
			bar_time_h = temp2.transform.Find("time_hour").GetComponent<Text>();
			bar_time_m = temp2.transform.Find("time_minute").GetComponent<Text>();
			bar_time_s = temp2.transform.Find("time_second").GetComponent<Text>();
			// For any non-negative value, -1 makes the first comparison in setNumbers and
			// setMenubarTimes differ, so every field is drawn once.
			bar_gold_bk = -1;
			bar_wait_bk = -1;
			bar_time_h_bk = -1;
			bar_time_m_bk = -1;
			bar_time_s_bk = -1;

			title_icon = temp2.transform.Find("menuIcon").GetComponent<UnityEngine.UI.Image>();
			title_text = temp2.transform.Find("menuIcon").transform.Find("menuTitle").GetComponent<TextMeshProUGUI>();
			title_char = temp2.transform.Find("chara_bg").GetComponent<UnityEngine.UI.Image>();

			//メニュー２用イニシャライザ
			//アイテム
			bar_title_obj[(int)MENUOBJECT.item] = temp.transform.Find("tab_item").gameObject;
			bar_titles[(int)MENUOBJECT.item] = temp.transform.Find("tab_item").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.item] = temp.transform.Find("tab_item").GetComponent<RectTransform>();
			// The x recorded here is the slot position for a visible tab, used by
			// createMenuBarTitles and changeMenuBarTitle. The same five steps repeat for each page
			// below.
			bar_ini_pos_x[(int)MENUOBJECT.item] = bar_pos[(int)MENUOBJECT.item].position.x;
			bar_title_name[(int)MENUOBJECT.item] = temp.transform.Find("tab_item").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//アプリ
			bar_title_obj[(int)MENUOBJECT.app] = temp.transform.Find("tab_app").gameObject;
			bar_titles[(int)MENUOBJECT.app] = temp.transform.Find("tab_app").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.app] = temp.transform.Find("tab_app").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.app] = bar_pos[(int)MENUOBJECT.app].position.x;
			bar_title_name[(int)MENUOBJECT.app] = temp.transform.Find("tab_app").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			// テキストトラックス
			bar_title_obj[(int)MENUOBJECT.text] = temp.transform.Find("tab_text").gameObject;
			bar_titles[(int)MENUOBJECT.text] = temp.transform.Find("tab_text").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.text] = temp.transform.Find("tab_text").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.text] = bar_pos[(int)MENUOBJECT.text].position.x;
			bar_title_name[(int)MENUOBJECT.text] = temp.transform.Find("tab_text").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//スナップ
			bar_title_obj[(int)MENUOBJECT.snap] = temp.transform.Find("tab_snap").gameObject;
			bar_titles[(int)MENUOBJECT.snap] = temp.transform.Find("tab_snap").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.snap] = temp.transform.Find("tab_snap").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.snap] = bar_pos[(int)MENUOBJECT.snap].position.x;
			bar_title_name[(int)MENUOBJECT.snap] = temp.transform.Find("tab_snap").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//マントラ
			bar_title_obj[(int)MENUOBJECT.mantra] = temp.transform.Find("tab_mantra").gameObject;
			bar_titles[(int)MENUOBJECT.mantra] = temp.transform.Find("tab_mantra").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.mantra] = temp.transform.Find("tab_mantra").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.mantra] = bar_pos[(int)MENUOBJECT.mantra].position.x;
			bar_title_name[(int)MENUOBJECT.mantra] = temp.transform.Find("tab_mantra").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//ミュージック
			bar_title_obj[(int)MENUOBJECT.music] = temp.transform.Find("tab_music").gameObject;
			bar_titles[(int)MENUOBJECT.music] = temp.transform.Find("tab_music").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.music] = temp.transform.Find("tab_music").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.music] = bar_pos[(int)MENUOBJECT.music].position.x;
			bar_title_name[(int)MENUOBJECT.music] = temp.transform.Find("tab_music").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//ブック
			bar_title_obj[(int)MENUOBJECT.book] = temp.transform.Find("tab_book").gameObject;
			bar_titles[(int)MENUOBJECT.book] = temp.transform.Find("tab_book").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.book] = temp.transform.Find("tab_book").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.book] = bar_pos[(int)MENUOBJECT.book].position.x;
			bar_title_name[(int)MENUOBJECT.book] = temp.transform.Find("tab_book").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//レポート
			bar_title_obj[(int)MENUOBJECT.report] = temp.transform.Find("tab_report").gameObject;
			bar_titles[(int)MENUOBJECT.report] = temp.transform.Find("tab_report").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.report] = temp.transform.Find("tab_report").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.report] = bar_pos[(int)MENUOBJECT.report].position.x;
			bar_title_name[(int)MENUOBJECT.report] = temp.transform.Find("tab_report").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//ドクロ
			bar_title_obj[(int)MENUOBJECT.skull] = temp.transform.Find("tab_skull").gameObject;
			bar_titles[(int)MENUOBJECT.skull] = temp.transform.Find("tab_skull").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.skull] = temp.transform.Find("tab_skull").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.skull] = bar_pos[(int)MENUOBJECT.skull].position.x;
			bar_title_name[(int)MENUOBJECT.skull] = temp.transform.Find("tab_skull").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//オプション
			bar_title_obj[(int)MENUOBJECT.config] = temp.transform.Find("tab_config").gameObject;
			bar_titles[(int)MENUOBJECT.config] = temp.transform.Find("tab_config").transform.Find("tab").GetComponent<UnityEngine.UI.Image>();
			bar_pos[(int)MENUOBJECT.config] = temp.transform.Find("tab_config").GetComponent<RectTransform>();
			bar_ini_pos_x[(int)MENUOBJECT.config] = bar_pos[(int)MENUOBJECT.config].position.x;
			bar_title_name[(int)MENUOBJECT.config] = temp.transform.Find("tab_config").transform.Find("tab").transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>(); ;

			//左右ボタンと終了ボタンの初期化
			bar_titles[(int)MENUOBJECT.lArrow] = temp.transform.Find("L button").GetComponent<UnityEngine.UI.Image>();
			// The arrow buttons only get an image for lighting and a MenuSelectArrow for the flash
			// played on switching; they have no slot position.
			lbt = temp.transform.Find("L button").GetComponent<MenuSelectArrow>();

			bar_titles[(int)MENUOBJECT.rArrow] = temp.transform.Find("R button").GetComponent<UnityEngine.UI.Image>();
			rbt = temp.transform.Find("R button").GetComponent<MenuSelectArrow>();


			// バーライト効果
			allBarLightOff();

			//関所オブジェクトの作製
			sekihiobj = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("SekihiScriptObj"), Vector3.zero, Quaternion.identity)).GetComponent<SekihiMenu>();
			sekihiobj.transform.SetParent(sys.transform);
			// Gives the tablet object both the system and this menu system; setUpSekihi2 later
			// passes it the stored tablet arguments.
			sekihiobj.setSekihiMenu(sys, this);

			//-------------

			mob_keep = MENUOBJECT.non;
			mob_old = MENUOBJECT.non;

			startMenuFlag = new bool[Enum.GetNames(typeof(MENUOBJECT)).Length];
			// Item, app and config start visible; the other tabs wait for setMenuLive.
			initMenuLive();

			// マントラの習得フラグ
			MantraFlag = 0;
			// ドクロの見たフラグ
			sukallFlag = 0;
            // レポートの見たフラグ
            reportFlag = 0;

			//-------------
			// 独自の文字ログ
			xelptterstuck = new XELPTTERDATA[500];
			//メッセージキューの初期化
			xelonebuffer = new XELPTTERDATA[xeleptter_one_buffer_cout];
			// Empty history; setXeleptterData_sub fills xelptterstuck in order.
			xeleptter_stuck_cout = 0;
			// Marks every pending slot free with wait -1, which is what setXeleptterData looks
			// for.
			InitXeleptterOneBuffer();

			//フィルター処理の初期化
			dmcb = null;
			dmcb_count = 0;

			//----関所フィールドフラグ退避場所
			seihaiFiled_flag = 0;

			//------
			holy_live_flag = true;

			//-----閲覧者
			bunsyoubuff = new BUNSYOEMON[bunsyoubuff_max];
			for (int i = 0; i < bunsyoubuff_max; i++)
			{
				// Each record is built with 10 text lines (xeleptter_one_buffer_cout), the same
				// count setBunsyouData copies.
				bunsyoubuff[i] = new BUNSYOEMON(xeleptter_one_buffer_cout);
			}
			bunsyou_sort_buff = new int[bunsyoubuff_max];
			// Returned by getBunsyouemon once a walk passes the used records; its text lines read
			// "NULL".
			null_bynsyou = new BUNSYOEMON(xeleptter_one_buffer_cout);
			for (int i = 0; i < null_bynsyou.kataribe_text.Length; i++)
			{
				null_bynsyou.kataribe_text[i] = "NULL";
			}
			// バッファコピー用データの初期化
			bunsyou_data = new BUNSYOEMON(xeleptter_one_buffer_cout);

			// bunshouInit, called below, sets the serial back to 0.
			bunsyou_sireal = 1; 

			//----解像度変更
			reslution_array = new L2RESBUFF[Enum.GetNames(typeof(L2RESOLUTION)).Length];
			// Copies the resolution table into reslution_array, one entry per L2RESOLUTION name,
			// for setL2Resolution.
			ResolutionData rereh = new ResolutionData();
			for (int i = 0; i < Enum.GetNames(typeof(L2RESOLUTION)).Length; i++)
			{
				reslution_array[i].fullscreen_flag = rereh.fullflag[i];
				reslution_array[i].res_x = rereh.x[i];
				reslution_array[i].res_y = rereh.y[i];
			}

			//--- bunshou一時バッファ初期化
			bunshouInit();

			//---- 所有時間の取得
			int syssheet_no = sys.SeetNametoNo("00system");
			sys.getFlagSys().getFlagBaseObject(syssheet_no, "playtimeH", out hourFlg);
			sys.getFlagSys().getFlagBaseObject(syssheet_no, "playtimeM", out minFlag);
			sys.getFlagSys().getFlagBaseObject(syssheet_no, "playtimeS", out secFlag);
		}

		// 再開始処理
		public void menuSysReStart()
		{
			// Returns the data to the state the constructor leaves, without rebuilding any canvas
			// or prefab object.
			allUnEquip();
			setXeleptterStuckCount(0);
			InitXeleptterOneBuffer();
			bunshouInit();

			// もじもじ君スクリプトフラグバッファ
			flagq_count = 0;
			itemq_count = 0;

			// ソフトマネージャの作製
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < Enum.GetNames(typeof(SOFTID)).Length; j++)
				{
					softlive[i][j] = false;
					soft_nos[i][j] = -1;
				}
			}
			setNow = 0;
			alertNo = -1;

			//情報バー撤収
			setInfoBar(false);

			//メニューバーの時間撤収
			bar_gold_bk = -1;
			// Clearing the caches makes the next setNumbers and setMenubarTimes redraw gold,
			// weight and time.
			bar_wait_bk = -1;
			bar_time_h_bk = -1;
			bar_time_m_bk = -1;
			bar_time_s_bk = -1;

			//バーライト撤収
			allBarLightOff();

			//他の残りかす撤収
			mob_keep = MENUOBJECT.non;
			mob_old = MENUOBJECT.non;
			initMenuLive();
			MantraFlag = 0;
			sukallFlag = 0;
			reportFlag = 0;
			xeleptter_stuck_cout = 0;
			InitXeleptterOneBuffer();
			dmcb = null;
			dmcb_count = 0;

			//バッファコピー
			seihaiFiled_flag = 0;

			holy_live_flag = true;

			//---閲覧者
			bunsyou_sireal = 1;
			// bunshouInit above set the serial to 0, so after a restart the next record written
			// gets serial 1. The null record's lines are also reset to "NULL".
			for (int i = 0; i < null_bynsyou.kataribe_text.Length; i++)
			{
				null_bynsyou.kataribe_text[i] = "NULL";
			}

			frameMaskTask = false;
			// Restores the frame to fully visible in case a fade left it dimmed.
			setFrameMaskColor(1f);
		}

		//----外部参照ルーチンたち
		/// <summary>
		/// ○以下のコードを入力して、クリアします。
		/// </summary>
		public void clearBunsyouBuff(ref BUNSYOEMON bun)
		{
			// Resets one record to the empty state, with every number -1 and every string "NULL".
			// id -1 is the mark the rest of this file uses for a dead slot.
			bun.id = -1;
			bun.field_no = -1;
			bun.view_id = -1;
			bun.view_sheet_name = "NULL";
			bun.name_sheet = "NULL";
			bun.name_id = "NULL";
			bun.race_name = "NULL";
			bun.place_name = "NULL";
			bun.bg_name = "NULL";
			bun.main_sheet = "NULL";
			bun.main_id = "NULL";
			for (int i = 0; i < bun.kataribe_text.Length; i++)
			{
				bun.kataribe_text[i] = "NULL";
			}

		}
		/// <summary>
		/// ○以下のコードを入力して、初期化します。
		/// </summary>
		public void bunshouInit()
		{
			// Builds one chain over all 40 slots, 0 -> 1 -> ... -> 39. No record is used, so start
			// and end are -1, and the free head is slot 0.
			bunsyou_start = -1;
			bunsyou_end = -1;
			bunsyou_pooint = 0;

			for (int i = 0; i < bunsyoubuff_max; i++)
			{
				clearBunsyouBuff(ref bunsyoubuff[i]);
				bunsyoubuff[i].kataribe_text[0] = "NULL";
				bunsyoubuff[i].id = -1;
				bunsyoubuff[i].next = i + 1;
				bunsyoubuff[i].parent = i - 1;
			}
			// Slot 39 is bunsyoubuff_max - 1, so this line must change together with that
			// constant.
			bunsyoubuff[39].next = -1;

			bunsyou_sireal = 0;

			bunsyoucall = null;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者バッファのポインターを取得します。
		/// </summary>
		/// <returns>閲覧者ポインター</returns>
		public BUNSYOEMON[] getAllBunsyouemonData()
		{
			// Returns the array itself, so callers see and can change the slots directly.
			return bunsyoubuff;
		}

		/// <summary>
		/// ○以下のコードを入力して、現在保存されている開始番号を取得します。
		/// </summary>
		/// <returns>現在保存されている開始番号</returns>
		public int getStartBunsyouemon()
		{
			return bunsyou_start;
		}

		/// <summary>
		/// ○以下のコードを入力して、開始番号を保存します。
		/// </summary>
		/// <param name="no">開始番号</param>
		public void setStartBunsyouemon(int no)
		{
			bunsyou_start = no;
		}

		/// <summary>
		/// ○以下のコードを入力して、現在保存されている終了番号を取得します。
		/// </summary>
		/// <returns>現在保存されている終了番号</returns>
		public int getEndBunsyouemon()
		{
			return bunsyou_end;
		}

		/// <summary>
		/// ○以下のコードを入力して、終了番号を保存します。
		/// </summary>
		/// <param name="no">終了番号</param>
		public void setEndBunsyouemon(int no)
		{
			bunsyou_end = no;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者バッファの現在ポイントの位置を取得します。
		/// </summary>
		/// <returns>現在ポイントの位置</returns>
		public int getPointBunsyouemon()
		{
			return bunsyou_pooint;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者バッファの現在ポイントの位置を保存します。
		/// </summary>
		/// <param name="point">現在ポイントの位置</param>
		public void setPointBunsyouemon(int point)
		{
			bunsyou_pooint = point;
		}
	

		/// <summary>
		/// ○以下のコードを入力して、閲覧者データの値を取得します。
		/// </summary>
		/// <returns>閲覧者データの値</returns>
		public bool getBunsyouemon(ref int no, out BUNSYOEMON bun)
		{
			// Walks the used records. Pass bunsyou_start; each call returns that slot and moves no
			// to its next. Example: used 0 -> 1 -> 2 with the free head at 3. The calls return
			// slots 0, 1 and 2, the third call sets no to -1, and a fourth call returns false with
			// the "NULL" record.
			if (no == -1 || no == bunsyou_pooint)
			{
				bun = null_bynsyou;
				return false;
			}

			// An index past the buffer ends the walk instead of reading out of range.
			if (no >= bunsyoubuff_max)
			{
				no = -1;
				bun = null_bynsyou;
				return false;
			}

			bun = bunsyoubuff[no];

			no = bunsyoubuff[no].next;

			// The next slot is the free head, so this was the last used record: no becomes -1
			// while this record is still returned.
			if(no == bunsyou_pooint)
            {
				no = -1;
            }

			return true;
		}

		/// <summary>
		/// ○以下のコードを入力して、消去データを無効化し、現在ポイントにつなげます。
		/// </summary>
		/// <param name="no">メニュー番号</param>
		public bool delBunsyouemon(int no)
		{
			if(no < 0 || no > (bunsyoubuff_max - 1))
            {
				return false;
            }
			// Takes a used slot out of the used run and reinserts it just before the free head,
			// which then becomes that slot. Example: used 0 -> 1 -> 2 with free head 3. Deleting 1
			// gives 0 -> 2 -> 1 -> 3; end stays 2 and the free head becomes 1.
			int next = bunsyoubuff[no].next;
			int parent = bunsyoubuff[no].parent;

			//開始ポイントだった時
			if(no == getStartBunsyouemon())
            {
				//唯一のデータだった時
				if(no == getEndBunsyouemon())
                {
					// It was the only record: the list becomes empty, and the slot, which already
					// leads into the free run, becomes the free head.
					setStartBunsyouemon(-1);
					setEndBunsyouemon(-1);
					setPointBunsyouemon(no);
					bunsyoubuff[no].id = -1;
					return true;
                }
				setStartBunsyouemon(next);
				bunsyoubuff[next].parent = -1;

			}else
            {
				//終了ポイントだった時
				if(no == getEndBunsyouemon())
                {
					// It was the last record: it already sits just before the free head, so only
					// end moves back to its parent.
					setEndBunsyouemon(parent);
					setPointBunsyouemon(no);
					bunsyoubuff[no].id = -1;
					return true;
                }

				bunsyoubuff[next].parent = parent;
				bunsyoubuff[parent].next = next;
            }

			//参照データがあるなら・・・
			if (bunsyou_pooint != -1)
            {
				// Splices the slot in front of the current free head, patching the slot before it
				// when there is one.
				bunsyoubuff[no].parent = bunsyoubuff[bunsyou_pooint].parent;
				bunsyoubuff[bunsyou_pooint].parent = no;
				bunsyoubuff[no].next = bunsyou_pooint;
				if (bunsyoubuff[no].parent > -1)
				{
					bunsyoubuff[bunsyoubuff[no].parent].next = no;
				}

                setPointBunsyouemon(no);
            }else
            {
				// No free head means all 40 slots were used, so the slot is appended after end and
				// becomes the only free slot.
				bunsyoubuff[bunsyou_end].next = no;
				bunsyoubuff[no].parent = bunsyou_end;
				bunsyoubuff[no].next = -1;
                setPointBunsyouemon(no);
            }

			// id -1 marks the slot dead for the count, sort and compaction routines.
			bunsyoubuff[no].id = -1;

			return true;
		}

		/// <summary>
		/// ○以下のコードを入力して、今あるデータ数を取得します。
		/// </summary>
		///	<returns>データ数</returns>
		public int getNowBunsyouemonNum()
		{
			// Counts records by following next from start to end, not by checking ids. Example:
			// start 0 with 0 -> 1 -> 2 and end 2 gives 3; start -1 gives 0. salvageBunsyou
			// compares this number with the count of live ids.
			int buff_start = getStartBunsyouemon();
			int buff_end;
			int data = 0;

			if (buff_start == -1)
			{
				return data;
			}

			data++;

			buff_end = getEndBunsyouemon();

			while (buff_start != buff_end)
			{

				buff_start = bunsyoubuff[buff_start].next;
				// A broken link ends the count early instead of running past the chain.
				if (buff_start == -1)
				{
					break;
				}
				data++;
			}

			return data;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報バッファの順番を揃えます
		/// </summary>
		/// <param name="sort">sortのグループはBUNSYOUSORTを参考にして下さい</param>
		public void setBunsyouemonSort(BUNSYOUSORT sort)
		{
			bunsyouSort(sort);
		}

        /// <summary>
        /// ○以下のコードを入力して、閲覧者情報バッファに情報を書き込みます。
        /// </summary>
        /// <param name="point">ポイントの位置</param>
        public bool writeBunsyouemon(int point = -1)
		{
			//バッファ数オーバーしていたら終了
			int nbcout = getNowBunsyouemonNum();

			// Copies the staged record from setBunsyouData into the free head. Without a position,
			// or when the list is empty, the record is appended after end. A position from 0 to 38
			// inserts it before the record that many steps from start. Returns false when 40
			// records are linked or point is above 38.
			if (nbcout >= bunsyoubuff_max)
			{
				return false;
			}

			//開始ポイントがNULLならポインターの位置に開始位置を作る
			int i;

			// An empty list starts at the free head, so the append below makes that slot both
			// start and end.
			if (nbcout == 0)
			{
				bunsyou_start = bunsyou_pooint;
			}

			//ポイントの位置決めがされているのかどうか
			if (point > -1)
			{
				if (point > 38)
				{
					return false;
    
				}else 
                {
					// When start equals the free head the list is empty, so positional insertion
					// is skipped and the record is appended.
					if (bunsyou_start != bunsyou_pooint)
					{
						int bso;
						bso = bunsyou_start;
						// Walks point steps from start. When point equals the record count this
						// lands exactly on the free head, and the code falls through to the plain
						// append below.
						for (i = 0; i < point; i++)
						{
							bso = bunsyoubuff[bso].next;
                        }

						// Point 0: the free head is taken out of the chain and placed before
						// start, becoming the new start, and the slot after it becomes the free
						// head.
						if (bso == bunsyou_start)
						{
							if (bunsyoubuff[bunsyou_pooint].next == -1)
							{
								bunsyoubuff[bunsyoubuff[bunsyou_pooint].parent].next = -1;
							}else
                            {
								bunsyoubuff[bunsyoubuff[bunsyou_pooint].parent].next = bunsyoubuff[bunsyou_pooint].next;
								bunsyoubuff[bunsyoubuff[bunsyou_pooint].next].parent = bunsyoubuff[bunsyou_pooint].parent;
                            }
							// The free head's parent is the last used record, so end is set to it
							// again once the free head leaves that position.
							bunsyou_end = bunsyoubuff[bunsyou_pooint].parent;

							bunsyoubuff[bunsyou_start].parent = bunsyou_pooint;
							int next = bunsyoubuff[bunsyou_pooint].next;
							bunsyoubuff[bunsyou_pooint].next = bunsyou_start;

							bunsyou_start = bunsyou_pooint;

							writeBunsyouemon_sub(bunsyou_pooint);
							bunsyou_pooint = next;
							return true;

                        }
						// Inserts before bso. Example: used 0 -> 1 -> 2, free 3 -> 4, point 1.
						// Slot 3 is unlinked (2 -> 4) and placed between 0 and 1, giving 0 -> 3 ->
						// 1 -> 2 -> 4. Slot 3 is written, 4 becomes the free head and end stays 2.
						if (bso != bunsyou_pooint)
						{
							if (bunsyoubuff[bunsyou_pooint].parent != -1)
							{
								bunsyoubuff[bunsyoubuff[bunsyou_pooint].parent].next = bunsyoubuff[bunsyou_pooint].next;
							}
							if (bunsyoubuff[bunsyou_pooint].next != -1)
							{
								bunsyoubuff[bunsyoubuff[bunsyou_pooint].next].parent = bunsyoubuff[bunsyou_pooint].parent;
							}

							int temp = bunsyoubuff[bunsyou_pooint].parent;
							bunsyoubuff[bunsyou_pooint].parent = bunsyoubuff[bso].parent;
							bunsyoubuff[bso].parent = bunsyou_pooint;

							bunsyoubuff[bunsyoubuff[bunsyou_pooint].parent].next = bunsyou_pooint;

							int next = bunsyoubuff[bunsyou_pooint].next;
							bunsyoubuff[bunsyou_pooint].next = bso;

							writeBunsyouemon_sub(bunsyou_pooint);
							bunsyou_pooint = next;
							return true;
						}
					}
                }
			}

			// Append: the free head becomes end and its next becomes the free head, which is -1
			// once all 40 slots are used.
			bunsyou_end = bunsyou_pooint;
			bunsyou_pooint = bunsyoubuff[bunsyou_pooint].next;

			writeBunsyouemon_sub(bunsyou_end);
			return true;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報バッファに情報を書き込みます。
		/// </summary>
		public void writeBunsyouemon_sub(int buff_no)
		{
			// Copies every field of the staged record into the slot, then stamps the running
			// serial and increments it; compareSerial sorts by these serials.
			bunsyoubuff[buff_no].id = bunsyou_data.id;
			bunsyoubuff[buff_no].field_no = bunsyou_data.field_no;
			bunsyoubuff[buff_no].view_id = bunsyou_data.view_id;
			bunsyoubuff[buff_no].view_sheet_name = bunsyou_data.view_sheet_name;
			bunsyoubuff[buff_no].name_sheet = bunsyou_data.name_sheet;
			bunsyoubuff[buff_no].name_id = bunsyou_data.name_id;
			bunsyoubuff[buff_no].race_name = bunsyou_data.race_name;
			bunsyoubuff[buff_no].place_name = bunsyou_data.place_name;
			bunsyoubuff[buff_no].bg_name = bunsyou_data.bg_name;
			bunsyoubuff[buff_no].main_sheet = bunsyou_data.main_sheet;
			bunsyoubuff[buff_no].main_id = bunsyou_data.main_id;
			for(int i = 0; i < bunsyoubuff[buff_no].kataribe_text.Length;i++)
            {
				bunsyoubuff[buff_no].kataribe_text[i] = bunsyou_data.kataribe_text[i];
            }

			bunsyoubuff[buff_no].sireal_no = bunsyou_sireal;
			bunsyou_sireal++;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報からメニューを閉じる際に呼ばれるメソッド
		/// </summary>
		public void finishBunsyouemon(int no)
		{


			// Runs the stored callback if there is one, then clears it, so each
			// setBunsyouemonCallBack fires at most once.
			if (bunsyoucall != null)
			{
				bunsyoucall();
			}

			bunsyoucall = null;

		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報からメニューを閉じる際に呼ばれるメソッドを決めます。
		/// </summary>
		public void setBunsyouemonCallBack(bunsyouEndCallBack becb)
		{
			bunsyoucall = becb;
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報からメニューが開く際に呼ばれるメソッド
		/// </summary>
		public void startBunsyouemon(int no)
		{

		}

		/// <summary>
		/// ○以下のコードを入力して、現在のシリアル番号を取得します。
		/// </summary>
		public uint getBunsyouSireal()
		{
			return bunsyou_sireal;
		}
		/// <summary>
		/// ○以下のコードを入力して、現在のシリアル番号を保存します。
		/// </summary>
		/// <param name="sire">シリアル番号</param>
		public void setBunsyouSireal(uint sire)
		{
			bunsyou_sireal = sire;
		}


		/// <summary>
		/// ○以下のコードを入力して、閲覧者内部バッファの値を取得します。
		/// </summary>
		/// <returns>閲覧者データの値</returns>
		public void getBunsyouData(ref BUNSYOEMON bun)
		{
			bun = bunsyou_data;
        }

		/// <summary>
		/// ○以下のコードを入力して、閲覧者内部バッファの値を保存します。
		/// </summary>
		/// <param name="bun">閲覧者データの値</param>
		public void setBunsyouData(ref BUNSYOEMON bun)
		{
			// Copies field by field into the staging record used by writeBunsyouemon_sub; bun must
			// carry at least 10 text lines, the count copied here.
			bunsyou_data.id = bun.id;
			bunsyou_data.field_no = bun.field_no;
			bunsyou_data.view_id = bun.view_id;
			bunsyou_data.view_sheet_name = bun.view_sheet_name;
			bunsyou_data.name_sheet = bun.name_sheet;
			bunsyou_data.name_id = bun.name_id;
			bunsyou_data.race_name = bun.race_name;
			bunsyou_data.place_name = bun.place_name;
			bunsyou_data.bg_name = bun.bg_name;
			bunsyou_data.main_sheet = bun.main_sheet;
			bunsyou_data.main_id = bun.main_id;
			for (int i = 0; i < xeleptter_one_buffer_cout; i++)
            {
				bunsyou_data.kataribe_text[i] = bun.kataribe_text[i];
            }
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報バッファの先頭から詰めなおしを行います。
		/// </summary>
		/// <returns>詰め直しが発生していたらtrue、していなければfalse</returns>
		public bool salvageBunsyou()
		{
			// Compacts the chain so that live records come first, then every dead slot, with the
			// free head at the lowest-index dead slot. Returns false without changes when the
			// number of live ids equals the linked count.
			bool[] flag = new bool[bunsyoubuff.Length];
			int[] temp = new int[bunsyoubuff.Length];

			int i;
			int start = getStartBunsyouemon();
			int end = getEndBunsyouemon();

			//開始ポイントがなかったら初期化
			if (start == -1 && end == -1)
			{
				// Empty list: rebuilds the initial chain but keeps the serial running.
				uint sire = getBunsyouSireal();
				bunshouInit();
				setBunsyouSireal(sire);
				return true;
			}

			//バッファクリア
			for (i = 0; i < bunsyoubuff.Length; i++)
			{
				flag[i] = false;
				temp[i] = -1;
			}

			//詰めなおしが必要かどうかのチェック
			int liveCount = salvageLiveBunsyouDataNum();
			int nowBufferCount = getNowBunsyouemonNum();

			// Every live record is already in the start..end run, so nothing needs relinking.
			if (liveCount == nowBufferCount)
			{
				return false;
			}

			//詰めなおしが必要なので、
			//死んでいるバッファを見つける

			for (i = 0; i < bunsyoubuff.Length; i++)
			{
				// Flags every live slot; the walk below clears the flag of each live slot it
				// reaches.
				if (bunsyoubuff[i].id > -1)
				{
					flag[i] = true;
				}else
				{
					flag[i] = false;
				}
			}

			//死んでいるバッファをつかまえておく
			//初期値は最終点の直近にいれて、次からの繋がり状況を変える。
			int n = -1;

			// Walks the whole chain from start. Live records stay linked and lose their flag; dead
			// ones are unlinked from their neighbours. Afterwards the chain holds only live
			// records, n is the last slot visited, and a flag still set marks a live slot the
			// chain never reached.
			while (start != -1)
			{
				n = start;
				if (bunsyoubuff[start].id > -1)
				{
					flag[start] = false;
				}else
                {
					if (bunsyoubuff[start].parent != -1)
					{
						bunsyoubuff[bunsyoubuff[start].parent].next = bunsyoubuff[start].next;
					}else
                    {
						setStartBunsyouemon(bunsyoubuff[start].next);
					}
					if (bunsyoubuff[start].next != -1)
					{
						bunsyoubuff[bunsyoubuff[start].next].parent = bunsyoubuff[start].parent;
					}
					
                }

				start = bunsyoubuff[start].next;
			}

			//死んでいるバッファのつなげ直し

			liveCount = salvageBunsyou_sub2(ref flag);

			// Appends the live slots the walk missed after n, in index order; start++ makes each
			// search begin after the slot just linked.
			start = 0;
			for (i = 0; i < liveCount; i++)
            {
				start = salvageBunsyou_sub1(start, ref flag);
				bunsyoubuff[n].next = start;
				bunsyoubuff[start].parent = n;
				bunsyoubuff[start].next = -1;
				n = start;
				start++;
            }

			// The last live slot linked is the new end.
			setEndBunsyouemon(n);

			//死んでいるバッファをつなげる

			start = 0;

			// Appends every dead slot after end in index order, and the first becomes the free
			// head. Example: with slots 1 and 5 dead the chain ends ... -> end -> 1 -> 5, and the
			// free head is 1.
			for(i = 0;i < bunsyoubuff.Length; i++)
            {
				if(bunsyoubuff[i].id == -1)
                {
					if(start == 0)
                    {
						setPointBunsyouemon(i);
                    }

					bunsyoubuff[n].next = i;
					bunsyoubuff[i].parent = n;
					bunsyoubuff[i].next = -1;
					n = i;
					start++;
                }
            }

			return true;
		}

		/// <summary>
		/// ○以下のコードを入力して、指定位置以降で最初にフラグの立っている番号を取得します。
		/// </summary>
		private int salvageBunsyou_sub1( int start , ref bool[] flag)
        {
			// Returns the first flagged index at or after start, or -1 when none is flagged.
			int retu = -1;
			int i;
			for(i = start;i < bunsyoubuff.Length; i++)
            {
				if(flag[i])
                {
					retu = i;
					break;
                }
            }
			return retu;
        }

		/// <summary>
		/// ○以下のコードを入力して、フラグの立っている数を数えます。
		/// </summary>
		private int salvageBunsyou_sub2( ref bool[] flag)
        {
			int retu = 0;
			int i;

			for(i = 0;i < bunsyoubuff.Length;i++)
            {
				if(flag[i])
                {
					retu++;
                }
            }

			return retu;
        }

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報バッファの生存数を求めます。
		/// </summary>
		private int salvageLiveBunsyouDataNum()
        {
			int retu = 0;
			// Counts every slot whose id is above -1, linked or not.
			for(int i = 0;i < bunsyoubuff.Length;i++)
            {
				if(bunsyoubuff[i].id > -1)
                {
					retu++;
                }
            }

			return retu;
        }

		//----決まった情報を書き出します
		/// <summary>
		/// ○以下のコードを入力して、メニューの財宝・重さ・持ち時間を更新します
		/// </summary>
		public void setNumbers()
		{
			int now;
			short light = 0;

			// Each value is redrawn only when it differs from its cache. While the "Gold Bangle"
			// flag is above 0, the gold text is built with 4 as numToText's second argument
			// instead of 3.
			now = sys.getItemNum("Gold");
			if (now != bar_gold_bk)
			{
				sys.getFlag(sys.SeetNametoNo("02Items"), "Gold Bangle", ref light);
				if (light > 0)
				{
					bar_gold.text = L2Math.numToText(now, 4);
				}else
				{
					bar_gold.text = L2Math.numToText(now, 3);
				}
				
				bar_gold_bk = now;
			}

			now = sys.getItemNum("Weight");
			if (now != bar_wait_bk)
			{
				bar_wait.text = L2Math.numToText(now, 3);
				bar_wait_bk = now;
			}

			// Play time is refreshed here too, so the whole bar is current when the menu opens.
			setMenubarTimes();
		}

		/// <summary>
		/// ○以下のコードを入力して、メニューバーの時間を更新します
		/// </summary>
		public void setMenubarTimes()
		{
			short now = 0;

			// Hours use 3 as numToText's second argument, minutes and seconds use 2. Each field is
			// rewritten only when its flag value changes, and run() calls this every frame.
			now = hourFlg.flagValue;
			if (bar_time_h_bk != now)
			{
				bar_time_h.text = L2Math.numToText(now, 3);
				bar_time_h_bk = now;
			}
			now = minFlag.flagValue;
			if (bar_time_m_bk != now)
			{
				bar_time_m.text = L2Math.numToText(now, 2);
				bar_time_m_bk = now;
			}
			now = secFlag.flagValue;
			if (bar_time_s_bk != now)
			{
				bar_time_s.text = L2Math.numToText(now, 2);
				bar_time_s_bk = now;
			}

		}

		/// <summary>
		/// ○以下のコードを入力して、メニュータイトルを更新します
		/// </summary>
		private void barTitleTexts()
		{
			// Labels come from the "menu" sheet of the system text script; menuOpen2 calls this on
			// every open.
			bar_title_name[(int)MENUOBJECT.item].text = sys.getMojiText(false, "menu", "tab_Item", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.app].text = sys.getMojiText(false, "menu", "tab_App", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.text].text = sys.getMojiText(false, "menu", "tab_Text", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.snap].text = sys.getMojiText(false, "menu", "tab_Snap", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.mantra].text = sys.getMojiText(false, "menu", "tab_Mantra", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.music].text = sys.getMojiText(false, "menu", "tab_Music", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.book].text = sys.getMojiText(false, "menu", "tab_Book", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.report].text = sys.getMojiText(false, "menu", "tab_Report", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.skull].text = sys.getMojiText(false, "menu", "tab_Skull", mojiScriptType.system);
			bar_title_name[(int)MENUOBJECT.config].text = sys.getMojiText(false, "menu", "tab_Config", mojiScriptType.system);
		}

		/// <summary>
		/// プレイヤーのグラフィックを更新する
		/// </summary>
		private void setMenuPlayerGraphics()
		{
			// The sprite name is "charabg_" plus the current character number; character 2, for
			// example, loads charabg_2 from Textures/chara_symbol.
			title_char.sprite = L2Math.Load("Textures/chara_symbol", "charabg_" + sys.getNowCharNo());
		}

		/// <summary>
		/// メニューのタイトル画面のテキストを更新する
		/// </summary>
		private void setMenuTitle(MENUOBJECT mo)
		{
			// Each page maps in order to icons menu icons_1 to menu icons_10 and to its title
			// text. Any other value, non included, shows icon 0 and "unknown".
			switch (mo)
			{
				case MENUOBJECT.item:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_1");
					title_text.text = sys.getMojiText(false, "menu", "title_Item", mojiScriptType.system);
					break;
				case MENUOBJECT.app:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_2");
					title_text.text = sys.getMojiText(false, "menu", "title_App", mojiScriptType.system);
					break;
				case MENUOBJECT.text:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_3");
					title_text.text = sys.getMojiText(false, "menu", "title_Text", mojiScriptType.system);
					break;
				case MENUOBJECT.snap:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_4");
					title_text.text = sys.getMojiText(false, "menu", "title_Snap", mojiScriptType.system);
					break;
				case MENUOBJECT.mantra:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_5");
					title_text.text = sys.getMojiText(false, "menu", "title_Mantra", mojiScriptType.system);
					break;
				case MENUOBJECT.music:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_6");
					title_text.text = sys.getMojiText(false, "menu", "title_Music", mojiScriptType.system);
					break;
				case MENUOBJECT.book:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_7");
					title_text.text = sys.getMojiText(false, "menu", "title_Book", mojiScriptType.system);
					break;
				case MENUOBJECT.report:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_8");
					title_text.text = sys.getMojiText(false, "menu", "title_Report", mojiScriptType.system);
					break;
				case MENUOBJECT.skull:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_9");
					title_text.text = sys.getMojiText(false, "menu", "title_Skull", mojiScriptType.system);
					break;
				case MENUOBJECT.config:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_10");
					title_text.text = sys.getMojiText(false, "menu", "title_Config", mojiScriptType.system);
					break;
				default:
					title_icon.sprite = L2Math.Load("Textures/menu icons", "menu icons_0");
					title_text.text = "unknown";
					break;
			}
		}

		// ソフトの常駐関連
		public void setSoftSet(int set_no)
		{
			// Selects which of the three sets isNowSoftSet reports; there is no range check, so
			// only 0 to 2 are valid.
			setNow = set_no;
		}

		public int isNowSoftSet()
		{
			return setNow;
		}

		public bool setSoftLive(int set_no, ItemDatabaseSystem.ItemNames item, bool set_flag)
		{
			// The soft index is the item value minus 77, so values 77 to 100 are accepted.
			// Example: value 80 sets index 3. Values above 100 or below 77 return false and change
			// nothing.
			if ((int)item > 100)
			{
				return false;
			}

			int soft_index = (int)item - 77;

			if (soft_index < 0)
			{
				return false;
			}

			softlive[set_no][soft_index] = set_flag;

			return true;
		}

		public bool setSoftLive(int set_no, int soft_no, bool set_flag)
		{
			// Takes a soft index directly, with no range check.
			softlive[set_no][soft_no] = set_flag;

			return true;
		}

		public void setSoftLiveData(int set_no, int[] livesofts)
		{
			// Copies livesofts into the set's position table; livesofts may not be longer than the
			// SOFTID count.
			for (int i = 0; i < livesofts.Length; i++)
			{
				soft_nos[set_no][i] = livesofts[i];
			}
		}

		public int[] getSoftLiveData(int set_no)
		{
			// Returns the set's own array, so a caller's changes go straight into this class.
			return soft_nos[set_no];
		}

		public bool setSoftLiveDataOne(int set_no, int pos_no, ItemDatabaseSystem.ItemNames item)
		{
			// Stores the same minus-77 soft index as setSoftLive at position pos_no.
			if ((int)item > 100)
			{
				return false;
			}

			int soft_index = (int)item - 77;

			if (soft_index < 0)
			{
				return false;
			}

			soft_nos[set_no][pos_no] = soft_index;

			return true;
		}

		public bool[] getSoftLive(int set_no)
		{
			return softlive[set_no];
		}

		public bool isSoftLive(int set_no, ItemDatabaseSystem.ItemNames item)
		{
			// Same minus-77 mapping with no range check, so item must be a soft item.
			int al = (int)item - 77;

			return softlive[set_no][al];
		}

		public bool[][] getSoftLiveData()
		{
			return softlive;
		}

		//----セーブ・ロードからのソフト剥奪ルーチン
		public void allUnEquipSoft()
		{
			// Clears the equip flag of each soft by name; a name missing from the item sheet is
			// ignored by unEquipItem.
			unEquipItem("Xelputter");
			unEquipItem("G Map");
			unEquipItem("G Street");
			unEquipItem("TextTrax");
			unEquipItem("R Book");
			unEquipItem("Mantra");
			unEquipItem("Guild");
			unEquipItem("Research");
			unEquipItem("Enga Musica");
			unEquipItem("Beo Eg-Lana");
			unEquipItem("Alarm");
			unEquipItem("Snapshots");
			unEquipItem("Skull");
			unEquipItem("Race Reader");
			unEquipItem("Death Village");
			unEquipItem("R and C");
			unEquipItem("Capstar II");
			unEquipItem("L House Moving");
			unEquipItem("Mekuri Master");
			unEquipItem("Bounce Shot");
			unEquipItem("Miracle Witch");
			unEquipItem("Future DC");
			unEquipItem("La-Mulana");
			unEquipItem("La-Mulana2");
		}


		//----メニューバの色を変える
		public void setLighting(MENUOBJECT mo)
		{
			int menuNum = Enum.GetNames(typeof(MENUOBJECT)).Length;

			//一つ前に光ってるObjを暗くしておく
			//直リで持ってる人がいるのは知ってる。けど、性能のため

			int i;
			// Dims only the first lit tab and stops, then lights mo. A tab dimmed by
			// allBarLightOffset still has its flag set, so this loop still finds it and clears it.
			for (i = 0; i < menuNum; i++)
			{
				if (bar_light[i])
				{
					bar_titles[i].color = c_gray;
					bar_light[i] = false;
					break;
				}
			}

			//目的のMENUをいじる。
			bar_titles[(int)mo].color = c_white;
			bar_light[(int)mo] = true;

		}

		//----すべて暗く・明るく
		private void allBarLightOff()
		{
			// Dims every tab and both arrows and clears every light flag.
			bar_titles[(int)MENUOBJECT.item].color = c_gray;
			bar_light[(int)MENUOBJECT.item] = false;
			bar_titles[(int)MENUOBJECT.app].color = c_gray;
			bar_light[(int)MENUOBJECT.app] = false;
			bar_titles[(int)MENUOBJECT.text].color = c_gray;
			bar_light[(int)MENUOBJECT.text] = false;
			bar_titles[(int)MENUOBJECT.snap].color = c_gray;
			bar_light[(int)MENUOBJECT.snap] = false;
			bar_titles[(int)MENUOBJECT.mantra].color = c_gray;
			bar_light[(int)MENUOBJECT.mantra] = false;
			bar_titles[(int)MENUOBJECT.music].color = c_gray;
			bar_light[(int)MENUOBJECT.music] = false;
			bar_titles[(int)MENUOBJECT.book].color = c_gray;
			bar_light[(int)MENUOBJECT.book] = false;
			bar_titles[(int)MENUOBJECT.report].color = c_gray;
			bar_light[(int)MENUOBJECT.report] = false;
			bar_titles[(int)MENUOBJECT.skull].color = c_gray;
			bar_light[(int)MENUOBJECT.skull] = false;
			bar_titles[(int)MENUOBJECT.config].color = c_gray;
			bar_light[(int)MENUOBJECT.config] = false;
			bar_titles[(int)MENUOBJECT.lArrow].color = c_gray;
			bar_light[(int)MENUOBJECT.lArrow] = false;
			bar_titles[(int)MENUOBJECT.rArrow].color = c_gray;
			bar_light[(int)MENUOBJECT.rArrow] = false;

		}

		private void allBarLightOffset()
		{
			int menuNum = Enum.GetNames(typeof(MENUOBJECT)).Length;

			int i;
			for (i = 0; i < menuNum; i++)
			{
				// Dims the lit tab but keeps its flag, so setLighting later finds it and clears
				// the flag before lighting the new tab.
				if (bar_light[i])
				{
					bar_titles[i].color = c_gray;
				}
			}
		}

		//----スイッチが切り替わったときに実行されるコード１
		// 読むものを目の前に置く。
		//-------------------------------------------------------
		public void setUpSekihi(bool color_f, int sheet_no, int line_no, string langage, int raceno, int placeno, Texture BG)
		{
			// Stores the tablet arguments because setUpSekihi2 only runs later, as the mam
			// callback, once the open animation reaches state 100.
			sekihi_bk_color_f = color_f;
			sekihi_bk_sheet_no = sheet_no;
			sekihi_bk_line_no = line_no;
			sekihi_bk_langage = langage;
			sekihi_bk_raceno = raceno;
			sekihi_bk_placeno = placeno;
			sekihi_bk_BG = BG;

			// Arms the open animation at state 0, with setUpSekihi2 as the finishing step.
			masta = 0;
			mam = setUpSekihi2;

			sys.setMenuAnimeState(OPENMENU.openAnime);
			sys.setSysFlag(SYSTEMFLAG.MENUOPEN);
			sys.setSysFlag(SYSTEMFLAG.SEKIHIBREK);
            // The first step runs now with sound 38. Later steps come from run() while the menu
            // state is openAnime with the default 33, but the sound only plays in state 0.
            openMenuAnimation(38);
		}

		private void setUpSekihi2()
		{
			setMenuFrame(true);
			sys.setMenuAnimeState(OPENMENU.open);
			sekihiobj.setUpSekihi(sekihi_bk_color_f, sekihi_bk_sheet_no, sekihi_bk_line_no, sekihi_bk_langage, sekihi_bk_raceno, sekihi_bk_placeno, sekihi_bk_BG);
		}

		//----スイッチが切り替わったときに実行されるコード２
		// ページが終了
		//-------------------------------------------------------
		public void closeSekihiMenuFrame()
		{
			// Starts the close animation now. run() continues it while the menu state is
			// closeAnime, and closeSekihiMenuFrame2 clears the flags and hides the frame at the
			// end.
			masta = 0;
			mam = closeSekihiMenuFrame2;

			sys.setMenuAnimeState(OPENMENU.closeAnime);
			closeMenuAnimation();
		}
		public void closeSekihiMenuFrame2()
		{
			sys.delSysFlag(SYSTEMFLAG.SEKIHIBREK);
			sys.setMenuAnimeState(OPENMENU.close);
			sys.delSysFlag(SYSTEMFLAG.MENUOPEN);
			setMenuFrame(false);
		}

		//----カメラ参照アクシス
		public Camera getMenuCamera()
		{
			return menucam;
		}

		// 外部からの参照ルーチン
		//----カメラのOn・Off
		public void setMenuCameraActive(bool flag)
		{
			// Does nothing on the title screen. Turning the camera on is deferred through dmcb
			// with a count of 2: run() lowers it to 1, then to 0 on its second call, and invokes
			// menuCameraActive. A new request replaces any pending callback. Turning the camera
			// off happens at once.
			if (sys.getSysFlag(SYSTEMFLAG.TITLENOW) == 0)
			{
				if (flag)
				{
					dmcb = menuCameraActive;
					dmcb_count = 2;
				}else
				{
					sys.getL2SystemCore().setMenuCameraActive(flag);
				}
			}
		}

		public void menuCameraActive()
		{
			sys.getL2SystemCore().setMenuCameraActive(true);
		}

		/// <summary>
		/// メニューを開いているかどうかのチェック
		/// </summary>
		/// <param name="flag"></param>
		public void setMenuCameraActiveOLD(bool flag)
		{
			sys.getL2SystemCore().setMenuCameraActive(flag);
		}

		public bool isMenuDrawCallBack()
		{
			// True while the deferred camera enable is still pending.
			bool retu = false;
			if(dmcb != null)
            {
				retu = true;
            }

			return retu;
		}

		//----

		public void callSlideEnd()
		{
			// Ends a page switch: the old page is forgotten and run() accepts the next left/right
			// press.
			mob_old = MENUOBJECT.non;		// 古いメニュー情報の削除
			menuSlideEnd = true;			//スライド終了を報告
		}

		// メニューの制御
		public void run()
		{
			//メニュー開く際の遅延規制
			if (sys.isOpenMenu() == OPENMENU.openAnime || sys.isOpenPause() == OPENMENU.openAnime)
			{
				// run() works in a fixed order: the open/close animation step, message waits, page
				// switching, language check, the deferred callback, play time, tab slide, pause
				// screen, info bars and frame fade. The animation step runs while either the menu
				// or the pause screen is animating, because both share masta and mam.
				openMenuAnimation();
			}
			//メニュー閉じる際の遅延規制
			if (sys.isOpenMenu() == OPENMENU.closeAnime || sys.isOpenPause() == OPENMENU.closeAnime)
			{
				closeMenuAnimation();
			}
			// Counts pending messages down; it returns at once while sys reports the wait stopped.
			decXeleptterMessWait();

			//メニュー表示中はＬＲキーによるメニューの切り替えを可とする
			if (sys.isOpenMenu() == OPENMENU.open && menuSlideEnd
				&& sys.checkSysFlag(SYSTEMFLAG.MSLIDEBLOCK) == 0 && sys.checkSysFlag(SYSTEMFLAG.ITDLRBLOCK) == 0)
			{
				// A switch only happens when the menu is fully open, the previous slide has ended
				// and neither block flag is set. The new page comes from the current page's
				// leftSlide or rightSlide, setAdjust gets 2 for left and 1 for right, and the old
				// page stays in mob_old until callSlideEnd.
				MENUOBJECT now;
				//スライドLまたはスライドRボタンを押しているとき
				if (sys.getL2Keys(L2KEYS.lslide, KEYSTATE.DOWN))
				{
					now = sys.getMenuObject(mob_keep).leftSlide();
					sys.getMenuObject(now).setAdjust(2);
					sys.getMenuObject(now).StartSwitch();
					sys.getMenuObject(now).setCamera(menucam);
					setLighting(now);
					mob_old = mob_keep;
					mob_keep = now;
					setMenuTitle(mob_keep);
					localNowLangage = sys.getNowLangageNo();
					// Blocks further switches until callSlideEnd.
					menuSlideEnd = false;

					lbt.ArrowSetAction(1);	//メニューが出るときにLR矢印を光らせる処理
					
					//ここに左に移動するときの音
					sys.getL2SystemCore().seManager.playSE(null, 58);
				}
                else
                if (sys.getL2Keys(L2KEYS.rslide, KEYSTATE.DOWN))
                {
                    now = sys.getMenuObject(mob_keep).rightSlide();
                    sys.getMenuObject(now).setAdjust(1);
                    sys.getMenuObject(now).StartSwitch();
                    sys.getMenuObject(now).setCamera(menucam);
                    setLighting(now);
                    mob_old = mob_keep;
                    mob_keep = now;
                    setMenuTitle(mob_keep);
                    localNowLangage = sys.getNowLangageNo();
                    menuSlideEnd = false;
                    
                    rbt.ArrowSetAction(1);	//メニューが出るときにLR矢印を光らせる処理
                   
                    //ここに右に移動するときの音
                    sys.getL2SystemCore().seManager.playSE(null, 58);
                }
            }

			//アプリケーション(行・関数)表記をした時に、言語を変えた時の対策
			if (localNowLangage != sys.getNowLangageNo())
			{
				// localNowLangage is not updated here, so the title is rebuilt on every call until
				// the next switch or open stores the new language.
				setMenuTitle(mob_keep);
			}

			// The deferred callback fires once, when its count reaches 0, and is then cleared.
			if (dmcb != null)
			{
				dmcb_count--;
				if (dmcb_count <= 0)
				{
					dmcb();
					dmcb = null;
				}
			}

			// Play time is refreshed every frame, whether the menu is open or not; only changed
			// fields are redrawn.
			setMenubarTimes();

			moveMenuBarTitle();

			pumu.run();

			leftBarRun();
			rightBarRun();

			// The frame fade only runs after setMenuMaskFadeOut has started it.
			if (frameMaskTask)
			{
				maskTask();
			}
		}

		//-----情報
		public void setInfoBar(bool flag, bool sabun = false, float frame_sabun = 0.0f)
		{
			// Shows or hides both bars and puts them at their resting x of 282 and 802 and y 300.
			// With sabun the bars move 32 units outward and 24 units lower, then frame_sabun is
			// added to y. Example: frame_sabun 10 gives left x 250, right x 834 and y 286.
			leftinfobar.SetActive(flag);
			rightinfobar.SetActive(flag);
			infobar_live = flag;

			if (sabun)
			{
				rightinfo_sabun_x = 32;
				leftinfo_sabun_x = -32.0f;
                info_sabun_y = -24.0f + frame_sabun;
            }else
			{
				rightinfo_sabun_x = 0;
				leftinfo_sabun_x = 0;
				info_sabun_y = 0;
			}

			Vector3 vec;
			vec.x = 282 + leftinfo_sabun_x;
            vec.y = 300 + info_sabun_y;
            vec.z = 560;	//InfoBarだけはMAXより手前・・・ メニューよりも、指示書きを優先(重ならないときの値は458で仮で決めていたけど、もっと前に出る必要があった)
			leftinfobar_obj.transform.localPosition = vec;

			vec.x = 802 + rightinfo_sabun_x;
			rightinfobar_obj.transform.localPosition = vec;
		}
		public bool getInfoBar()
		{
			return infobar_live;
		}

		private void leftBarRun()
		{
			int i;
			// Reset on each call; the loop below halves it once for each step taken so far.
			float max_left = 290;	//スライドの大きさ

			// State 1 slides in toward x 570, state 2 slides back to 282, and 0 is idle; the
			// offset from 290 halves every step. Example sliding in: step 1 gives 570 - 145 = 425,
			// step 2 gives 497.5, step 9 about 569.4, and step 10 snaps to 570 and goes idle.
			// Sliding out gives 427 at step 1 and reaches 282 at step 10. leftinfo_sabun_x is
			// added throughout.
			switch (left_bar_inflag)
			{
				case 0:
					break;
				case 1:
					Vector3 v = leftinfobar_obj.transform.localPosition;
					left_bar_move_count++;
					if (left_bar_move_count < xeleptter_one_buffer_cout)
					{
						for (i = 0; i < left_bar_move_count; i++)
						{
							max_left /= 2;
						}
						v.x = left_bar_in_max_x - max_left + leftinfo_sabun_x;
						leftinfobar_obj.transform.localPosition = v;
					}else
					{
						v.x = left_bar_in_max_x + leftinfo_sabun_x;
						leftinfobar_obj.transform.localPosition = v;
						left_bar_inflag = 0;
					}
					break;
				case 2:
					v = leftinfobar_obj.transform.localPosition;
					left_bar_move_count++;
					if (left_bar_move_count < xeleptter_one_buffer_cout)
					{

						for (i = 0; i < left_bar_move_count; i++)
						{
							max_left /= 2;
						}
						v.x = (282 + max_left + leftinfo_sabun_x);
						leftinfobar_obj.transform.localPosition = v;
					}else
					{
						v.x = 282 + leftinfo_sabun_x;
						leftinfobar_obj.transform.localPosition = v;
						left_bar_inflag = 0;
					}
					break;
			}
		}

		private void rightBarRun()
		{
			int i;
			float max_right = 290;	//スライドの大きさ

			// Mirror of leftBarRun. Sliding in, the bar settles at 514, with step 1 at 514 + 145 =
			// 659; sliding out, it returns to 802, with step 1 at 802 - 145 = 657.
			switch (right_bar_inflag)
			{
				case 0:
					break;
				case 1:
					Vector3 v = rightinfobar_obj.transform.localPosition;
					right_bar_move_count++;
					if (right_bar_move_count < xeleptter_one_buffer_cout)
					{
						for (i = 0; i < right_bar_move_count; i++)
						{
							max_right /= 2;
						}
						v.x = right_bar_in_max_x + max_right + rightinfo_sabun_x;
						rightinfobar_obj.transform.localPosition = v;
					}else
					{
						v.x = right_bar_in_max_x + rightinfo_sabun_x;
						rightinfobar_obj.transform.localPosition = v;
						right_bar_inflag = 0;
					}
					break;
				case 2:
					v = rightinfobar_obj.transform.localPosition;
					right_bar_move_count++;
					if (right_bar_move_count < xeleptter_one_buffer_cout)
					{
						for (i = 0; i < right_bar_move_count; i++)
						{
							max_right /= 2;
						}
						v.x = 802 - max_right + rightinfo_sabun_x;
						rightinfobar_obj.transform.localPosition = v;
					}else
					{
						v.x = 802 + rightinfo_sabun_x;
						rightinfobar_obj.transform.localPosition = v;
						right_bar_inflag = 0;
					}
					break;
			}
		}

		public void setLeftInfoBar(string tx)
		{
			// Sets the text and restarts the slide-in from step 0; left_bar_live records that the
			// bar is in or coming in.
			left_bar_inflag = 1;
			left_bar_text.text = tx;
			left_bar_move_count = 0;
			left_bar_live = true;
		}

		public void outLeftInfoBar(int start = 0)
		{
			// Chooses the step the slide-out starts from. Fully in (state 0): step start, so start
			// 0 first shows x 427. Still sliding in: step 10 - start, so start 0 snaps to 282 on
			// the next call. Not shown: step 10, which also snaps at once.
			if (left_bar_live)
			{
				if (left_bar_inflag == 0)
				{
					left_bar_move_count = start;
				}else
				{
					left_bar_move_count = xeleptter_one_buffer_cout - start;
				}

			}
			else
			{
				left_bar_move_count = xeleptter_one_buffer_cout;
			}
			left_bar_live = false;
			left_bar_inflag = 2;
		}

		public void setRightInfoBar(string tx)
		{
			right_bar_inflag = 1;
			right_bar_text.text = tx;
			right_bar_move_count = 0;
			right_bar_live = true;
		}

		public void outRightInfoBar(int start = 0)
		{
			if (right_bar_live)
			{
				if (right_bar_inflag == 0)
				{
					right_bar_move_count = start;
				}else
				{
					right_bar_move_count = xeleptter_one_buffer_cout - start;
				}

			}
			else
			{
				right_bar_move_count = xeleptter_one_buffer_cout;
			}
			right_bar_live = false;
			right_bar_inflag = 2;
		}

		// 所持品・装備品関数
		//利便機能としてアイテムのデータを全部撤収
		public void allUnEquip()
		{
			// Needs itemEquip from the constructor; clears every flag.
			for (int i = 0; i < itemEquip.Length; i++)
			{
				itemEquip[i] = false;
			}
		}

		//装備しているかどうか
		public bool isEquipItem(string name)
		{
			// The old jewel name is mapped first, so either spelling matches. A name not on the
			// sheet reads as not equipped.
			ankNameOldToNew(ref name);
			for (int i = 0; i < itemNames.Length; i++)
			{
				if (itemNames[i] == name)
				{
					return itemEquip[i];
				}
			}

			return false;
		}

		/// <summary>
		/// ここで、機能セットも呼ぶようにしてね
		/// </summary>
		public void equipItem(string name, bool block = true)
		{
			//アンクの古い名前対策
			ankNameOldToNew(ref name);
			// With block true the name is also set as the main weapon, sub weapon or use item,
			// checked in that order, whichever mapping recognises it first. Then its flag is set;
			// a name not on the sheet sets no flag.
			if (block)
			{
				if (sys.exchengeMainWeaponNameToEnum(name) != MAINWEAPON.NON)
				{
					sys.setMainWeapon(sys.exchengeMainWeaponNameToEnum(name));
				}else if (sys.exchengeSubWeaponNameToEnumMini(name) != SUBWEAPON.NON)
				{
					sys.setSubWeapon(sys.exchengeSubWeaponNameToEnumMini(name));
				}else if (sys.exchengeUseItemNameToEnum(name) != USEITEM.NON)
				{
					sys.setUseItem(sys.exchengeUseItemNameToEnum(name));
				}
			}

			for (int i = 0; i < itemNames.Length; i++)
			{
				if (itemNames[i] == name)
				{
					itemEquip[i] = true;
					return;
				}
			}
		}

		/// <summary>
		/// 2018・3・23
		/// アンクのジュエルの呼び名が旧名と新名で二つあって、そのバージョン違いによるインベントリの不整合対策パッチ。
		/// </summary>
		/// <param name="name"></param>
		private void ankNameOldToNew(ref string name)
		{
			if(name == "A_Jewel")
			{
				name = "Ankh Jewel";
			}
		}


		//装着を解除する
		public void unEquipItem(string name)
		{
			// Null names are ignored and an unknown name changes nothing. Unlike equipItem, the
			// weapon slots in sys are left as they are.
			if (name == null)
			{
				return;
			}

			//アンクの古い名前対策
			ankNameOldToNew(ref name);

			for (int i = 0; i < itemNames.Length; i++)
			{
				if (itemNames[i] == name)
				{
					itemEquip[i] = false;
					return;
				}
			}
		}

		// 装備バッファ一時保存ルーチン
		public bool[] getItemEquipBuffer()
		{
			// Returns the flag array itself, so changes made by the caller land in this class.
			return itemEquip;
		}

		public void setItemEquipBuffer(bool[] data)
		{
			// Copies data.Length flags, so data may be shorter than the item count but not longer.
			for (int i = 0; i < data.Length; i++)
			{
				itemEquip[i] = data[i];
			}
		}

		//装備の取り出し
		public string getEquipMainWeapon()
		{
			return sys.exchengeMainWeaponEnumToName(sys.getMainWeapon());
		}

		public string getEquipSubWeapon()
		{
			return sys.exchengeSubWeaponEnumToName(sys.getSubWeapon());
		}

		public string getEquipUseItem()
		{
			return sys.exchengeUseItemEnumToName(sys.getUseItem());
		}

		//-----ここからアニメーション用（他自動開閉へ渡す予定です。）
		private void openMenuFrame()
		{
			// Lays out the visible tabs before the bar is shown, so they appear in their slots.
			createMenuBarTitles();
			menu_bar.SetActive(true);


		}

		private void closeMenuFrame()
		{
			setMenuFrame(false);
			menu_bar.SetActive(false);

		}

		public void menuOpen()
		{
			// Sets the open flag, arms menuOpen2 as the finishing step and plays the first
			// animation step now; run() carries on the animation while sys reports openAnime.
			sys.setSysFlag(SYSTEMFLAG.MENUOPEN);
			mam = menuOpen2;
			masta = 0;
			sys.getPlayer().setActionOder(PLAYERACTIONODER.menuAnime);
			openMenuAnimation();
		}

		public void menuOpen2()
		{
			// Runs when the open animation finishes. It shows the bar, opens the item page, lights
			// its tab, fills in numbers, labels, character art and title, then reports the menu
			// open. Turning the camera on waits two run() calls, through setMenuCameraActive.
			openMenuFrame();
			// Removes the leftover lit colour but keeps the flag, which setLighting below then
			// clears.
			allBarLightOffset();
			MenuObjBase temp2 = sys.getMenuObject(MENUOBJECT.item);
			temp2.setAdjust(0);
			temp2.StartSwitch();
			temp2.setCamera(menucam);
			temp2.setDraw(true);

			setMenuCameraActive(true);
			setLighting(MENUOBJECT.item);
			mob_keep = MENUOBJECT.item;
			setNumbers();
			barTitleTexts();
			setMenuPlayerGraphics();
			setMenuTitle(MENUOBJECT.item);
			localNowLangage = sys.getNowLangageNo();

			// Allows left/right switching from the first open frame.
			menuSlideEnd = true;
			sys.setupCompleteOpenMenu();
		}

		public void menuClose()
		{
			// Closes the current page and any page still sliding out, hides the bar and arms
			// menuClose2. The close animation itself is driven by run() while sys reports
			// closeAnime.
			MenuObjBase temp2 = sys.getMenuObject(mob_keep);
			temp2.EndSwitch();
			temp2.setDraw(false);
			if (mob_old != MENUOBJECT.non)
			{
				temp2 = sys.getMenuObject(mob_old);
				temp2.EndSwitch();
				temp2.setDraw(false);
				mob_old = MENUOBJECT.non;
			}

			//本文を閉じる
			menu_bar.SetActive(false);

			masta = 0;
			mam = menuClose2;
		}

		public void menuClose2()
		{
			// Final close step: camera off, frame hidden, close reported, the player's hide mode
			// reset and the open flag cleared.
			setMenuCameraActive(false);
			setMenuFrame(false);
			sys.setupCompleteCloseMenu();
			sys.getPlayer().resetHideMode();
			sys.delSysFlag(SYSTEMFLAG.MENUOPEN);

		}

		// 暗転用・システムフラグをクリアしない奴（タイトルへ行くとき用）
		public void menuCloseToTitle()
		{
			//メニューを閉じる
			MenuObjBase temp2 = sys.getMenuObject(mob_keep);
			// Same teardown as menuClose and menuClose2 in one call, with no animation, leaving
			// the open flag and the player's hide mode alone.
			temp2.EndSwitch();
			temp2.setDraw(false);
			if (mob_old != MENUOBJECT.non)
			{
				temp2 = sys.getMenuObject(mob_old);
				temp2.EndSwitch();
				temp2.setDraw(false);
				mob_old = MENUOBJECT.non;
			}

			//本文(暗転処理)を閉じる
			menu_bar.SetActive(false);
			setMenuCameraActive(false);
			setMenuFrame(false);
			sys.setupCompleteCloseMenu();

		}

		public void pauseOpen()
		{
			// Same pattern as menuOpen for the pause screen, with pauseOpen2 as the finishing
			// step.
			sys.setSysFlag(SYSTEMFLAG.ONPOUSE);
			mam = pauseOpen2;
			masta = 0;
			sys.getPlayer().setActionOder(PLAYERACTIONODER.pauseAnime);
			openMenuAnimation();
		}

		public void pauseOpen2()
		{
			// openPauseInit(0) is the normal pause; pauseOpen3 passes 1 and runs without any
			// animation.
			setInfoBar(true);
			setMenuFrame(true);
			pumu.openPauseInit(0);
			pumu.SetActive(true);
			setMenuCameraActive(true);
			sys.setupCompleteOpenPause();
		}

		//--ワープ開始用
		public void pauseOpen3()
		{

			// Warp-start entry: opens the pause screen at once and also resets the player's hide
			// mode and action order itself.
			setInfoBar(true);
			setMenuFrame(true);
			pumu.openPauseInit(1);
			pumu.SetActive(true);
			setMenuCameraActive(true);
			sys.getPlayer().resetHideMode();
			sys.getPlayer().setActionOder(PLAYERACTIONODER.pauseAnime);
			sys.setupCompleteOpenPause();
		}

		public void pauseClose()
		{
			// Hides the pause screen and info bars, reactivates the player object and arms
			// pauseClose2. A set WARPMODE is swapped for WARPMODE2, so pauseClose2 knows to skip
			// the hide-mode reset.
			pumu.closePauseEnd();
			pumu.SetActive(false);
			setMenuCameraActive(false);
			setInfoBar(false);
			sys.getPlayer().gameObject.SetActive(true);

			//ワープモードを解除
			if (sys.checkSysFlag(SYSTEMFLAG.WARPMODE) != 0)
			{
				sys.delSysFlag(SYSTEMFLAG.WARPMODE);
				sys.setSysFlag( SYSTEMFLAG.WARPMODE2);
			}

			masta = 0;
			mam = pauseClose2;
		}

		public void pauseClose2()
		{
			setMenuFrame(false);
			sys.setupCompleteClosePause();
			// WARPMODE2 is consumed here: when set it is cleared and the hide mode is left alone;
			// otherwise the hide mode is reset.
			if (sys.checkSysFlag(SYSTEMFLAG.WARPMODE2) == 0)
			{
				sys.getPlayer().resetHideMode();
			}else
			{
				sys.delSysFlag(SYSTEMFLAG.WARPMODE2);
			}

			sys.delSysFlag(SYSTEMFLAG.ONPOUSE);

		}
		//--ワープ終了用
		public void pauseClose3()
		{
			// Warp-end variant: closes the pause screen at once and clears only the pause flag;
			// camera, info bars and frame are left as they are.
			pumu.closePauseEnd();
			pumu.SetActive(false);
			sys.delSysFlag(SYSTEMFLAG.ONPOUSE);
		}




		/// <summary>
		/// フレームを表示したり、非表示に出来ます。
		/// </summary>
		public void menuOpenNF(int menu_no, bool menuflag = true)
		{
			// Opens menu object menu_no directly, with no animation or tab bar. With menuflag
			// false neither the open flag nor the camera is touched, which is how bunsyouemonOpen
			// calls it.
			if (menuflag == true)
			{
				sys.setSysFlag(SYSTEMFLAG.MENUOPEN);
				setMenuCameraActive(true);
			}

			MenuObjBase temp2 = sys.getMenuObjectNF(menu_no);
			temp2.StartSwitch();
			temp2.setCamera(menucam);
			temp2.setDraw(true);

		}

		/// <summary>
		/// 表示を切り替えます
		/// </summary>
		public void setMenuFrame(bool flag)
		{
			// Showing resets the canvas alpha to 1, undoing a finished fade, and picks the MSX3p
			// or MSX3 frame image from sys.isMsx3p(); hiding leaves both untouched.
			menu_frame.SetActive(flag);

			if (flag)
			{
                menuframecanvasgroup.alpha = 1f;

                if (sys.isMsx3p())
                {
                    mframe_msx3p.SetActive(true);
                    mframe_msx3.SetActive(false);
                }else
                {
                    mframe_msx3p.SetActive(false);
                    mframe_msx3.SetActive(true);
                }
			}
		}

		public void menuCloseNF(int menu_no)
		{
			// Counterpart of menuOpenNF that turns the camera off and clears the open flag on
			// every call.
			MenuObjBase temp2 = sys.getMenuObjectNF(menu_no);
			temp2.EndSwitch();
			temp2.setDraw(false);
			setMenuCameraActive(false);
			sys.delSysFlag(SYSTEMFLAG.MENUOPEN);
		}

		//目線液晶モデルを開く（メニュー扱いにならないのと、フェードが起きないので注意)
		public void bunsyouemonOpen(BUNSYOUTYPE type)
		{
			// Menu object 4 gets the message "w" for any type; only the four listed types go on to
			// open it, and none of them sets the open flag.
			MenuObjBase temp2 = sys.getMenuObjectNF(4);
			temp2.setMess("w");
			switch (type)
			{
				case BUNSYOUTYPE.kataribe:
					menuOpenNF(4, false);
					break;
				case BUNSYOUTYPE.shop:
					menuOpenNF(4, false);
					break;
				case BUNSYOUTYPE.sekihi:
					menuOpenNF(4, false);
					break;
				case BUNSYOUTYPE.snap:
					menuOpenNF(4, false);
					break;
				default:
					break;
			}

		}

		//目線液晶モデルを閉じる
		public void bunsyouemonClose()
		{
			MenuObjBase temp2 = sys.getMenuObjectNF(4);
			temp2.EndSwitch();
			temp2.setDraw(false);
			setMenuCameraActive(false);
		}

		// メニュートリガー
		private void initMenuLive()
		{
			// Starting tab set: item, app and config visible, the rest hidden until setMenuLive
			// turns them on.
			startMenuFlag[(int)MENUOBJECT.item] = true;
			startMenuFlag[(int)MENUOBJECT.app] = true;
			startMenuFlag[(int)MENUOBJECT.text] = false;
			startMenuFlag[(int)MENUOBJECT.snap] = false;
			startMenuFlag[(int)MENUOBJECT.mantra] = false;
			startMenuFlag[(int)MENUOBJECT.music] = false;
			startMenuFlag[(int)MENUOBJECT.book] = false;
			startMenuFlag[(int)MENUOBJECT.report] = false;
			startMenuFlag[(int)MENUOBJECT.skull] = false;
			startMenuFlag[(int)MENUOBJECT.config] = true;
		}
		public void setMenuLive(MENUOBJECT mo, bool flag)
		{
			// Only text, snap, mantra, music, book, report and skull can change. The old
			// visibility is saved first, so changeMenuBarTitle can slide tabs that were shown and
			// snap new ones. Other values change nothing but still rebuild the bar.
			switch (mo)
			{
				case MENUOBJECT.text:
					beforActive_flag[(int)MENUOBJECT.text] = startMenuFlag[(int)MENUOBJECT.text];
					startMenuFlag[(int)MENUOBJECT.text] = flag;
					break;
				case MENUOBJECT.snap:
					beforActive_flag[(int)MENUOBJECT.snap] = startMenuFlag[(int)MENUOBJECT.snap];
					startMenuFlag[(int)MENUOBJECT.snap] = flag;
					break;
				case MENUOBJECT.mantra:
					beforActive_flag[(int)MENUOBJECT.mantra] = startMenuFlag[(int)MENUOBJECT.mantra];
					startMenuFlag[(int)MENUOBJECT.mantra] = flag;
					break;
				case MENUOBJECT.music:
					beforActive_flag[(int)MENUOBJECT.music] = startMenuFlag[(int)MENUOBJECT.music];
					startMenuFlag[(int)MENUOBJECT.music] = flag;
					break;
				case MENUOBJECT.book:
					beforActive_flag[(int)MENUOBJECT.book] = startMenuFlag[(int)MENUOBJECT.book];
					startMenuFlag[(int)MENUOBJECT.book] = flag;
					break;
				case MENUOBJECT.report:
					beforActive_flag[(int)MENUOBJECT.report] = startMenuFlag[(int)MENUOBJECT.report];
					startMenuFlag[(int)MENUOBJECT.report] = flag;
					break;
				case MENUOBJECT.skull:
					beforActive_flag[(int)MENUOBJECT.skull] = startMenuFlag[(int)MENUOBJECT.skull];
					startMenuFlag[(int)MENUOBJECT.skull] = flag;
					break;
			}
			changeMenuBarTitle();
		}

		public void getMenuLiveSL(MENUOBJECT mo, out bool b1, out bool b2)
		{
			// Pairs with setMenuLiveSL to read and write both visibility arrays for one tab.
			b1 = startMenuFlag[(int)mo];
			b2 = beforActive_flag[(int)mo];
		}

		public void setMenuLiveSL(MENUOBJECT mo, bool b1, bool b2)
		{
			startMenuFlag[(int)mo] = b1;
			beforActive_flag[(int)mo] = b2;
		}

		//タイトルのバー（右上にある）を作りなおし
		public void createMenuBarTitles()
		{
			int i;
			int now = 1;		//ずれ幅

			// Places the visible tabs among indexes 1 to 10 in slot order with no slide: the first
			// visible tab goes to bar_ini_pos_x[1], the second to [2], and so on. Hidden tabs are
			// deactivated.
			for (i = 1; i < 11; i++)
			{
				if (startMenuFlag[i])
				{
					bar_title_obj[i].SetActive(true);
					Vector3 v = bar_pos[i].position;
					v.x = bar_ini_pos_x[now];		//アイテムを取る。
					bar_pos[i].position = v;
					now++;
				}else
				{
					bar_title_obj[i].SetActive(false);
				}
			}
		}

		//タイトルのバー（右上にある）を状況に応じて再構築
		public void changeMenuBarTitle()
		{
			int i;
			int now = 1;		//ずらす幅

			// Animated form of createMenuBarTitles. A tab that was hidden snaps to its slot; one
			// already shown only gets a target and slides there over bar_move_frame_time (5)
			// frames in moveMenuBarTitle. beforActive_flag is then set to the new visibility.
			for (i = 1; i < 11; i++)
			{
				if (startMenuFlag[i])
				{
					bar_title_obj[i].SetActive(true);
					if (!beforActive_flag[i])
					{
						bar_next_pos_x[i] = bar_ini_pos_x[now];
						Vector3 v = bar_pos[i].position;
						v.x = bar_ini_pos_x[now];
						bar_pos[i].position = v;
					}else
					{
						bar_next_pos_x[i] = bar_ini_pos_x[now];
					}
					beforActive_flag[i] = true;
					now++;
				}else
				{
					bar_title_obj[i].SetActive(false);
					beforActive_flag[i] = false;  //バックアップを消す
				}
			}

			bar_move_count = bar_move_frame_time;
		}

		//タイトルのバー（右上にある）を状況に応じて動かす
		public void moveMenuBarTitle()
		{
			int i;

			// Each frame moves a tab by the remaining distance divided by the frames left, so it
			// moves in equal steps, and the last frame sets the target exactly. Example: 100 units
			// over 5 frames moves 20 per frame.
			if (bar_move_count > 0)
			{
				for (i = 1; i < 11; i++)
				{
					if (startMenuFlag[i])
					{
						float temp;
						if (bar_move_count == 1)
						{
							Vector3 v = bar_pos[i].position;
							v.x = bar_next_pos_x[i];		//アイテムを取る。
							bar_pos[i].position = v;
						}else {
							temp = (bar_next_pos_x[i] - bar_pos[i].position.x) / ((float)(bar_move_count));
							Vector3 v = bar_pos[i].position;
							v.x += temp;		//アイテムを取る。
							bar_pos[i].position = v;
						}
					}
				}
				bar_move_count--;
			}
		}

		//ボタンを押した時に行く先を確かめる
		public MENUOBJECT getRightSideMenu(MENUOBJECT mo)
		{
			MENUOBJECT retu = mo;
			MENUOBJECT pen = mo;

			// Steps right from mo through the tab order, wrapping from config to item, and returns
			// the first visible tab. A hidden tab advances mo and the loop tries again; a visible
			// one is stored in pen, which ends the loop. Example: from app, with text and snap
			// hidden and mantra shown, the result is mantra.
			while (pen == retu)
			{
				switch (mo)
				{
					case MENUOBJECT.item:
						if (startMenuFlag[(int)MENUOBJECT.app])
						{
							pen = MENUOBJECT.app;
						}else
						{
							mo = MENUOBJECT.app;
						}
						break;
					case MENUOBJECT.app:
						if (startMenuFlag[(int)MENUOBJECT.text])
						{
							pen = MENUOBJECT.text;
						}else
						{
							mo = MENUOBJECT.text;
						}
						break;
					case MENUOBJECT.text:
						if (startMenuFlag[(int)MENUOBJECT.snap])
						{
							pen = MENUOBJECT.snap;
						}else
						{
							mo = MENUOBJECT.snap;
						}
						break;
					case MENUOBJECT.snap:
						if (startMenuFlag[(int)MENUOBJECT.mantra])
						{
							pen = MENUOBJECT.mantra;
						}else
						{
							mo = MENUOBJECT.mantra;
						}
						break;
					case MENUOBJECT.mantra:
						if (startMenuFlag[(int)MENUOBJECT.music])
						{
							pen = MENUOBJECT.music;
						}else
						{
							mo = MENUOBJECT.music;
						}
						break;
					case MENUOBJECT.music:
						if (startMenuFlag[(int)MENUOBJECT.book])
						{
							pen = MENUOBJECT.book;
						}else
						{
							mo = MENUOBJECT.book;
						}
						break;
					case MENUOBJECT.book:
						if (startMenuFlag[(int)MENUOBJECT.report])
						{
							pen = MENUOBJECT.report;
						}else
						{
							mo = MENUOBJECT.report;
						}
						break;
					case MENUOBJECT.report:
						if (startMenuFlag[(int)MENUOBJECT.skull])
						{
							pen = MENUOBJECT.skull;
						}else
						{
							mo = MENUOBJECT.skull;
						}
						break;
					case MENUOBJECT.skull:
						if (startMenuFlag[(int)MENUOBJECT.config])
						{
							pen = MENUOBJECT.config;
						}else
						{
							mo = MENUOBJECT.config;
						}
						break;
					case MENUOBJECT.config:
						if (startMenuFlag[(int)MENUOBJECT.item])
						{
							pen = MENUOBJECT.item;
						}else
						{
							mo = MENUOBJECT.item;
						}
						break;
					default:
						sys.L2Print("なんか間違ったMENU名を指定してるよ");
						break;
				}
				//自分以外がなかったら・・・
				if (retu == mo)
				{
					break;
				}
			}

			return pen;

		}
		public MENUOBJECT getLeftSideMenu(MENUOBJECT mo)
		{
			// Mirror of getRightSideMenu, stepping left and wrapping from item to config.
			MENUOBJECT retu = mo;
			MENUOBJECT pen = mo;

			while (pen == retu)
			{
				switch (mo)
				{
					case MENUOBJECT.item:
						if (startMenuFlag[(int)MENUOBJECT.config])
						{
							pen = MENUOBJECT.config;
						}else
						{
							mo = MENUOBJECT.config;
						}
						break;
					case MENUOBJECT.app:
						if (startMenuFlag[(int)MENUOBJECT.item])
						{
							pen = MENUOBJECT.item;
						}else
						{
							mo = MENUOBJECT.item;
						}
						break;
					case MENUOBJECT.text:
						if (startMenuFlag[(int)MENUOBJECT.app])
						{
							pen = MENUOBJECT.app;
						}else
						{
							mo = MENUOBJECT.app;
						}
						break;
					case MENUOBJECT.snap:
						if (startMenuFlag[(int)MENUOBJECT.text])
						{
							pen = MENUOBJECT.text;
						}else
						{
							mo = MENUOBJECT.text;
						}
						break;
					case MENUOBJECT.mantra:
						if (startMenuFlag[(int)MENUOBJECT.snap])
						{
							pen = MENUOBJECT.snap;
						}else
						{
							mo = MENUOBJECT.snap;
						}
						break;
					case MENUOBJECT.music:
						if (startMenuFlag[(int)MENUOBJECT.mantra])
						{
							pen = MENUOBJECT.mantra;
						}else
						{
							mo = MENUOBJECT.mantra;
						}
						break;
					case MENUOBJECT.book:
						if (startMenuFlag[(int)MENUOBJECT.music])
						{
							pen = MENUOBJECT.music;
						}else
						{
							mo = MENUOBJECT.music;
						}
						break;
					case MENUOBJECT.report:
						if (startMenuFlag[(int)MENUOBJECT.book])
						{
							pen = MENUOBJECT.book;
						}else
						{
							mo = MENUOBJECT.book;
						}
						break;
					case MENUOBJECT.skull:
						if (startMenuFlag[(int)MENUOBJECT.report])
						{
							pen = MENUOBJECT.report;
						}else
						{
							mo = MENUOBJECT.report;
						}
						break;
					case MENUOBJECT.config:
						if (startMenuFlag[(int)MENUOBJECT.skull])
						{
							pen = MENUOBJECT.skull;
						}else
						{
							mo = MENUOBJECT.skull;
						}
						break;
					default:
						sys.L2Print("なんか間違ったMENU名を指定してるよ");
						break;
				}
				if (retu == mo)
				{
					//自分以外がなかったら・・・
					break;
				}

			}

			return pen;

		}

		//-----マントラの習得フラグをいじるものだよ
		/// <summary>
		/// マントラの習得フラグ全情報を取り出します。
		/// </summary>
		/// <returns>習得フラグ</returns>
		public int getMantraEq()
		{
			return MantraFlag;
		}

		/// <summary>
		/// マントラの習得フラグ全情報を保存します
		/// </summary>
		/// <param name="manf">習得フラグ</param>
		public void setMantraEq(int manf)
		{
			MantraFlag = manf;
		}

		/// <summary>
		/// マントラを習得しているかどうかのフラグを取りだします。
		/// </summary>
		/// <param name="me">習得フラグを知りたいMANTRA</param>
		/// <returns>習得状況</returns>
		public bool isMantraEq(MantraEnum me)
		{
			bool retu = false;
			int bit = (int)me;

			// The enum value itself is the bit mask, so each MantraEnum value must be a single
			// bit; a value of 4, for example, tests bit 2 of MantraFlag.
			if ((MantraFlag & bit) != 0)
			{
				retu = true;
			}

			return retu;
		}

		/// <summary>
		/// ドクロの読んだ・読んでいないフラグをクリアする前に所得するぞー。
		/// </summary>
		/// <returns></returns>
		public int getSkullRead()
		{
			return sukallFlag;
		}

		/// <summary>
		/// ドクロの読んだ・読んでいないフラグをクリアした後に所得したり設定したりするぞー。
		/// </summary>
		/// <param name="read"></param>
		public void setSkullRead(int read)
		{
			sukallFlag = read;
		}

		/// <summary>
		/// レポートの読んだ・読んでいないフラグをクリアする前に所得するぞー。
		/// </summary>
		/// <returns></returns>
		public int getReportRead()
		{
			return reportFlag;
		}

		/// <summary>
		/// レポートの読んだ・読んでいないフラグをクリアした後に所得したり設定したりするぞー。
		/// </summary>
		/// <param name="read"></param>
		public void setReportRead(int read)
		{
			reportFlag = read;
		}

		//----もじもじ君フラグキュー
		/// <summary>
		/// ○以下のコードを入力して、もじもじ君スクリプト用のフラグキューをつくります。
		/// </summary>
		public void setMojiFlagQue(int sheet , int id , short vale)
		{
			// A full queue prints a message and drops the new entry.
			if(flagq_count >= flagq.Length)
			{
				sys.L2Print("もじもじ君スクリプト用のフラグキューが一杯で入らないですよ");
				return;
			}

			// A flag already queued keeps its first value; later values for the same sheet and id
			// are ignored.
			for(int i = 0; i < flagq_count; i++)
			{
				if( flagq[i].flag_sheet == sheet && flagq[i].flag_name == id)
				{
					return;
				}
			}

			flagq[flagq_count].flag_sheet = sheet;
			flagq[flagq_count].flag_name = id;
			flagq[flagq_count].flag_vale = vale;
			flagq_count++;


		}

		public void setMojiItemQ(string item_name , int item_num)
		{
			if( itemq_count >= itemq.Length)
			{
				sys.L2Print("もじもじ君スクリプト用のアイテムキューが一杯で入らないですよ");
				return;
			}

			// Items are matched by name only, so the first count queued for a name wins.
			for(int i = 0; i < itemq_count;i++)
			{
				if(itemq[i].item_name == item_name)
				{
					return;
				}
			}

			itemq[itemq_count].item_name = item_name;
			itemq[itemq_count].item_num = item_num;
			itemq_count++;
		}

		/// <summary>
		/// ○以下のコードを入力して、入っているキューの情報を取り出しますが、キューに無い事にも注意してください。
		/// </summary>
		/// <param name="sheet">取り出すキュー情報のシート名</param>
		/// <param name="id">取り出すキュー情報のフラグ名</param>
		/// <param name="data">取り出すキュー情報</param>
		public bool getMojiFlagQueData(int sheet , int id , out short data)
		{
			// Lets scripts read a value that is queued but not applied yet; returns false with 0
			// when it is not queued.
			for(int i = 0;i < flagq_count; i++)
			{
				if(flagq[i].flag_sheet == sheet && flagq[i].flag_name == id)
				{
					data = flagq[i].flag_vale;
					return true;
				}
			}

			data = 0;
			return false;
		}


		/// <summary>
		/// ○以下のコードを入力して、キューに溜めたフラグとアイテムを反映します。
		/// </summary>
		public void runToMojiScFlagQ()
		{
			// Applies the queued flags in order, then the queued items, and empties both queues.
			for (int i = 0; i < flagq_count; i++)
			{
				sys.setFlagData(flagq[i].flag_sheet, flagq[i].flag_name, flagq[i].flag_vale);
			}

			flagq_count = 0;


			for(int i = 0;i < itemq_count;i++)
			{
				sys.setItem(itemq[i].item_name, itemq[i].item_num, false, false, true);
			}

			itemq_count = 0;
		}


		//----ゼレプッターズ
		/// <summary>
		/// ○以下のコードを入力して、ゼレプッター独自履歴バッファーを取得します。
		/// </summary>
		/// <returns>独自履歴データ</returns>
		public XELPTTERDATA[] getXelptterData()
		{
			return xelptterstuck;
		}

		/// <summary>
		/// ○以下のコードを入力して、ゼレプッターものはバッファーを取得します。
		/// </summary>
		/// <returns>ゼレプッターものはバッファー</returns>
		public XELPTTERDATA[] getXelptterOneBufferData()
		{
			return xelonebuffer;
		}

		/// <summary>
		/// ○以下のコードを入力して、ゼレプッター履歴カウントを返します。
		/// </summary>
		/// <returns>ゼレプッター履歴カウント</returns>
		public int getXeleptterStuckCount()
		{
			return xeleptter_stuck_cout;
		}

		/// <summary>
		/// ○以下のコードを入力して、ゼレプッター履歴カウントを保存します。
		/// </summary>
		public void setXeleptterStuckCount(int count)
		{
			xeleptter_stuck_cout = count;
		}

		/// <summary>
		/// ○以下のコードを入力して、ゼレプッター履歴バッファをクリアします。
		/// </summary>
		public void InitXeleptterOneBuffer()
		{
			for (int i = 0; i < xeleptter_one_buffer_cout; i++)
			{
				xelonebuffer[i].wait_count = -1;
			}
		}


		// 処理を行ってから保存するようにできなかった・・・
		public bool setXeleptterData_sub(XELPTTERDATA xeldata)
		{
			// Appends one message to the history, stamped with the current play time and marked
			// unread; after 500 entries it refuses and returns false.
			if (xeleptter_stuck_cout >= 500)
			{
				sys.L2Print("ゼレプッターバッファーオーバー");
				return false;
			}

			PLAYTIMES time = sys.getPlayTImes();

			xelptterstuck[xeleptter_stuck_cout].sheet_name = xeldata.sheet_name;
			xelptterstuck[xeleptter_stuck_cout].play_time_h = time.playtime_h;
			xelptterstuck[xeleptter_stuck_cout].play_time_m = time.playtime_m;
			xelptterstuck[xeleptter_stuck_cout].play_time_s = time.playtime_s;
			xelptterstuck[xeleptter_stuck_cout].wait_count = 0;
			xelptterstuck[xeleptter_stuck_cout].readflag = false;		// 新しく入ったゼレプッターに未読・既読フラグを付けてあげる処理
			xelptterstuck[xeleptter_stuck_cout].bit_flag = xeldata.bit_flag;
			xeleptter_stuck_cout++;

			return true;
		}

		private bool xelptter_pre_script_run(string sheet, string id_name, int id_no)
		{
			// Runs one line of the message script and returns its boolean result.
			int sheet_no = sys.mojiSheetNameToNo(sheet, sys.getMojiScript(mojiScriptType.xelputter));

			return sys.runScriptLineXelptter(sys.getMojiScriptData(sheet_no, id_no, sys.getMojiScript(mojiScriptType.xelputter)), sheet_no, id_no, ref sheet, ref id_name);

		}

		/// <summary>
		/// Xelpのフラグを取り込ませる処理
		/// </summary>
		public void getNowFlagRunXeleptter(ref XELPTTERDATA data)
		{
			int retu;
			int bitshift = 0;
			uint longcout = 0;

			int line_no = 2;

			data.bit_flag = 0;


			while (true)
			{
				string id_name = sys.mojiNoToId(data.sheet_name, line_no, sys.getMojiScript(mojiScriptType.xelputter));

				if (id_name == null)
				{
					break;
				}

				retu = xelptter_pre_script_run(data.sheet_name, id_name, line_no) ? 1 : 0;

				longcout |= (uint)retu << bitshift;

				line_no++;
				bitshift++;
			}

			longcout |= ((uint)bitshift) << 16;

			data.bit_flag = longcout;

		}


		/// <summary>
		/// ○以下のコードを入力して、ゼレプッター独自メッセージ処理パッファに中にデータを挿入します。
		/// </summary>
		/// <param name="sheet">使うシートNo</param>
		/// <param name="wait">表示までの待ち時間frameカウント</param>
		/// <returns>バッファがいっぱいの時はfalse、それ以外はtrue</returns>
		public bool setXeleptterData(string sheet, int wait)
		{
			// Takes the first free slot (wait -1), evaluates the script conditions now and stores
			// the wait; decXeleptterMessWait moves the entry to the history when it counts down to
			// 0. Only counts above 0 are counted down. Returns false when all 10 slots are in use.
			for (int i = 0; i < xeleptter_one_buffer_cout; i++)
			{
				if (xelonebuffer[i].wait_count == -1)
				{
					xelonebuffer[i].sheet_name = sheet;
					getNowFlagRunXeleptter(ref xelonebuffer[i]);
					xelonebuffer[i].wait_count = wait;
					return true;
				}
			}

			return false;
		}

		private void decXeleptterMessWait()
		{
			// While sys reports the wait stopped, nothing is counted, so pending messages keep
			// their counts.
			if (sys.isXelptterWaitStop())
			{
				return;
			}

			for (int i = 0; i < xeleptter_one_buffer_cout; i++)
			{
				if (xelonebuffer[i].wait_count > 0)
				{
					xelonebuffer[i].wait_count--;
					// Reaching 0 moves the entry into the history and frees the slot. If soft 0 of
					// the current set is live, a floating dialog and sound 34 announce it.
					if (xelonebuffer[i].wait_count == 0)
					{
						setXeleptterData_sub(xelonebuffer[i]);
						xelonebuffer[i].wait_count = -1;

						if (sys.getSoftLive(sys.isNowSoftSet())[0])
						{
							sys.setFloatingDialog(0, 0);
							sys.getL2SystemCore().seManager.playSE(null, 34);	//目がチカチカする音だよん
						}
					}
				}
			}
		}

		/// <summary>
		/// ○以下のコードを入力して、ゼレプッターの待ち時間を0にします。
		/// </summary>
		public void stopXelptter()
		{
			for(int i = 0;i < xeleptter_one_buffer_cout;i++)
            {
				xelonebuffer[i].wait_count = 0;
            }
		}

		private void setSeihaiFiledFlag()
		{
			short num = 0;

			// Rebuilds the mask from the 20 holyFlags names in "00system": entry i sets bit i when
			// its value is above 0. Example: HollyA0 and HollyA2 set give 1 + 4 = 5.
			seihaiFiled_flag = 0;

			for (int i = 0; i < 20; i++)
			{
				sys.getFlag("00system", holyFlags[i], ref num);
				if (num > 0)
				{
					seihaiFiled_flag |= 1u << i;
				}
				num = 0;
			}
		}

		/// <summary>
		/// ○以下のコードを入力して、聖廃タンク残骸のデータを保存します。
		/// </summary>
		/// <param name="data"></param>
		public void setFieldWarpFlag(uint data)
		{
			seihaiFiled_flag = data;
		}

		/// <summary>
		/// ○以下のコードを入力して、聖廃タンク残骸のデータを取得します。
		/// </summary>
		/// <returns></returns>
		public uint getFieldWarpFlag()
		{
			// Rebuilds the mask on every call, so a value stored with setFieldWarpFlag is replaced
			// by the next read.
			setSeihaiFiledFlag();

			return seihaiFiled_flag;
		}


		//---アラートメッセージ
		/// <summary>
		/// ○以下のコードを入力して、アラートメッセージを出すための準備をします。
		/// </summary>
		/// <param name="no">FloatingDialogのアラートNo</param>
		public void setAlertMessNo(int no)
		{
			// Shows the alert only when the number differs from the last one; reSetAlertMessNo
			// sets -1 so the same number can show again.
			if (alertNo != no)
			{
				alertNo = no;
				sys.setFloatingDialog(2, no);
			}
		}

		public void reSetAlertMessNo()
		{
			alertNo = -1;
		}

		public int getNowAlertMessNo()
		{
			return alertNo;
		}


		//-------
		/// <summary>
		/// ○以下のコードを入力して、聖廃タンクの生存Flagを保存します
		/// </summary>
		public void setHolyLive(bool flag)
		{
			holy_live_flag = flag;
		}

		/// <summary>
		/// ○以下のコードを入力して、聖廃タンクの生存Flagを取得します
		/// </summary>
		public bool getHolyLive()
		{
			return holy_live_flag;
		}

		//---閲覧者たち

		/// <summary>
		/// ○以下のコードを入力して、ソートしやすくするためにバッファの番号を-1で埋めつくします。
		/// </summary>
		private void bunsyouSortInit()
		{
			for (int i = 0; i < bunsyoubuff_max; i++)
			{
				bunsyou_sort_buff[i] = -1;
			}
		}

		/// <summary>
		/// ○以下のコードを入力して、ソートで使う配列をずらします。
		/// </summary>
		/// <param name="height">カウント上限</param>
		/// <param name="low">カウント下限</param>
		private void bunsyouSortSlide(int height, int low)
		{
			// Moves positions low to height up by one, working from the top down so nothing is
			// overwritten. Inserting into k - 1 filled positions gives height at most 38, so i + 1
			// stays below 40.
			for (int i = height; i >= low; i--)
			{
				bunsyou_sort_buff[i + 1] = bunsyou_sort_buff[i];
			}
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者のシリアル番号で比較します。
		/// </summary>
		/// <param name="buff_no">現在比較する閲覧者番号</param>
		/// <param name="bigflag">true(大きい方向)、flase(小さい方向)</param>
		private void compareSerial(int buff_no, bool bigflag)
		{
			int i;
			bool retu = true; //もっとも下のやつを見つける
			int just = -1;  //挿入すべき場所
			int saigo = -1;  //そこから下を全部１ずらす用

			// Insertion sort from the bottom. The new entry goes just after the first entry,
			// counting from the bottom, whose serial is >= its own (bigflag) or <= its own. For
			// example, with serials 9 and 5 present and bigflag true, a new 7 goes between them,
			// giving 9, 7, 5. If no entry qualifies, it goes into slot 0 and the others move down
			// one.
			for (i = (bunsyoubuff_max - 1); i > -1; i--)
			{
				if (bunsyou_sort_buff[i] > -1)
				{
					if (retu)
					{
						saigo = i;
						retu = false;
					}

					if (bigflag)
					{
						if (bunsyoubuff[bunsyou_sort_buff[i]].sireal_no >= bunsyoubuff[buff_no].sireal_no)
						{
							just = i + 1;
							bunsyouSortSlide(saigo, just);
							bunsyou_sort_buff[just] = buff_no;
							break;
						}
					}
					else
					{
						if (bunsyoubuff[bunsyou_sort_buff[i]].sireal_no <= bunsyoubuff[buff_no].sireal_no)
						{
							just = i + 1;
							bunsyouSortSlide(saigo, just);
							bunsyou_sort_buff[just] = buff_no;
							break;
						}
					}
				}
				else
				{
					// Empty sort buffer: the first entry goes straight into position 0, and saigo
					// stays -1, so nothing is shifted afterwards.
					if (i == 0)
					{
						bunsyou_sort_buff[i] = buff_no;
					}
				}
			}
			if (just == -1 && saigo > -1)
			{
				bunsyouSortSlide(saigo, 0);
				bunsyou_sort_buff[0] = buff_no;
			}
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者のカテゴリで比較します。
		/// </summary>
		/// <param name="buff_no">現在比較する閲覧者番号</param>
		/// <param name="bigflag">true(大きい方向)、flase(小さい方向)</param>
		private void compareCategory(int buff_no, bool bigflag)
		{
			int i;
			bool retu = true; //もっとも下のやつを見つける
			int just = -1;  //挿入すべき場所
			int saigo = -1;  //そこから下を全部１ずらす用

			// Same insertion as compareSerial, keyed on id. An equal id counts as a match, so a
			// new entry goes after the existing equal ones, and equal ids keep their slot-index
			// order.
			for (i = (bunsyoubuff_max - 1); i > -1; i--)
			{
				if (bunsyou_sort_buff[i] > -1)
				{
					if (retu)
					{
						saigo = i;
						retu = false;
					}

					if (bigflag)
					{
						if (bunsyoubuff[bunsyou_sort_buff[i]].id >= bunsyoubuff[buff_no].id)
						{
							just = i + 1;
							bunsyouSortSlide(saigo, just);
							bunsyou_sort_buff[just] = buff_no;
							break;
						}
					}
					else
					{
						if (bunsyoubuff[bunsyou_sort_buff[i]].id <= bunsyoubuff[buff_no].id)
						{
							just = i + 1;
							bunsyouSortSlide(saigo, just);
							bunsyou_sort_buff[just] = buff_no;
							break;
						}
					}
				}
				else
				{
					if (i == 0)
					{
						bunsyou_sort_buff[i] = buff_no;
					}
				}
			}
			if (just == -1 && saigo > -1)
			{
				bunsyouSortSlide(saigo, 0);
				bunsyou_sort_buff[0] = buff_no;
			}
		}
		/// <summary>
		/// ○以下のコードを入力して、ソート用配列に伴ってリンク性をつくる。
		/// </summary>
		private void bunsyouSortLink()
		{
			int n = 0;
			// Links the sorted positions into the chain: position 0 becomes start with no parent,
			// each later entry points back to the one before, and the last filled position becomes
			// end. An empty buffer leaves start and end at -1.
			if (bunsyou_sort_buff[n] == -1)
			{
				bunsyou_start = -1;
				bunsyou_end = -1;
				return;
			}
			bunsyou_start = bunsyou_sort_buff[n];
			bunsyoubuff[bunsyou_sort_buff[n]].parent = -1;
			// Next comes from the following position, which is -1 after the last entry, so the
			// chain ends there.
			bunsyoubuff[bunsyou_sort_buff[n]].next = bunsyou_sort_buff[n + 1];
			n++;
			while (bunsyou_sort_buff[n] > -1)
			{
				//進行方向
				bunsyoubuff[bunsyou_sort_buff[n]].parent = bunsyou_sort_buff[n - 1];
				bunsyoubuff[bunsyou_sort_buff[n]].next = (n + 1 < bunsyoubuff_max) ? bunsyou_sort_buff[n + 1] : -1;
				n++;
				if (n == bunsyoubuff_max)
				{
					break;
				}
			}
			bunsyou_end = bunsyou_sort_buff[n - 1];
		}

		/// <summary>
		/// ○以下のコードを入力して、閲覧者情報バッファの順番を揃えます
		/// </summary>
		/// <param name="sort">sortのグループはBUNSYOUSORTを参考にして下さい</param>
		private void bunsyouSort(BUNSYOUSORT sort)
		{
			int temp;
			// Refills the sort buffer with every live slot, in slot order, by insertion. Time
			// sorts use the serial and category sorts the id; down puts larger values first, up
			// smaller ones. Any other value leaves the buffer empty, so bunsyouSortLink empties
			// the list.
			bunsyouSortInit();

			switch (sort)
			{
				case BUNSYOUSORT.timedown:
					for (temp = 0; temp < bunsyoubuff_max; temp++)
					{
						if (bunsyoubuff[temp].id > -1)
						{
							compareSerial(temp, true);
						}
					}
					break;
				case BUNSYOUSORT.timeup:
					for (temp = 0; temp < bunsyoubuff_max; temp++)
					{
						if (bunsyoubuff[temp].id > -1)
						{
							compareSerial(temp, false);
						}
					}
					break;
				case BUNSYOUSORT.categorydown:
					for (temp = 0; temp < bunsyoubuff_max; temp++)
					{
						if (bunsyoubuff[temp].id > -1)
						{
							compareCategory(temp, true);
						}
					}
					break;
				case BUNSYOUSORT.categoryup:
					for (temp = 0; temp < bunsyoubuff_max; temp++)
					{
						if (bunsyoubuff[temp].id > -1)
						{
							compareCategory(temp, false);
						}
					}
					break;
				default:
					break;
			}

			bunsyouSortLink();

		}
		//---- 解像度変更用
		/// <summary>
		/// ○以下のコードを入力して、指定した解像度での表示にします。
		/// </summary>
		/// <param name="res">L2RESOLITION</param>
		public void setL2Resolution(L2RESOLUTION res)
		{
			int n = (int)res;
			// Looks up width, height and fullscreen in the table built by the constructor and
			// requests a refresh rate of 60.
			Screen.SetResolution(reslution_array[n].res_x, reslution_array[n].res_y, reslution_array[n].fullscreen_flag, 60);
		}

		/// <summary>
		/// ○以下のコードを入力して、指定した解像度での表示にします。
		/// </summary>
		/// <param name="no">解像度の番号</param>
		public void setL2Resolution(byte no)
		{
			// Same with a raw index and no range check.
			Screen.SetResolution(reslution_array[no].res_x, reslution_array[no].res_y, reslution_array[no].fullscreen_flag, 60);
		}

		/// <summary>
		/// ○以下のコードを入力して、セーブデータを弄って、現在の解像度を得ます。
		/// </summary>
		/// <returns>L2RESOLUTION</returns>
		public L2RESOLUTION getL2Resolution()
		{
			// Reads the saved setting, not the current screen.
			return (L2RESOLUTION)sys.readSystem2Data(SaveDataList.DisplaySizeStatus);
		}
		//---- 画質調整用
		/// <summary>
		/// ○以下のコードを入力して、画質変更をします。
		/// </summary>
		/// <param name="no">クオリティ。Unityで獲得できる。</param>
		/// <param name="antiaa">AA。</param>
		public bool setQuality(int no , bool antiaa)
		{
			bool retu = true;

			// Out-of-range numbers fall back to level 0 and return false; antiaa is passed as
			// Unity's applyExpensiveChanges argument.
			if((no >= getQualitysNum()) || no < 0)
            {
				no = 0;
				retu = false;
            }

			QualitySettings.SetQualityLevel(no, antiaa);

			return retu;
		}

		/// <summary>
		/// ○以下のコードを入力して、今現在のクオリティを取得します。
		/// </summary>
		/// <returns>クオリティNo</returns>
		public int getQualityNo()
        {
			return QualitySettings.GetQualityLevel();
        }

		/// <summary>
		/// ○以下のコードを入力して、クオリティの個数を取得します。
		/// </summary>
		public int getQualitysNum()
        {
			return QualitySettings.names.Length;
        }

		/// <summary>
		/// ○以下のコードを入力して、名称からクオリティの番号を取得します。
		/// </summary>
		public int getQualityNo( string name)
        {
			// Linear search over Unity's quality names; returns -1 when none matches.
			for(int i = 0; i < getQualitysNum();i++)
            {
				if(QualitySettings.names[i] == name)
                {
					return i;
                }
            }

			return -1;
        }

		/// <summary>
		/// ○以下のコードを入力して、クオリティの名称を取得します。
		/// </summary>
		public string getQualityName( int no)
        {
			// Returns null for an index outside Unity's quality list.
			if(no < getQualitysNum() && no >= 0)
            {
				return QualitySettings.names[no];
            }

			return null;
        }

		//----- フレームの見えにくさを調整
		public void setFrameMaskColor(float color)
		{
			// One value drives both layers: the mask's alpha is 1 - color and the frame images are
			// tinted color grey. Example: 1 gives a clear mask and white frames; 0.25 gives a mask
			// at alpha 0.75 and frames at 0.25 grey.
			float c = 1 - color;
			Color col1 = new Color(0.0f, 0.0f, 0.0f, c);
            Color col2 = new Color(color, color, color, 1f);
			maskmate.SetColor("_Color", col1);
            msx3.color = col2;
            msx3p.color = col2;
            framelite.color = col2;
        }

		//-- メニューをフェードアウトさせるところから開始(マスクはすでに展開すると完成している前提)
		public void setMenuMaskFadeOut(float time)
		{
			// Fades from 1 toward 0 by 1/time per run() call over time calls. Example: time 20
			// lowers the value by 0.05 per frame, and the task stops when mmfo_count reaches 20.
			mmfo_count = 0;
			mmfo_sta = 0;
			fadedata = 1f;
			fade_add = 1f / time;
			mmfo_counter = (int)time;
			frameMaskTask = true;
		}

		private void maskTask()
		{
			// State 0 lowers the value each frame; once it drops below 0 it is clamped at 0 and
			// the state becomes 10, which only counts frames. Either state stops when the count
			// reaches mmfo_counter, and each call writes the value to both the canvas alpha and
			// the mask.
			switch (mmfo_sta)
			{
				case 0:
					mmfo_count++;
					fadedata -= fade_add;
					if (fadedata < 0)
					{
						fadedata = 0;
						mmfo_sta = 10;
					}
					if (mmfo_count >= mmfo_counter)
					{
						frameMaskTask = false;
					}

					break;
				case 10:
					mmfo_count++;
					if (mmfo_count >= mmfo_counter)
					{
						frameMaskTask = false;
					}
					break;
			}

            menuframecanvasgroup.alpha = fadedata;
			setFrameMaskColor(fadedata);
		}


		//-- PAUSHヘルプバーの表示非表示
		public void drawPauseHelpBar(bool flag)
		{
			pumu.drawPauseHelpBar(flag);
		}


		//---メニュー開閉アニメーション
		//--もともとonlupdateで動かしていたやつを流用
		private void openMenuAnimation(int soundno = 33)
		{
			// One step per call. State 0 shows the frame, starts the opening clip, resets the
			// scale and plays the sound. State 1 shrinks the screen by 0.02 per call, down to 0.94
			// around (480, 270), e.g. 0.98, 0.96, 0.94. Once the clip's normalized time reaches 1
			// it switches to the idle clip and moves to state 100, which calls mam on every call.
			Animator menu_frame_anime = menu_frame.transform.Find("menufrme").GetComponent<Animator>();
			switch (masta)
			{
				case 0:
					setMenuFrame(true);
					menu_frame_anime.Play("menuframeOpen");
					MenuFrameScale = 1.0f;
					sys.getL2SystemCore().seManager.playSE(null, soundno);
					masta = 1;
					break;
				case 1:
					MenuFrameScale = MenuFrameScale - 0.02f;
					if (MenuFrameScale < 0.94f)
					{
						MenuFrameScale = 0.94f;
					}
					sys.getL2SystemCore().screenController.setCenter(new Vector3(480.0f, 270.0f, 0.0f));
					sys.getL2SystemCore().setScreenScale(MenuFrameScale, MenuFrameScale);
					if (menu_frame_anime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) //もしアニメが終了ならと
					{
						masta = 100;
						menu_frame_anime.Play("menuframe");
					}
					break;
				case 100:
					mam();
					break;
			}
		}

		private void closeMenuAnimation()
		{
			// Reverse of openMenuAnimation: starts the closing clip and grows the screen back by
			// 0.02 per call, from 0.94 to 1.0. It plays no sound, and the frame stays shown until
			// mam hides it.
			Animator menu_frame_anime = menu_frame.transform.Find("menufrme").GetComponent<Animator>();
			switch (masta)
			{
				case 0:
					menu_frame_anime.Play("menuframeClose");
					MenuFrameScale = 0.94f;
					masta = 1;
					break;
				case 1:
					MenuFrameScale = MenuFrameScale + 0.02f;
					if (MenuFrameScale > 1.0f)
					{
						MenuFrameScale = 1.0f;
					}
					sys.getL2SystemCore().screenController.setCenter(new Vector3(480.0f, 270.0f, 0.0f));
					sys.getL2SystemCore().setScreenScale(MenuFrameScale, MenuFrameScale);
					if (menu_frame_anime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) //もしアニメが終了ならと
					{
						masta = 100;
					}
					break;
				case 100:
					mam();
					break;
				
			}
		}
	}
}
