/*
 * Runs a sliding configuration screen as a frame-by-frame state machine. Init builds the config
 * and dialog canvases once, setAdjust stores where the screen enters from, StartSwitch reloads
 * saved settings and starts the entry slide, and Farst advances the integer sta each frame. The
 * main list has rows 0-7. Window size, quality and language keep a pending value that becomes real
 * only after a yes in the shared dialog, while volume changes apply at once. Row 0 opens a binding
 * panel that edits Work copies of ten key and pad bindings, checks each new code against slots of
 * the binding table from sys, and writes them back only on save. Leaving by a slide or through
 * EndSwitch stores the committed values through EndOfGameConfig.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// sta, first, m_obj, sys and sys_obj come from L2Menu.MenuObjBase. sta selects the branch Farst
/// runs each frame. Init builds only while first is true and then clears it, and StartSwitch acts
/// only once first is false.
/// </summary>
public class ConfigMenu : L2Menu.MenuObjBase
{
    //Prefabsからロード
    GameObject dl_obj;
    /// <summary>
    /// dl_obj and dl_con are the single confirmation dialog canvas and its controller, both made in
    /// Init. Every yes/no prompt in this menu reuses them after copying the config canvas camera
    /// onto the dialog canvas.
    /// </summary>
    SystemDialogController dl_con;

    //変数１
    int scroll;
    /// <summary>
    /// X offset of ConfigBase during a slide. Slide states add or subtract 80 per frame; the entry
    /// slides start it at -800 or 800 and the exit slides at 0.
    /// </summary>
    float scroll_pos;
    /// <summary>
    /// Frames left in a slide. It is set to 10 and decremented before it is tested, so a slide
    /// moves nine steps of 80 and the tenth frame finishes it.
    /// </summary>
    int scroll_count;
    /// <summary>
    /// Main cursor Y for main rows 0-7. Rows 1, 2 and 3 share 88, so the main cursor stays put
    /// while state 8 moves the separate sound cursor over those rows.
    /// </summary>
    float[] CursolPosition = { 124, 88, 88, 88, 2, -34, -70, -106 };
    /// <summary>
    /// Sound cursor Y, read with cursol_y 1-3 in state 8 and in ConfigActionMain. The values 88, 64
    /// and 40 put M_CursolS on each volume row; the other entries equal CursolPosition.
    /// </summary>
    float[] CursolPositionS = { 124, 88, 64, 40, 2, -34, -70, -106 };
    /// <summary>
    /// Binding-panel cursor X by sub row: 15 for binding rows 0-9 and 90 for the action rows from
    /// 10 on. State 5 moves the cursor to x 165 while a row waits for input. States 7, 9, 14, 15
    /// and 16 put it back from this table.
    /// </summary>
    float[] CursolPositionSubX = {
        15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 90, 90, 90, 90,
    };
    /// <summary>
    /// Binding-panel cursor Y by sub row, indexed by sub_cursol_y (0-12). State 5 also reads it
    /// when it places the cursor at x 165.
    /// </summary>
    float[] CursolPositionSubY = {
        165f, 145f, 125f, 105f, 85f, 65f, 45f, 25f, 5f, -15f, -45f, -68f, -90f, -101f
    };
    /// <summary>
    /// Default keyboard codes per binding row 0-9, in the same order as ConfigKeyCodeWork. State 30
    /// copies them into the Work array only, so they reach the binding table only after a save
    /// through sub row 11.
    /// </summary>
    string[] DefaultKeyCode = {
        "X", "C", "V", "Z", "F1", "F2", "A", "S", "D", "F"
    };
    /// <summary>
    /// Default pad codes per binding row. State 30 copies them into ConfigPadCodeWork together with
    /// the keyboard defaults.
    /// </summary>
    string[] DefaultPadCode = {
        "JB3", "JB2", "JB4", "JB1", "JB6", "JB7", "RB", "LB", "RT", "LT"
    };
    /// <summary>
    /// BGM, SE and ambient volumes in 0-100, indexed 0-2 and drawn on main rows 1-3. LeftSet_s and
    /// RightSet_s push each change to the audio at once, and EndOfGameConfig saves them as bytes.
    /// </summary>
    int[] volume = new int[3];
    /// <summary>
    /// For each binding row 0-9, Work holds the codes being edited in the panel and Real holds the
    /// codes last loaded or saved. The string "null" marks an unbound row. Cancel and sub row 12
    /// copy Real back into Work, and a save copies Work into Real and the binding table.
    /// </summary>
    string[] ConfigKeyCodeWork = new string[10];
    string[] ConfigKeyCodeReal = new string[10];
    /// <summary>
    /// Pad counterparts of the keyboard arrays, filled from joyname1 of the same table slots.
    /// KeyStatus picks which pair the panel shows and edits.
    /// </summary>
    string[] ConfigPadCodeWork = new string[10];
    string[] ConfigPadCodeReal = new string[10];

    //クラス
    RectTransform ConfigBase;
    /// <summary>
    /// UI controller on the config canvas holding texts, cursors, arrows, help bars and the panel
    /// group. M_Text[0] is the shared help line, and many refresh methods here overwrite it.
    /// </summary>
    ConfigMenuController con;

    //カーソル参照用
    int old_cursol_y;
    /// <summary>
    /// Main row 0-7 in state 1. State 8 reuses it as the sound row 1-3 and sets it back to 1 when
    /// that block is left.
    /// </summary>
    int cursol_y;

    bool onceCheck;

    /// <summary>
    /// Sub row before input in state 3, compared afterwards so SubCursol moves only on a change.
    /// </summary>
    int old_sub_cursol_y;
    /// <summary>
    /// Binding-panel row. Rows 0-9 are bindings, 10 loads the defaults into Work, 11 saves, and 12
    /// copies Real back into Work.
    /// </summary>
    int sub_cursol_y;

    //SubConfig参照用
    float SubFade;

    /// <summary>
    /// Core system object taken from sys in Init; this class uses it for sound effects through
    /// seManager.
    /// </summary>
    L2SystemCore L2Core;
    /// <summary>
    /// 0 shows and edits keyboard bindings, 1 pad bindings. Unlike the display settings it has no
    /// pending copy: the value changed on row 0 or by left/right in the panel is exactly what
    /// EndOfGameConfig saves.
    /// </summary>
    int KeyStatus;
    /// <summary>
    /// Pending choices shown on rows 4-6: screen 0-2, quality 0-2 and language 0 to
    /// numOfLanguages-1. They differ from the Real values only while the player browses, and they
    /// are reset to them whenever the main cursor moves up or down.
    /// </summary>
    int ScreenStatus;
    int QualityStatus;
    int LanguageStatus;
    int ResetStatus;

    /// <summary>
    /// Committed values. ConfigRefresh loads them, only a yes in states 10-12 changes them, and
    /// EndOfGameConfig saves them. The row text turns red while the pending value differs.
    /// </summary>
    int RealScreenStatus;
    int RealQualityStatus;
    int RealLanguageStatus;

    /// <summary>
    /// Frames ok has stayed down since a binding row was chosen in state 3. Above 120 it is clamped
    /// and the row is cleared instead of captured.
    /// </summary>
    int KeyLongPressCount;

    /// <summary>
    /// Countdown for the refusal messages in states 14-16, set to 120 whenever one of them is
    /// entered.
    /// </summary>
    int WaitCount;

    /// <summary>
    /// Binding table from sys.getKeyCodeData. Binding rows map to fixed slots, as shown in
    /// SetKeyConfig. Slots 9-12 and 23-24 are only read, by SystemDirectionKeyCheck and
    /// SystemKeyCheck.
    /// </summary>
    L2Base.KeyCodeData[] ConfigKeyCode;

    /// <summary>
    /// Language count from sys, used as the wrap limit for LanguageStatus in LeftSet and RightSet.
    /// </summary>
    int numOfLanguages;

    /// <summary>
    /// Nothing is built here; the canvases and references are created in Init.
    /// </summary>
    public ConfigMenu() { }
    /// <summary>==========コンフィグの初期化場所==========</summary> 
    public override void StartSwitch()
    {

        // Runs only after Init has cleared first. It restores the main screen to row 0 with fresh
        // values from the save data, shows the main panel, hides the sub panel and both secondary
        // cursors, and then places ConfigBase for the entry chosen by scroll.
        if (!first)
        {
            con.GameConfigBlack.SetActive(true);
            con.TitleConfigBlack.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                // All three Config_Reset objects are switched on, so con must hold at least three
                // of them.
                con.Config_Reset[i].SetActive(true);
            }


            cursol_y = 0;
            sub_cursol_y = 0;
            // sta is set to 1 before ConfigRefresh; the switch below may replace it with a slide
            // state.
            sta = 1;

            // Everything is read again from the save data, so edits that were not confirmed on a
            // previous visit are gone.
            ConfigRefresh();

            con.M_CursolS.gameObject.SetActive(false);
            con.M_CursolM.gameObject.SetActive(false);

            // Help bar 0 belongs to the main list. Bar 1 is shown with dialogs, bar 2 in the
            // binding panel and bar 3 while a key is awaited.
            SetHelpBar(0);

            this.m_obj.SetActive(true);
            (con.MainBase).gameObject.SetActive(true);
            (con.SubBase).gameObject.SetActive(false);

            // A scroll value other than 0, 1 or 2 matches no case. sta then stays 1 and ConfigBase
            // stays where it was.
            switch (scroll)
            {
                //0=STARTから呼ばれた
                case 0:
                    ConfigBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 1;
                    break;

                //2=MAINMENUから終了だった
                case 2:
                    // Entry from x -800. State 80 adds 80 for nine frames, going from -800 to -80,
                    // and snaps to 0 on the tenth.
                    scroll_pos = -800;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    sta = 80;
                    scroll_count = 10;
                    break;

                //1=左から押されて来た
                case 1:
                    // Entry from x 800. State 81 subtracts 80 over nine frames, going from 800 to
                    // 80, and snaps to 0 on the tenth.
                    scroll_pos = 800;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
            // cursol_y is 0 here, so the main cursor starts at Y 124.
            con.M_Cursol.transform.localPosition = new Vector3(-353, CursolPosition[cursol_y], 0);
        }
    }

    /// <summary>==========お部屋の出口(お部屋移動前)==========</summary> 
    public override void EndSwitch()
    {
        // Only changes the state. The next Farst call, in state 100, hides the canvas and saves
        // the settings.
        sta = 100;
    }

    /// <summary>==========←キーで移動実行==========</summary> 
    public override L2Menu.MENUOBJECT leftSlide()
    {
        // Starts an exit slide. From x 0, state 83 adds 80 per frame to reach 720 after nine
        // frames, then hides the canvas, saves and calls callSlideEnd.
        sta = 83;
        scroll_count = 10;
        scroll_pos = 0;

        // Returns the neighbour that sys reports on the left of the config slot.
        return sys.getLeftSideMenu(L2Menu.MENUOBJECT.config);
    }

    /// <summary>==========→キーで移動実行==========</summary> 
    public override L2Menu.MENUOBJECT rightSlide()
    {
        // Mirror of leftSlide. State 82 subtracts 80 per frame from 0 to -720, then hides the
        // canvas, saves and calls callSlideEnd.
        sta = 82;
        scroll_count = 10;
        scroll_pos = 0;

        return sys.getRightSideMenu(L2Menu.MENUOBJECT.config);
    }

    /// <summary>==========初期化(お部屋移動後)==========</summary> 
    public override void Init()
    {
        // Builds everything once. Both canvases are made from Resources prefabs and parented with
        // their world position not kept. The dialog canvas gets sorting order 101 against 0 for
        // the config canvas, so it draws on top.
        if (first)
        {
            //Prefabsからロード
            this.m_obj = (GameObject)Instantiate(Resources.Load("Draderia/configCanvas"), Vector3.zero, Quaternion.identity);
            this.m_obj.transform.SetParent(this.transform, false);
            // The config canvas stays hidden until StartSwitch turns it on.
            this.m_obj.SetActive(false);
            this.m_obj.GetComponent<Canvas>().sortingOrder = 0;

            dl_obj = (GameObject)Instantiate(Resources.Load("Draderia/sysdialogueCanvas"), Vector3.zero, Quaternion.identity);
            dl_obj.transform.SetParent(this.transform, false);
            dl_obj.transform.localPosition = new Vector3(0, 0, 0);
            dl_obj.SetActive(false);
            dl_obj.GetComponent<Canvas>().sortingOrder = 101;



            // Registers this object with sys under the config slot. leftSlide and rightSlide use
            // the same slot to ask for neighbours.
            sys.setMenuObject(this, L2Menu.MENUOBJECT.config);
            this.transform.SetParent(sys_obj.transform, false);


            //スクロールグループの子を取得
            GameObject Config = this.m_obj.transform.Find("ConfigBase").gameObject;
            //スクロールグループのRectTransformを取得
            ConfigBase = Config.GetComponent<RectTransform>();
            L2Core = sys.getL2SystemCore();
            // con and dl_con are looked up on the new canvases, and every later method assumes
            // both are present.
            con = m_obj.GetComponent<ConfigMenuController>();
            dl_con = dl_obj.GetComponent<SystemDialogController>();

            // Read once here and used as the language wrap limit.
            numOfLanguages = sys.getNumOfLanguages();
            // Cleared last, so a second Init does nothing and StartSwitch may now run.
            first = false;
        }
    }

    /// <summary>==========メイン処理==========</summary> 
    public override bool Farst()
    {
        // Per-frame update. Each branch handles one state and may set sta for the next frame, so a
        // transition takes effect one frame later. The method always returns true.
        bool ret;
        string keycode;

        switch (sta)
        {
            case 0:
                break;

            //メインメニュー
            case 1:
                old_cursol_y = cursol_y;
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT))
                {
                    // Moving away drops any unconfirmed screen, quality or language choice. The
                    // pending values go back to the committed ones before the old row is redrawn.
                    ScreenStatus = RealScreenStatus;
                    QualityStatus = RealQualityStatus;
                    LanguageStatus = RealLanguageStatus;

                    // Redraws the row being left so it shows the committed value in white. The new
                    // row is drawn after the move, and because each row refresh rewrites the help
                    // line, the help shown is the new row's.
                    TextRefresh(cursol_y);
                    cursol_y--;
                    if (cursol_y < 0)
                    {
                        // Row 0 wraps to 7. Row 3 is jumped over, so going up from 4 lands on 1:
                        // the three volume rows act as one entry on the main list.
                        cursol_y = 7;
                    }
                    if (cursol_y == 3)
                    {
                        cursol_y = 1;
                    }
                    SetArrowFlash(cursol_y);
                    TextRefresh(cursol_y);
                    L2Core.seManager.playSE(null, 18);
                }
                if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))
                {
                    ScreenStatus = RealScreenStatus;
                    QualityStatus = RealQualityStatus;
                    LanguageStatus = RealLanguageStatus;

                    TextRefresh(cursol_y);
                    cursol_y++;
                    if (cursol_y > 7)
                    {
                        cursol_y = 0;
                    }
                    // Going down from 1 skips to 4, and 7 wraps to 0.
                    if (cursol_y == 2)
                    {
                        cursol_y = 4;
                    }
                    SetArrowFlash(cursol_y);
                    TextRefresh(cursol_y);
                    L2Core.seManager.playSE(null, 18);
                }

                // Left and right change the value of the current row through LeftSet and RightSet.
                // On rows with no value they only redraw.
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.REPEAT))
                {
                    LeftSet();
                    L2Core.seManager.playSE(null, 18);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.REPEAT))
                {
                    RightSet();
                    L2Core.seManager.playSE(null, 18);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    // These flags are set on every OK here and cleared on each path back to state
                    // 1. Rows 4 to 6 with no pending change open nothing, so the flags are
                    // cleared again at once while sta remains 1.
                    sys.setSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    L2Core.seManager.playSE(null, 144);
                    ConfigActionMain();
                    if (sta == 1)
                    {
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    }
                }

                if (old_cursol_y != cursol_y)
                {
                    con.M_Cursol.transform.localPosition = new Vector3(-353, CursolPosition[cursol_y], 0);
                }
                break;

            //キー設定音項目へ
            case 2:
                // Fades the binding panel in by 0.2 per frame. SubFade was 0 when ConfigActionMain
                // opened the panel, so the fade takes about five frames.
                SubFade += 0.2f;
                if (SubFade >= 1)
                {
                    SubFade = 1;
                    // Once the panel is fully shown, the arrow pair at index 0 gets action 2 and
                    // the pair at index 8 gets action 3. Cancel sets the reverse when the panel
                    // closes.
                    con.M_ArrowL[0].ArrowSetAction(2);
                    con.M_ArrowR[0].ArrowSetAction(2);

                    con.M_ArrowL[8].ArrowSetAction(3);
                    con.M_ArrowR[8].ArrowSetAction(3);

                    sta = 3;
                }
                con.CavGroup.alpha = SubFade;
                // Help bar 2 is set again on every fade frame.
                SetHelpBar(2);
                break;

            case 3:
                old_sub_cursol_y = sub_cursol_y;

                //キー入力
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, 18);
                    // Left and right switch the panel between the keyboard list (0) and the pad
                    // list (1), wrapping. This also changes the KeyStatus that main row 0 shows
                    // and EndOfGameConfig saves. Both Work arrays are kept, so unsaved edits
                    // survive the switch.
                    KeyStatus--;
                    if (KeyStatus < 0)
                    {
                        KeyStatus = 1;
                    }

                    switch (KeyStatus)
                    {
                        case 0:
                            con.ImageKey.gameObject.SetActive(true);
                            con.ImagePad.gameObject.SetActive(false);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", GarvoZa.mojiScriptType.system);
                            // SubListRefresh reads KeyStatus, so it must run after KeyStatus
                            // changes. The list is then coloured by the method for the matching
                            // device.
                            SubListRefresh();
                            SubListColorSet();
                            break;

                        case 1:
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
                            con.ImageKey.gameObject.SetActive(true);
                            con.ImagePad.gameObject.SetActive(false);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", GarvoZa.mojiScriptType.system);
                            SubListRefresh();
                            SubListColorSet();
                            break;

                        case 1:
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
                    // The sub cursor wraps over all 13 rows, 0 to 12, and the help line follows
                    // the new row.
                    sub_cursol_y--;
                    if (sub_cursol_y < 0)
                    {
                        sub_cursol_y = 12;
                    }
                    TextRefreshSub();
                }
                if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, 18);
                    sub_cursol_y++;
                    if (sub_cursol_y > 12)
                    {
                        sub_cursol_y = 0;
                    }
                    TextRefreshSub();
                }

                //入力中止
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    // Cancel drops every unsaved edit in both lists by copying Real back into
                    // Work. It then fades the panel out in state 4, which also clears the flags
                    // set when the panel opened.
                    for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
                    {
                        ConfigKeyCodeWork[i] = ConfigKeyCodeReal[i];
                        ConfigPadCodeWork[i] = ConfigPadCodeReal[i];
                    }
                    sta = 4;

                    con.M_ArrowL[8].ArrowSetAction(2);
                    con.M_ArrowR[8].ArrowSetAction(2);
                    con.M_ArrowL[0].ArrowSetAction(3);
                    con.M_ArrowR[0].ArrowSetAction(3);

                    L2Core.seManager.playSE(null, 145);
                    // Restores row 0's label and help on the main list.
                    TextRefresh(0);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    // Rows 0-9 start a capture only when the last input came from the device of
                    // the list being edited. So the keyboard list cannot be edited with the pad,
                    // and the reverse. Otherwise sound 91 plays and the state stays 3.
                    if (sub_cursol_y < 10)
                    {
                        if (KeyStatus == 0)
                        {
                            if (sys.getLastInputType() == L2Base.isPush.Keybord)
                            {
                                // Capture goes through state 5 first. That state tells a short
                                // press, which captures, from a long hold, which clears the row.
                                KeyLongPressCount = 0;
                                sta = 5;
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
                                KeyLongPressCount = 0;
                                sta = 5;
                            }
                            else
                            {
                                L2Core.seManager.playSE(null, 91);
                            }
                        }

                    }
                    else if (sub_cursol_y == 10)
                    {
                        // Rows 10-12 each open the shared dialog and move to their own wait state:
                        // row 10 to state 30 (defaults), row 11 to state 20 (save) and row 12 to
                        // state 21 (revert).
                        L2Core.seManager.playSE(null, 144);

                        // The dialog canvas takes the config canvas camera before the dialog is
                        // initialised.
                        dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                        dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "menu", "keycon17help", GarvoZa.mojiScriptType.system));
                        SetHelpBar(1);
                        sta = 30;
                    }
                    else if (sub_cursol_y == 11)
                    {
                        L2Core.seManager.playSE(null, 144);

                        dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                        dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "menu", "keycon3help", GarvoZa.mojiScriptType.system));
                        SetHelpBar(1);
                        sta = 20;
                    }
                    else if (sub_cursol_y == 12)
                    {
                        L2Core.seManager.playSE(null, 144);

                        dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                        dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "menu", "keycon4help", GarvoZa.mojiScriptType.system));
                        SetHelpBar(1);
                        sta = 21;
                    }
                }
                if (old_sub_cursol_y != sub_cursol_y)
                {
                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y],
                        CursolPositionSubY[sub_cursol_y], 0);
                }
                break;

            //上に上がる
            case 4:
                // Fades the panel out by 0.2 per frame. At 0 it hides SubBase, clears the three
                // flags set on entry and returns to the main list with cursol_y still 0.
                SubFade -= 0.2f;
                if (SubFade <= 0)
                {
                    SubFade = 0;
                    (con.SubBase).gameObject.SetActive(false);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }
                con.CavGroup.alpha = SubFade;
                break;

            case 5:
                // While the row waits, the sub cursor sits at x 165 on the chosen row.
                con.SubCursol.transform.localPosition = new Vector3(
                    165f,
                    CursolPositionSubY[sub_cursol_y], 0);
                // Counts consecutive frames on which the NORMAL read of ok is true. A tap released
                // after 30 frames leaves the count at 30 and goes to capture. Holding for 121
                // frames reaches 121, which is clamped to 120 and goes to state 9 to clear the
                // row.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.NORMAL))
                {
                    KeyLongPressCount++;
                    if (KeyLongPressCount > 120)
                    {
                        KeyLongPressCount = 120;
                        sta = 9;
                    }
                }
                else
                {
                    // A release before 120 frames sets the help line to the input prompt, shows
                    // help bar 3 and lets state 6 wait for the new key. A release at exactly 120
                    // clears the row instead.
                    if (KeyLongPressCount < 120)
                    {
                        con.SubCursol.transform.localPosition = new Vector3(
                            165f,
                            CursolPositionSubY[sub_cursol_y], 0);
                        con.M_Text[0].text = sys.getMojiText(false, "menu", "keyconSet", GarvoZa.mojiScriptType.system);
                        SetHelpBar(3);
                        sta = 6;
                    }
                    else
                    {
                        sta = 9;
                    }
                }
                break;


            //入力
            case 6:
                // Capture for the current row. Keyboard and pad differ only in how the code is
                // read. Both then run the same refusal checks and swap rules on their own Work
                // array, and a success moves to state 7.
                if (KeyStatus == 0)
                {
                    if (sub_cursol_y < 10)
                    {
                        // Nothing happens until some key goes down. The state stays 6 until a
                        // usable code arrives, so the player can keep trying.
                        if (Input.anyKeyDown)
                        {
                            // Scans every KeyCode value and takes the first one that went down
                            // this frame. After it is handled, the break at the end of the body
                            // stops the scan.
                            foreach (KeyCode kk in System.Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(kk))
                                {
                                    // The key is turned into the string form used in the binding
                                    // table. A result of "null" and the keys listed below are
                                    // refused with sound 91, and the loop is left with the state
                                    // still 6.
                                    keycode = ChangeKeyStrings.ChangeKeyString(sys, kk);
                                    //チェック
                                    if (keycode == "null" ||
                                       keycode == "Backslash" ||
                                       keycode == "LeftControl" || keycode == "RightControl" ||
                                       keycode == "Colon" ||
                                       keycode == "Semicolon" ||
                                       keycode == "Numlock")
                                    {
                                        Debug.Log("未対応のキーじゃ");
                                        L2Core.seManager.playSE(null, 91);
                                        break;
                                    }
                                    //方向キーとの重複チェック
                                    if (SystemDirectionKeyCheck(keycode))
                                    {
                                        // A code held by any of slots 9-12 in the table is refused
                                        // for every row. State 15 shows its message for 120 frames
                                        // and then returns to the panel.
                                        WaitCount = 120;
                                        sta = 15;
                                        L2Core.seManager.playSE(null, 91);
                                        break;
                                    }
                                    //システムキーとの重複チェック
                                    if (SystemKeyCheck(keycode))
                                    {
                                        //すべて
                                        if (sub_cursol_y == 2
                                         || sub_cursol_y == 4 || sub_cursol_y == 5 || sub_cursol_y == 6 || sub_cursol_y == 7)
                                        {
                                            // A code held by slot 23 or 24 is refused only for
                                            // rows 2, 4, 5, 6 and 7; the other rows may take it.
                                            WaitCount = 120;
                                            sta = 15;
                                            L2Core.seManager.playSE(null, 91);
                                            break;
                                        }
                                    }

                                    //重複チェック
                                    bool flg = false;
                                    // Looks for another row that already holds the code. On a
                                    // match the two rows normally swap, so the other row takes
                                    // this row's old code and each code stays on one row.
                                    for (int i = 0; i < 10; i++)
                                    {
                                        if (i != sub_cursol_y)
                                        {
                                            if (ConfigKeyCodeWork[i] == keycode)
                                            {
                                                flg = true;
                                                // If this row's old code is itself a slot 23/24
                                                // code, a swap would hand it to the other row. So
                                                // the swap is refused with state 16 when the other
                                                // row is 2 or 4-7.
                                                if (SystemKeyCheck(ConfigKeyCodeWork[sub_cursol_y]))
                                                {
                                                    //攻撃、攻撃を溜める、キャンセルと入力キーとの重複
                                                    if (i == 2 || i == 4 || i == 5 || i == 6 || i == 7)
                                                    {
                                                        WaitCount = 120;
                                                        sta = 16;
                                                        L2Core.seManager.playSE(null, 91);
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // The other row takes this row's code and this row
                                                        // takes the new one. The break leaves the row loop,
                                                        // and flg keeps the plain assignment below from
                                                        // running.
                                                        ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                        ConfigKeyCodeWork[sub_cursol_y] = keycode;
                                                        SubListRefresh();
                                                        sta = 7;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    // If this row is unbound, a swap would leave the
                                                    // other row unbound. Rows 4-7 do not accept that
                                                    // (state 9 refuses to clear them too), so the swap
                                                    // is refused with state 16.
                                                    if (ConfigKeyCodeWork[sub_cursol_y] == "null")
                                                    {
                                                        //攻撃を溜める、キャンセルと入力キーがnullの場合
                                                        if (i == 4 || i == 5 || i == 6 || i == 7)
                                                        {
                                                            WaitCount = 120;
                                                            sta = 16;
                                                            L2Core.seManager.playSE(null, 91);
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                            ConfigKeyCodeWork[sub_cursol_y] = keycode;
                                                            SubListRefresh();
                                                            sta = 7;
                                                            break;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Swap example: row 0 holds X, row 1 holds C, and C
                                                        // is pressed for row 0. Row 1 becomes X and row 0
                                                        // becomes C.
                                                        ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                        ConfigKeyCodeWork[sub_cursol_y] = keycode;
                                                        SubListRefresh();
                                                        sta = 7;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }


                                    // No other row had the code, so it is simply stored on this
                                    // row.
                                    if (!flg)
                                    {
                                        ConfigKeyCodeWork[sub_cursol_y] = keycode;
                                        SubListRefresh();
                                        sta = 7;
                                    }
                                    // Leaves the KeyCode scan after the first key that went down,
                                    // whatever the outcome.
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Pad capture reads a button first and falls back to GetStickNow when that
                    // gives "null". While no key is down, only GetStickNow is polled, so it is
                    // checked every frame of this state.
                    if (sub_cursol_y < 10)
                    {
                        if (Input.anyKeyDown)
                        {
                            keycode = ChangeKeyStrings.GetInputPadNow();
                            if (keycode == "null")
                            {
                                keycode = ChangeKeyStrings.GetStickNow(sys);
                            }
                        }
                        else
                        {
                            keycode = ChangeKeyStrings.GetStickNow(sys);
                        }

                        //チェック
                        if (keycode == "null")
                        {
                            // With no usable pad code the branch ends quietly, with no sound, and
                            // state 6 waits again next frame.
                            Debug.Log("未対応のPadキーじゃ");
                            break;
                        }

                        //方向キーとの重複チェック
                        if (SystemDirectionKeyCheck(keycode))
                        {
                            // From here the checks and swap rules match the keyboard branch,
                            // applied to ConfigPadCodeWork and the joyname1 slots.
                            WaitCount = 120;
                            sta = 15;
                            L2Core.seManager.playSE(null, 91);
                            break;
                        }
                        //システムキーとの重複チェック
                        if (SystemKeyCheck(keycode))
                        {
                            //すべて
                            if (sub_cursol_y == 2
                             || sub_cursol_y == 4 || sub_cursol_y == 5 || sub_cursol_y == 6 || sub_cursol_y == 7)
                            {
                                WaitCount = 120;
                                sta = 15;
                                L2Core.seManager.playSE(null, 91);
                                break;
                            }
                        }

                        //重複チェック
                        bool flg = false;
                        for (int i = 0; i < 10; i++)
                        {
                            if (i != sub_cursol_y)
                            {
                                if (ConfigPadCodeWork[i] == keycode)
                                {
                                    flg = true;
                                    if (SystemKeyCheck(ConfigPadCodeWork[sub_cursol_y]))
                                    {
                                        //攻撃、攻撃を溜める、キャンセルと入力キーとの重複
                                        if (i == 2 || i == 4 || i == 5 || i == 6 || i == 7)
                                        {
                                            WaitCount = 120;
                                            sta = 16;
                                            L2Core.seManager.playSE(null, 91);
                                            break;
                                        }
                                        else
                                        {
                                            ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                            ConfigPadCodeWork[sub_cursol_y] = keycode;
                                            SubListRefresh();
                                            sta = 7;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (ConfigPadCodeWork[sub_cursol_y] == "null")
                                        {
                                            //攻撃を溜める、キャンセルと入力キーがnullの場合
                                            if (i == 4 || i == 5 || i == 6 || i == 7)
                                            {
                                                WaitCount = 120;
                                                sta = 16;
                                                L2Core.seManager.playSE(null, 91);
                                                break;
                                            }
                                            else
                                            {
                                                ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                                ConfigPadCodeWork[sub_cursol_y] = keycode;
                                                SubListRefresh();
                                                sta = 7;
                                                break;
                                            }

                                        }
                                        else
                                        {
                                            ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                            ConfigPadCodeWork[sub_cursol_y] = keycode;
                                            SubListRefresh();
                                            sta = 7;
                                            break;
                                        }
                                    }
                                }
                            }
                        }


                        if (!flg)
                        {
                            ConfigPadCodeWork[sub_cursol_y] = keycode;
                            SubListRefresh();
                            sta = 7;
                        }
                    }
                }
                break;

            //キー入力終了
            case 7:
                // A capture or clear has finished. The cursor returns from x 165, the list is
                // recoloured for the active device, help bar 2 and the row help come back, and
                // state 3 resumes.
                con.SubCursol.transform.localPosition = new Vector3(
                    CursolPositionSubX[sub_cursol_y],
                    CursolPositionSubY[sub_cursol_y], 0);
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

            //サウンド設定メイン
            case 8:
                // Sound block. Up and down move cursol_y over 1-3 with wrap, and left and right
                // change that volume by 1 and apply it at once.
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT))
                {
                    cursol_y--;
                    if (cursol_y < 1)
                    {
                        cursol_y = 3;
                    }
                    SetArrowFlashSound(cursol_y);
                    L2Core.seManager.playSE(null, 18);
                }
                if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))
                {
                    cursol_y++;
                    if (cursol_y > 3)
                    {
                        cursol_y = 1;
                    }
                    SetArrowFlashSound(cursol_y);
                    L2Core.seManager.playSE(null, 18);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.REPEAT))
                {
                    LeftSet_s();
                    L2Core.seManager.playSE(null, 18);
                }
                if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.REPEAT))
                {
                    RightSet_s();
                    L2Core.seManager.playSE(null, 18);
                }

                // Ok and cancel both leave by the same steps, and the volume changes are kept
                // either way because each was applied as it was made. cursol_y goes back to 1, the
                // only sound row the main list's up/down rules stop on.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.REPEAT))
                {
                    con.M_CursolS.gameObject.SetActive(false);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                    cursol_y = 1;
                    con.M_ArrowL[1].ArrowSetAction(2);
                    con.M_ArrowL[2].ArrowSetAction(2);
                    con.M_ArrowL[3].ArrowSetAction(2);

                    con.M_ArrowR[1].ArrowSetAction(2);
                    con.M_ArrowR[2].ArrowSetAction(2);
                    con.M_ArrowR[3].ArrowSetAction(2);


                    L2Core.seManager.playSE(null, 145);
                    sta = 1;
                }

                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.REPEAT))
                {
                    con.M_CursolS.gameObject.SetActive(false);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                    cursol_y = 1;
                    con.M_ArrowL[1].ArrowSetAction(2);
                    con.M_ArrowL[2].ArrowSetAction(2);
                    con.M_ArrowL[3].ArrowSetAction(2);

                    con.M_ArrowR[1].ArrowSetAction(2);
                    con.M_ArrowR[2].ArrowSetAction(2);
                    con.M_ArrowR[3].ArrowSetAction(2);

                    L2Core.seManager.playSE(null, 145);
                    sta = 1;
                }

                // Runs every frame of this state, including the exit frame, when it redraws row 1
                // and moves the now hidden sound cursor.
                TextRefresh(cursol_y);
                con.M_CursolS.transform.localPosition = new Vector3(-70, CursolPositionS[cursol_y], 0);
                break;

            // Long hold on a binding row. Rows 4-7 may not be unbound, so they get the state 14
            // message. Any other row is set to "null" in the active list, and the flow joins state
            // 7.
            case 9:
                if (sub_cursol_y == 4 || sub_cursol_y == 5 || sub_cursol_y == 6 || sub_cursol_y == 7)
                {
                    WaitCount = 120;
                    sta = 14;
                    L2Core.seManager.playSE(null, 91);
                }
                else
                {
                    if (KeyStatus == 0)
                    {
                        ConfigKeyCodeWork[sub_cursol_y] = "null";
                    }
                    else
                    {
                        ConfigPadCodeWork[sub_cursol_y] = "null";
                    }

                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y],
                        CursolPositionSubY[sub_cursol_y], 0);
                    SubListRefresh();
                    sta = 7;
                }
                break;

            //ウィンドウサイズ決定待ち
            case 10:
                // Waits on the window size dialog. Left or right (at most one per frame) and ok
                // are passed to the dialog, and a true result is taken as the dialog being done.
                // Cancel closes it without committing, and the pending value stays red until the
                // cursor moves.
                ret = false;

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);

                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }


                if (ret)
                {
                    if (dl_con.GetChoice())
                    {
                        RealScreenStatus = ScreenStatus;
                        TextRefresh(cursol_y);
                        // Applies the committed mode: 0 is fullscreen, 1 is 1920x1080 and 2 is
                        // 960x540, the same three values SetScreenText labels.
                        switch (RealScreenStatus)
                        {
                            case 0: sys.setL2Resolution(L2Menu.L2RESOLUTION.fullscreen); break;
                            case 1: sys.setL2Resolution(L2Menu.L2RESOLUTION.res1920x1080); break;
                            case 2: sys.setL2Resolution(L2Menu.L2RESOLUTION.res960x540); break;
                        }
                    }

                    // On yes or no the dialog closes, the three flags are cleared and the main
                    // list resumes. On no the pending value is left as it was.
                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);
                    sta = 1;
                }
                break;



            //画質決定待ち
            case 11:
                // Same dialog handling as state 10, for quality. A yes commits QualityStatus and
                // passes it to sys.setQuality with true.
                ret = false;

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }

                if (ret)
                {
                    if (dl_con.GetChoice())
                    {
                        RealQualityStatus = QualityStatus;
                        sys.setQuality(RealQualityStatus, true);
                        TextRefresh(cursol_y);
                    }

                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }
                break;


            //言語
            case 12:
                // Same dialog handling for language. A yes first switches the language in sys and
                // then commits LanguageStatus.
                ret = false;

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }

                if (ret)
                {
                    if (dl_con.GetChoice())
                    {
                        sys.setNowLangage(LanguageStatus);
                        RealLanguageStatus = LanguageStatus;
                        // A language change alters every label, so all eight rows are redrawn. Row
                        // cursol_y is drawn again last, so the help line belongs to the current
                        // row and not to row 7.
                        for (int i = 0; i < 8; i++)
                        {
                            TextRefresh(i);
                        }
                        TextRefresh(cursol_y);
                    }

                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }
                break;


            //リセット
            case 13:
                // Reset confirmation, read in the same way as the other dialogs.
                ret = false;

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);
                    sta = 1;
                }

                if (ret)
                {
                    // On yes the dialog closes, the flags are cleared and control passes to
                    // sys.menuToTitle with gameScreenFadeOut(30). sta is left at 13 and no help
                    // bar is restored here.
                    if (dl_con.GetChoice())
                    {
                        dl_con.DialogClose();
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                        sys.menuToTitle();
                        sys.getL2SystemCore().gameScreenFadeOut(30);
                    }
                    else
                    {
                        dl_con.DialogClose();
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                        SetHelpBar(0);
                        sta = 1;
                    }
                }

                break;

            case 14:
                // Counts the refusal message down. Bit 16 of WaitCount switches the message on and
                // off: it shows from 119 to 112, is blank from 111 to 96, shows from 95 to 80, and
                // so on. At 0 the row help and cursor position return and the panel resumes in
                // state 3.
                WaitCount--;
                if (WaitCount <= 0)
                {
                    TextRefreshSub();
                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y],
                        CursolPositionSubY[sub_cursol_y], 0);
                    sta = 3;
                }
                else
                {
                    if ((WaitCount & 16) == 16)
                    {
                        con.M_Text[0].text = sys.getMojiText(false, "KeyConfigList", "OtherDialog_04", GarvoZa.mojiScriptType.system);
                    }
                    else
                    {
                        con.M_Text[0].text = string.Empty;
                    }
                }
                break;


            // Same blinking countdown, with the message for codes refused by the slot 9-12 and
            // slot 23/24 checks in state 6.
            case 15:
                WaitCount--;
                if (WaitCount <= 0)
                {
                    TextRefreshSub();
                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y],
                        CursolPositionSubY[sub_cursol_y], 0);
                    sta = 3;
                }
                else
                {
                    if ((WaitCount & 16) == 16)
                    {
                        con.M_Text[0].text = sys.getMojiText(false, "KeyConfigList", "OtherDialog_05", GarvoZa.mojiScriptType.system);
                    }
                    else
                    {
                        con.M_Text[0].text = string.Empty;
                    }
                }
                break;

            // Same blinking countdown, with the message for swaps refused in the duplicate check
            // of state 6.
            case 16:
                WaitCount--;
                if (WaitCount <= 0)
                {
                    TextRefreshSub();
                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y],
                        CursolPositionSubY[sub_cursol_y], 0);
                    sta = 3;
                }
                else
                {
                    if ((WaitCount & 16) == 16)
                    {
                        con.M_Text[0].text = sys.getMojiText(false, "system", "sysConfig5", GarvoZa.mojiScriptType.system);
                    }
                    else
                    {
                        con.M_Text[0].text = string.Empty;
                    }
                }
                break;

            // Save dialog from sub row 11. Cancel or no closes only the dialog and returns to the
            // panel in state 3, and the flags for the open panel stay set.
            case 20:
                ret = false;
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);

                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    SetHelpBar(2);
                    sta = 3;
                }


                if (ret)
                {
                    if (dl_con.GetChoice())
                    {
                        // On yes the panel starts fading out (state 4). LocalKeyToXML copies Work
                        // into Real and into the binding table and saves it, and TextRefresh(0)
                        // restores the main help line.
                        sta = 4;
                        LocalKeyToXML();
                        TextRefresh(0);
                        SetHelpBar(0);

                        dl_con.DialogClose();
                    }
                    else
                    {
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;
                    }
                }
                break;



            // Revert dialog from sub row 12. On yes, Work is overwritten by Real for both lists
            // and the current list is redrawn, and the panel stays open.
            case 21:
                ret = false;
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);

                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    SetHelpBar(2);
                    sta = 3;
                }


                if (ret)
                {
                    if (dl_con.GetChoice())
                    {
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;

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
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;
                    }
                }
                break;


            // Defaults dialog from sub row 10. On yes both Work arrays take the default codes and
            // the list is redrawn. Rows that now differ from Real show red until sub row 11 saves
            // them.
            case 30:
                ret = false;
                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.left);

                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    ret = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    SetHelpBar(2);
                    sta = 3;
                }


                if (ret)
                {
                    if (dl_con.GetChoice())
                    {
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;

                        for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
                        {
                            ConfigKeyCodeWork[i] = DefaultKeyCode[i];
                            ConfigPadCodeWork[i] = DefaultPadCode[i];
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
                        dl_con.DialogClose();
                        SetHelpBar(2);
                        sta = 3;
                    }
                }
                break;


            //スクロール
            case 80:
                // Entry slide from x -800; the numbers are traced in StartSwitch. The last frame
                // snaps exactly to 0 and sets row 0's arrows before the main list takes input.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos += 80;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    ConfigBase.transform.localPosition = new Vector3(0, 0, 600);
                    SetArrowFlash(0);
                    sta = 1;
                }
                break;

            //スクロール
            case 81:
                // Entry slide from x 800, the mirror of state 80.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos -= 80;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    ConfigBase.transform.localPosition = new Vector3(0, 0, 600);
                    SetArrowFlash(0);
                    sta = 1;
                }
                break;

            //左から右に出ていく
            case 82:
                // Exit slide in nine steps of -80 from 0. On the tenth frame the canvas is hidden,
                // sta becomes 0, the settings are saved and sys is told the slide ended.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos -= 80;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    this.m_obj.SetActive(false);
                    sta = 0;
                    EndOfGameConfig();
                    sys.callSlideEnd();
                }
                break;

            //右から左に出ていく
            case 83:
                // Exit slide in steps of +80, with the same ending as state 82.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos += 80;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    this.m_obj.SetActive(false);
                    sta = 0;
                    EndOfGameConfig();
                    sys.callSlideEnd();
                }
                break;

            //お部屋の移動実行(Backに)
            case 100:
                // Exit without a slide, after EndSwitch: hides the canvas, idles in state 0 and
                // saves.
                this.m_obj.SetActive(false);
                sta = 0;
                EndOfGameConfig();
                break;

            default:
                // Any other sta value only prints a message and changes nothing.
                print("エラーだってよ");
                break;
        }
        return true;
    }

    /// <summary>==========後処理(お部屋移動時)==========</summary> 
    public override bool Back()
    {
        // Nothing to undo here; it always reports true.
        return true;
    }


    /// <summary>==========視差の設定==========</summary> 
    public override void setAdjust(int lr)
    {
        // Stores the entry mode for the next StartSwitch: 0 means no slide, 1 means a slide in
        // from x 800, and 2 means a slide in from x -800.
        this.scroll = lr;
    }



    /// <summary>
    /// Steps the value of the current main row down by one with wrap. Row 0 toggles KeyStatus, rows
    /// 4 and 5 wrap from 0 to 2, and row 6 wraps from 0 to numOfLanguages-1. Other rows have no
    /// value, and the row is redrawn in every case.
    /// </summary>
    void LeftSet()
    {
        switch (cursol_y)
        {
            case 0:
                KeyStatus--;
                if (KeyStatus < 0)
                {
                    KeyStatus = 1;
                }
                break;

            case 4:
                ScreenStatus--;
                if (ScreenStatus < 0)
                {
                    ScreenStatus = 2;
                }
                break;

            case 5:
                QualityStatus--;
                if (QualityStatus < 0)
                {
                    QualityStatus = 2;
                }
                break;

            case 6:
                LanguageStatus--;
                if (LanguageStatus < 0)
                {
                    // Example with numOfLanguages 3: from 0 the value wraps to 2.
                    LanguageStatus = numOfLanguages - 1;
                }
                break;
        }
        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Same as LeftSet in the other direction. Row 6 wraps once the value reaches numOfLanguages,
    /// so with 3 languages, 2 goes to 0.
    /// </summary>
    void RightSet()
    {
        switch (cursol_y)
        {
            case 0:
                KeyStatus++;
                if (KeyStatus > 1)
                {
                    KeyStatus = 0;
                }
                break;

            case 4:
                ScreenStatus++;
                if (ScreenStatus > 2)
                {
                    ScreenStatus = 0;
                }
                break;

            case 5:
                QualityStatus++;
                if (QualityStatus > 2)
                {
                    QualityStatus = 0;
                }
                break;

            case 6:
                LanguageStatus++;
                if (LanguageStatus >= numOfLanguages)
                {
                    LanguageStatus = 0;
                }
                break;
        }
        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Lowers the volume of sound row 1-3 by one, stopping at 0, and sends it to
    /// SetConfig.ConfigSetVolume straight away. Nothing is saved until EndOfGameConfig runs.
    /// </summary>
    void LeftSet_s()
    {
        switch (cursol_y)
        {
            case 1:
                volume[0]--;
                if (volume[0] < 0)
                {
                    volume[0] = 0;
                }
                SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeBGM, volume[0], sys);
                break;

            case 2:
                volume[1]--;
                if (volume[1] < 0)
                {
                    volume[1] = 0;
                }
                SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeSE, volume[1], sys);
                break;

            case 3:
                volume[2]--;
                if (volume[2] < 0)
                {
                    volume[2] = 0;
                }
                SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeENVIRONMENT, volume[2], sys);
                break;

        }
        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Raises the volume by one, stopping at 100, and applies it at once. At 100, another press
    /// leaves the value at 100 and still calls SetVolume with 100.
    /// </summary>
    void RightSet_s()
    {
        switch (cursol_y)
        {
            case 1:
                volume[0]++;
                if (volume[0] > 100)
                {
                    volume[0] = 100;
                }
                SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeBGM, volume[0], sys);
                break;

            case 2:
                volume[1]++;
                if (volume[1] > 100)
                {
                    volume[1] = 100;
                }
                SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeSE, volume[1], sys);
                break;

            case 3:
                volume[2]++;
                if (volume[2] > 100)
                {
                    volume[2] = 100;
                }
                SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeENVIRONMENT, volume[2], sys);
                break;
        }
        TextRefresh(cursol_y);
    }


    //最初の挙動
    void ConfigRefresh()
    {
        // Resets the screen to saved values on each StartSwitch. The panel is made transparent and
        // hidden, settings and volumes are read from the system save data, pending values are set
        // equal to committed ones, and both binding pairs are filled from the table.
        SubFade = 0;
        con.CavGroup.alpha = SubFade;
        (con.SubBase).gameObject.SetActive(false);



        KeyStatus = 0;
        ScreenStatus = 0;
        QualityStatus = 0;
        LanguageStatus = 0;
        ResetStatus = 0;
        KeyStatus = sys.readSystem2Data(SaveDataList.KeyConfig);
        RealScreenStatus = sys.readSystem2Data(SaveDataList.DisplaySizeStatus);
        RealQualityStatus = sys.readSystem2Data(SaveDataList.QualityStatus);

        RealLanguageStatus = sys.readSystem2Data(SaveDataList.Language);
        ScreenStatus = RealScreenStatus;
        QualityStatus = RealQualityStatus;
        LanguageStatus = RealLanguageStatus;

        volume[0] = sys.readSystem2Data(SaveDataList.BGM);
        volume[1] = sys.readSystem2Data(SaveDataList.SE);
        volume[2] = sys.readSystem2Data(SaveDataList.AmbientSound);

        // Volumes above 100 are cut to 100; no lower bound is applied here.
        for(int i = 0; i < 3; i++)
        {
            if (volume[i] > 100) { volume[i] = 100; }
        }

        // The table is fetched again on every refresh, and Work and Real start equal, so no row
        // shows as changed.
        ConfigKeyCode = sys.getKeyCodeData();

        for (int i = 0; i < 10; i++)
        {
            ConfigKeyCodeReal[i] = GetKeyConfig(i);
            ConfigKeyCodeWork[i] = GetKeyConfig(i);

            ConfigPadCodeWork[i] = GetPadConfig(i);
            ConfigPadCodeReal[i] = GetPadConfig(i);
        }

        // Rows 1-7 are drawn first and row 0 last, so the help line ends up with row 0's help,
        // matching the cursor.
        TextRefresh(1);
        TextRefresh(2);
        TextRefresh(3);
        TextRefresh(4);
        TextRefresh(5);
        TextRefresh(6);
        TextRefresh(7);
        TextRefresh(0);
    }

    //終了の挙動たち
    void EndOfGameConfig()
    {
        // Saves KeyStatus, the committed screen, quality and language, and the three volumes, then
        // writes the file. Pending values are never saved. The volumes are kept in 0-100, so their
        // byte casts keep the value.
        sys.writeSystem2Data(SaveDataList.KeyConfig, (byte)KeyStatus);
        sys.writeSystem2Data(SaveDataList.DisplaySizeStatus, (byte)RealScreenStatus);
        sys.writeSystem2Data(SaveDataList.QualityStatus, (byte)RealQualityStatus);
        sys.writeSystem2Data(SaveDataList.Language, (byte)RealLanguageStatus);
        sys.writeSystem2Data(SaveDataList.BGM, (byte)volume[0]);
        sys.writeSystem2Data(SaveDataList.SE, (byte)volume[1]);
        sys.writeSystem2Data(SaveDataList.AmbientSound, (byte)volume[2]);

        sys.saveSystemFile2();
    }

    //keyconfigに保存する処理
    void LocalKeyToXML()
    {
        // Commits the panel. For rows 0-9, Work is copied into Real and written into the matching
        // slots of ConfigKeyCode, and then the table is handed back to sys and saved.
        for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
        {
            ConfigKeyCodeReal[i] = ConfigKeyCodeWork[i];
 
            ConfigPadCodeReal[i] = ConfigPadCodeWork[i];

            SetKeyConfig(i, ConfigKeyCodeReal[i]);
            SetPadConfig(i, ConfigPadCodeReal[i]);
        }

        // Both calls run after the whole loop, so the table is stored once with all rows in place.
        sys.setKeyCodeData(ConfigKeyCode);
        sys.saveConfigData();
    }


    /// <summary>
    /// Redraws one main row by number 0-7. Most branches also overwrite the help line, so callers
    /// draw the current row last.
    /// </summary>
    void TextRefresh(int no)
    {
        switch (no)
        {
            //キーボード/パッド
            case 0:
                SetKeyBoardText();
                break;

            //BGM音量
            case 1:
                SetVolumeSlider(0, volume[0]);
                break;

            //SE音量
            case 2:
                SetVolumeSlider(1, volume[1]);
                break;

            //環境音量
            case 3:
                SetVolumeSlider(2, volume[2]);
                break;

            //画面
            case 4:
                SetScreenText();
                break;

            //画質
            case 5:
                SetQualityText();
                break;

            //言語
            case 6:
                SetLanguageText();
                break;

            //リセット
            case 7:
                SetResetText();
                break;
        }
    }

    /// <summary>
    /// Puts the help for the current binding-panel row into the help line. Rows 0-3, 8 and 9 get an
    /// extra second line. Rows 4-7, the ones state 9 will not unbind, and the action rows 10-12 do
    /// not.
    /// </summary>
    void TextRefreshSub()
    {
        switch (sub_cursol_y)
        {
            case 0:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon5help", GarvoZa.mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", GarvoZa.mojiScriptType.system);
                break;
            case 1:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon6help", GarvoZa.mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", GarvoZa.mojiScriptType.system);
                break;
            case 2:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon7help", GarvoZa.mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", GarvoZa.mojiScriptType.system);
                break;
            case 3:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon8help", GarvoZa.mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", GarvoZa.mojiScriptType.system);
                break;
            case 4:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon9help", GarvoZa.mojiScriptType.system);
                break;
            case 5:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon10help", GarvoZa.mojiScriptType.system);
                break;
            case 6:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon11help", GarvoZa.mojiScriptType.system);
                break;
            case 7:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon12help", GarvoZa.mojiScriptType.system);
                break;
            case 8:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon13help", GarvoZa.mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", GarvoZa.mojiScriptType.system);
                break;
            case 9:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon14help", GarvoZa.mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", GarvoZa.mojiScriptType.system);
                break;
            case 10:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon17help", GarvoZa.mojiScriptType.system);
                break;
            case 11:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon3help", GarvoZa.mojiScriptType.system);
                break;
            case 12:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon4help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Writes one binding row into the keycode1 field of ConfigKeyCode. Rows 6 and 7 each feed two
    /// slots (18 and 26, 17 and 25) so both stay equal. Rows outside 0-11 write nothing.
    /// </summary>
    void SetKeyConfig(int no, string str)
    {
        switch (no)
        {
            //攻撃
            case 0:
                ConfigKeyCode[5].element.keycode1 = str;
                break;

            //攻撃を溜める
            case 1:
                ConfigKeyCode[6].element.keycode1 = str;
                break;

            //キャンセル
            case 2:
                ConfigKeyCode[7].element.keycode1 = str;
                break;

            //スキャンの向き
            case 3:
                ConfigKeyCode[8].element.keycode1 = str;
                break;

            //ステータス
            case 4:
                ConfigKeyCode[14].element.keycode1 = str;
                break;

            //手帳
            case 5:
                ConfigKeyCode[13].element.keycode1 = str;
                break;

            //am
            case 6:
                ConfigKeyCode[18].element.keycode1 = str;
                ConfigKeyCode[26].element.keycode1 = str;
                break;

            //pm
            case 7:
                ConfigKeyCode[17].element.keycode1 = str;
                ConfigKeyCode[25].element.keycode1 = str;
                break;

            //地図
            case 8:
                ConfigKeyCode[20].element.keycode1 = str;
                break;

            //小手
            case 9:
                ConfigKeyCode[19].element.keycode1 = str;
                break;

            //ﾌｨｰﾙﾄﾞﾏｯﾌﾟ
            case 10:
                ConfigKeyCode[22].element.keycode1 = str;
                break;

            //捕獲済み一覧
            case 11:
                ConfigKeyCode[21].element.keycode1 = str;
                break;
        }
    }

    /// <summary>
    /// Same slot mapping as SetKeyConfig, writing joyname1 for the pad list.
    /// </summary>
    void SetPadConfig(int no, string str)
    {
        switch (no)
        {
            //攻撃
            case 0:
                ConfigKeyCode[5].element.joyname1 = str;
                break;

            //攻撃を溜める
            case 1:
                ConfigKeyCode[6].element.joyname1 = str;
                break;

            //キャンセル
            case 2:
                ConfigKeyCode[7].element.joyname1 = str;
                break;

            //スキャンの向き
            case 3:
                ConfigKeyCode[8].element.joyname1 = str;
                break;

            //ステータス
            case 4:
                ConfigKeyCode[14].element.joyname1 = str;
                break;

            //手帳
            case 5:
                ConfigKeyCode[13].element.joyname1 = str;
                break;

            //am
            case 6:
                ConfigKeyCode[18].element.joyname1 = str;
                ConfigKeyCode[26].element.joyname1 = str;
                break;

            //pm
            case 7:
                ConfigKeyCode[17].element.joyname1 = str;
                ConfigKeyCode[25].element.joyname1 = str;
                break;

            //地図
            case 8:
                ConfigKeyCode[20].element.joyname1 = str;
                break;

            //小手
            case 9:
                ConfigKeyCode[19].element.joyname1 = str;
                break;

            //ﾌｨｰﾙﾄﾞﾏｯﾌﾟ
            case 10:
                ConfigKeyCode[22].element.joyname1 = str;
                break;

            //捕獲済み一覧
            case 11:
                ConfigKeyCode[21].element.joyname1 = str;
                break;
        }
    }

    /// <summary>
    /// Reads a row back from keycode1 using the same mapping. For rows 6 and 7 only the first of
    /// their two slots is read. Rows outside 0-11 give "null", the unbound marker.
    /// </summary>
    string GetKeyConfig(int no)
    {
        switch (no)
        {
            //攻撃
            case 0:
                return ConfigKeyCode[5].element.keycode1;

            //攻撃を溜める
            case 1:
                return ConfigKeyCode[6].element.keycode1;

            //キャンセル
            case 2:
                return ConfigKeyCode[7].element.keycode1;

            //スキャンの向き
            case 3:
                return ConfigKeyCode[8].element.keycode1;

            //ステータス
            case 4:
                return ConfigKeyCode[14].element.keycode1;

            //手帳
            case 5:
                return ConfigKeyCode[13].element.keycode1;

            //am
            case 6:
                return ConfigKeyCode[18].element.keycode1;

            //pm
            case 7:
                return ConfigKeyCode[17].element.keycode1;

            //地図
            case 8:
                return ConfigKeyCode[20].element.keycode1;

            //小手
            case 9:
                return ConfigKeyCode[19].element.keycode1;

            //ﾌｨｰﾙﾄﾞﾏｯﾌﾟ
            case 10:
                return ConfigKeyCode[22].element.keycode1;

            //捕獲済み一覧
            case 11:
                return ConfigKeyCode[21].element.keycode1;
        }
        return "null";
    }

    /// <summary>
    /// Pad version of GetKeyConfig, reading joyname1.
    /// </summary>
    string GetPadConfig(int no)
    {
        switch (no)
        {
            //攻撃
            case 0:
                return ConfigKeyCode[5].element.joyname1;

            //攻撃を溜める
            case 1:
                return ConfigKeyCode[6].element.joyname1;

            //キャンセル
            case 2:
                return ConfigKeyCode[7].element.joyname1;

            //スキャンの向き
            case 3:
                return ConfigKeyCode[8].element.joyname1;

            //ステータス
            case 4:
                return ConfigKeyCode[14].element.joyname1;

            //手帳
            case 5:
                return ConfigKeyCode[13].element.joyname1;

            //am
            case 6:
                return ConfigKeyCode[18].element.joyname1;

            //pm
            case 7:
                return ConfigKeyCode[17].element.joyname1;

            //地図
            case 8:
                return ConfigKeyCode[20].element.joyname1;

            //小手
            case 9:
                return ConfigKeyCode[19].element.joyname1;

            //ﾌｨｰﾙﾄﾞﾏｯﾌﾟ
            case 10:
                return ConfigKeyCode[22].element.joyname1;

            //捕獲済み一覧
            case 11:
                return ConfigKeyCode[21].element.joyname1;
        }
        return "null";
    }

    /// <summary>
    /// Fills the ten row labels from the Work array of the active list. Unbound rows show ---, and
    /// other rows show the display text ChangeKeyStrings gives for the code.
    /// </summary>
    void SubListRefresh()
    {
        switch (KeyStatus)
        {
            case 0:
                for (int i = 0; i < 10; i++)
                {
                    if (ConfigKeyCodeWork[i] == "null")
                    {
                        con.SubText[i].text = "---";
                    }
                    else
                    {
                        con.SubText[i].text = ChangeKeyStrings.ChangeKeyStringText(sys, ConfigKeyCodeWork[i]);
                    }
                }

                break;

            case 1:
                for (int i = 0; i < 10; i++)
                {
                    if (ConfigPadCodeWork[i] == "null")
                    {
                        con.SubText[i].text = "---";
                    }
                    else
                    {
                        con.SubText[i].text = ChangeKeyStrings.ChangePadStringText(sys, ConfigPadCodeWork[i]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Main row 0: label and help for the keyboard or pad choice. KeyStatus values other than 0 or
    /// 1 change nothing.
    /// </summary>
    void SetKeyBoardText()
    {
        switch (KeyStatus)
        {
            case 0:
                con.M_Text[1].text = sys.getMojiText(false, "menu", "controller1", GarvoZa.mojiScriptType.system);
                con.M_Text[0].text = sys.getMojiText(false, "menu", "controller1help", GarvoZa.mojiScriptType.system);
                break;

            case 1:
                con.M_Text[1].text = sys.getMojiText(false, "menu", "controller2", GarvoZa.mojiScriptType.system);
                con.M_Text[0].text = sys.getMojiText(false, "menu", "controller2help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Draws a volume row. The knob x is 381 plus the volume's share of 200, so 0 gives 381, 50
    /// gives 481 and 100 gives 581. The knob is white only at exactly 100 and grey otherwise, and
    /// the number goes to M_Text[6 + no].
    /// </summary>
    void SetVolumeSlider(int no, int dummy_vol)
    {
        float val = dummy_vol;
        val /= 100;
        Vector3 vec = con.VolSlider[no].transform.localPosition;
        vec.x = val * 200 + 381f;
        con.VolSlider[no].transform.localPosition = vec;
        UnityEngine.UI.Image img = con.VolSlider[no].gameObject.GetComponent<UnityEngine.UI.Image>();
        // Colour and number use volume[no]. Every call in this class passes that same value as
        // dummy_vol, so they agree with the knob position.
        if (volume[no] == 100)
        {
            img.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            img.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        

        con.M_Text[6 + no].text = volume[no].ToString();

        switch (no)
        {
            //BGM
            case 0:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conSound1help", GarvoZa.mojiScriptType.system);
                break;

            //SE
            case 1:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conSound2help", GarvoZa.mojiScriptType.system);
                break;

            //環境音
            case 2:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conSound3help", GarvoZa.mojiScriptType.system);
                break;
        }
    }


    /// <summary>
    /// Main row 4: label and help for the pending window mode, in red when it differs from the
    /// committed mode.
    /// </summary>
    void SetScreenText()
    {
        Color col;
        if (ScreenStatus != RealScreenStatus)
        {
            col = new Color(1f, 0.2f, 0.2f, 1f);
        }
        else
        {
            col = new Color(1f, 1f, 1f, 1f);
        }

        switch (ScreenStatus)
        {
            case 0:
                con.M_Text[2].text = sys.getMojiText(false, "menu", "conWindow1", GarvoZa.mojiScriptType.system);
                con.M_Text[2].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conWindow1help", GarvoZa.mojiScriptType.system);
                break;

            case 1:
                con.M_Text[2].text = sys.getMojiText(false, "menu", "conWindow2", GarvoZa.mojiScriptType.system);
                con.M_Text[2].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conWindow2help", GarvoZa.mojiScriptType.system);
                break;

            case 2:
                con.M_Text[2].text = sys.getMojiText(false, "menu", "conWindow3", GarvoZa.mojiScriptType.system);
                con.M_Text[2].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conWindow3help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Main row 5, using the same scheme as SetScreenText for quality.
    /// </summary>
    void SetQualityText()
    {
        Color col;
        if (QualityStatus != RealQualityStatus)
        {
            col = new Color(1f, 0.2f, 0.2f, 1f);
        }
        else
        {
            col = new Color(1f, 1f, 1f, 1f);
        }

        switch (QualityStatus)
        {
            case 0:
                con.M_Text[3].text = sys.getMojiText(false, "menu", "conQuolity1", GarvoZa.mojiScriptType.system);
                con.M_Text[3].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conQuolity1help", GarvoZa.mojiScriptType.system);
                break;

            case 1:
                con.M_Text[3].text = sys.getMojiText(false, "menu", "conQuolity2", GarvoZa.mojiScriptType.system);
                con.M_Text[3].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conQuolity2help", GarvoZa.mojiScriptType.system);
                break;

            case 2:
                con.M_Text[3].text = sys.getMojiText(false, "menu", "conQuolity3", GarvoZa.mojiScriptType.system);
                con.M_Text[3].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conQuolity3help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Main row 6, using the same scheme for language. Only values 0-2 have text here, so another
    /// value leaves the label and help as they were.
    /// </summary>
    void SetLanguageText()
    {
        Color col;
        if (LanguageStatus != RealLanguageStatus)
        {
            col = new Color(1f, 0.2f, 0.2f, 1f);
        }
        else
        {
            col = new Color(1f, 1f, 1f, 1f);
        }

        switch (LanguageStatus)
        {
            case 0:
                con.M_Text[4].text = sys.getMojiText(false, "menu", "conLang1", GarvoZa.mojiScriptType.system);
                con.M_Text[4].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conLang1help", GarvoZa.mojiScriptType.system);
                break;

            case 1:
                con.M_Text[4].text = sys.getMojiText(false, "menu", "conLang2", GarvoZa.mojiScriptType.system);
                con.M_Text[4].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conLang2help", GarvoZa.mojiScriptType.system);
                break;

            case 2:
                con.M_Text[4].text = sys.getMojiText(false, "menu", "conLang3", GarvoZa.mojiScriptType.system);
                con.M_Text[4].color = col;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conLang3help", GarvoZa.mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Main row 7 has a fixed label and help.
    /// </summary>
    void SetResetText()
    {
        con.M_Text[5].text = sys.getMojiText(false, "menu", "conReset", GarvoZa.mojiScriptType.system);
        con.M_Text[0].text = sys.getMojiText(false, "menu", "conResethelp", GarvoZa.mojiScriptType.system);
    }


    /// <summary>
    /// Handles ok on the main list. Row 0 opens the binding panel and rows 1-3 hand control to the
    /// sound block. Rows 4-6 open a confirmation only when the pending value differs from the
    /// committed one, and row 7 always asks.
    /// </summary>
    void ConfigActionMain()
    {
        switch (cursol_y)
        {
            // Prepares the binding panel before its fade-in. The panel is shown with alpha
            // SubFade, which is 0 after ConfigRefresh or a finished fade-out. The key or pad image
            // and header follow KeyStatus, and the sub cursor starts on row 0.
            case 0:
                (con.SubBase).gameObject.SetActive(true);
                con.ImageSys.gameObject.SetActive(false);
                con.frameConfig.gameObject.SetActive(true);
                con.frameSystemConfig.gameObject.SetActive(false);
                con.TextBaseConfig.gameObject.SetActive(true);
                con.TextBaseSystemConfig.gameObject.SetActive(false);

                con.CavGroup.alpha = SubFade;
                switch (KeyStatus)
                {
                    case 0:
                        con.ImageKey.gameObject.SetActive(true);
                        con.ImagePad.gameObject.SetActive(false);
                        con.SubHeadText.text = sys.getMojiText(false,"menu", "keycon1", GarvoZa.mojiScriptType.system);
                        break;

                    case 1:
                        con.ImageKey.gameObject.SetActive(false);
                        con.ImagePad.gameObject.SetActive(true);
                        con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", GarvoZa.mojiScriptType.system);
                        break;
                }
                sub_cursol_y = 0;
                con.SubCursol.transform.localPosition = new Vector3(
                    CursolPositionSubX[sub_cursol_y],
                    CursolPositionSubY[sub_cursol_y], 0);

                SubListRefresh();
                switch (KeyStatus)
                {
                    case 0:
                        SubListColorSet();
                        break;

                    case 1:
                        SubPadListColorSet();
                        break;
                }
                TextRefreshSub();

                // BKMENUKEY stays set while the panel is open and is cleared when state 4
                // finishes.
                sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                L2Core.seManager.playSE(null, 144);
                sta = 2;
                break;


            //ゲームサウンド
            case 1:
                // Shows the sound cursor on the chosen row and sets that row's arrows before state
                // 8 takes input.
                con.M_CursolS.gameObject.SetActive(true);
                con.M_CursolS.transform.localPosition = new Vector3(-70, CursolPositionS[cursol_y], 0);

                SetArrowFlashSound(cursol_y);
                L2Core.seManager.playSE(null, 144);
                sta = 8;
                break;

            //システムサウンド
            case 2:
                con.M_CursolS.gameObject.SetActive(true);
                con.M_CursolS.transform.localPosition = new Vector3(-70, CursolPositionS[cursol_y], 0);

                SetArrowFlashSound(cursol_y);
                L2Core.seManager.playSE(null, 144);
                sta = 8;
                break;

            //環境音
            case 3:
                con.M_CursolS.gameObject.SetActive(true);
                con.M_CursolS.transform.localPosition = new Vector3(-70, CursolPositionS[cursol_y], 0);

                SetArrowFlashSound(cursol_y);
                L2Core.seManager.playSE(null, 144);
                sta = 8;
                break;

            //ウィンドウサイズ
            case 4:
                // Nothing changed, so there is no dialog: sta stays 1 and the caller clears the
                // flags again.
                if (ScreenStatus != RealScreenStatus)
                {
                    // Each dialog branch copies the camera, sets BKMENUKEY, shows help bar 1 and
                    // moves to the wait state that handles its answer.
                    dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                    sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true,"system", "sysConfig1", GarvoZa.mojiScriptType.system));
                    SetHelpBar(1);
                    sta = 10;
                }
                break;

            //画質
            case 5:
                if (QualityStatus != RealQualityStatus)
                {
                    dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                    sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true,"system", "sysConfig2", GarvoZa.mojiScriptType.system));
                    SetHelpBar(1);
                    sta = 11;
                }
                break;

            //言語
            case 6:
                if (LanguageStatus != RealLanguageStatus)
                {
                    dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                    sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true,"system", "sysConfig3", GarvoZa.mojiScriptType.system));
                    SetHelpBar(1);
                    sta = 12;
                }
                break;

            //リセット
            case 7:
                dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true,"system", "sysConfig4", GarvoZa.mojiScriptType.system));
                SetHelpBar(1);
                sta = 13;
                break;
        }
    }


    /// <summary>
    /// Colours the keyboard rows. A row is light green when another row holds the same code
    /// (unbound rows excepted), otherwise white if it equals Real, and red if not. Rows 0 and 3
    /// both holding Z turn both green, while two unbound rows are not green.
    /// </summary>
    void SubListColorSet()
    {
        string keycode;
        int hit;

        for (int j = 0; j < 10; j++)
        {
            hit = 0;
            keycode = ConfigKeyCodeWork[j];
            for (int i = 0; i < 10; i++)
            {
                if (j != i)
                {
                    if (keycode == ConfigKeyCodeWork[i])
                    {
                        hit = 1;
                        // Setting i past 9 ends the inner loop at the first match.
                        i = 13;
                        
                    }
                }
                
            }

            if (hit == 1 && ConfigKeyCodeWork[j] != "null")
            {
                con.SubText[j].color = new Color(0.5f, 1f, 0.5f, 1f);
            }
            else if (ConfigKeyCodeReal[j] == ConfigKeyCodeWork[j])
            {
                con.SubText[j].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                con.SubText[j].color = new Color(1f, 0f, 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Pad version of SubListColorSet, over ConfigPadCodeWork and ConfigPadCodeReal.
    /// </summary>
    void SubPadListColorSet()
    {
        string keycode;
        int hit;

        for (int j = 0; j < 10; j++)
        {
            hit = 0;
            keycode = ConfigPadCodeWork[j];
            for (int i = 0; i < 10; i++)
            {
                if (j != i)
                {
                    if (keycode == ConfigPadCodeWork[i])
                    {
                        hit = 1;
                        i = 13;

                    }
                }

            }

            if (hit == 1 && ConfigPadCodeWork[j] != "null")
            {
                con.SubText[j].color = new Color(0.5f, 1f, 0.5f, 1f);
            }
            else if (ConfigPadCodeReal[j] == ConfigPadCodeWork[j])
            {
                con.SubText[j].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                con.SubText[j].color = new Color(1f, 0f, 0f, 1f);
            }

        }
    }


    /// <summary>
    /// True when the code equals any of slots 9-12 in the table for the active device. State 6
    /// refuses such codes for every row.
    /// </summary>
    bool SystemDirectionKeyCheck(string code)
    {
        if (KeyStatus == 0)
        {
            if (ConfigKeyCode[9].element.keycode1 == code) { return true; }
            if (ConfigKeyCode[10].element.keycode1 == code) { return true; }
            if (ConfigKeyCode[11].element.keycode1 == code) { return true; }
            if (ConfigKeyCode[12].element.keycode1 == code) { return true; }
        }
        else
        {
            if (ConfigKeyCode[9].element.joyname1 == code) { return true; }
            if (ConfigKeyCode[10].element.joyname1 == code) { return true; }
            if (ConfigKeyCode[11].element.joyname1 == code) { return true; }
            if (ConfigKeyCode[12].element.joyname1 == code) { return true; }
        }

        return false;
    }

    /// <summary>
    /// True when the code equals slot 23 or 24 for the active device. State 6 refuses such a code
    /// for rows 2 and 4-7 and checks it again in the swap rules.
    /// </summary>
    bool SystemKeyCheck(string code)
    {
        if (KeyStatus == 0)
        {
            if (ConfigKeyCode[23].element.keycode1 == code) { return true; }
            if (ConfigKeyCode[24].element.keycode1 == code) { return true; }
        }
        else
        {
            if (ConfigKeyCode[23].element.joyname1 == code) { return true; }
            if (ConfigKeyCode[24].element.joyname1 == code) { return true; }
        }
        return false;
    }


    /// <summary>
    /// Shows help bar no and hides the other three, so con.HelpBar needs four entries. A value
    /// outside 0-3 hides all four.
    /// </summary>
    void SetHelpBar(int no)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == no)
            {
                con.HelpBar[i].gameObject.SetActive(true);
            }
            else
            {
                con.HelpBar[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets arrow actions for main rows 0-6. Rows 1-3 always get 2, the current row gets 3 and the
    /// rest get 2. The test reads the field cursol_y; callers pass that value, or 0 while the field
    /// is 0.
    /// </summary>
    void SetArrowFlash(int cy)
    {
        for (int i = 0; i < 7; i++)
        {
            if (i == 1 || i == 2 || i == 3)
            {
                con.M_ArrowL[i].ArrowSetAction(2);
                con.M_ArrowR[i].ArrowSetAction(2);
            }
            else
            {
                if (i == cursol_y)
                {
                    con.M_ArrowL[i].ArrowSetAction(3);
                    con.M_ArrowR[i].ArrowSetAction(3);
                }
                else
                {
                    con.M_ArrowL[i].ArrowSetAction(2);
                    con.M_ArrowR[i].ArrowSetAction(2);
                }
            }
        }
    }

    /// <summary>
    /// Sets arrow actions for sound rows 1-3: 3 on cursol_y and 2 on the others.
    /// </summary>
    void SetArrowFlashSound(int cy)
    {
        for (int i = 1; i < 4; i++)
        {
            if (i == cursol_y)
            {
                con.M_ArrowL[i].ArrowSetAction(3);
                con.M_ArrowR[i].ArrowSetAction(3);
            }
            else
            {
                con.M_ArrowL[i].ArrowSetAction(2);
                con.M_ArrowR[i].ArrowSetAction(2);
            }
        }
    }







    /// <summary>
    /// Empty overrides of the menu callbacks; this menu does nothing on them.
    /// </summary>
    public override void Hit() { }


    public override void Final() { }


    public override void pause(int level) { }


    /// <summary>==========積むの設定==========</summary>  
    public override void setMess(int mess) { }
}
