/*
 * Runs the title screen's configuration menu as a state machine that Farst steps once per call,
 * with the integer sta choosing the phase: slide in, main list, sound sliders, confirmation
 * dialogs, the key assignment sub-list, warning blinks and slide out. Init must run once first,
 * because it builds the menu and dialog canvases and caches the controller, dialog and core
 * references that every other method dereferences. ConfigRefresh loads each saved setting into two
 * fields: a pending copy the player edits and a Real copy already applied. The label methods draw
 * a row red while the two differ. Key edits stay in Work arrays until LocalKeyToXML commits them
 * to Real and to the shared key-code data, and EndOfGameConfig writes the applied settings back to
 * the system save when the menu closes.
 */
using L2Base;
using GarvoZa;
using L2Menu;
using SetConfig;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TitleConfigMenu : L2Menu.MenuObjBase
{

    /// <summary>
    /// Dialog canvas instantiated in Init; its controller, cached in dl_con, is reused for every
    /// yes/no confirmation this menu opens.
    /// </summary>
    private GameObject dl_obj;
    // Object取得
    private SystemDialogController dl_con;
    // ダイアログBaseスクリプトを取得
    private int scroll;
    /// <summary>
    /// Horizontal offset of ConfigBase during slides; the 8x states add or subtract 80 per call and
    /// then snap or close.
    /// </summary>
    private float scroll_pos;
    /// <summary>
    /// Calls left in a slide. Every slide sets it to 10, which gives nine moving steps and then a
    /// final snap or close on the tenth call.
    /// </summary>
    private int scroll_count;
    /// <summary>
    /// Panel that the slide states move, found by name under the instantiated config canvas in
    /// Init.
    /// </summary>
    private RectTransform ConfigBase;

    /// <summary>
    /// Controller on the config canvas that holds the texts, arrows, cursors, help bars and panels
    /// this class drives; it is only assigned in Init.
    /// </summary>
    private ConfigMenuController con;

    /// <summary>
    /// Row held before this call's input; state 1 repositions the main cursor only when cursol_y
    /// differs from it.
    /// </summary>
    private int old_cursol_y;
    /// <summary>
    /// Main list row. State 1 keeps it on 0, 1, 4, 5 or 6, and state 8 moves it across the sound
    /// rows 1 to 3. ConfigActionMain, TextRefresh, LeftSet, RightSet and the arrow methods all
    /// switch on it.
    /// </summary>
    private int cursol_y;
    private bool onceCheck;

    /// <summary>
    /// BGM, SE and ambient volume in that order. Each is kept between 0 and 100, so the byte cast
    /// in EndOfGameConfig keeps the value.
    /// </summary>
    private int[] volume = new int[3];

    /// <summary>
    /// Main cursor Y per row. Rows 1 to 3 share 88, so the main cursor stays on the sound block
    /// while state 8 moves the small cursor between the three sliders.
    /// </summary>
    private readonly float[] CursolPosition = new float[] { 124f, 88f, 88f, 88f, 2f, -34f, -70f, -106f };
    /// <summary>
    /// Small cursor Y for state 8, which reads only indices 1 to 3 (88, 64, 40) because that state
    /// keeps cursol_y in that range.
    /// </summary>
    private readonly float[] CursolPositionS = new float[] { 124f, 88f, 64f, 40f, 2f, -34f, -70f, -106f };

    /// <summary>
    /// Sub-list cursor X per sub row. Rows 0 to 9 are the ten assignable entries, and rows 10 to 12
    /// are the defaults, apply and revert actions. States 5 and 9 use 165 or these values while a
    /// key is captured or cleared.
    /// </summary>
    private readonly float[] CursolPositionSubX = new float[] { 15f, 15f, 15f, 15f, 15f, 15f, 15f, 15f, 15f, 15f, 90f, 90f, 90f, 90f };
    /// <summary>
    /// Sub-list cursor Y for the same rows. Both tables hold 14 entries, while sub_cursol_y stays
    /// between 0 and 12.
    /// </summary>
    private readonly float[] CursolPositionSubY = new float[] { 165f, 145f, 125f, 105f, 85f, 65f, 45f, 25f, 5f, -15f, -45f, -68f, -90f, -101f };
    /// <summary>
    /// Sub row held before this call's input; state 3 compares it at the end of the case so the sub
    /// cursor moves only on change.
    /// </summary>
    private int old_sub_cursol_y;
    private int sub_cursol_y;
    /// <summary>
    /// Alpha of the sub panel's canvas group. States 2 and 4 step it by 0.2 per call and clamp it
    /// to 0..1.
    /// </summary>
    private float SubFade;

    /// <summary>
    /// Core reached through sys in Init; this class uses it only for its sound-effect manager.
    /// </summary>
    private L2SystemCore L2Core;

    //現在の値(ゲーム本体に適用するまではこっち）
    private int KeyStatus;
    /// <summary>
    /// Pending window, quality and language choices shown in the labels. Moving the main cursor
    /// resets all three to their Real values, so a choice that was never confirmed is dropped when
    /// the player leaves its row.
    /// </summary>
    private int ScreenStatus;
    private int QualityStatus;
    private int LanguageStatus;
    private int ResetStatus;

    //本体に適用した値
    private int RealScreenStatus;
    /// <summary>
    /// Values already applied to the game. On Yes, states 10 to 12 copy the pending value here, and
    /// EndOfGameConfig saves these rather than the pending ones.
    /// </summary>
    private int RealQualityStatus;
    private int RealLanguageStatus;

    //キーカスタムマップ
    private KeyCodeData[] ConfigKeyCode;

    /// <summary>
    /// Ten keyboard defaults for sub rows 0 to 9. Only the defaults dialog (state 30) copies them,
    /// and only into the Work array.
    /// </summary>
    private readonly string[] DefaultKeyCode = new string[] { "X", "C", "V", "Z", "F1", "F2", "A", "S", "D", "F" };
    /// <summary>
    /// Pad defaults, matching the keyboard list index for index.
    /// </summary>
    private readonly string[] DefaultPadCode = new string[] { "JB3", "JB2", "JB4", "JB1", "JB6", "JB7", "RB", "LB", "RT", "LT" };

    /// <summary>
    /// Edited keyboard assignment per sub row; the sub list displays and colours these values.
    /// </summary>
    private string[] ConfigKeyCodeWork = new string[10];
    /// <summary>
    /// Keyboard assignments as last committed. Cancelling the sub panel or the revert dialog copies
    /// them back over the Work array, and after loading only LocalKeyToXML overwrites them.
    /// </summary>
    private string[] ConfigKeyCodeReal = new string[10];

    /// <summary>
    /// Pad counterparts of the two keyboard arrays, following the same Work and Real rules.
    /// </summary>
    private string[] ConfigPadCodeWork = new string[10];
    private string[] ConfigPadCodeReal = new string[10];

    /// <summary>
    /// Number of calls the OK button has stayed held in state 5, capped at 120.
    /// </summary>
    private int KeyLongPressCount;
    /// <summary>
    /// Countdown for the warning blink states 14 to 16; every rejection sets it to 120.
    /// </summary>
    private int WaitCount;
    /// <summary>
    /// Language count read from sys once in Init; LeftSet and RightSet wrap LanguageStatus within 0
    /// to this value minus 1.
    /// </summary>
    private int numOfLanguages;

    #region Setting

    public TitleConfigMenu()
    {

    }

    #endregion Setting

    #region AbstractMethod

    /// <summary>
    /// Prepares and starts the slide-in. It resets both cursors, reloads every setting through
    /// ConfigRefresh, shows the main panel with the sub panel hidden, places ConfigBase 800 to the
    /// right and enters state 81 with ten steps. The first check makes it do nothing until Init has
    /// built the canvas and cleared first.
    /// </summary>
    public override void StartSwitch()
    {
        //スクロールアップ開始シーケンスに移行

        //はじめのメニューだけスキップ
        if (first == false)
        {
            //ゲーム設定メニューが表示されている状態に変更
            sys.setSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
            con.GameConfigBlack.SetActive(false);
            con.TitleConfigBlack.SetActive(true);

            con.Config_Reset[0].SetActive(false);
            con.Config_Reset[1].SetActive(false);
            con.Config_Reset[2].SetActive(false);


            // Both cursors start on their first rows; the main cursor placement at the end and
            // state 81's SetArrowFlash(0) rely on cursol_y being 0.
            cursol_y = 0;
            sub_cursol_y = 0;
            sta = 1;

            // This must follow the cursor reset, because ConfigRefresh ends with TextRefresh(0),
            // which fills the help text for row 0 where the cursor now sits.
            ConfigRefresh();

            //カーソルを有効化して表示する
            con.M_CursolS.gameObject.SetActive(false);
            con.M_CursolM.gameObject.SetActive(false);

            SetHelpBar(0);

            m_obj.SetActive(true);
            con.MainBase.gameObject.SetActive(true);
            con.SubBase.gameObject.SetActive(false);

            // Start offset for state 81. Nine steps of minus 80 bring the field to 80, and the
            // tenth call snaps the panel to 0.
            scroll_pos = 800f;
            ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600f);

            sta = 81; scroll_count = 10;
            con.M_Cursol.transform.localPosition = new Vector3(-353f, CursolPosition[cursol_y], 0);
        }

    }

    /// <summary>
    /// Closes without a slide: state 100 hides the canvas and saves on the next call of Farst.
    /// </summary>
    public override void EndSwitch()
    {
        //スクロールダウン開始シーケンスに移行
        sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
        sta = 100;
    }

    /// <summary>
    /// State 83 starts from 0 and moves the panel right in nine steps of 80 to 720, then hides it
    /// and saves. The menu returned comes from sys.
    /// </summary>
    public override MENUOBJECT leftSlide()
    {
        //右側にあるメニューオブジェクトを上にあげて終了
        sta = 83; scroll_count = 10; scroll_pos = 0;
        return sys.getLeftSideMenu(MENUOBJECT.config);
    }

    /// <summary>
    /// State 82 is the mirror move, from 0 to -720, followed by the same hide and save.
    /// </summary>
    public override MENUOBJECT rightSlide()
    {
        //左側のメニューオブジェクトを上にあげて終了
        sta = 82; scroll_count = 10; scroll_pos = 0;
        return sys.getRightSideMenu(MENUOBJECT.config);
    }

    /// <summary>
    /// One-time setup. It builds the config and dialog canvases from Resources, parents them under
    /// this object and this object under sys_obj, then caches ConfigBase, the core, both
    /// controllers and the language count. Every other method dereferences these fields, so Init
    /// has to run before StartSwitch and Farst.
    /// </summary>
    public override void Init()
    {

        // 初回限りの初期化
        if (first == true)
        {
            //Menu本体

            m_obj = Instantiate(
                Resources.Load("Draderia/configCanvas"),
                Vector3.zero,
                Quaternion.identity) as GameObject;

            // Passing false to SetParent keeps the prefab's local layout instead of preserving its
            // world position.
            m_obj.transform.SetParent(this.transform, false);  // 子要素にする
            m_obj.SetActive(false);                          // 勝手に表示が開かないように、一回オフにしておく
            m_obj.GetComponent<Canvas>().sortingOrder = 0;


            dl_obj = Instantiate(
            Resources.Load("Draderia/sysdialogueCanvas"),
            Vector3.zero,
            Quaternion.identity) as GameObject;

            dl_obj.transform.SetParent(this.transform, false);  // 子要素にする
            dl_obj.transform.localPosition = new Vector3(0, 0, 0);
            dl_obj.SetActive(false);                          // 勝手に表示が開かないように、一回オフにしておく
            // Sorting order 101 against 0 for the config canvas draws the dialog above the menu
            // when both are shown.
            dl_obj.GetComponent<Canvas>().sortingOrder = 101;


            //システムに登録する
            sys.setMenuObjectNF(this, 7);

            //メニューオブジェクトの子要素に加える
            this.transform.SetParent(sys_obj.transform, false);

            //Base1をRectTransform型で宣言
            var ConfigBaseObj = m_obj.transform.Find("ConfigBase").gameObject;
            ConfigBase = ConfigBaseObj.GetComponent<RectTransform>();

            L2Core = sys.getL2SystemCore();
            con = m_obj.GetComponent<ConfigMenuController>();

            dl_con = dl_obj.GetComponent<SystemDialogController>();

            numOfLanguages = sys.getNumOfLanguages();

            // Clearing first stops this block from running again and also lets StartSwitch
            // proceed.
            first = false;
        }

    }

    /// <summary>
    /// Advances the menu by one step for the current sta and always returns true. Each case reads
    /// input through sys.getL2Keys, updates texts and transforms, and sets sta for the next call.
    /// States 80 to 83 slide, 1 to 16 drive the lists, dialogs and warnings, and 20, 21 and 30
    /// handle the key list's action rows.
    /// </summary>
    public override bool Farst()
    {
        bool flg;
        string tmp;

        switch (sta)
        {
            // Idle state, set after every close, so later calls do nothing until StartSwitch runs
            // again.
            case 0:

                break;

            case 1:
                old_cursol_y = cursol_y;
                // Up skips rows 2 and 3: from row 4 the decrement gives 3, which is remapped to 1,
                // and from row 0 it wraps to 6. The old row is redrawn after its pending value is
                // reset, so its label loses the red colour before the cursor leaves.
                if (sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT))
                {
                    //テキストとYESNO表示を切り替える

                    ScreenStatus = RealScreenStatus;
                    QualityStatus = RealQualityStatus;
                    LanguageStatus = RealLanguageStatus;


                    TextRefresh(cursol_y);

                    cursol_y--;
                    if (cursol_y < 0) cursol_y = 6;
                    if (cursol_y == 3) cursol_y = 1;

                    SetArrowFlash(cursol_y);
                    // Redrawing the new row also replaces the help text with that row's advice.
                    TextRefresh(cursol_y);

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);
                }
                // Down mirrors up: from row 1 the increment gives 2, which is remapped to 4, and
                // row 6 wraps to 0. The sound rows 2 and 3 can therefore only be reached inside
                // state 8.
                if (sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT))
                {
                    ScreenStatus = RealScreenStatus;
                    QualityStatus = RealQualityStatus;
                    LanguageStatus = RealLanguageStatus;


                    TextRefresh(cursol_y);

                    cursol_y++;
                    if (cursol_y > 6) cursol_y = 0;
                    if (cursol_y == 2) cursol_y = 4;

                    SetArrowFlash(cursol_y);
                    TextRefresh(cursol_y);


                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                }
                // Left and right change only the pending value of the current row. LeftSet and
                // RightSet have no cases for rows 1 to 3, so volume changes only in state 8.
                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
                {
                    LeftSet();
                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                }
                if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
                {
                    RightSet();
                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);
                }

                // Both flags are set before ConfigActionMain. That method clears them again when
                // the row opens nothing and sta is still 1.
                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {

                    sys.setSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.setSysFlag(SYSTEMFLAG.MSLIDEBLOCK);

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowOpen);

                    ConfigActionMain();
                }

                // Cancel leaves by sliding right from the current scroll_pos. After state 81 that
                // value is 80, so nine steps of 80 take the panel to 800 before it closes.
                if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    sta = 83; scroll_count = 10;

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowCancel);
                }


                // The transform is written only on the calls where the row actually changed.
                if (old_cursol_y != cursol_y)
                {
                    con.M_Cursol.transform.localPosition = new Vector3(-353f, CursolPosition[cursol_y], 0);
                }
                break;

            // Fade-in of the key sub panel opened by row 0 of ConfigActionMain. About five steps
            // of 0.2 reach 1. Arrow pair 0 then goes back to action 2, arrow pair 8 takes action
            // 3, and the list becomes active in state 3.
            case 2:
                //サブコンフィグを表示する処理

                SubFade += 0.2f;
                // The >= test followed by a clamp absorbs float drift from the repeated 0.2
                // additions.
                if (SubFade >= 1f)
                {
                    SubFade = 1f;

                    con.M_ArrowL[0].ArrowSetAction(2);
                    con.M_ArrowR[0].ArrowSetAction(2);
                    con.M_ArrowL[8].ArrowSetAction(3);
                    con.M_ArrowR[8].ArrowSetAction(3);

                    sta = 3;

                }

                con.CavGroup.alpha = SubFade;

                SetHelpBar(2);
                break;

            // Key list. Left and right switch KeyStatus between 0, the keyboard view with the
            // keycon1 header, and 1, the pad view with keycon2. Up and down move over sub rows 0
            // to 12 with wrap. Cancel discards edits and fades out, and OK starts a capture or
            // opens a dialog.
            case 3:
                //そうさりょくキーフェイスへん
                old_sub_cursol_y = sub_cursol_y;

                // KeyStatus is the same value main row 0 shows and EndOfGameConfig saves, so
                // switching the view here also changes the stored mode. With only two values, left
                // and right produce the same result: from 0, the decrement gives -1 and wraps to
                // 1.
                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
                {

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                    KeyStatus--;
                    if (KeyStatus < 0) KeyStatus = 1;

                    switch (KeyStatus)
                    {
                        case 0:
                            con.ImageKey.gameObject.SetActive(true);
                            con.ImagePad.gameObject.SetActive(false);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", mojiScriptType.system);
                            SubListRefresh();
                            SubListColorSet();
                            break;
                        case 1:
                            con.ImageKey.gameObject.SetActive(false);
                            con.ImagePad.gameObject.SetActive(true);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", mojiScriptType.system);
                            SubListRefresh();
                            SubPadListColorSet();
                            break;
                    }

                }
                if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
                {

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                    KeyStatus++;
                    if (KeyStatus > 1) KeyStatus = 0;

                    switch (KeyStatus)
                    {
                        case 0:
                            con.ImageKey.gameObject.SetActive(true);
                            con.ImagePad.gameObject.SetActive(false);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", mojiScriptType.system);
                            SubListRefresh();
                            SubListColorSet();
                            break;
                        case 1:
                            con.ImageKey.gameObject.SetActive(false);
                            con.ImagePad.gameObject.SetActive(true);
                            con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", mojiScriptType.system);
                            SubListRefresh();
                            SubPadListColorSet();
                            break;
                    }

                }
                // Only the help text is refreshed here; the sub cursor itself moves once, at the
                // end of the case.
                if (sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                    sub_cursol_y = sub_cursol_y - 1;

                    if (sub_cursol_y < 0)
                    {
                        sub_cursol_y = 12;
                    }
                    TextRefreshSub();


                }
                if (sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT))
                {
                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                    sub_cursol_y = sub_cursol_y + 1;

                    if (sub_cursol_y > 12)
                    {
                        sub_cursol_y = 0;
                    }

                    TextRefreshSub();
                }
                // Copying Real over Work throws away every unapplied edit in both lists, whichever
                // mode is on screen.
                if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    //ワーク枠で欧州した値を枠内に戻す作業を行う

                    // キーボードのワーク枠に枠内の値を戻す作業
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

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowCancel);

                    // Refreshes main row 0 so its label and help match the current KeyStatus once
                    // the sub panel has closed.
                    TextRefresh(0);
                }

                // OK is honoured only when the last input came from the device being configured:
                // keyboard for KeyStatus 0 and joypad for 1. Otherwise the refusal beep plays and
                // the state stays 3.
                bool canOkKeyPush = false;
                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    if (KeyStatus == 0)
                    {
                        if (sys.getLastInputType() == isPush.Keybord)
                        {
                            canOkKeyPush = true;
                        }
                        else
                        {
                            L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);
                        }
                    }
                    else if (KeyStatus == 1)
                    {

                        if (sys.getLastInputType() == isPush.joypad)
                        {
                            canOkKeyPush = true;
                        }
                        else
                        {
                            L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);
                        }

                    }
                }
                if (canOkKeyPush == true)
                {

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowOpen);

                    // 割り当てキーの時
                    if (sub_cursol_y < 10)
                    {

                        // Rows 0 to 9 are assignments. The long-press counter starts at 0, and
                        // state 5 then chooses between capturing a key and clearing the row.
                        KeyLongPressCount = 0;
                        sta = 5;
                    }
                    // 割り当て設定の時
                    else if (sub_cursol_y == 10)
                    {
                        // Before each dialog, the dialog canvas takes the menu canvas's camera so
                        // both render through the same camera. Rows 10, 11 and 12 open the
                        // defaults, apply and revert dialogs, which states 30, 20 and 21 handle.
                        dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                        dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1,
                            sys.getMojiText(true, "menu", "keycon17help", mojiScriptType.system));

                        // ヘルプバーを閉じるヘルプに変更
                        SetHelpBar(1);
                        sta = 30;
                    }
                    else if (sub_cursol_y == 11)
                    {
                        dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                        dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1,
                            sys.getMojiText(true, "menu", "keycon3help", mojiScriptType.system));

                        // ヘルプバーを閉じるヘルプに変更
                        SetHelpBar(1);
                        sta = 20;
                    }
                    else if (sub_cursol_y == 12)
                    {
                        dl_obj.GetComponent<Canvas>().worldCamera = m_obj.GetComponent<Canvas>().worldCamera;
                        dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1,
                            sys.getMojiText(true, "menu", "keycon4help", mojiScriptType.system));

                        // ヘルプバーを閉じるヘルプに変更
                        SetHelpBar(1);
                        sta = 21;
                    }
                }

                // The sub cursor moves only when the row changed during this call.
                if (old_sub_cursol_y != sub_cursol_y)
                {
                    con.SubCursol.transform.localPosition = new Vector3(
                        CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                }

                break;

            // Fade-out mirrors state 2. At 0 the sub panel is hidden, the three flags set while it
            // was open are cleared, the main help bar returns, and control goes back to state 1.
            case 4:
                //サブコンフィグを隠す処理

                SubFade -= 0.2f;
                if (SubFade <= 0)
                {
                    SubFade = 0;
                    con.SubBase.gameObject.SetActive(false);

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(SYSTEMFLAG.BKMENUKEY);
                    SetHelpBar(0);

                    sta = 1;
                }


                con.CavGroup.alpha = SubFade;


                break;

            // Long-press test for the OK press that entered this state. While the button is held
            // the counter climbs, and past 120 calls the row goes to state 9 to be cleared.
            // Releasing earlier, for example after 30 calls, shows the keyconSet prompt with help
            // bar 3 and waits for a key in state 6.
            case 5:
                //キー選択1（キーボード） 割り当て画面

                con.SubCursol.transform.localPosition = new Vector3(
                        165, CursolPositionSubY[sub_cursol_y], 0);

                // 押しっぱなし判定を行う
                // 120F以上押したら、削除モードに移行する
                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.NORMAL))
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
                    // The counter can also sit at exactly 120 without passing the cap test. A
                    // release on that call falls to the else branch below and still clears the
                    // row.
                    if (KeyLongPressCount < 120)
                    {
                        con.SubCursol.transform.localPosition = new Vector3(
                            165, CursolPositionSubY[sub_cursol_y], 0);
                        con.M_Text[0].text =
                            sys.getMojiText(false, "menu", "keyconSet", mojiScriptType.system);
                        // ヘルプバーを割り当て用テキストに変更する
                        SetHelpBar(3);
                        sta = 6;
                    }
                    else
                    {
                        sta = 9;
                    }
                }
                break;

            // Waits for the new key. The state repeats on every call until a key is accepted,
            // which leads to state 7, or refused with a warning, which leads to states 15 or 16.
            case 6:
                //キーボード・マウスの場合
                if (KeyStatus == 0)
                {
                    // Every KeyCode value is tested and the first one pressed this call is taken.
                    // The break after handling it leaves the loop, so a second simultaneous key is
                    // ignored.
                    if (sub_cursol_y < 10 && Input.anyKeyDown == true)
                    {
                        //何かキーが入力されているなら

                        foreach (var Code in System.Enum.GetValues(typeof(KeyCode)))
                        {
                            if (Input.GetKeyDown((KeyCode)Code))
                            {
                                // Names in the list below, and the string null, are refused with a
                                // beep, and the state stays 6 to wait for another key.
                                string keystring = ChangeKeyStrings.ChangeKeyString(sys, (KeyCode)Code);

                                if (keystring == "null" ||
                                    keystring == "Backslash" ||
                                    keystring == "LeftControl" ||
                                    keystring == "RightControl" ||
                                    keystring == "Colon" ||
                                    keystring == "Semicolon" ||
                                    keystring == "Numlock")
                                {
                                    Debug.Log("未対応のキーじゃ");

                                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                }
                                else
                                {
                                    // 十字キーはもはやできなくする
                                    if (SystemDirectionKeyCheck(keystring))
                                    {
                                        // やり直し
                                        WaitCount = 120;
                                        // A key that matches key-code entries 9 to 12 is refused
                                        // for every row and starts the 120-call warning of state
                                        // 15.
                                        sta = 15;


                                        L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);
                                        break;
                                    }
                                    else
                                    {

                                        // カーソル系はチェック不要（正確には他が変更できないから最低一つは他が入る）
                                        if (SystemKeyCheck(keystring))
                                        {
                                            // やり直し
                                            if (sub_cursol_y == 2 || sub_cursol_y == 4 || sub_cursol_y == 5 || sub_cursol_y == 6 ||
                                                       sub_cursol_y == 7)
                                            {
                                                // A key that matches entry 23 or 24 may go to rows
                                                // 0, 1, 3, 8 and 9. For rows 2, 4, 5, 6 and 7 the
                                                // same state 15 warning runs instead.
                                                WaitCount = 120;
                                                sta = 15;

                                                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                                break;
                                            }

                                        }

                                        // If another row i already holds the key, the two rows
                                        // swap, so each key stays in one row across the ten.
                                        // Example with the defaults: giving C to row 0, which
                                        // holds X, finds C at row 1, and once the checks pass row
                                        // 1 gets X and row 0 gets C.
                                        bool bchange = false;
                                        //スワップ処理
                                        for (int i = 0; i < 10; i++)
                                        {
                                            if (i != sub_cursol_y && ConfigKeyCodeWork[i] == keystring)
                                            {
                                                bchange = true;
                                                // ここのスワップの時にシステム未割り当てのやつに被ったら無理！
                                                if (SystemKeyCheck(ConfigKeyCodeWork[sub_cursol_y]) == true)
                                                {
                                                    // A swap would move the target row's current key
                                                    // into row i. When that key matches entry 23 or 24,
                                                    // rows 2 and 4 to 7 refuse it with the state 16
                                                    // warning.
                                                    if (i == 2 || i == 4 || i == 5 || i == 6 ||
                                                       i == 7)
                                                    // やり直し
                                                    {
                                                        WaitCount = 120;
                                                        sta = 16;

                                                        L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                                        // This break leaves only the row loop. bchange is
                                                        // already true, so the plain assignment below is
                                                        // skipped and the outer break ends the key loop with
                                                        // sta still 16.
                                                        break;
                                                    }
                                                    // チェックなしで値を入れ替える
                                                    ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                    ConfigKeyCodeWork[sub_cursol_y] = keystring;
                                                    SubListRefresh();
                                                    sta = 7;
                                                    break;

                                                }
                                                // An empty target row would hand null to row i. Rows
                                                // 4 to 7 may not be left empty, the same rule state
                                                // 9 enforces, so such a swap is refused.
                                                if (ConfigKeyCodeWork[sub_cursol_y] == "null")
                                                {
                                                    if (i == 4 || i == 5 || i == 6 || i == 7)
                                                    {
                                                        WaitCount = 120;
                                                        sta = 16;

                                                        L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                                        break;
                                                    }
                                                    ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                    ConfigKeyCodeWork[sub_cursol_y] = keystring;
                                                    SubListRefresh();
                                                    sta = 7;
                                                    break;
                                                }
                                                //元に戻す処理（入力しようとしていたキーの持ち主に
                                                //入力しようとしていたキーを入れ直す
                                                //入力しようとしていた枠に持ち主の枠を入れる
                                                ConfigKeyCodeWork[i] = ConfigKeyCodeWork[sub_cursol_y];
                                                // All three swap paths perform the same exchange;
                                                // they differ only in which rows i they refuse
                                                // first.
                                                ConfigKeyCodeWork[sub_cursol_y] = keystring;
                                                SubListRefresh();
                                                sta = 7;
                                                break;

                                            }
                                        }
                                        // No other row held the key, so the target row simply
                                        // takes it and its old key is dropped.
                                        if (bchange == false)
                                        {
                                            //普通（リセット行為
                                            ConfigKeyCodeWork[sub_cursol_y] = keystring;
                                            SubListRefresh();
                                            sta = 7;
                                        }

                                    }


                                }

                                break;

                            }
                        }
                    }
                }
                else
                {
                    // Pad capture. While some button is newly down, the button reader is tried
                    // first, and the stick reader is used when it returns null. With nothing newly
                    // down only the stick is read, so a stick direction can be captured without a
                    // press event.
                    if (sub_cursol_y < 10)
                    {


                        //ゲームパッドの場合
                        if (Input.anyKeyDown == true)
                        {
                            tmp = ChangeKeyStrings.GetInputPadNow();

                            if (tmp == "null")
                            {
                                tmp = ChangeKeyStrings.GetStickNow(sys);
                            }
                        }
                        else
                        {
                            tmp = ChangeKeyStrings.GetStickNow(sys);
                        }

                        // No pad input yet: the message is logged on each such call and the state
                        // stays 6, without the beep the keyboard path plays.
                        if (tmp == "null")
                        {
                            Debug.Log("未対応のPadキーじゃ");
                        }
                        else
                        {
                            // From here the pad value goes through the same direction, system-key
                            // and swap rules as a keyboard key, checked against the joyname1
                            // fields and the pad arrays.
                            string keystring = tmp;

                            // 十字キーはもはやできなくする
                            if (SystemDirectionKeyCheck(keystring))
                            {
                                // やり直し
                                WaitCount = 120;
                                sta = 15;

                                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);


                                break;
                            }
                            else
                            {


                                // カーソル系はチェック不要（正確には他が変更できないから最低一つは他が入る）
                                if (SystemKeyCheck(keystring))
                                {
                                    // やり直し
                                    if (sub_cursol_y == 2 || sub_cursol_y == 4 || sub_cursol_y == 5 || sub_cursol_y == 6 ||
                               sub_cursol_y == 7)
                                    {
                                        WaitCount = 120;
                                        sta = 15;

                                        L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                        break;
                                    }

                                }

                                bool bchange = false;
                                //スワップ処理
                                for (int i = 0; i < 10; i++)
                                {
                                    if (i != sub_cursol_y && ConfigPadCodeWork[i] == keystring)
                                    {
                                        bchange = true;
                                        // ここのスワップの時にシステム未割り当てのやつに被ったら無理！
                                        if (SystemKeyCheck(ConfigPadCodeWork[sub_cursol_y]) == true)
                                        {
                                            if (i == 2 || i == 4 || i == 5 || i == 6 ||
                                                       i == 7)
                                            // やり直し
                                            {
                                                WaitCount = 120;
                                                sta = 16;

                                                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                                break;

                                            }
                                            // チェックなしで値を入れ替える
                                            ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                            ConfigPadCodeWork[sub_cursol_y] = keystring;
                                            SubListRefresh();
                                            sta = 7;
                                            break;

                                        }
                                        if (ConfigPadCodeWork[sub_cursol_y] == "null")
                                        {
                                            if (i == 4 || i == 5 || i == 6 || i == 7)
                                            {
                                                WaitCount = 120;
                                                sta = 16;

                                                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                                                break;

                                            }
                                            ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                            ConfigPadCodeWork[sub_cursol_y] = keystring;
                                            SubListRefresh();
                                            sta = 7;
                                            break;
                                        }
                                        //元に戻す処理（入力しようとしていたキーの持ち主に
                                        //入力しようとしていたキーを入れ直す
                                        //入力しようとしていた枠に持ち主の枠を入れる
                                        ConfigPadCodeWork[i] = ConfigPadCodeWork[sub_cursol_y];
                                        ConfigPadCodeWork[sub_cursol_y] = keystring;
                                        SubListRefresh();
                                        sta = 7;
                                        break;

                                    }
                                }
                                if (bchange == false)
                                {
                                    //普通（リセット行為
                                    ConfigPadCodeWork[sub_cursol_y] = keystring;
                                    SubListRefresh();
                                    sta = 7;
                                }


                            }

                        }

                    }
                }

                break;
            // Ends a successful assignment or clear. The cursor returns to its list column,
            // colours are recomputed for the shown mode, help bar 2 and the row's help are
            // restored, and the list resumes in state 3.
            case 7:
                con.SubCursol.transform.localPosition = new Vector3(
                    CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);


                if (KeyStatus == 0) SubListColorSet();
                else SubPadListColorSet();

                // ヘルプバーを元に戻し
                SetHelpBar(2);

                TextRefreshSub();
                sta = 3;
                break;
            // Sound rows 1 to 3. Up and down wrap within them, and left and right step the
            // selected volume by one and apply it at once through ConfigSetVolume. OK and cancel
            // both leave, keeping whatever volume was set.
            case 8:
                //音量選択処理
                if (sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT))
                {
                    cursol_y--;
                    if (cursol_y < 1) cursol_y = 3;

                    SetArrowFlashSound(cursol_y);

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                }
                if (sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT))
                {
                    cursol_y++;
                    if (cursol_y > 3) cursol_y = 1;

                    SetArrowFlashSound(cursol_y);

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);
                }
                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
                {
                    LeftSet_s();
                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                }
                if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
                {
                    RightSet_s();
                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.moveCousol);

                }
                // OK and cancel do the same thing: hide the small cursor, put the main cursor on
                // row 1, set arrows 1 to 3 to action 2 and return to state 1. Both are tested with
                // REPEAT rather than DOWN.
                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.REPEAT))
                {
                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);

                    con.M_CursolS.gameObject.SetActive(false);
                    cursol_y = 1;

                    con.M_ArrowL[1].ArrowSetAction(2);
                    con.M_ArrowL[2].ArrowSetAction(2);
                    con.M_ArrowL[3].ArrowSetAction(2);
                    con.M_ArrowR[1].ArrowSetAction(2);
                    con.M_ArrowR[2].ArrowSetAction(2);
                    con.M_ArrowR[3].ArrowSetAction(2);

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowCancel);

                    sta = 1;

                }

                if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.REPEAT))
                {
                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);

                    con.M_CursolS.gameObject.SetActive(false);
                    cursol_y = 1;

                    con.M_ArrowL[1].ArrowSetAction(2);
                    con.M_ArrowL[2].ArrowSetAction(2);
                    con.M_ArrowL[3].ArrowSetAction(2);
                    con.M_ArrowR[1].ArrowSetAction(2);
                    con.M_ArrowR[2].ArrowSetAction(2);
                    con.M_ArrowR[3].ArrowSetAction(2);

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowCancel);

                    sta = 1;

                }

                // Runs on every call, so the selected row's slider, number and help stay current
                // and the small cursor follows cursol_y through CursolPositionS.
                TextRefresh(cursol_y);
                con.M_CursolS.transform.localPosition = new Vector3(-70f, CursolPositionS[cursol_y], 0f);

                break;

            // Clearing after a long press. Rows 4 to 7 must keep a key, so they start the state 14
            // warning instead. Other rows become null, which SubListRefresh shows as ---, and then
            // pass through state 7.
            case 9:
                // 押しっぱなし判定
                // 十字キーはもはやできないように変更する
                if (sub_cursol_y == 4 || sub_cursol_y == 5 || sub_cursol_y == 6 || sub_cursol_y == 7)
                {
                    // やり直し
                    WaitCount = 120;
                    sta = 14;

                    L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.dameBeep);

                }
                else
                {
                    // カーソル系はチェック不要（正確には他が変更できないから最低一つは他が入る）
                    if (KeyStatus == 0)
                        ConfigKeyCodeWork[sub_cursol_y] = "null";
                    else ConfigPadCodeWork[sub_cursol_y] = "null";
                    con.SubCursol.transform.localPosition = new Vector3(
                                                    CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                    SubListRefresh();
                    sta = 7;
                }

                break;

            // Window-size confirmation. Left and right move the dialog choice, OK lets the dialog
            // report completion, and cancel closes it with nothing applied. On Yes the pending
            // size becomes Real and is applied: 0 for full screen, 1 for the 1920x1080 setting, 2
            // for the 960x540 setting. Yes and No both close the dialog and return to state 1.
            case 10:
                // YesNoダイアログを選択して、グラフィックス設定を変える
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;

                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // グラフィックス設定を書き換える
                        RealScreenStatus = ScreenStatus;

                        // The label is redrawn after RealScreenStatus changes, so it turns from
                        // red back to white.
                        TextRefresh(cursol_y);

                        switch (RealScreenStatus)
                        {
                            case 0:
                                sys.setL2Resolution(L2RESOLUTION.fullscreen);
                                break;
                            case 1:
                                sys.setL2Resolution(L2RESOLUTION.res1920x1080);
                                break;
                            case 2:
                                sys.setL2Resolution(L2RESOLUTION.res960x540);
                                break;
                        }

                    }
                    dl_con.DialogClose();

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;
                }

                break;

            // Same dialog flow for quality. On Yes, sys.setQuality receives the new Real value
            // with true as its second argument.
            case 11:
                // グラフィック設定を書き換え
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;

                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // グラフィックス設定を書き換える
                        RealQualityStatus = QualityStatus;
                        sys.setQuality(RealQualityStatus, true);
                        TextRefresh(cursol_y);

                    }
                    dl_con.DialogClose();

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;
                }

                break;

            // Same flow for language. On Yes, sys switches the language first, and then every main
            // row is redrawn so each label is fetched again in the new language.
            case 12:
                // 言語設定を書き換え
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;

                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // 言語設定を書き換える
                        sys.setNowLangage(LanguageStatus);


                        RealLanguageStatus = LanguageStatus;
                        // Row 6 is redrawn last, so the help text ends on the language advice,
                        // where the cursor sits.
                        for (int i = 0; i < 7; i++)
                        {
                            TextRefresh(i);
                        }
                    }
                    dl_con.DialogClose();

                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;
                }

                break;

            // Return-to-title dialog. Yes clears both flags and calls sys.menuToTitle without
            // changing sta. No closes the dialog and returns to the main list.
            case 13:
                // YesNoダイアログを選択して、タイトル画面に戻る
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                    SetHelpBar(0);

                    sta = 1;

                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // YESの時

                        dl_con.DialogClose();

                        sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                        sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);

                        // タイトル画面に戻る処理
                        sys.menuToTitle();

                    }
                    else
                    {
                        // NOの時
                        dl_con.DialogClose();

                        sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
                        sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                        SetHelpBar(0);

                        sta = 1;
                    }
                }

                break;

            //矢印点滅変更しない
            case 14:
                // Warning blink. WaitCount counts down from 120, and bit 16 toggles the message
                // every 16 calls: 119 to 112 shown, 111 to 96 blank, 95 to 80 shown, and so on. At
                // 0 the row help and the sub cursor are restored and state 3 resumes.
                WaitCount--;
                if (WaitCount <= 0)
                {
                    TextRefreshSub();
                    con.SubCursol.transform.localPosition = new Vector3(
                                                    CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                    sta = 3;
                }
                else
                {
                    if ((WaitCount & 0x10) == 0x10)
                        con.M_Text[0].text = sys.getMojiText(false, "KeyConfigList", "OtherDialog_04", mojiScriptType.system);
                    else con.M_Text[0].text = string.Empty;

                }

                break;

            //換装カーソルのやつ
            case 15:
                // The same blink as state 14 with its own message, entered when a captured key
                // fails the direction or system-key checks.
                WaitCount--;
                if (WaitCount <= 0)
                {
                    TextRefreshSub();
                    con.SubCursol.transform.localPosition = new Vector3(
                                                    CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                    sta = 3;
                }
                else
                {
                    if ((WaitCount & 0x10) == 0x10)
                        con.M_Text[0].text = sys.getMojiText(false, "KeyConfigList", "OtherDialog_05", mojiScriptType.system);
                    else con.M_Text[0].text = string.Empty;
                }

                break;

            //コマンド・コマンドカーソルのやつ
            case 16:
                // The same blink again, entered when a swap would give a protected row a system
                // key or leave it empty.
                WaitCount--;
                if (WaitCount <= 0)
                {
                    TextRefreshSub();
                    con.SubCursol.transform.localPosition = new Vector3(
                                                    CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);
                    sta = 3;
                }
                else
                {
                    if ((WaitCount & 0x10) == 0x10)
                        con.M_Text[0].text = sys.getMojiText(false, "system", "sysConfig5", mojiScriptType.system);
                    else con.M_Text[0].text = string.Empty;
                }

                break;

            // Apply dialog. Yes commits both Work lists through LocalKeyToXML, which also saves
            // them, and enters state 4 so the sub panel fades out. No or cancel returns to the
            // list with the edits kept.
            case 20:
                // YesNoダイアログを選択して、キーあそびかた設定を変える
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    // ヘルプバーを元に戻し
                    SetHelpBar(2);

                    sta = 3;

                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // キーあそび方設定を書き換える
                        sta = 4;
                        LocalKeyToXML();
                        // Redrawing row 0 puts the main label and help back for the state 1 list
                        // that the fade leads to.
                        TextRefresh(0);

                        // ヘルプバーを閉じるヘルプに変更
                        SetHelpBar(0);

                        dl_con.DialogClose();
                    }
                    else
                    {
                        // ヘルプバーを元に戻し
                        dl_con.DialogClose();
                        SetHelpBar(2);

                        sta = 3;
                    }
                }
                break;

            // Revert dialog. Yes copies Real back over both Work lists and redraws the shown list,
            // staying in the sub panel; nothing is saved.
            case 21:
                // YesNoダイアログを選択して、キーあそびかた設定を変える
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    // ヘルプバーを元に戻し
                    SetHelpBar(2);

                    sta = 3;

                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // キーあそび方設定を書き換える
                        dl_con.DialogClose();
                        // ヘルプバーを元に戻し
                        SetHelpBar(2);

                        sta = 3;

                        // キーボードのワーク枠に枠内の値を戻す作業
                        for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
                        {
                            ConfigKeyCodeWork[i] = ConfigKeyCodeReal[i];
                            ConfigPadCodeWork[i] = ConfigPadCodeReal[i];
                        }

                        switch (KeyStatus)
                        {
                            case 0:
                                // キーボードの場合の処理
                                SubListRefresh();
                                SubListColorSet();
                                break;
                            case 1:
                                // コントローラーの場合の処理
                                SubListRefresh();
                                SubPadListColorSet();
                                break;
                        }
                    }
                    else
                    {
                        // ヘルプバーを元に戻し
                        dl_con.DialogClose();
                        SetHelpBar(2);

                        sta = 3;
                    }
                }
                break;

            // Defaults dialog. Yes fills both Work lists from the default arrays without
            // committing them, so rows that now differ from Real turn red. The change only lasts
            // if the apply dialog confirms it afterwards.
            case 30:
                flg = false;

                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.left);
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN)) flg = dl_con.DialogKeyAction(L2KEYS.right);

                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    flg = dl_con.DialogKeyAction(L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    dl_con.DialogClose();
                    // ヘルプバーを元に戻し
                    SetHelpBar(2);

                    sta = 3;
                }

                if (flg)
                {
                    if (dl_con.GetChoice())
                    {
                        // キーあそび方設定を書き換える
                        dl_con.DialogClose();
                        // ヘルプバーを元に戻し
                        SetHelpBar(2);

                        sta = 3;

                        // キーボードのワーク枠にデフォルト値を入れる作業
                        for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
                        {
                            ConfigKeyCodeWork[i] = DefaultKeyCode[i];
                            ConfigPadCodeWork[i] = DefaultPadCode[i];
                        }

                        switch (KeyStatus)
                        {
                            case 0:
                                // キーボードの場合の処理
                                SubListRefresh();
                                SubListColorSet();
                                break;
                            case 1:
                                // コントローラーの場合の処理
                                SubListRefresh();
                                SubPadListColorSet();
                                break;
                        }
                    }
                    else
                    {
                        // ヘルプバーを元に戻し
                        dl_con.DialogClose();
                        SetHelpBar(2);

                        sta = 3;
                    }
                }
                break;

            // Moves the panel right by 80 per call; on the tenth call it snaps the panel to 0 and
            // opens the list in state 1.
            case 80:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80f;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600f);
                }
                else
                {
                    ConfigBase.transform.localPosition = new Vector3(0f, 0f, 600f);
                    sta = 1;

                }
                break;

            // Slide-in started by StartSwitch. From 800, nine calls of minus 80 reach 80, and the
            // tenth snaps the panel to 0, highlights row 0's arrows and opens the list.
            case 81:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80f;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600f);
                }
                else
                {
                    ConfigBase.transform.localPosition = new Vector3(0f, 0f, 600f);
                    SetArrowFlash(0);
                    sta = 1;
                }
                break;

            // Slide-out to the left after rightSlide. At the end the canvas is hidden, the
            // settings are saved, sys is told the slide ended, and sta becomes 0 so later calls
            // idle.
            case 82:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80f;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600f);
                }
                else
                {
                    m_obj.SetActive(false);
                    sta = 0;
                    EndOfGameConfig();
                    sys.callSlideEnd();
                    sys.endOfTitleMenus(0);
                }
                break;


            // Slide-out to the right after leftSlide or cancel; it ends the same way as state 82.
            case 83:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80f;
                    ConfigBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600f);
                }
                else
                {
                    m_obj.SetActive(false);
                    sta = 0;
                    EndOfGameConfig();
                    sys.callSlideEnd();
                    sys.endOfTitleMenus(0);
                }
                break;

            // Close requested by EndSwitch: it hides and saves without a slide and without calling
            // callSlideEnd.
            case 100:
                m_obj.SetActive(false);
                sta = 0;
                EndOfGameConfig();
                sys.endOfTitleMenus(0);
                break;

            // Any other value only prints a message and leaves sta unchanged, so the message
            // prints again on every call.
            default:
                print("エラーだってよ");
                break;
        }

        return true;
    }
    public override bool Back()
    {
        return true;
    }

    #endregion AbstractMethod

    #region NownNumberMethod

    /// <summary>
    /// Steps the current row's pending value down with wrap: KeyStatus over 0..1, window and
    /// quality over 0..2, and language over 0..numOfLanguages-1. It then redraws that row's label
    /// and help; other rows are unaffected.
    /// </summary>
    private void LeftSet()
    {
        switch (cursol_y)
        {
            case 0:
                // KeyStatus has no Real copy, so a change here counts immediately, and
                // EndOfGameConfig saves it as it stands.
                KeyStatus--;
                if (KeyStatus < 0)
                    KeyStatus = 1;

                break;
            case 4:
                ScreenStatus--;
                if (ScreenStatus < 0)
                    ScreenStatus = 2;
                break;
            case 5:
                QualityStatus--;
                if (QualityStatus < 0)
                    QualityStatus = 2;
                break;
            case 6:
                LanguageStatus--;
                if (LanguageStatus < 0)
                    LanguageStatus = numOfLanguages - 1;
                break;
        }

        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Mirror of LeftSet that steps up instead. For example, with three languages, language 2 wraps
    /// to 0.
    /// </summary>
    private void RightSet()
    {
        switch (cursol_y)
        {
            case 0:
                KeyStatus++;
                if (KeyStatus > 1)
                    KeyStatus = 0;

                break;
            case 4:
                ScreenStatus++;
                if (ScreenStatus > 2)
                    ScreenStatus = 0;
                break;
            case 5:
                QualityStatus++;
                if (QualityStatus > 2)
                    QualityStatus = 0;
                break;
            case 6:
                LanguageStatus++;
                if (LanguageStatus >= numOfLanguages)
                    LanguageStatus = 0;
                break;
        }

        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Lowers the selected volume by one, floored at 0, and passes it straight to ConfigSetVolume
    /// so it takes effect at once. EndOfGameConfig stores the value later.
    /// </summary>
    private void LeftSet_s()
    {
        switch (cursol_y)
        {
            case 1:
                volume[0]--;
                if (volume[0] < 0) volume[0] = 0;
                // BGMを端末に書き込む
                ConfigSetVolume.SetVolume(VolumeNum.VolumeBGM, volume[0], sys);
                break;
            case 2:
                volume[1]--;
                if (volume[1] < 0) volume[1] = 0;
                // SEを端末に書き込む
                ConfigSetVolume.SetVolume(VolumeNum.VolumeSE, volume[1], sys);
                break;
            case 3:
                volume[2]--;
                if (volume[2] < 0) volume[2] = 0;
                // Volumeを端末に書き込む
                ConfigSetVolume.SetVolume(VolumeNum.VolumeENVIRONMENT, volume[2], sys);
                break;
        }
        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Raises the selected volume by one, capped at 100. Holding right from 95 reaches 100 after
    /// five repeats, and further presses keep sending 100.
    /// </summary>
    private void RightSet_s()
    {
        switch (cursol_y)
        {
            case 1:
                volume[0]++;
                if (volume[0] > 100) volume[0] = 100;
                // BGMを端末に書き込む
                ConfigSetVolume.SetVolume(VolumeNum.VolumeBGM, volume[0], sys);
                break;
            case 2:
                volume[1]++;
                if (volume[1] > 100) volume[1] = 100;
                // SEを端末に書き込む
                ConfigSetVolume.SetVolume(VolumeNum.VolumeSE, volume[1], sys);
                break;
            case 3:
                volume[2]++;
                if (volume[2] > 100) volume[2] = 100;
                // Volumeを端末に書き込む
                ConfigSetVolume.SetVolume(VolumeNum.VolumeENVIRONMENT, volume[2], sys);
                break;
        }

        TextRefresh(cursol_y);
    }

    /// <summary>
    /// Reloads every setting from the system save and the key-code data, and resets the sub panel
    /// to hidden at alpha 0. Pending values start equal to Real, so no label is red. The Real and
    /// Work key arrays load from the same entries, so no row shows as changed.
    /// </summary>
    private void ConfigRefresh()
    {
        SubFade = 0f;
        con.CavGroup.alpha = SubFade;
        con.SubBase.gameObject.SetActive(false);

        KeyStatus = 0;
        ScreenStatus = 0;
        QualityStatus = 0;
        LanguageStatus = 0;
        ResetStatus = 0;

        // 0:操作設定 1~3:BGM、SE、ENV 4:ウィンドウ 5:画質 6:言語

        KeyStatus = sys.readSystem2Data(SaveDataList.KeyConfig);
        RealScreenStatus = sys.readSystem2Data(SaveDataList.DisplaySizeStatus);
        RealQualityStatus = sys.readSystem2Data(SaveDataList.QualityStatus);
        RealLanguageStatus = sys.readSystem2Data(SaveDataList.Language);

        ScreenStatus = RealScreenStatus;
        QualityStatus = RealQualityStatus;
        LanguageStatus = RealLanguageStatus;

        // Saved volumes above 100 are clamped just below, keeping every slider within its 381 to
        // 581 range.
        volume[0] = sys.readSystem2Data(SaveDataList.BGM);
        volume[1] = sys.readSystem2Data(SaveDataList.SE);
        volume[2] = sys.readSystem2Data(SaveDataList.AmbientSound);

        // ボリューム値が100を超える場合は100に置き換える
        for (int i = 0; i < 3; i++)
        {
            if (volume[i] > 100) volume[i] = 100;
        }

        // XMLからキー値をロードする
        ConfigKeyCode = sys.getKeyCodeData();



        // Sub rows 0 to 9 read their entries through GetKeyConfig and GetPadConfig; the mappings
        // for rows 10 and 11 are not read here.
        for (int i = 0; i < 10; i++)
        {
            ConfigKeyCodeReal[i] = GetKeyConfig(i);
            ConfigKeyCodeWork[i] = GetKeyConfig(i);
            ConfigPadCodeWork[i] = GetPadConfig(i);
            ConfigPadCodeReal[i] = GetPadConfig(i);
        }

        // Row 0 is redrawn last because every redraw overwrites the help text, and the cursor
        // starts on row 0.
        TextRefresh(1);
        TextRefresh(2);
        TextRefresh(3);
        TextRefresh(4);
        TextRefresh(5);
        TextRefresh(6);
        TextRefresh(7);
        TextRefresh(0);

    }

    /// <summary>
    /// Writes the applied values, KeyStatus and the three volumes to the system save as bytes, then
    /// saves the file. Window, quality or language choices that were never confirmed are not
    /// written.
    /// </summary>
    private void EndOfGameConfig()
    {
        sys.writeSystem2Data(SaveDataList.KeyConfig, (byte)KeyStatus);
        sys.writeSystem2Data(SaveDataList.DisplaySizeStatus, (byte)RealScreenStatus);
        sys.writeSystem2Data(SaveDataList.QualityStatus, (byte)RealQualityStatus);
        sys.writeSystem2Data(SaveDataList.Language, (byte)RealLanguageStatus);

        sys.writeSystem2Data(SaveDataList.BGM, (byte)volume[0]);
        sys.writeSystem2Data(SaveDataList.SE, (byte)volume[1]);
        sys.writeSystem2Data(SaveDataList.AmbientSound, (byte)volume[2]);

        sys.saveSystemFile2();


    }

    //サブコンフィグのキー設定ローカルデータをXMLに変換するメソッド
    private void LocalKeyToXML()
    {
        // Commits each Work entry to Real and into the shared key-code data, then hands that data
        // to sys and saves it. The loop covers rows 0 to 9 only, and rows 6 and 7 each write two
        // entries through the setters.
        for (int i = 0; i < ConfigKeyCodeWork.Length; i++)
        {
            ConfigKeyCodeReal[i] = ConfigKeyCodeWork[i];
            ConfigPadCodeReal[i] = ConfigPadCodeWork[i];

            SetKeyConfig(i, ConfigKeyCodeReal[i]);

            SetPadConfig(i, ConfigPadCodeReal[i]);

        }

        sys.setKeyCodeData(ConfigKeyCode);
        sys.saveConfigData();
    }

    /// <summary>
    /// Redraws one main row by its number: 0 is the mode, 1 to 3 the volume sliders, 4 the window,
    /// 5 quality, 6 language and 7 the reset help. Each row also rewrites the shared help text
    /// M_Text[0], so the last call decides what the help bar says.
    /// </summary>
    private void TextRefresh(int no)
    {
        switch (no)
        {
            case 0:
                SetKeyBoardText();
                break;
            case 1:
                SetVolumeSlider(0, volume[0]);
                break;
            case 2:
                SetVolumeSlider(1, volume[1]);
                break;
            case 3:
                SetVolumeSlider(2, volume[2]);
                break;
            case 4:
                SetScreenText();
                break;
            case 5:
                SetQualityText();
                break;
            case 6:
                SetLanguageText();
                break;
            case 7:
                SetResetText();
                break;
        }
    }

    /// <summary>
    /// Puts the selected sub row's help into M_Text[0]. Rows 0 to 3, 8 and 9 add a second line from
    /// OtherHelp_00, while rows 4 to 7 and the three action rows do not.
    /// </summary>
    private void TextRefreshSub()
    {
        switch (sub_cursol_y)
        {
            case 0:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon5help", mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", mojiScriptType.system);
                break;
            case 1:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon6help", mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", mojiScriptType.system);
                break;
            case 2:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon7help", mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", mojiScriptType.system);
                break;
            case 3:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon8help", mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", mojiScriptType.system);
                break;
            case 4:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon9help", mojiScriptType.system);
                break;
            case 5:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon10help", mojiScriptType.system);
                break;
            case 6:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon11help", mojiScriptType.system);
                break;
            case 7:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon12help", mojiScriptType.system);
                break;
            case 8:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon13help", mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", mojiScriptType.system);
                break;
            case 9:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon14help", mojiScriptType.system)
                    + "\n" + sys.getMojiText(false, "KeyConfigList", "OtherHelp_00", mojiScriptType.system);
                break;
            case 10:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon17help", mojiScriptType.system);
                break;
            case 11:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon3help", mojiScriptType.system);
                break;
            case 12:
                con.M_Text[0].text = sys.getMojiText(false, "menu", "keycon4help", mojiScriptType.system);
                break;
        }

    }

    /// <summary>
    /// Maps a sub row to its key-code entry: rows 0 to 3 go to entries 5 to 8, 4 to 14, 5 to 13, 6
    /// to both 18 and 26, 7 to both 17 and 25, 8 to 20, 9 to 19, 10 to 22 and 11 to 21. Any other
    /// number writes nothing.
    /// </summary>
    private void SetKeyConfig(int no, string str)
    {
        switch (no)
        {
            case 0:
                ConfigKeyCode[5].element.keycode1 = str;
                break;
            case 1:
                ConfigKeyCode[6].element.keycode1 = str;
                break;
            case 2:
                ConfigKeyCode[7].element.keycode1 = str;
                break;
            case 3:
                ConfigKeyCode[8].element.keycode1 = str;
                break;
            case 4:
                ConfigKeyCode[14].element.keycode1 = str;
                break;
            case 5:
                ConfigKeyCode[13].element.keycode1 = str;
                break;
            case 6:
                ConfigKeyCode[18].element.keycode1 = str;
                ConfigKeyCode[26].element.keycode1 = str;
                break;
            case 7:
                ConfigKeyCode[17].element.keycode1 = str;
                ConfigKeyCode[25].element.keycode1 = str;
                break;
            case 8:
                ConfigKeyCode[20].element.keycode1 = str;
                break;
            case 9:
                ConfigKeyCode[19].element.keycode1 = str;
                break;
            case 10:
                ConfigKeyCode[22].element.keycode1 = str;
                break;
            case 11:
                ConfigKeyCode[21].element.keycode1 = str;
                break;
        }
    }

    /// <summary>
    /// Uses the same mapping as SetKeyConfig, writing the pad name field instead.
    /// </summary>
    private void SetPadConfig(int no, string str)
    {
        switch (no)
        {
            case 0:
                ConfigKeyCode[5].element.joyname1 = str;
                break;
            case 1:
                ConfigKeyCode[6].element.joyname1 = str;
                break;
            case 2:
                ConfigKeyCode[7].element.joyname1 = str;
                break;
            case 3:
                ConfigKeyCode[8].element.joyname1 = str;
                break;
            case 4:
                ConfigKeyCode[14].element.joyname1 = str;
                break;
            case 5:
                ConfigKeyCode[13].element.joyname1 = str;
                break;
            case 6:
                ConfigKeyCode[18].element.joyname1 = str;
                ConfigKeyCode[26].element.joyname1 = str;
                break;
            case 7:
                ConfigKeyCode[17].element.joyname1 = str;
                ConfigKeyCode[25].element.joyname1 = str;
                break;
            case 8:
                ConfigKeyCode[20].element.joyname1 = str;
                break;
            case 9:
                ConfigKeyCode[19].element.joyname1 = str;
                break;
            case 10:
                ConfigKeyCode[22].element.joyname1 = str;
                break;
            case 11:
                ConfigKeyCode[21].element.joyname1 = str;
                break;
        }
    }

    /// <summary>
    /// Reverse of SetKeyConfig. For rows 6 and 7 only the first entry of each pair is read, and
    /// numbers outside 0 to 11 return the string null.
    /// </summary>
    private string GetKeyConfig(int no)
    {
        switch (no)
        {
            case 0:
                return ConfigKeyCode[5].element.keycode1;
            case 1:
                return ConfigKeyCode[6].element.keycode1;
            case 2:
                return ConfigKeyCode[7].element.keycode1;
            case 3:
                return ConfigKeyCode[8].element.keycode1;
            case 4:
                return ConfigKeyCode[14].element.keycode1;
            case 5:
                return ConfigKeyCode[13].element.keycode1;
            case 6:
                return ConfigKeyCode[18].element.keycode1;
            case 7:
                return ConfigKeyCode[17].element.keycode1;
            case 8:
                return ConfigKeyCode[20].element.keycode1;
            case 9:
                return ConfigKeyCode[19].element.keycode1;
            case 10:
                return ConfigKeyCode[22].element.keycode1;
            case 11:
                return ConfigKeyCode[21].element.keycode1;
            default:
                return "null";
        }
    }

    /// <summary>
    /// Pad counterpart of GetKeyConfig, with the same mapping.
    /// </summary>
    private string GetPadConfig(int no)
    {
        switch (no)
        {
            case 0:
                return ConfigKeyCode[5].element.joyname1;
            case 1:
                return ConfigKeyCode[6].element.joyname1;
            case 2:
                return ConfigKeyCode[7].element.joyname1;
            case 3:
                return ConfigKeyCode[8].element.joyname1;
            case 4:
                return ConfigKeyCode[14].element.joyname1;
            case 5:
                return ConfigKeyCode[13].element.joyname1;
            case 6:
                return ConfigKeyCode[18].element.joyname1;
            case 7:
                return ConfigKeyCode[17].element.joyname1;
            case 8:
                return ConfigKeyCode[20].element.joyname1;
            case 9:
                return ConfigKeyCode[19].element.joyname1;
            case 10:
                return ConfigKeyCode[22].element.joyname1;
            case 11:
                return ConfigKeyCode[21].element.joyname1;
            default:
                return "null";
        }
    }

    /// <summary>
    /// Fills the ten sub-list texts from the current mode's Work array. Null shows as ---, and any
    /// other value goes through ChangeKeyStrings for display. KeyStatus values other than 0 and 1
    /// leave the texts untouched.
    /// </summary>
    private void SubListRefresh()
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
    /// Sets main row 0's label and help for the current mode. No colour is set, since KeyStatus has
    /// no separate applied copy to compare with.
    /// </summary>
    private void SetKeyBoardText()
    {
        switch (KeyStatus)
        {
            case 0:
                con.M_Text[1].text = sys.getMojiText(false, "menu", "controller1", mojiScriptType.system);
                // ヘルプバーのキーボード用アドバイスをここで更新する
                con.M_Text[0].text = sys.getMojiText(false, "menu", "controller1help", mojiScriptType.system);
                break;
            case 1:
                con.M_Text[1].text = sys.getMojiText(false, "menu", "controller2", mojiScriptType.system);
                // ヘルプバーのコントローラー用アドバイスをここで更新する
                con.M_Text[0].text = sys.getMojiText(false, "menu", "controller2help", mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Places the slider knob at x = volume / 100 * 200 + 381, so 0 gives 381, 50 gives 481 and 100
    /// gives 581. The knob is white only at 100 and grey below that, and text 6 + no shows the
    /// number.
    /// </summary>
    private void SetVolumeSlider(int no, int dummy_vol)
    {
        float slider = (float)dummy_vol;
        slider = slider / 100;

        Vector3 t = con.VolSlider[no].transform.localPosition;
        t.x = slider * 200 + 381f;
        con.VolSlider[no].transform.localPosition = t;

        Image image = con.VolSlider[no].gameObject.GetComponent<Image>();
        if (volume[no] == 100) image.color = new Color(1f, 1f, 1f, 1f);
        else image.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        con.M_Text[6 + no].text = volume[no].ToString();

        // ヘルプバーの各種ボリューム用アドバイスをここで更新する
        {
            switch (no)
            {
                case 0:
                    con.M_Text[0].text = sys.getMojiText(false, "menu", "conSound1help", mojiScriptType.system);
                    break;
                case 1:
                    con.M_Text[0].text = sys.getMojiText(false, "menu", "conSound2help", mojiScriptType.system);
                    break;
                case 2:
                    con.M_Text[0].text = sys.getMojiText(false, "menu", "conSound3help", mojiScriptType.system);
                    break;
            }
        }
    }

    /// <summary>
    /// Labels the pending window mode, red when it differs from the applied one and white
    /// otherwise, and puts that mode's advice in the help text. Values outside 0 to 2 change
    /// nothing.
    /// </summary>
    private void SetScreenText()
    {
        Color color;

        if (ScreenStatus != RealScreenStatus)
            color = new Color(1f, 0.2f, 0.2f, 1f);
        else color = new Color(1f, 1f, 1f, 1f);

        // ヘルプバーののウィンドウ用アドバイスをここで更新する
        // テキストだけしか確認してないが、テキストにも判定が入ってるので大丈夫・、
        // よりテキストが大きくなったらごめんなさい
        switch (ScreenStatus)
        {
            case 0:
                con.M_Text[2].text = sys.getMojiText(false, "menu", "conWindow1", mojiScriptType.system);
                con.M_Text[2].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conWindow1help", mojiScriptType.system);
                break;
            case 1:
                con.M_Text[2].text = sys.getMojiText(false, "menu", "conWindow2", mojiScriptType.system);
                con.M_Text[2].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conWindow2help", mojiScriptType.system);
                break;
            case 2:
                con.M_Text[2].text = sys.getMojiText(false, "menu", "conWindow3", mojiScriptType.system);
                con.M_Text[2].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conWindow3help", mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Quality counterpart of SetScreenText, using the same colour rule with its own text keys.
    /// </summary>
    private void SetQualityText()
    {
        Color color;

        if (QualityStatus != RealQualityStatus)
            color = new Color(1f, 0.2f, 0.2f, 1f);
        else color = new Color(1f, 1f, 1f, 1f);

        // ヘルプバーののグラフィック用アドバイスをここで更新する
        // テキストだけしか確認してないが、テキストにも判定が入ってるので大丈夫・、
        // よりテキストが大きくなったらごめんなさい
        switch (QualityStatus)
        {
            case 0:
                con.M_Text[3].text = sys.getMojiText(false, "menu", "conQuolity1", mojiScriptType.system);
                con.M_Text[3].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conQuolity1help", mojiScriptType.system);
                break;
            case 1:
                con.M_Text[3].text = sys.getMojiText(false, "menu", "conQuolity2", mojiScriptType.system);
                con.M_Text[3].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conQuolity2help", mojiScriptType.system);
                break;
            case 2:
                con.M_Text[3].text = sys.getMojiText(false, "menu", "conQuolity3", mojiScriptType.system);
                con.M_Text[3].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conQuolity3help", mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Language counterpart, with cases only for values 0 to 2; for any other value the label and
    /// help are left as they were.
    /// </summary>
    private void SetLanguageText()
    {
        Color color;

        if (LanguageStatus != RealLanguageStatus)
            color = new Color(1f, 0.2f, 0.2f, 1f);
        else color = new Color(1f, 1f, 1f, 1f);

        // ヘルプバーの言語用アドバイスをここで更新する
        // テキストだけしか確認してないが、テキストにも判定が入ってるので大丈夫・、
        // よりテキストが大きくなったらごめんなさい
        switch (LanguageStatus)
        {
            case 0:
                con.M_Text[4].text = sys.getMojiText(false, "menu", "conLang1", mojiScriptType.system);
                con.M_Text[4].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conLang1help", mojiScriptType.system);
                break;
            case 1:
                con.M_Text[4].text = sys.getMojiText(false, "menu", "conLang2", mojiScriptType.system);
                con.M_Text[4].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conLang2help", mojiScriptType.system);
                break;
            case 2:
                con.M_Text[4].text = sys.getMojiText(false, "menu", "conLang3", mojiScriptType.system);
                con.M_Text[4].color = color;
                con.M_Text[0].text = sys.getMojiText(false, "menu", "conLang3help", mojiScriptType.system);
                break;
        }
    }

    /// <summary>
    /// Row 7 has no label to update, only help text.
    /// </summary>
    private void SetResetText()
    {
        // ヘルプバーのリセット用アドバイスをここで更新する
        con.M_Text[0].text = sys.getMojiText(false, "menu", "conResethelp", mojiScriptType.system);
    }

    /// <summary>
    /// Carries out OK on the main row. Row 0 opens the key sub panel and enters state 2, rows 1 to
    /// 3 show the small cursor and enter state 8, and rows 4 to 6 open a confirmation only when the
    /// pending value differs from Real. If nothing opened, sta is still 1 and the flags the caller
    /// set are cleared again.
    /// </summary>
    private void ConfigActionMain()
    {

        switch (cursol_y)
        {
            case 0:
                // 操作設定の場合は、サブメニューをできる

                con.SubBase.gameObject.SetActive(true);

                con.ImageSys.gameObject.SetActive(false);
                con.frameConfig.gameObject.SetActive(true);
                con.frameSystemConfig.gameObject.SetActive(false);
                con.TextBaseConfig.gameObject.SetActive(true);
                con.TextBaseSystemConfig.gameObject.SetActive(false);

                // The sub panel becomes active at alpha SubFade, which is 0 after ConfigRefresh or
                // the last fade-out, so state 2 can fade it in from nothing.
                con.CavGroup.alpha = SubFade;

                switch (KeyStatus)
                {
                    case 0:
                        con.ImageKey.gameObject.SetActive(true);
                        con.ImagePad.gameObject.SetActive(false);
                        con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon1", mojiScriptType.system);

                        break;
                    case 1:
                        con.ImageKey.gameObject.SetActive(false);
                        con.ImagePad.gameObject.SetActive(true);
                        con.SubHeadText.text = sys.getMojiText(false, "menu", "keycon2", mojiScriptType.system);
                        break;
                }

                // The sub list always opens on row 0, with the list, its colours and the help
                // drawn before the fade starts.
                sub_cursol_y = 0;
                con.SubCursol.transform.localPosition = new Vector3(
                    CursolPositionSubX[sub_cursol_y], CursolPositionSubY[sub_cursol_y], 0);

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

                // BKMENUKEY stays set for as long as the sub panel is open; only the end of state
                // 4's fade-out clears it.
                sys.setSysFlag(SYSTEMFLAG.BKMENUKEY);

                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowOpen);

                con.M_ArrowL[0].ArrowSetAction(2);
                con.M_ArrowR[0].ArrowSetAction(2);
                sta = 2;
                break;

            case 1:
                con.M_CursolS.gameObject.SetActive(true);
                con.M_CursolS.transform.localPosition = new Vector3(-70f, CursolPositionS[cursol_y], 0f);

                SetArrowFlashSound(cursol_y);

                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowOpen);

                sta = 8;
                break;
            case 2:
                con.M_CursolS.gameObject.SetActive(true);
                con.M_CursolS.transform.localPosition = new Vector3(-70f, CursolPositionS[cursol_y], 0f);

                SetArrowFlashSound(cursol_y);

                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowOpen);

                sta = 8;
                break;
            case 3:
                con.M_CursolS.gameObject.SetActive(true);
                con.M_CursolS.transform.localPosition = new Vector3(-70f, CursolPositionS[cursol_y], 0f);

                SetArrowFlashSound(cursol_y);

                L2Core.seManager.playSE(null, (int)MENUSOUNDNAME.saveWindowOpen);

                sta = 8;
                break;
            case 4:
                // With no pending change, OK here does nothing beyond the sound the caller already
                // played.
                if (ScreenStatus != RealScreenStatus)
                {
                    dl_obj.GetComponent<Canvas>().worldCamera =
                         m_obj.GetComponent<Canvas>().worldCamera;

                    //  Dialog起動
                    dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1,
                        sys.getMojiText(true, "system", "sysConfig1", mojiScriptType.system));

                    // ヘルプバーを閉じるヘルプに変更
                    SetHelpBar(1);

                    sta = 10;
                }
                break;
            case 5:
                if (QualityStatus != RealQualityStatus)
                {
                    dl_obj.GetComponent<Canvas>().worldCamera =
                         m_obj.GetComponent<Canvas>().worldCamera;


                    //  Dialog起動;
                    dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1,
                        sys.getMojiText(true, "system", "sysConfig2", mojiScriptType.system));
                    // ヘルプバーを閉じるヘルプに変更
                    SetHelpBar(1);

                    sta = 11;
                }
                break;
            case 6:
                if (LanguageStatus != RealLanguageStatus)
                {
                    dl_obj.GetComponent<Canvas>().worldCamera =
                         m_obj.GetComponent<Canvas>().worldCamera;

                    //  Dialog起動
                    dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1,
                        sys.getMojiText(true, "system", "sysConfig3", mojiScriptType.system));
                    // ヘルプバーを閉じるヘルプに変更
                    SetHelpBar(1);

                    sta = 12;
                }
                break;
        }

        if (sta == 1)
        {
            sys.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
            sys.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
        }

    }

    /// <summary>
    /// Colours each keyboard row: light green when another row holds the same non-null key, white
    /// when the row matches the committed value, red when it was changed.
    /// </summary>
    private void SubListColorSet()
    {
        bool bDouble;
        string tmp;

        for (int i = 0; i < 10; i++)
        {
            bDouble = false;
            tmp = ConfigKeyCodeWork[i];

            // コンフィグ枠の中から重複する値を探して、被ってたらtrueにしてブレイクして、白以外色を塗る
            for (int j = 0; j < 10; j++)
            {
                // 被り確認
                if (i != j && tmp == ConfigKeyCodeWork[j])
                {
                    bDouble = true;
                    break;
                }
            }
            // Two rows that are both null count as duplicates in the loop but skip the green case,
            // so they fall through to the white or red test.
            if (bDouble == true && ConfigKeyCodeWork[i] != "null")
            {
                con.SubText[i].color = new Color(0.5f, 1f, 0.5f, 1f);

            }
            else if (ConfigKeyCodeReal[i] == ConfigKeyCodeWork[i])
            {
                con.SubText[i].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                con.SubText[i].color = new Color(1f, 0f, 0f, 1f);
            }
        }
    }


    /// <summary>
    /// Pad version, applying the same colour rules to the pad arrays.
    /// </summary>
    private void SubPadListColorSet()
    {
        bool bDouble;
        string tmp;

        for (int i = 0; i < 10; i++)
        {
            bDouble = false;
            tmp = ConfigPadCodeWork[i];

            // コンフィグ枠の中から重複する値を探して、被ってたらtrueにしてブレイクして、白以外色を塗る
            for (int j = 0; j < 10; j++)
            {
                // 被り確認
                if (i != j && tmp == ConfigPadCodeWork[j])
                {
                    bDouble = true;
                    break;
                }
            }
            if (bDouble == true && ConfigPadCodeWork[i] != "null")
            {
                con.SubText[i].color = new Color(0.5f, 1f, 0.5f, 1f);
            }
            else if (ConfigPadCodeReal[i] == ConfigPadCodeWork[i])
            {
                con.SubText[i].color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                con.SubText[i].color = new Color(1f, 0f, 0f, 1f);
            }
        }
    }

    //割り振り設定用
    //各メニューで不適な設定が入力された場合はここでメッセージを表示して修正を促す
    private bool SystemDirectionKeyCheck(string code)
    {
        // キーを格納したのを取得
        // システムキー設定と被っていないか？
        if (KeyStatus == 0)
        {
            // True when the code equals key-code entry 9, 10, 11 or 12 in the current mode's
            // field: keycode1 for the keyboard, joyname1 for the pad. Capture refuses such a code
            // for every row.
            if (ConfigKeyCode[9].element.keycode1 == code) return true;
            if (ConfigKeyCode[10].element.keycode1 == code) return true;
            if (ConfigKeyCode[11].element.keycode1 == code) return true;
            if (ConfigKeyCode[12].element.keycode1 == code) return true;


        }
        else
        {
            if (ConfigKeyCode[9].element.joyname1 == code) return true;
            if (ConfigKeyCode[10].element.joyname1 == code) return true;
            if (ConfigKeyCode[11].element.joyname1 == code) return true;
            if (ConfigKeyCode[12].element.joyname1 == code) return true;

        }
        return false;

    }

    /// <summary>
    /// True when the code equals entry 23 or 24 in the current mode's field; capture and swaps use
    /// it to keep such keys off rows 2 and 4 to 7.
    /// </summary>
    private bool SystemKeyCheck(string code)
    {
        if (KeyStatus == 0)
        {
            if (ConfigKeyCode[23].element.keycode1 == code) return true;
            if (ConfigKeyCode[24].element.keycode1 == code) return true;

        }
        else
        {
            if (ConfigKeyCode[23].element.joyname1 == code) return true;
            if (ConfigKeyCode[24].element.joyname1 == code) return true;

        }
        return false;
    }

    /// <summary>
    /// Shows the one help bar numbered no out of the four and hides the rest; a number outside 0 to
    /// 3 hides all four.
    /// </summary>
    private void SetHelpBar(int no)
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
    /// Sets the arrows of main rows 0 to 6. Rows 1 to 3 always get action 2, the row in the
    /// cursol_y field gets action 3, and the remaining rows get action 2.
    /// </summary>
    private void SetArrowFlash(int cy)
    {
        for (int i = 0; i < 7; i++)
        {
            if (i == 1 || i == 2 || i == 3)
            {
                con.M_ArrowL[i].ArrowSetAction(2);
                con.M_ArrowR[i].ArrowSetAction(2);
                continue;
            }
            if (i == cursol_y)
            {
                //選択中のカーソルは白く光る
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
    /// Same logic for the three sound rows used in state 8, giving action 3 to the row in cursol_y.
    /// </summary>
    private void SetArrowFlashSound(int cy)
    {
        for (int i = 1; i < 4; i++)
        {
            if (i == cursol_y)
            {
                //選択中のカーソルは白く光る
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

    #endregion NownNumberMethod

    #region WaitMethod

    /// <summary>
    /// Stores lr in the scroll field.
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
    #endregion WaitMethod
}
