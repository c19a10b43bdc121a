/*
 * Runs the title-menu screen where the player rebinds six system actions (rows 3 to 8) for
 * keyboard or gamepad, and then resets, saves or discards those bindings. Init builds the config
 * canvas and the dialog canvas once. StartSwitch loads the stored bindings into paired work and
 * real arrays and picks the entry slide from the value setAdjust stored. Farst then advances the
 * state machine in sta once per call: fade in, navigate, capture a key, confirm dialogs, fade or
 * slide out. Edits touch only the work arrays until LocalKeyToXML copies them to the real arrays
 * and writes them through the system's key code data, and EndOfSystemConfig stores KeyStatus when
 * the screen closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using L2Menu;                           //メニューのリスト

// システム設定メニューのステージ担当オブジェクト。
public class SystemConfigMenu: MenuObjBase {

    //セレクト資産を読み込み
    GameObject dl_obj;
    /// <summary>
    /// Controller of the confirmation dialog canvas built in Init; states 20, 21 and 30 pass it
    /// left, right and OK input and read its choice.
    /// </summary>
    SystemDialogController dl_con;

    /// <summary>
    /// Entry-slide selector written by setAdjust and read once per StartSwitch: 0 shows the screen
    /// in place, 1 starts it at X +800 and slides left (state 81), 2 starts it at X -800 and slides
    /// right (state 80).
    /// </summary>
    int scroll;
    /// <summary>
    /// Current X offset of ConfigBase during a slide; every slide state moves it by 80 per frame.
    /// </summary>
    float scroll_pos;
    /// <summary>
    /// Frames left in a slide. It is set to 10, so a slide makes nine 80-unit moves and snaps or
    /// finishes on the tenth frame.
    /// </summary>
    int scroll_count;

    /// <summary>
    /// Container moved by the slides, which change only its local X and keep Z at 600.
    /// </summary>
    private RectTransform ConfigBase;
    /// <summary>
    /// UI controller found on the config canvas; every text, cursor, arrow, image and help bar used
    /// here comes from it.
    /// </summary>
    private ConfigMenuController con;

    private bool onceCheck;

    //カーソルのY座標
    float[] CursolPosition = new float[] { 124f, 88f, 88f, 88f, 2f ,-34f , -70f, -106f};
    float[] CursolPositionS = new float[] { 124f, 88f, 64f, 40f, 2f, -34f, -70f, -106f };
    /// <summary>
    /// Cursor X for each row, indexed by sub_cursol_y from 0 to 13; the three action rows 11 to 13
    /// sit further right at 90.
    /// </summary>
    float[] CursolPositionSubX = new float[] { 15, 15,15,15, 15, 15, 15, 15, 15, 15 , 15 , 90, 90 , 90};
    /// <summary>
    /// Cursor Y for each row, indexed the same way; row 12, for example, puts the cursor at (90,
    /// -68).
    /// </summary>
    float[] CursolPositionSubY = new float[] { 165f, 145f, 125f, 105f, 85f, 65f, 45f, 25f, 5f, -15f, -35f, -45f, -68f, -90f };

    /// <summary>
    /// Default keyboard names used by the reset dialog; only indices 3 to 8 are read, matching the
    /// six editable rows.
    /// </summary>
    string[] DefaultSysKeyCode = new string[] { "", "", "", "UpArrow", "DownArrow", "LeftArrow", "RightArrow", "Z", "X" };
    /// <summary>
    /// Default pad names for the same six rows, read by the reset dialog alongside the keyboard
    /// list.
    /// </summary>
    string[] DefaultSysPadCode = new string[] { "", "", "", "VERTICALUP", "VERTICALDOWN", "HORIZONTALLEFT", "HORIZONTALRIGHT", "JB1", "JB2" };

    //古いサブ画面のカーソルY
    int old_sub_cursol_y;

    //本来のカーソルY
    int sub_cursol_y;
    /// <summary>
    /// Alpha of the screen's CanvasGroup, moved in steps of 0.2 by the fade-in (state 2) and the
    /// fade-out (state 4).
    /// </summary>
    float SubFade;

    /// <summary>
    /// Core system object; this class uses it only for its sound-effect manager.
    /// </summary>
    L2SystemCore L2Core;

    //どの画面を表示してるか
    int KeyStatus;  //0 = KeyBoard , 1 = Pad
    int ScreenStatus; //0 = window , 1= FullScreen
    int QualityStatus; //0 = High , 1 = Low
    int LanguageStatus; //0 = Japanese , 1 = English 2 = Home
    int ResetStatus;

    int RealScreenStatus;
    int RealQualityStatus;
    int RealLanguageStatus;

    //キーコンフィグのキーコードその物
    L2Base.KeyCodeData[] ConfigKeyCode;

    //ボリューム
    int[] volume = new int[3];

    /// <summary>
    /// ワーク(KeyBoard用)
    /// </summary>
    string[] ConfigKeyCodeWork = new string[12];
    /// <summary>
    /// 本当に選んでいるもの(KeyBoard用)
    /// </summary>
    string[] ConfigKeyCodeReal = new string[12];

    /// <summary>
    /// ワーク(Pad用)
    /// </summary>
    string[] ConfigPadCodeWork = new string[12];
    /// <summary>
    /// 本当に選んでいるもの(Pad用)
    /// </summary>
    string[] ConfigPadCodeReal = new string[12];

    //機能の役割用フラグ
    bool AnalogStick_flag;


    /// <summary>
    /// メニューオブジェクトの開始時のスイッチ動作を指定します。
    /// このメソッドのコールされるタイミングはL2Menueさんが制御しているので、気にしなくてもよいです。
    /// </summary>
    public override void StartSwitch() {
        // Runs only after Init has set first to false, so the canvas, controller and ConfigBase
        // references used below already exist.
        if (first == false) {
            //スライド制御フラグを立てる
            sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

            // Shows the system-config sub screen, frame and texts and hides the game-config ones,
            // starting on the keyboard image.
            con.MainBase.gameObject.SetActive(false);
            con.SubBase.gameObject.SetActive(true);
            con.ImageKey.gameObject.SetActive(true);
            con.ImagePad.gameObject.SetActive(false);
            con.ImageSys.gameObject.SetActive(true);
            con.GameConfigBlack.SetActive(false);
            con.TitleConfigBlack.SetActive(true);
            con.frameConfig.gameObject.SetActive(false);
            con.frameSystemConfig.gameObject.SetActive(true);

            con.TextBaseConfig.gameObject.SetActive(false);
            con.TextBaseSystemConfig.gameObject.SetActive(true);

            FlagInit();

            // The cursor row must be set before SystemConfigRefresh, which positions the cursor
            // from sub_cursol_y.
            sub_cursol_y = 3;

            //繊維の初期化
            sta = 2;
            // SystemConfigRefresh resets KeyStatus to 0 and reloads both work and real arrays from
            // the stored key code data, so unsaved edits from an earlier visit are dropped.
            SystemConfigRefresh();
            SubListRefresh();
            SubListColorSet();

            // KeyStatus has just been set to 0 by SystemConfigRefresh, so the keyboard branch is
            // the one that runs here.
            switch(KeyStatus)
            {
                case 0:
                    // KeyBoard用の初期化
                    con.ImageKey.gameObject.SetActive(true);
                    con.ImagePad.gameObject.SetActive(false);
                    con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", GarvoZa.mojiScriptType.system);
                    SubListRefresh();
                    SubListColorSet();
                    break;
                case 1:
                    // Pad用の初期化
                    con.ImageKey.gameObject.SetActive(false);
                    con.ImagePad.gameObject.SetActive(true);
                    con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", GarvoZa.mojiScriptType.system);
                    SubListRefresh();
                    SubPadListColorSet();
                    break;
            }

            // Help bar 2 is the navigation hint; bar 1 is shown while a dialog is open and bar 3
            // while a key is being captured.
            SetHelpBar(2);

            m_obj.SetActive(true);
            // A scroll value other than 0, 1 or 2 matches no case, which leaves sta at 2 and
            // ConfigBase wherever it was.
            switch (scroll)
            {
                // 等倍
                case 0:
                    ConfigBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 2;
                    break;
                // X-150%(800)
                case 2:
                    scroll_pos = -800f;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    // Trace: from -800, state 80 adds 80 on nine frames to reach -80, then snaps
                    // to 0 and starts the fade-in.
                    sta = 80;
                    scroll_count = 10;
                    break;
                // X+150%(-800)
                case 1:
                    scroll_pos = +800f;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    // Mirror of the case above: state 81 moves ConfigBase from +800 toward 0.
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
        }
    }

    /// <summary>
    /// メニューオブジェクトの終了時のスイッチ動作を指定します。
    /// このメソッドのコールされるタイミングはL2Menueさんが制御しているので、気にしなくてもよいです。
    /// </summary>
    public override void EndSwitch() {
        //スライド制御フラグをリセット
        sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
        // State 100 hides the canvas and saves KeyStatus on the next Farst call, without any
        // slide.
        sta = 100;
    }

    /// <summary>
    /// 左横にある兄弟メニューに切り替えるときの設定を記述します
    /// </summary>
    public override MENUOBJECT leftSlide() {
        // State 83 moves the screen right by 80 per frame starting from 0, and when scroll_count
        // runs out it hides the canvas, saves and calls callSlideEnd.
        sta = 83;
        scroll_count = 10;
        scroll_pos = 0;

        // Returns the neighbouring menu to switch to; this screen identifies itself as
        // MENUOBJECT.config for the lookup.
        return( sys.getLeftSideMenu(MENUOBJECT.config) );
    }
    /// <summary>
    /// 右横にある兄弟メニューに切り替えるときの設定を記述します
    /// </summary>
    public override MENUOBJECT rightSlide() {
        // State 82 is the mirror of 83: the screen moves left by 80 per frame before closing the
        // same way.
        sta = 82;
        scroll_count = 10;
        scroll_pos = 0;
        return( sys.getRightSideMenu(MENUOBJECT.config) );
    }


    /// <summary>
    /// メニューの初期化ルーチンです
    /// </summary>
    public override void Init() {
        // Runs only once, because first is set to false at the end and later Init calls then skip
        // everything.
        if(first == true) {

            //ここに初期化処理を書く
            m_obj = (GameObject) Instantiate( Resources.Load( "Draderia/configCanvas"),
                                             Vector3.zero , Quaternion.identity );
            m_obj.transform.SetParent( this.transform , false );
            // Kept hidden until StartSwitch activates it.
            m_obj.SetActive( false );

            m_obj.GetComponent<Canvas>().sortingOrder = 0;

            //セレクトダイアログの初期化
            dl_obj = (GameObject)Instantiate(Resources.Load("Draderia/sysdialogueCanvas"),
                                              Vector3.zero, Quaternion.identity);
            dl_obj.transform.SetParent(this.transform, false);
            dl_obj.transform.localPosition = new UnityEngine.Vector3(0, 0, 0f);
            dl_obj.SetActive(false);
            // Sorting order 101 draws the dialog above the config canvas, which uses 0.
            dl_obj.GetComponent<Canvas>().sortingOrder = 101;
            sys.setMenuObjectNF(this, 6);

            // Parents this object under the system object, taking both canvases with it.
            this.transform.SetParent( sys_obj.transform , false);

            //コンフィグの本体用オブジェクト
            GameObject ConfigObj = (m_obj.transform.Find("ConfigBase")).gameObject;
            ConfigBase = ConfigObj.GetComponent<RectTransform>();


            L2Core = sys.getL2SystemCore();

            con = m_obj.GetComponent<ConfigMenuController>();

            //セレクトダイアログの初期化
            dl_con = dl_obj.GetComponent<SystemDialogController>();

            first = false;
        }
    }

    /// <summary>
    /// メニューのメイン処理です
    /// </summary>
    /// <returns>trueで次フレの処理に移ります。falseで今フレの処理を続けて行います。どちらも描写直前に呼び出されます。</returns>
    public override bool Farst() {

        //ここにフレーム毎の動作を書く
        switch( sta ) {
            //0 = 即終了
            case 0:
                // State 0 does nothing; the menu rests here after closing.
                break;

            //1=待機中
            case 1:
                // State 1 is an idle state with no input handling.
                break;

            //2=初期フェードイン
            case 2:
                // Fade-in: alpha grows by 0.2 per frame and is clamped to 1, after which
                // navigation in state 3 begins.
                SubFade += 0.2f;
                if (SubFade >= 1f)
                {
                    SubFade = 1f;
                    con.M_ArrowL[0].ArrowSetAction(2);
                    con.M_ArrowR[0].ArrowSetAction(2);
                    con.M_ArrowL[8].ArrowSetAction(3);
                    con.M_ArrowR[8].ArrowSetAction(3);
                    sta = 3;
                }
                // The alpha is applied on every frame of the fade, including the clamped last one.
                con.CavGroup.alpha = SubFade;
            break;

            //3=画面切り替え
            case 3:
                // Remembered so that the cursor is redrawn only when this frame's input changed
                // the row.
                old_sub_cursol_y = sub_cursol_y;
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, 18);
                    // KeyStatus wraps between 0 (keyboard) and 1 (pad), so with two values left
                    // and right both just toggle it.
                    KeyStatus--;
                    if (KeyStatus < 0)
                    {
                        KeyStatus = 1;
                    }
                    // Swaps the shown image, header text, list and colours for the chosen device;
                    // both devices' work arrays are kept, so edits survive the switch.
                    switch (KeyStatus)
                    {
                        case 0:
                            // KeyBoard用の初期化
                            con.ImageKey.gameObject.SetActive(true);
                            con.ImagePad.gameObject.SetActive(false);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", GarvoZa.mojiScriptType.system);
                            SubListRefresh();
                            SubListColorSet();
                            break;
                        case 1:
                            // Pad用の初期化
                            con.ImageKey.gameObject.SetActive(false);
                            con.ImagePad.gameObject.SetActive(true);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", GarvoZa.mojiScriptType.system);
                            SubListRefresh();
                            SubPadListColorSet();
                            break;
                    }
                }
                if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, 18);
                    KeyStatus++;
                    if (KeyStatus > 1)
                    {
                        KeyStatus = 0;
                    }
                    switch (KeyStatus)
                    {
                        case 0:
                            // KeyBoard用の初期化
                            con.ImageKey.gameObject.SetActive(true);
                            con.ImagePad.gameObject.SetActive(false);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", GarvoZa.mojiScriptType.system);
                            SubListRefresh();
                            SubListColorSet();
                            break;
                        case 1:
                            // Pad用の初期化
                            con.ImageKey.gameObject.SetActive(false);
                            con.ImagePad.gameObject.SetActive(true);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", GarvoZa.mojiScriptType.system);
                            SubListRefresh();
                            SubPadListColorSet();
                            break;
                    }
                }
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, 18);
                    // Up runs 13, 12, 11, 8 and on down to 3, then wraps from 3 to 13; rows 9 and
                    // 10 are never selected because 10 jumps to 8.
                    sub_cursol_y--;
                    if (sub_cursol_y < 3)
                    {
                        sub_cursol_y = 13;
                    }
                    if (sub_cursol_y == 10)
                    {
                        sub_cursol_y = 8;
                    }
                    TextRefreshSub();
                }
                if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, 18);
                    // Down mirrors it: 8 goes to 11 because 9 is jumped over, and 13 wraps to 3.
                    sub_cursol_y++;
                    if (sub_cursol_y > 13)
                    {
                        sub_cursol_y = 3;
                    }
                    if (sub_cursol_y == 9)
                    {
                        sub_cursol_y = 11;
                    }
                    TextRefreshSub();
                }
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    // Cancel drops unsaved edits for both devices by copying the real arrays back
                    // over all 12 work slots, then fades out and leaves the menu.
                    for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
                    {
                        ConfigKeyCodeWork[i] = ConfigKeyCodeReal[i];
                        ConfigPadCodeWork[i] = ConfigPadCodeReal[i];
                    }
                    //セレクトダイアログをキャンセルしました・・・終了特化
                    sta = 4;
                    con.M_ArrowL[8].ArrowSetAction(2);
                    con.M_ArrowR[8].ArrowSetAction(2);
                    con.M_ArrowL[0].ArrowSetAction(3);
                    con.M_ArrowR[0].ArrowSetAction(3);
                    L2Core.seManager.playSE(null, 145);
                    TextRefreshSub();
                }
                // OK acts on the row left by any up or down move made in the same frame.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    switch (sub_cursol_y)
                    {
                        
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            // A row can be rebound only when the last input came from the device
                            // being edited; otherwise sound 91 plays and the state stays at 3.
                            if (KeyStatus == 0)
                            {
                                if (sys.getLastInputType() == L2Base.isPush.Keybord)
                                {
                                    // State 5 sets up the capture of the next key or pad input for
                                    // this row.
                                    sta = 5;
                                    L2Core.seManager.playSE(null, 144);
                                }
                                else
                                {
                                    L2Core.seManager.playSE(null, 91);
                                }
                            }
                            else if (KeyStatus == 1)
                            {
                                if (sys.getLastInputType() == L2Base.isPush.joypad)
                                {
                                    sta = 5;
                                    L2Core.seManager.playSE(null, 144);
                                }
                                else
                                {
                                    L2Core.seManager.playSE(null, 91);
                                }
                            }
                            break;

                        // Row 11 asks before restoring defaults (state 30), row 12 before saving
                        // (state 20), and row 13 before discarding the edits (state 21).
                        case 11:
                            L2Core.seManager.playSE(null, 144);
                            //セレクトダイアログ画面を表示します
                            dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                            dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "menu", "keycon17help", GarvoZa.mojiScriptType.system));
                            SetHelpBar(1);
                            sta = 30;
                            break;
                        case 12:
                            L2Core.seManager.playSE(null, 144);
                            //セレクトダイアログ画面を表示します
                            dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                            dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "menu", "keycon3help", GarvoZa.mojiScriptType.system));
                            SetHelpBar(1);
                            sta = 20;
                            break;
                        case 13:
                            L2Core.seManager.playSE(null, 144);
                            //セレクトダイアログ画面を表示します
                            dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                            dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "menu", "keycon4help", GarvoZa.mojiScriptType.system));
                            SetHelpBar(1);
                            sta = 21;
                            break;
                    }
                }

                // Uses the position tables indexed by the final row, so every reachable row needs
                // an entry in both.
                if( old_sub_cursol_y != sub_cursol_y ) {
                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                }
                break;
            //4:フェードアウト
            case 4:
                // Fade-out in 0.2 steps; once alpha reaches 0 the sub screen is hidden, the menu
                // flags are cleared and the menu is closed.
                SubFade -= 0.2f;
                if (SubFade <= 0f)
                {
                    SubFade = 0f;
                    con.SubBase.gameObject.SetActive(false);

                    //システムフラグをリセットしてボツ上げをさせない
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);


                    sta = 0; // before the close: EndSwitch sets 100 inside it, so KeyStatus is saved
                    sys.endOfTitleMenus(0);//引数で指定したメニューIDに移動してください、その他はハンドリングをリセットしてください:な？
                                    //0:ゲームのトップメニュー
                                    //1:緊急脱出メニュー
                                    //2:ゲームオーバーメニュー
                                    //3:ギャラリーメニュー
                                    //4:音楽メニュー
                }
                con.CavGroup.alpha = SubFade;

                break;
            //5:ボタン取得
            case 5:
                // X 165 moves the cursor beside the value column of the row being edited, while Y
                // stays on that row.
                con.SubCursol.transform.localPosition = new Vector3(165, CursolPositionSubY[sub_cursol_y], 0f);
                //"次に押すキーを入力してください"
                con.SubText[12].text = sys.getMojiText( false, "menu", "keyconSet", GarvoZa.mojiScriptType.system);
                SetHelpBar(3);
                // State 5 lasts one frame; it shows the prompt and help bar 3, and the capture
                // itself then waits in state 6.
                sta = 6;
                break;
            //6:ボタン取得2
            case 6:
                // Capture stays in state 6, frame after frame, until an accepted input arrives; a
                // refused key or no usable pad input leaves sta unchanged.
                if (KeyStatus == 0)
                {
                    // State 5 is entered only from rows 3 to 8, so this check passes for any row
                    // that reaches it.
                    if (sub_cursol_y < 9)
                    {
                        //　ボタンを押したか(KeyCode)
                        if (Input.anyKeyDown)
                        {
                            // Scans every KeyCode and acts on the first one pressed this frame;
                            // the break below ends the scan whether or not that key is accepted.
                            foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(kcode))
                                {
                                    string str = ChangeKeyStrings.ChangeKeyString(sys,kcode);

                                    // These names are refused: the row keeps its old binding,
                                    // sound 91 plays and the capture goes on.
                                    if (str == "null" || str == "Backslash" || str == "LeftControl" || str == "RightControl" || str == "Colon" || str == "Semicolon" || str == "Numlock")
                                    {
                                        Debug.Log("未対応のキーじゃ");
                                        L2Core.seManager.playSE(null, 91);
                                    }
                                    else
                                    {
                                        //同じキーの設定があったら差し替えます
                                        for (int i = 3; i < 9; i++)
                                        {
                                            // Swap rule: if another row already holds this key, it
                                            // takes this row's old key, and i = 99 ends the loop
                                            // after the first match. Example: with row 7 on Z and
                                            // row 8 on X, pressing X on row 7 leaves row 7 on X
                                            // and row 8 on Z.
                                            if (i != sub_cursol_y)
                                            {
                                                if (ConfigKeyCodeWork[i] == str)
                                                {
                                                    ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                    i = 99;
                                                }
                                            }
                                        }
                                        // Only the work array changes; the real array and the
                                        // stored data stay as they are until the save dialog is
                                        // accepted.
                                        ConfigKeyCodeWork[sub_cursol_y] = str;
                                        // The list text is redrawn now; the row colours are
                                        // updated in state 7.
                                        SubListRefresh();
                                        sta = 7;
                                    }

                                    break;
                                }
                            }
                         }
                    }
                }
                else
                {
                    if (sub_cursol_y < 9)
                    {
                        string str;
                        //　ボタンを押したか(JoystickButton①,②)
                        if (Input.anyKeyDown)
                        {
                            //入力されていない状態を避ける
                            str = ChangeKeyStrings.GetInputPadNow();
                            // When the pressed button gives no usable name, the left stick is read
                            // instead; with no key pressed at all, only the stick is read.
                            if (str == "null")
                            {
                                str = ChangeKeyStrings.GetStickNow(sys);
                            }
                        }
                        else
                        {
                            //　左アナログスティックを動かしたか(VERTICAL、HORIZONTAL)
                            str = ChangeKeyStrings.GetStickNow(sys);
                        }

                        // A pad input without a usable name is skipped with no sound, and the
                        // capture keeps waiting.
                        if (str == "null")
                        {
                            Debug.Log("未対応のPadキーじゃ");
                        }
                        else
                        {
                            //同じキーの設定があったら差し替えます
                            for (int i = 3; i < 9; i++)
                            {
                                // Same swap rule as for the keyboard, applied to the pad work
                                // array.
                                if (i != sub_cursol_y)
                                {
                                    if (ConfigPadCodeWork[i] == str)
                                    {
                                        ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                        i = 99;
                                    }
                                }
                            }
                            ConfigPadCodeWork[sub_cursol_y] = str;
                            SubListRefresh();
                            sta = 7;
                        }
                    }
                }
                break;
            //繊維の終了と共にカーソル戻すなりお片付け
            case 7:
                // Returns the cursor from the capture column to the row's normal position and
                // recolours the list so the change shows.
                con.SubCursol.transform.localPosition = new Vector3(CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                if (KeyStatus == 0)
                {
                    SubListColorSet();
                }
                else
                {
                    SubPadListColorSet();
                }
                SetHelpBar(2);
                TextRefreshSub();
                sta = 3;
                break;
            //10 未使用
            case 10:
                break;
            //20:セレクトダイアログ
            case 20:

                // Declared in this case but in scope for the whole switch block, which is why
                // cases 21 and 30 assign it without declaring it; moving this declaration would
                // break them.
                bool checkInBool = false;

                // Left and right move the dialog's selection. A true return from DialogKeyAction,
                // as the OK press gives below, is what makes the code read the choice.
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
                }
                else
                if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    // An OK press in the same frame as left or right replaces the arrow's result,
                    // because it is assigned later.
                    checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }else
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    // Cancel closes the dialog and returns to navigation without reading a choice.
                    dl_con.DialogClose();
                    SetHelpBar(2);
                    sta = 3;
                }

                if( checkInBool == true ) {

                    // Yes saves and then fades out of the menu through state 4; no returns to
                    // navigation with the edits kept.
                    if (dl_con.GetChoice() == true)
                    {
                        //Dialog_In_3 : はい
                        sta = 4;

                        //設定保存
                        LocalKeyToXML();
                        TextRefreshSub();
                        SetHelpBar(2);
                        dl_con.DialogClose();
                    }
                    else
                    {
                        //Dialog_In_2 : いいえ
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;
                    }
                }

                break;
            //21:セレクトダイアログ2
            case 21:
            checkInBool = false;

            if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
            {
                checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
            }
            else
             if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
            {
                checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
            }
            if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
            {
                checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
            }else
            if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
            {
                dl_con.DialogClose();
                SetHelpBar(2);
                sta = 3;
            }

            if( checkInBool == true ) {

                // Yes copies the real arrays back over the work arrays and stays in the menu; the
                // saved data is not touched.
                if (dl_con.GetChoice() == true)
                {
                    //Dialog_In_3 : はい
                    dl_con.DialogClose();
                    sta = 3;
                    SetHelpBar(2);

                    //ワークを戻す
                    for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
                    {
                        ConfigKeyCodeWork[i] = ConfigKeyCodeReal[i];
                        ConfigPadCodeWork[i] = ConfigPadCodeReal[i];
                    }
                    switch (KeyStatus)
                    {
                        case 0:
                            SubListRefresh();
                            SubListColorSet();
                            break;
                        case 1:
                            SubListRefresh();
                            SubPadListColorSet();
                            break;
                    }
                }
                else
                {
                    //Dialog_In_2 : いいえ
                    dl_con.DialogClose();
                    SetHelpBar(2);
                    sta = 3;
                }
            }
            break;
            //30:セレクトダイアログ3
            case 30:
                checkInBool = false;

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
                }
                else
                if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    checkInBool = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    SetHelpBar(2);
                    sta = 3;
                }

                if( checkInBool == true ) {

                    // Yes restores only work rows 3 to 8 from the default tables. The real arrays
                    // keep the saved values, so rows that now differ show red until they are
                    // saved.
                    if (dl_con.GetChoice() == true)
                    {
                        //Dialog_In_3 : はい
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;

                        // ワークをリセット
                        for (int i = 3; i < 9; i++)
                        {
                            ConfigKeyCodeWork[i] = DefaultSysKeyCode[i];
                            ConfigPadCodeWork[i] = DefaultSysPadCode[i];
                        }

                        switch (KeyStatus)
                        {
                            case 0:
                                SubListRefresh();
                                SubListColorSet();
                                break;
                            case 1:
                                SubListRefresh();
                                SubPadListColorSet();
                                break;
                        }
                    }
                    else
                    {
                        //Dialog_In_2 : いいえ
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;
                    }
                }
                break;
            //80 Left 150%
            case 80:
                // Moves ConfigBase right by 80 per frame toward 0; on the frame scroll_count
                // reaches 0 it snaps to exactly 0 and starts the fade-in.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);

                } else
                {
                    ConfigBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta=2;
                }
                break;
            //81 Right 150%
            case 81:
                // Mirror of state 80, moving left from +800.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);

                } else
                {
                    ConfigBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta=2;
                }
                break;

            //82 Left No
            case 82:
                // Slide-out: nine moves of 80 take ConfigBase from 0 to -720, then the canvas is
                // hidden, KeyStatus is saved and callSlideEnd is called.
                scroll_count--;
                if( scroll_count != 0 ) {
                    scroll_pos = scroll_pos - 80;
                    ConfigBase.transform.localPosition = new Vector3( scroll_pos, 0, 600);

                } else {
                    m_obj.SetActive( false );
                    sta = 0;
                    EndOfSystemConfig();
                    sys.callSlideEnd();
                }
            break;

            //83 Right No
            case 83:
                // Mirror of state 82, moving right to +720 before closing the same way.
                scroll_count--;
                if( scroll_count != 0 ) {
                    scroll_pos = scroll_pos + 80;
                    ConfigBase.transform.localPosition = new Vector3( scroll_pos, 0, 600);

                } else {
                    m_obj.SetActive( false );
                    sta = 0;
                    EndOfSystemConfig();
                    sys.callSlideEnd();
                }
            break;

            //100: 終了処理
            case 100:
                // Reached from EndSwitch; it closes without a slide and without calling
                // callSlideEnd.
                m_obj.SetActive( false );
                sta = 0;
                EndOfSystemConfig();
                break;


            // A state without a case only prints an error on each call and never moves on.
            default:
                print( "エラーだってよ" );
                break;
        }

        return true;
    }

    /// <summary>
    /// メニューのメイン処理です
    /// </summary>
    /// <returns>trueで次フレの処理に移ります。falseで今フレのraycastは続けて行います。描写後に呼び出されます。</returns>
    public override bool Back() {
        return true;
    }

    /// <summary>
    /// システムコンフィグの初期設定を記述します
    /// </summary>
    void SystemConfigRefresh()
    {
        // Starts the screen fully transparent so that the fade-in of state 2 begins from 0.
        SubFade = 0f;
        con.CavGroup.alpha = SubFade;
        
        // Every visit starts on the keyboard view, whatever KeyStatus was saved on the last exit.
        KeyStatus = 0;

        // Holds the system's key code data, which SetKeyConfig and SetPadConfig edit and
        // setKeyCodeData hands back on save.
        ConfigKeyCode = sys.getKeyCodeData();


        // Fills slots 0 to 8. Slots 0 to 2 get the string "null" from the getters' default case,
        // and slots 9 to 11 are not written here.
        for (int i = 0; i < 9; i++)
        {
            ConfigKeyCodeReal[i] = GetKeyConfig(i);
            ConfigKeyCodeWork[i] = GetKeyConfig(i);
            ConfigPadCodeWork[i] = GetPadConfig(i);
            ConfigPadCodeReal[i] = GetPadConfig(i);
        }

        // Relies on the caller having set sub_cursol_y first.
        con.SubCursol.transform.localPosition = new Vector3(CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);

        TextRefreshSub();
    }

    /// <summary>
    /// Stores the current KeyStatus as a single byte under KeyConfig in the second system data,
    /// then saves that file; the slide-out states and state 100 call it.
    /// </summary>
    void EndOfSystemConfig()
    {
        //KeyStatusをsystem2に書き込み
        sys.writeSystem2Data(SaveDataList.KeyConfig, (byte)KeyStatus);

        // システム情報セーブ
        sys.saveSystemFile2();
    }

    /// <summary>
    /// Commits the edits: each of the 12 slots is copied from work to real and written into
    /// ConfigKeyCode through SetKeyConfig and SetPadConfig, whose empty cases ignore slots outside
    /// 3 to 8. The updated array then goes back to the system and the config data is saved.
    /// </summary>
    void LocalKeyToXML()
    {
        for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
        {
            //ワーク画面をリアルタイムにつなぐ
            ConfigKeyCodeReal[i] = ConfigKeyCodeWork[i];
            ConfigPadCodeReal[i] = ConfigPadCodeWork[i];

            SetKeyConfig(i, ConfigKeyCodeReal[i]);
            SetPadConfig(i, ConfigPadCodeReal[i]);
        }

        sys.setKeyCodeData(ConfigKeyCode);
        //設定をXMLに送る処理
        sys.saveConfigData();
    }

    /// <summary>
    /// The argument is not read; the info text depends only on KeyStatus, through SetKeyBoardText.
    /// </summary>
    void TextRefresh(int no)
    {
        SetKeyBoardText();
    }

    /// <summary>
    /// Sets the help line SubText[12] to the hint for the row under the cursor; rows 0 to 2, 9 and
    /// 10 leave the existing text in place.
    /// </summary>
    void TextRefreshSub()
    {
        switch (sub_cursol_y)
        {
            //タイトル
            case 0:
            case 1:
                break;
            case 2:
                break;
            //JUMP
            case 3:
                con.SubText[12].text = sys.getMojiText(false, "menu", "syscon1help", GarvoZa.mojiScriptType.system);
                break;
            //DOWN
            case 4:
                con.SubText[12].text = sys.getMojiText(false, "menu", "syscon2help", GarvoZa.mojiScriptType.system);
                break;
            //LEFT
            case 5:
                con.SubText[12].text = sys.getMojiText(false, "menu", "syscon3help", GarvoZa.mojiScriptType.system);
                break;
            //RIGHT
            case 6:
                con.SubText[12].text = sys.getMojiText(false, "menu", "syscon4help", GarvoZa.mojiScriptType.system);
                break;
            case 7:
                con.SubText[12].text = sys.getMojiText(false, "menu", "syscon5help", GarvoZa.mojiScriptType.system);
                break;
            case 8:
                con.SubText[12].text = sys.getMojiText(false, "menu", "syscon6help", GarvoZa.mojiScriptType.system);
                break;
            case 9:
                break;
            case 10:
                break;
            case 11:
                con.SubText[12].text = sys.getMojiText(false, "menu", "keycon17help", GarvoZa.mojiScriptType.system);
                break;
            case 12:
                con.SubText[12].text = sys.getMojiText(false, "menu", "keycon3help", GarvoZa.mojiScriptType.system);
                break;
            case 13:
                con.SubText[12].text = sys.getMojiText(false, "menu", "keycon4help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Writes one keyboard binding into the key code data. Rows 3 to 6 each fill two entries with
    /// the same name (row 3 sets entries 9 and 2), rows 7 and 8 fill one each, and rows 0 to 2 and
    /// 9 to 11 change nothing.
    /// </summary>
    void SetKeyConfig(int no, string str)
    {
        switch (no)
        {
            case 0:
            case 1:
            case 2:
                break;
            case 3: //ジャンプ
                ConfigKeyCode[9].element.keycode1 = str;
                ConfigKeyCode[2].element.keycode1 = str;
                break;
            case 4://下
                ConfigKeyCode[10].element.keycode1 = str;
                ConfigKeyCode[1].element.keycode1 = str;
                break;
            case 5://左
                ConfigKeyCode[11].element.keycode1 = str;
                ConfigKeyCode[3].element.keycode1 = str;
                break;
            case 6://右
                ConfigKeyCode[12].element.keycode1 = str;
                ConfigKeyCode[4].element.keycode1 = str;
                break;
            case 7://快諾
                ConfigKeyCode[23].element.keycode1 = str;
                break;
            case 8://快諾
                ConfigKeyCode[24].element.keycode1 = str;
                break;
            case 9:
            case 10:
            case 11:
                break;

        }
    }
    /// <summary>
    /// Pad version of SetKeyConfig, writing joyname1 into the same entry pairs.
    /// </summary>
    void SetPadConfig(int no, string str)
    {
        switch (no)
        {
            case 0:
            case 1:
            case 2:
                break;
            case 3: //ジャンプ
                ConfigKeyCode[9].element.joyname1 = str;
                ConfigKeyCode[2].element.joyname1 = str;
                break;
            case 4://下
                ConfigKeyCode[10].element.joyname1 = str;
                ConfigKeyCode[1].element.joyname1 = str;
                break;
            case 5://左
                ConfigKeyCode[11].element.joyname1 = str;
                ConfigKeyCode[3].element.joyname1 = str;
                break;
            case 6://右
                ConfigKeyCode[12].element.joyname1 = str;
                ConfigKeyCode[4].element.joyname1 = str;
                break;
            case 7://快諾
                ConfigKeyCode[23].element.joyname1 = str;
                break;
            case 8://快諾
                ConfigKeyCode[24].element.joyname1 = str;
                break;
            case 9:
            case 10:
            case 11:
                break;
        }
    }

    /// <summary>
    /// Reads a keyboard binding back from the first entry of each pair that SetKeyConfig writes (9,
    /// 10, 11, 12, 23, 24); any other row returns the string "null".
    /// </summary>
    string GetKeyConfig(int no)
    {
        switch (no)
        {
            case 3: //ジャンプ
                return ConfigKeyCode[9].element.keycode1;

            case 4://下
                return ConfigKeyCode[10].element.keycode1;

            case 5://左
                return ConfigKeyCode[11].element.keycode1;

            case 6://右
                return ConfigKeyCode[12].element.keycode1;

            case 7://快諾
                return ConfigKeyCode[23].element.keycode1;

            case 8://快諾
                return ConfigKeyCode[24].element.keycode1;

            default:
                return "null";
        }
    }
    /// <summary>
    /// Pad version of GetKeyConfig, reading joyname1 from the same entries.
    /// </summary>
    string GetPadConfig(int no)
    {
        switch (no)
        {
            case 3: //ジャンプ
                return ConfigKeyCode[9].element.joyname1;

            case 4://下
                return ConfigKeyCode[10].element.joyname1;

            case 5://左
                return ConfigKeyCode[11].element.joyname1;

            case 6://右
                return ConfigKeyCode[12].element.joyname1;

            case 7://快諾
                return ConfigKeyCode[23].element.joyname1;

            case 8://快諾
                return ConfigKeyCode[24].element.joyname1;

            default:
                return "null";
        }
    }

    /// <summary>
    /// Rewrites the six value texts from the work array of the device on screen, turning each
    /// stored name into display text through ChangeKeyStrings.
    /// </summary>
    void SubListRefresh()
    {
        switch (KeyStatus)
        {
            case 0: // KeyBord
                for (int i = 3; i < 9; i++)
                {
                    //変換して配列の矜持
                    con.SysSubText[i].text = ChangeKeyStrings.ChangeKeyStringText(sys,ConfigKeyCodeWork[i]);
                }
                break;
            case 1: // PAD
                for (int i = 3; i < 9; i++)
                {
                    //変換して配列の矜持
                    con.SysSubText[i].text = ChangeKeyStrings.ChangePadStringText(sys, ConfigPadCodeWork[i]);
                }
                break;

        }
    }

    /// <summary>
    /// Shows the keyboard or pad help text for KeyStatus; any other value leaves the text
    /// unchanged.
    /// </summary>
    void SetKeyBoardText()
    {
        switch (KeyStatus)
        {
            case 0: // KeyBord
                con.InfoTextSys.text = sys.getMojiText(false,"menu","controller1help", GarvoZa.mojiScriptType.system);
                break;
            case 1: // PAD
                con.InfoTextSys.text = sys.getMojiText(false, "menu", "controller2help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Colours keyboard rows 3 to 8: green if the row's work key equals another row's, otherwise
    /// white if it matches the saved value, otherwise red. Green wins, so a changed row that shares
    /// a key shows green. Example: row 5 changed from LeftArrow to A, with no other row on A, shows
    /// red.
    /// </summary>
    void SubListColorSet()
    {
        for (int i = 3; i < 9; i++)
        {
            string Str = ConfigKeyCodeWork[i];
            int ChangeCheck = 0;

            for (int ii = 3; ii < 9; ii++)
            {
                if (i != ii)
                {
                    if (Str == ConfigKeyCodeWork[ii])
                    {
                        ChangeCheck = 1;
                        // Any value of 9 or more ends the inner loop after the first match.
                        ii = 13;
                    }
                }
            }

            if (ChangeCheck == 1)
            {
                //緑色
                con.SysSubText[i].color = new Color(0.5f, 1f, 0.5f, 1f);
            }
            else if (ConfigKeyCodeReal[i] == ConfigKeyCodeWork[i])
            {
                //白色
                con.SysSubText[i].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                //赤色
                con.SysSubText[i].color = new Color(1f, 0f, 0f, 1f);
            }

        }
    }

    /// <summary>
    /// Same colouring as SubListColorSet, applied to the pad work and real arrays.
    /// </summary>
    void SubPadListColorSet()
    {
        for (int i = 3; i < 9; i++)
        {
            string Str = ConfigPadCodeWork[i];
            int ChangeCheck = 0;

            // ケースが増える毎号に変更
            for (int ii = 3; ii < 9; ii++)
            {
                if (i != ii)
                {
                    if (Str == ConfigPadCodeWork[ii])
                    {
                        ChangeCheck = 1;
                        ii = 13;
                    }
                }
            }

            if (ChangeCheck == 1)
            {
                //緑色
                con.SysSubText[i].color = new Color(0.5f, 1f, 0.5f, 1f);
            }
            else if (ConfigPadCodeReal[i] == ConfigPadCodeWork[i])
            {
                //白色
                con.SysSubText[i].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                //赤色
                con.SysSubText[i].color = new Color(1f, 0f, 0f, 1f);
            }

        }
    }

    /// <summary>
    /// Shows only help bar no among bars 0 to 3 and hides the others; a value outside 0 to 3 hides
    /// all of them.
    /// </summary>
    void SetHelpBar(int no)
    {
        for(int i = 0; i < 4 ; i++ )
        {
            if (i == no)
            {
                con.HelpBar[i].gameObject.SetActive(true);
            }else
            {
                con.HelpBar[i].gameObject.SetActive(false);
            }

        }

    }

    /// <summary>
    /// Called by every StartSwitch, which sets the analog-stick flag each time the screen opens.
    /// </summary>
    void FlagInit()
    {
        // アナログ左スティックを方向キーとして使う
        AnalogStick_flag = true;
    }


    /// <summary>
    /// Stores the slide direction read by the next StartSwitch; see scroll for what 0, 1 and 2
    /// mean.
    /// </summary>
    public override void setAdjust( int lr ) {
        scroll = lr;
    }

    /// <summary>
    /// メニューのヒットテスト結果を受け取るイベントハンドラです
    /// </summary>
    public override void Hit() {
    }


    /// <summary>
    /// メニュー破棄時のメソッドです
    /// </summary>
    public override void Final() {
    }

    /// <summary>
    /// ポーズ解除時にメインループから飛んでくるメソッドです
    /// </summary>
    /// <param name="level">ポーズレベルです</param>
    public override void pause( int level ) {
    }

    /// <summary>
    /// ゲームの中心からのメッセージを受け取るインターフェースです
    /// </summary>
    /// <param name="mess">メッセージ</param>
    public override void setMess( int mess ) {
    }
}
