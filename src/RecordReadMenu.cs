/*
 * Drives a menu page that lists saved records, lets the player open one to read, delete one after
 * a yes/no dialog, or reorder the list by carrying a record up and down, and slides the page in
 * and out beside neighbouring menus. Init builds the canvases once; setAdjust and then StartSwitch
 * prepare each showing; Farst runs a state machine keyed on sta, and EndSwitch or the slide
 * methods hand it exit states. ListRefresh rebuilds local_no, which maps each list row to a
 * storage index, and every open, delete and swap goes through that table. Starting an open, delete
 * or carry from state 1 sets the MSDNTCANCEL and MSLIDEBLOCK system flags, and the paths back to
 * state 1 clear them.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// sta, m_obj, sys, sys_obj and first are not declared here and come from MenuObjBase; sta selects
/// the Farst branch and is set by every public entry point.
/// </summary>
public class RecordReadMenu : L2Menu.MenuObjBase 
{
    /// <summary>
    /// Entry direction set by setAdjust and read once by StartSwitch: 0 snaps into place, 2 starts
    /// at x -800 in state 80, 1 starts at x +800 in state 81.
    /// </summary>
    int scroll = 0;                 //0通常　1左から来る　2右から来る
    /// <summary>
    /// X offset of RecordBase during a slide; each slide frame moves it by 80.
    /// </summary>
    float scroll_pos;               //現在のスクロールポジション
    /// <summary>
    /// Frames left in a slide. It is set to 10, so nine frames move RecordBase and the tenth ends
    /// the slide; for example, -800 reaches -80 before snapping to 0.
    /// </summary>
    int scroll_count;               //タイマーカウント

    /// <summary>
    /// Panel that the slide states move sideways; its z stays at 600 in every assignment.
    /// </summary>
    RectTransform RecordBase;       //メッセウィンドウ身のGrameObj
    GameObject dl_obj;             //システムダイアログの実体
    SystemDialogController dl_con;
    /// <summary>
    /// Holds the list, slots, cursor, scroll bar and contents objects. SlotSc is indexed up to 41,
    /// so it needs at least 42 entries: rows 0 to 39 plus spare slots 40 and 41 used while
    /// carrying.
    /// </summary>
    RecordMenuController con;

    /// <summary>
    /// Index of the selected record in the whole list, from 0 to 39, not the row within the
    /// eight-row window.
    /// </summary>
    int cursol_y;                         //カーソル位置

    L2SystemCore L2Core;

    /// <summary>
    /// Number of records found by the last ListRefresh; when it is zero, left, right, OK and use do
    /// nothing in state 1.
    /// </summary>
    int RecordCount;

    /// <summary>
    /// Strings passed to setMess(string), filled from index 0; StartSwitch compares the first one
    /// with "w".
    /// </summary>
    string[] MessString = new string[10];

    /// <summary>
    /// First record shown in the eight-row window, which covers rows RecordStartCount to
    /// RecordStartCount+7; the list panel's y is this value times 44.
    /// </summary>
    int RecordStartCount;
    /// <summary>
    /// Window start before the last move; the glide blends the panel from this value to
    /// RecordStartCount.
    /// </summary>
    int old_RecordStartCount;

    /// <summary>
    /// Cursor index before the last move; the glide and swap animations blend from it, and states
    /// 12 and 13 swap storage between it and cursol_y.
    /// </summary>
    int old_cursol_y;

    /// <summary>
    /// Saved when a carry starts so that cancel in state 11 can undo every swap and restore the
    /// view.
    /// </summary>
    int Before_cursol_y;                //入れ替え前のカーソル位置
    int Before_RecordStartCount;        //入れ替え前のスクロール位置

    /// <summary>
    /// 1 while a cursor glide or swap animation runs; it is cleared when cursol_v reaches 1.
    /// </summary>
    int cursol_moveflg;                 //カーソルの移動
    /// <summary>
    /// Blend factor from the old position (0) to the new one (1); starting it at 1 makes the move
    /// finish in a single frame.
    /// </summary>
    float cursol_v;                     //カーソルの移動量

    int StringCount;

    /// <summary>
    /// Storage index of each list row, filled by ListRefresh. The 41 entries hold 40 rows plus the
    /// index read after the last record.
    /// </summary>
    int[] local_no = new int[41];

    /// <summary>
    /// ListRefresh fills the slots only when this is 0; any other value leaves them untouched.
    /// </summary>
    private int RecoreMode;     //レコードモード　0 隻否　1 語り部

    /// <summary>
    /// Highest selectable index: RecordCount - 1, or 0 when the list is empty. The cursor in state
    /// 1 wraps between 0 and this value.
    /// </summary>
    private int RecordMax;                  //リストの表示最大数

    /// <summary>
    /// Icon sheets picked by record id 0 to 3 in ListRefresh.
    /// </summary>
    Sprite[] SpritesIconSekihi;

    Sprite[] SpritesIconKataribe;

    Sprite[] SpritesIconShop;

    Sprite[] SpritesIconSnap;

    /// <summary>
    /// 0 means OK opens the record and 1 means OK asks to delete it; left and right change it in
    /// state 1.
    /// </summary>
    private int SubMode;        //サブメニュー用の上

    RecordContentsSc ReContentsSc;  //コンテンツ用スクリプト

    RectTransform ContentsRect;

    TextMeshProUGUI tmpu;

    bool content_scroll;       //スクロールがあるか？ウィンドウから食み出てるかどうか

    /// <summary>
    /// Current y of the content text, held between content_scroll_min and content_scroll_max while
    /// scrolling.
    /// </summary>
    float content_scroll_y;    //スクロール用Y座標

    float content_scroll_min;  //スクロールが一番下になったとき
    float content_scroll_max;  //スクロールが一番上になったとき

    //コンストラクタ
    public RecordReadMenu()
    { 
    }
    /// <summary>
    /// Runs each time the page is shown, but only after Init has cleared first. It resets the
    /// sub-menu to Open, rebuilds the list, puts the cursor and panel at the top and picks the
    /// entry state from scroll.
    /// </summary>
    public override void StartSwitch()
    {
        if (first == false)
        {

            if (MessString[0] == "w")//隻否ボタン
            {
                RecoreMode = 1;
            }
            else//y語り部ボタン
            {
                RecoreMode = 0;
            }
            RecoreMode = 0;

            //開くを表示にする
            con.SubSc.SetOpenText(sys.getMojiText(false, "system", "record1", GarvoZa.mojiScriptType.system));
            //削除を表示にする
            con.SubSc.SetDeleteText(sys.getMojiText(false, "system", "record2", GarvoZa.mojiScriptType.system));

            //開く項目に合わせる
            SubMode = 0;
            con.SubSc.HiLightSet(0);

            m_obj.SetActive(true);          //メインキャンバスを表示する
            con.List.SetActive(true);       //リスト系を表示する
            con.Contents.SetActive(false);  //内容系を消す

            con.HelpList.SetActive(true);       //リスト系を表示する
            con.HelpContents.SetActive(false);   //内容系を消す


            // ListRefresh rebuilds local_no, RecordCount and RecordMax, which every key handler in
            // state 1 reads.
            RecordStartCount = 0;
            ListRefresh();

            RecordStartCount = 0;           //最初はリストの0から表示する
            cursol_y = 0;                   //最初は０をいてい
            SetCursolPosition();            //カーソルは最初は４の位置にある
            Vector3 listPos = con.ListPanel.transform.localPosition;
            // With RecordStartCount at 0, the panel sits at y 0, the top of the list.
            listPos.y = (RecordStartCount) * 44;
            con.ListPanel.transform.localPosition = listPos; //リストは最初はリセット
            con.ListScrBar.gameObject.SetActive(true);                                          //スクロールバーを出す
            con.ListScrBar.value = 0.0f;                                                        //値を初期化する
            // A size of 0.025 is one fortieth, matching the value cursol_y / 40 that every move
            // writes.
            con.ListScrBar.size = 0.025f; //注目ポイントは40件を超えるかどうか

            // Slots 40 and 41 are the floating copies used while carrying a record, so each
            // showing starts with them hidden.
            con.SlotSc[40].gameObject.SetActive(false);
            con.SlotSc[41].gameObject.SetActive(false);


            //スクロールポジションで分岐

            switch (scroll)
            {
                // Opening in place goes straight to list input in mode 0; any other mode goes to
                // state 10, which lifts the record at cursol_y.
                case 0: //現在地で開いたとき
                    RecordBase.transform.localPosition = new Vector3(0, 0, 600);
                    if (RecoreMode == 0)
                        sta = 1;
                    else
                        sta = 10;
                    break;
                case 2:  //左がわから入ったとき
                    // Starts off-screen to the left; state 80 adds 80 per frame until the panel
                    // lands at 0.
                    scroll_pos = -800;
                    RecordBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    sta = 80;
                    scroll_count = 10;
                    break;
                case 1:  //右から来たとき
                    // Starts off-screen to the right; state 81 subtracts 80 per frame.
                    scroll_pos = +800;
                    RecordBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the carry copies and clears the slide and cancel blocks; hiding the canvas is left to
    /// state 100 on the next Farst.
    /// </summary>
    public override void EndSwitch()                //Menuを閉じる
    {
        con.SlotSc[40].gameObject.SetActive(false);
        con.SlotSc[41].gameObject.SetActive(false);

        sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
        sta = 100;
    }

    /// <summary>
    /// Starts the exit in state 83, which moves RecordBase right by 80 per frame from 0, and
    /// returns whatever sys.getLeftSideMenu reports for this page's MENUOBJECT.text id.
    /// </summary>
    public override L2Menu.MENUOBJECT leftSlide()               //左スライド
    {
        sta = 83;
        scroll_count = 10;
        scroll_pos = 0;

        return sys.getLeftSideMenu(L2Menu.MENUOBJECT.text);
    }
    /// <summary>
    /// Mirror of leftSlide: state 82 moves the panel left, and the result comes from
    /// sys.getRightSideMenu.
    /// </summary>
    public override L2Menu.MENUOBJECT rightSlide()              //右スライド
    {
        sta = 82;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getRightSideMenu(L2Menu.MENUOBJECT.text);
    }
    /// <summary>
    /// Builds everything once, guarded by first: the record canvas, the dialog canvas, registration
    /// with sys, the cached controllers and the icon sheets. Setting first to false is what lets
    /// StartSwitch run afterwards.
    /// </summary>
    public override void Init()                                     //初期化処理
    {
        if (first == true)
        {

            // The canvas is created hidden; StartSwitch shows it.
            m_obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Draderia/recordCanvasNew"), Vector3.zero, Quaternion.identity);
            m_obj.transform.SetParent(this.transform, false);
            m_obj.SetActive(false);
            m_obj.GetComponent<Canvas>().sortingOrder = 0;

            dl_obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Draderia/sysdialogueCanvas"), Vector3.zero, Quaternion.identity);
            dl_obj.transform.SetParent(this.transform, false);
            dl_obj.transform.localPosition = new Vector3(0, 0, 0);
            dl_obj.SetActive(false);

            Canvas test2 = dl_obj.GetComponent<Canvas>();
            // The dialog canvas sorts at 101, so it draws over the record canvas at 0.
            test2.sortingOrder = 101;
            test2.worldCamera = sys.getL2SystemCore().mainCamera;

            // Registers this object with sys under MENUOBJECT.text, the same id that the slide
            // methods pass to sys.
            sys.setMenuObject(this, L2Menu.MENUOBJECT.text);
            this.transform.SetParent(sys_obj.transform, false);

            GameObject myRecordBase;

            myRecordBase = m_obj.transform.Find("RecordBase").gameObject;

            RecordBase = myRecordBase.GetComponent<RectTransform>();
            L2Core = sys.getL2SystemCore();

            con = m_obj.GetComponent<RecordMenuController>();
            dl_con = dl_obj.GetComponent<SystemDialogController>();

            first = false;

            StringCount = 0;

            ReContentsSc = con.Contents.GetComponent<RecordContentsSc>();

            //開くを表示にする
            con.SubSc.SetOpenText(sys.getMojiText(false, "system", "record1", GarvoZa.mojiScriptType.system));

            //アイコン画像を取り出す
            SpritesIconSekihi = Resources.LoadAll<Sprite>("Textures/record thum1");
            SpritesIconKataribe = Resources.LoadAll<Sprite>("Textures/record thum2");
            SpritesIconShop = Resources.LoadAll<Sprite>("Textures/record thum3");
            SpritesIconSnap = Resources.LoadAll<Sprite>("Textures/record thum4");

        }
    }
    /// <summary>
    /// Per-frame handler that runs the branch for the current sta and always returns true. The
    /// states are: 1 list, 4 delete dialog, 10 to 13 carrying, 20 and 21 reading, 80 to 83 slides,
    /// 100 closing and 0 idle.
    /// </summary>
    public override bool Farst()                                    //フレーム初回処理
    {
        switch (sta)
        {
            case 0://メッセージ表示状態
                break;

            case 1:
                // Up with repeat moves the cursor one row and scrolls the window when the cursor
                // is on its top row; at index 0 it wraps to RecordMax.
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT))    //上
                {
                    if (cursol_y != 0)
                    {
                        // The cursor is on the window's top row, so the window shifts up one row
                        // to keep the new row visible. Because cursol_y is not 0 here,
                        // RecordStartCount is at least 1 before the decrement.
                        if (cursol_y == RecordStartCount)    //一番上にきたときにスクロールさせる
                        {
                            old_RecordStartCount = RecordStartCount;
                            RecordStartCount = RecordStartCount - 1;
                            if (RecordStartCount < 0)      //一番上までいたら
                            {
                                RecordStartCount = 0;       //リストの先頭までいったらという問
                                cursol_y = 0;
                                con.ListScrBar.value = 0;   //バーが動く
                            }
                        }
                        else
                        {
                            // The window does not change, so old and new starts match and the
                            // panel blend stays still.
                            old_RecordStartCount = RecordStartCount;
                        }

                        old_cursol_y = cursol_y;

                        cursol_y = cursol_y - 1;
                        if (cursol_y < 0)                           //リストの表示の一番上の場所まで来たら止まるように
                        {
                            cursol_y = 0;
                        }
                        // Starts a glide in which cursol_v takes the values 0, 0.25, 0.5 and 0.75
                        // and then snaps at 1.
                        cursol_moveflg = 1;
                        cursol_v = 0;
                        // The scroll bar follows the index out of 40; for example, index 20 gives
                        // 0.5.
                        con.ListScrBar.value = cursol_y / 40.0f;
                    }
                    else
                    {
                        // Wraps to the last record. With ten records RecordMax is 9, so the window
                        // starts at 2 and shows rows 2 to 9; with fewer than nine records
                        // RecordStartCount is left as it is.
                        cursol_y = RecordMax;
                        if (RecordMax >= 8)
                        {
                            RecordStartCount = cursol_y - 7;
                        }
                        cursol_moveflg = 1;
                        // A cursol_v of 1 makes the glide block below place the cursor and panel
                        // on target in this same frame, so there is no animation.
                        cursol_v = 1;
                        con.ListScrBar.value = cursol_y / 40.0f;
                    }


                    //移動音を鳴らさないとね・・・
                    L2Core.seManager.playSE(null, 18);


                }
                else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))     //下
                {

                    // Down moves only while the cursor is below RecordMax; at RecordMax it wraps
                    // to the top.
                    if (cursol_y < RecordMax)
                    {

                        // The cursor is on the window's bottom row (start + 7), so the window
                        // scrolls one row. 32 is the last start that keeps eight rows within 40
                        // slots, so past it the window pins at 32 with the cursor on 39.
                        if (cursol_y == RecordStartCount + 7)    //一番下にきたときにスクロールさせる
                        {
                            old_RecordStartCount = RecordStartCount;
                            RecordStartCount = RecordStartCount + 1;
                            if (RecordStartCount > 32)      //一番したまでいったらという問　40件まで考えているが、表示は７件までなので、それで調整
                            {
                                RecordStartCount = 32;
                                cursol_y = 39;
                                con.ListScrBar.value = cursol_y / 40.0f;


                            }
                        }
                        else
                        {
                            old_RecordStartCount = RecordStartCount;
                        }

                        old_cursol_y = cursol_y;

                        cursol_y = cursol_y + 1;
                        // 39 is the last of the 40 row slots.
                        if (cursol_y > 39)
                        {
                            cursol_y = 39;
                        }
                        cursol_moveflg = 1;
                        cursol_v = 0;
                        con.ListScrBar.value = cursol_y / 40.0f;
                    }
                    else
                    {
                        // Wraps to the first record and resets the window, placed at once as in
                        // the up wrap.
                        cursol_y = 0;
                        RecordStartCount = 0;
                        cursol_moveflg = 1;
                        cursol_v = 1;
                        con.ListScrBar.value = cursol_y / 40.0f;
                    }


                    //移動音を鳴らさないとね・・・
                    L2Core.seManager.playSE(null, 18);


                }
                else if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))   //左
                {
                    // Left and right only choose the sub-menu action and do nothing on an empty
                    // list.
                    if (RecordCount != 0)
                    {
                        con.SubSc.HiLightSet(0);
                        SubMode = 0;

                        //こいつのどこか一つでも項目があったらだぜ☆
                        //開く・削除のハイライトを見せる
                        L2Core.seManager.playSE(null, 18);
                    }


                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))  //右
                {
                    if (RecordCount != 0)
                    {
                        con.SubSc.HiLightSet(1);
                        SubMode = 1;

                        //こいつのどこか一つでも項目があったらだぜ☆
                        //開く・削除のハイライトを見せる
                        L2Core.seManager.playSE(null, 18);
                    }
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))    //OK
                {
                    //開くか削除か
                    if (RecordCount != 0)
                    {
                        // Cancel is blocked from leaving the menu as soon as OK opens or deletes
                        // a record. Each branch that follows clears this flag again when it
                        // returns to state 1.
                        sys.setSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                        // Open hides the list and sub-menu and fills the contents view for the
                        // record at local_no[cursol_y]. The text stays transparent until state 20
                        // positions it on the next Farst call.
                        if (SubMode == 0)       //開く
                        {
                            sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                            con.List.SetActive(false);  //リスト系を消す
                            con.SubSc.gameObject.SetActive(false);  //リスト系を消す
                            ContentsRect = ContentsRefresh();

                            tmpu = ContentsRect.gameObject.GetComponent<TextMeshProUGUI>();

                            var color = tmpu.color;
                            color.a = 0;
                            tmpu.color = color;
                            con.HelpContents.SetActive(true);   //内容系を表示する
                            con.HelpList.SetActive(false);  //リスト系を消す
                            con.Contents.SetActive(true);   //内容系を表示する

                            //状態に移行する
                            L2Core.seManager.playSE(null, 144);

                            sta = 20;
                        }
                        else                    //削除
                        {
                            // Delete also sets BKMENUKEY while the yes/no dialog is up; state 4
                            // clears it on every way out.
                            sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                            sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                            dl_con.DialogInitialize(DialogMessageState.Dialog_Choice, 1, sys.getMojiText(true, "system", "record5", GarvoZa.mojiScriptType.system));
                            sta = 4;
                        }

                    }

                }
                else if (sys.getL2Keys(L2Base.L2KEYS.use, L2Base.KEYSTATE.DOWN))     //その他
                {
                    // The use key starts carrying the selected record; the saved cursor and window
                    // let a later cancel undo all moves.
                    if (RecordCount != 0)
                    {
                        sys.setSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);

                        sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                        //前のポジションを記録しておく
                        Before_cursol_y = cursol_y;                 //現在位置情報
                        Before_RecordStartCount = RecordStartCount;

                        sta = 10;

                        L2Core.seManager.playSE(null, 120);
                    }
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))  //キャンセル
                {
                }



                //カーソルが動くときの処理
                if (cursol_moveflg == 1)
                {
                    // The glide runs after input in every state 1 frame while cursol_moveflg is
                    // set. A row's y is -(index - 4) * 44 + 2, so index 4 sits at 2, index 0 at
                    // 178 and index 8 at -174.
                    float new_pos_y;            //行き先
                    float old_pos_y;            //元の場所
                    new_pos_y = (cursol_y - 4) * 44 * -1 + 2;     //今いる場所の座標
                    old_pos_y = (old_cursol_y - 4) * 44 * -1 + 2;     //元の場所の座標

                    //カーソルポジションへ移動
                    Vector3 cursolPos = con.cursol.transform.localPosition;
                    // Linear blend; for example, going from index 4 to 5 at cursol_v 0.25 gives y
                    // = -42 * 0.25 + 2 * 0.75 = -9.
                    cursolPos.y = (new_pos_y * cursol_v) + (old_pos_y * (1 - cursol_v));
                    con.cursol.transform.localPosition = cursolPos;   //カーソルは最初は４の位置にある

                    float new_posx_y;           //行き先
                    float old_posx_y;           //元の場所

                    // The panel y is RecordStartCount * 44 and is blended with the same factor, so
                    // scrolling and cursor motion finish together.
                    new_posx_y = (RecordStartCount) * 44;
                    old_posx_y = (old_RecordStartCount) * 44;

                    Vector3 listPos = con.ListPanel.transform.localPosition;
                    listPos.y = (new_posx_y * cursol_v) + (old_posx_y * (1 - cursol_v));
                    con.ListPanel.transform.localPosition = listPos; //リストは最初はリセット



                    // Steps of 0.25 add up exactly to 1, so the glide ends on its fourth frame and
                    // both objects are snapped to their targets.
                    cursol_v = cursol_v + 0.25f;
                    if (cursol_v >= 1)
                    {
                        cursolPos = con.cursol.transform.localPosition;
                        cursolPos.y = new_pos_y;
                        con.cursol.transform.localPosition = cursolPos;
                        listPos = con.ListPanel.transform.localPosition;
                        listPos.y = new_posx_y;
                        con.ListPanel.transform.localPosition = listPos;
                        cursol_moveflg = 0;
                    }


                }
                break;
            // Confirmation dialog: left and right go to the dialog, OK asks it to act, and cancel
            // closes it without deleting anything.
            case 4:     //確認DIALOG

                bool flg = false;

                if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.REPEAT))
                {
                    //左分岐
                    flg = dl_con.DialogKeyAction(L2Base.L2KEYS.left);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.REPEAT))
                {
                    //右分岐
                    flg = dl_con.DialogKeyAction(L2Base.L2KEYS.right);
                }

                // flg holds what the last DialogKeyAction call in this frame returned; only a true
                // value ends the dialog here, otherwise the state stays 4.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.REPEAT))
                {
                    //OKボタン処理
                    flg = dl_con.DialogKeyAction(L2Base.L2KEYS.ok);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.REPEAT))
                {
                    //キャンセルボタン処理
                    dl_con.DialogClose();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sta = 1;
                }

                if (flg)
                {
                    // A true choice deletes the record behind local_no[cursol_y], then rebuilds
                    // the list and pulls the cursor and window back into range.
                    if (dl_con.GetChoice() == true)
                    {
                        //システムダイアログ終了処理
                        dl_con.DialogClose();
                        sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);

                        //本当に削除する
                        sys.delBunsyouemon(local_no[cursol_y]);

                        //リストをアップデートする
                        ListRefresh();

                        
                        //いま、選択している箇所が最後の行だったときの処理
                        if (cursol_y > RecordMax)
                        {
                            cursol_y = RecordMax;
                            SetCursolPosition();   //カーソルは最初は４の位置にある
                        }

                        // The window always steps up one row, but never below 0, and the cursor is
                        // then pulled up if it has fallen below the window. For example, with 20
                        // records, cursor 8 and start 1, the start becomes 0 and, since 8 > 7, the
                        // cursor moves to 7.
                        RecordStartCount = RecordStartCount - 1;
                        if (RecordStartCount < 0)
                            RecordStartCount = 0;
                        float tmppox = (RecordStartCount) * 44;
                        Vector3 listPos = con.ListPanel.transform.localPosition;
                        listPos.y = tmppox;
                        con.ListPanel.transform.localPosition = listPos; //リストは最初はリセット
                        if (cursol_y > (RecordStartCount + 7))
                        {
                            cursol_y = cursol_y - 1;
                            SetCursolPosition();   //カーソルは最初は４の位置にある
                        }

                        L2Core.seManager.playSE(null, 145);

                        sta = 1;
                    }
                    else
                    {
                        //システムダイアログ終了処理
                        dl_con.DialogClose();
                        sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);

                        sta = 1;
                    }

                    // Reached for both answers, so the slide and cancel blocks end whenever the
                    // dialog finishes through OK.
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                }

                break;
            // Lifts the selected record: its icon and texts are copied into spare slot 41, the
            // real slot is hidden, and the copy is placed 4 left and 4 up from it. States 12 and
            // 13 return here after each swap, so the lift is redone at the record's new row.
            case 10:    //リストエリアのソートモード
                {
                    con.SlotSc[41].Icon.sprite = con.SlotSc[cursol_y].Icon.sprite;                  //アイコン
                    con.SlotSc[41].PlaceText.text = con.SlotSc[cursol_y].PlaceText.text;  　　　　  //場所・時間
                    con.SlotSc[41].MainText.text = con.SlotSc[cursol_y].MainText.text;               //メインテキスト
                    con.SlotSc[cursol_y].gameObject.SetActive(false);
                    con.SlotSc[41].gameObject.SetActive(true);

                    Vector3 pos1 = con.SlotSc[cursol_y].GetPosition();

                    pos1.x -= 4;
                    pos1.y += 4;

                    con.SlotSc[41].SetPositon(pos1);

                    L2Core.seManager.playSE(null, 120);

                    sta = 11;
                }
                break;
            // While carrying, up or down swaps the held record with its neighbour through an
            // animation; there is no wrap, so nothing happens at index 0 or at RecordMax.
            case 11:    //ソート中
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT))    //上
                {
                    if (cursol_y != 0)          //最初の項目じゃなかったら
                    {
                        //スクロール演算
                        if (cursol_y == RecordStartCount)    //一番上にきたときにスクロールさせる
                        {
                            old_RecordStartCount = RecordStartCount;
                            RecordStartCount = RecordStartCount - 1;
                            if (RecordStartCount < 0)      //一番上までいたら
                            {
                                RecordStartCount = 0;       //リストの先頭までいったらという問
                                cursol_y = 0;
                            }
                        }
                        else
                        {
                            old_RecordStartCount = RecordStartCount;
                        }

                        //入れ替え先のダミー実体化
                        Debug.Log("入れ替え先のダミー実体化");
                        // Spare slot 40 stands in for the neighbour above, so it can be animated
                        // downward while its real slot is hidden.
                        con.SlotSc[40].Icon.sprite = con.SlotSc[cursol_y - 1].Icon.sprite;                  //アイコン
                        con.SlotSc[40].PlaceText.text = con.SlotSc[cursol_y - 1].PlaceText.text;  　　　　  //場所・時間
                        con.SlotSc[40].MainText.text = con.SlotSc[cursol_y - 1].MainText.text;               //メインテキスト
                        con.SlotSc[cursol_y - 1].gameObject.SetActive(false);


                        Vector3 pos1 = con.SlotSc[cursol_y - 1].GetPosition();
                        con.SlotSc[40].SetPositon(pos1);
                        con.SlotSc[40].gameObject.SetActive(true);


                        old_cursol_y = cursol_y;
                        cursol_y = cursol_y - 1;
                        if (cursol_y < 0)                           //リストの表示の一番上の場所まで来たら止まるように
                        {
                            cursol_y = 0;
                        }
                        con.ListScrBar.value = cursol_y / 40.0f;
                        //移動音を鳴らさないとね・・・
                        cursol_moveflg = 1;
                        cursol_v = 0;
                        L2Core.seManager.playSE(null, 18);
                        // State 12 animates the move up; the storage swap happens only when the
                        // animation ends.
                        sta = 12;

                    }


                }
                else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))     //下
                {
                    if (cursol_y < RecordMax)
                    {
                        if (cursol_y == RecordStartCount + 7)    //一番下にきたときにスクロールさせる
                        {
                            old_RecordStartCount = RecordStartCount;
                            RecordStartCount = RecordStartCount + 1;
                            if (RecordStartCount > 32)      //一番したまでいったらという問　40件まで考えているが、表示は７件までなので、それで調整
                            {
                                RecordStartCount = 32;
                                cursol_y = 39;

                            }
                        }
                        else
                        {
                            old_RecordStartCount = RecordStartCount;
                        }

                        //入れ替え先のダミー実体化
                        con.SlotSc[40].Icon.sprite = con.SlotSc[cursol_y + 1].Icon.sprite;                  //アイコン
                        con.SlotSc[40].PlaceText.text = con.SlotSc[cursol_y + 1].PlaceText.text;            //場所・時間
                        con.SlotSc[40].MainText.text = con.SlotSc[cursol_y + 1].MainText.text;              //メインテキスト
                        con.SlotSc[cursol_y + 1].gameObject.SetActive(false);

                        Vector3 pos1 = con.SlotSc[cursol_y + 1].GetPosition();
                        con.SlotSc[40].SetPositon(pos1);
                        con.SlotSc[40].gameObject.SetActive(true);

                        old_cursol_y = cursol_y;
                        cursol_y = cursol_y + 1;
                        if (cursol_y > 39)
                        {
                            cursol_y = 39;
                        }
                        con.ListScrBar.value = cursol_y / 40.0f;
                        //移動音を鳴らさないとね・・・
                        cursol_moveflg = 1;
                        cursol_v = 0;
                        L2Core.seManager.playSE(null, 18);
                        sta = 13;
                    }



                }
                else if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.REPEAT))    //OKボタン決定
                {
                    // OK and use both drop the record where it is: the swaps are already in
                    // storage, so only the floating copies, the flags and the cursor need
                    // resetting.
                    con.SlotSc[cursol_y].gameObject.SetActive(true);
                    con.SlotSc[40].gameObject.SetActive(false);
                    con.SlotSc[41].gameObject.SetActive(false);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                    SetCursolPosition();

                    L2Core.seManager.playSE(null, 120);
                    sta = 1;
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.use, L2Base.KEYSTATE.REPEAT))    //その他
                {
                    con.SlotSc[cursol_y].gameObject.SetActive(true);
                    con.SlotSc[40].gameObject.SetActive(false);
                    con.SlotSc[41].gameObject.SetActive(false);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                    SetCursolPosition();

                    L2Core.seManager.playSE(null, 120);
                    sta = 1;
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.REPEAT))  //キャンセルボタン
                {
                    //入れ替え前と同じ場所にカーソルがあったら何もしない
                    if (Before_cursol_y == cursol_y)
                    {
                        // The cursor is back on its starting row, so only the slot, the flags and
                        // the cursor are restored.
                        con.SlotSc[cursol_y].gameObject.SetActive(true);
                        con.SlotSc[40].gameObject.SetActive(false);
                        con.SlotSc[41].gameObject.SetActive(false);

                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                        SetCursolPosition();
                        con.ListScrBar.value = cursol_y / 40.0f;

                        L2Core.seManager.playSE(null, 121);

                        sta = 1;
                    }
                    //入れ替え前より後ろにカーソルがあるとき　１行づつずらして末尾に行く
                    else if (Before_cursol_y > cursol_y)
                    {
                        // The held record was moved up, so adjacent swaps walk it back down. For
                        // example, from start 5 with the cursor now on 2, swaps (2,3), (3,4) and
                        // (4,5) return it to 5 and every other record to its old row.
                        for (int i = cursol_y; i != Before_cursol_y; i++)
                        {
                            ChengeBunsyouuemon(i, i + 1);
                        }
                    }
                    //入れ替え前より前にかーそるがあるとき　１行づつずらして先頭にいく
                    else
                    {
                        // The held record was moved down, so the swaps run upward. For example,
                        // from start 2 with the cursor now on 5, the swaps are (4,5), (3,4) and
                        // (2,3).
                        for (int i = cursol_y; i != Before_cursol_y; i--)
                        {
                            ChengeBunsyouuemon(i - 1, i);
                        }
                    }

                    // These steps run after all three branches, including the equal case; they
                    // restore the saved window and cursor and redraw the list from storage.
                    RecordStartCount = Before_RecordStartCount;
                    cursol_y = Before_cursol_y;
                    // ListRefresh switches all 40 slots back on, which also shows the row that was
                    // hidden while carried.
                    ListRefresh();
                    con.ListScrBar.value = cursol_y / 40.0f;

                    con.SlotSc[40].gameObject.SetActive(false);
                    con.SlotSc[41].gameObject.SetActive(false);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);

                    SetCursolPosition();

                    L2Core.seManager.playSE(null, 121);

                    sta = 1;

                }

                break;
            // Swap animation for a move up. The held copy (slot 41) slides from the old row to the
            // new one at the +4 lift used in state 10, the neighbour copy (slot 40) slides the
            // other way at plain row height, and the cursor follows 2 above the held copy.
            case 12:
                if (cursol_moveflg == 1)
                {

                    //スクロールまでやっています、
                    float new_pos_y;            //行き先
                    float old_pos_y;            //元の場所
                    new_pos_y = (cursol_y - 4) * 44 * -1 + 4;     //今いる場所の座標 1おおきい位置にいる
                    old_pos_y = (old_cursol_y - 4) * 44 * -1 + 4;     //元の場所の座標

                    float new_pos2_y;           //行き先
                    float old_pos2_y;
                    old_pos2_y = (old_cursol_y - 4) * 44 * -1;     //元の場所の座標
                    new_pos2_y = (cursol_y - 4) * 44 * -1;     //行き先の座標

                    //カーソルポジションへ移動
                    Vector3 cursolPos = con.cursol.transform.localPosition;
                    cursolPos.y = (new_pos_y * cursol_v) + (old_pos_y * (1 - cursol_v)) + 2;
                    con.cursol.transform.localPosition = cursolPos;   //カーソルは最初は４の位置にある

                    Vector3 tmpobj1 = con.SlotSc[41].GetPosition();
                    tmpobj1.y = (new_pos_y * cursol_v) + (old_pos_y * (1 - cursol_v));
                    con.SlotSc[41].SetPositon(tmpobj1);


                    Vector3 tmpobj2 = con.SlotSc[40].GetPosition();
                    // This blend runs the other way round: at cursol_v 0 slot 40 sits on the new
                    // row, where the neighbour was, and at 1 it sits on the old row.
                    tmpobj2.y = (old_pos2_y * cursol_v) + (new_pos2_y * (1 - cursol_v));
                    con.SlotSc[40].SetPositon(tmpobj2);

                    //↓これはリストをスクロールさせる用の時
                    float new_posx_y;           //行き先
                    float old_posx_y;           //元の場所

                    new_posx_y = (RecordStartCount) * 44;
                    old_posx_y = (old_RecordStartCount) * 44;

                    Vector3 listPos = con.ListPanel.transform.localPosition;
                    listPos.y = (new_posx_y * cursol_v) + (old_posx_y * (1 - cursol_v));
                    con.ListPanel.transform.localPosition = listPos; //リストは最初はリセット


                    // Steps of 0.2, so the swap lasts about five frames before the snap below.
                    cursol_v = cursol_v + 0.2f;

                    if (cursol_v >= 1)
                    {
                        cursolPos = con.cursol.transform.localPosition;
                        cursolPos.y = new_pos_y;
                        con.cursol.transform.localPosition = cursolPos;
                        listPos = con.ListPanel.transform.localPosition;
                        listPos.y = new_posx_y;
                        con.ListPanel.transform.localPosition = listPos;
                        cursol_moveflg = 0;

                        // When it finishes, the two storage records are swapped and the list is
                        // redrawn. The real slot at the new row is hidden again because
                        // ListRefresh reactivated it, and state 10 then lifts it afresh.
                        con.SlotSc[40].gameObject.SetActive(false);

                        ChengeBunsyouuemon(cursol_y, old_cursol_y);

                        //物語見出しリストを更新
                        ListRefresh();

                        con.SlotSc[cursol_y].gameObject.SetActive(false);

                        sta = 10;
                    }
                }

                break;
            // Same animation as state 12, used for a move down; the direction comes only from
            // old_cursol_y and cursol_y.
            case 13:
                if (cursol_moveflg == 1)
                {

                    //スクロールまでやっています、
                    float new_pos_y;            //行き先
                    float old_pos_y;            //元の場所
                    new_pos_y = (cursol_y - 4) * 44 * -1 + 4;     //今いる場所の座標 1おおきい位置にいる
                    old_pos_y = (old_cursol_y - 4) * 44 * -1 + 4;     //元の場所の座標

                    float new_pos2_y;           //行き先
                    float old_pos2_y;
                    old_pos2_y = (old_cursol_y - 4) * 44 * -1;     //元の場所の座標
                    new_pos2_y = (cursol_y - 4) * 44 * -1;     //行き先の座標

                    //カーソルポジションへ移動
                    Vector3 cursolPos = con.cursol.transform.localPosition;
                    cursolPos.y = (new_pos_y * cursol_v) + (old_pos_y * (1 - cursol_v)) + 2;
                    con.cursol.transform.localPosition = cursolPos;   //カーソルは最初は４の位置にある

                    Vector3 tmpobj1 = con.SlotSc[41].GetPosition();
                    tmpobj1.y = (new_pos_y * cursol_v) + (old_pos_y * (1 - cursol_v));
                    con.SlotSc[41].SetPositon(tmpobj1);


                    Vector3 tmpobj2 = con.SlotSc[40].GetPosition();
                    tmpobj2.y = (old_pos2_y * cursol_v) + (new_pos2_y * (1 - cursol_v));
                    con.SlotSc[40].SetPositon(tmpobj2);

                    //↓これはリストをスクロールさせる用の時
                    float new_posx_y;           //行き先
                    float old_posx_y;           //元の場所

                    new_posx_y = (RecordStartCount) * 44;
                    old_posx_y = (old_RecordStartCount) * 44;

                    Vector3 listPos = con.ListPanel.transform.localPosition;
                    listPos.y = (new_posx_y * cursol_v) + (old_posx_y * (1 - cursol_v));
                    con.ListPanel.transform.localPosition = listPos; //リストは最初はリセット


                    cursol_v = cursol_v + 0.2f;
                    if (cursol_v >= 1)
                    {
                        cursolPos = con.cursol.transform.localPosition;
                        cursolPos.y = new_pos_y;
                        con.cursol.transform.localPosition = cursolPos;
                        listPos = con.ListPanel.transform.localPosition;
                        listPos.y = new_posx_y;
                        con.ListPanel.transform.localPosition = listPos;
                        cursol_moveflg = 0;

                        con.SlotSc[40].gameObject.SetActive(false);

                        ChengeBunsyouuemon(cursol_y, old_cursol_y);

                        //物語見出しリストを更新
                        ListRefresh();

                        con.SlotSc[cursol_y].gameObject.SetActive(false);

                        sta = 10;
                    }
                }

                break;
            // Lays out the opened record one frame after OK. Its y is 148 minus the text height;
            // for example, a height of 500 gives -352 and a height of 300 gives -152.
            case 20:    //コンテンツ表示状態
                {
                    //要素の大きさを調べる
                    var tmpV2 = ContentsRect.sizeDelta;

                    //元の位置を取得する
                    float basePos = tmpV2.y;
                    basePos = basePos - 42;
                    basePos = basePos * -1;

                    basePos = basePos + 106;

                    //求めた位置に設定してやる
                    Vector3 tmpPos = ContentsRect.transform.localPosition;
                    tmpPos.y = basePos;

                    ContentsRect.transform.localPosition = tmpPos;

                    tmpu = ContentsRect.gameObject.GetComponent<TextMeshProUGUI>();

                    var color = tmpu.color;
                    color.a = 1;
                    tmpu.color = color;

                    tmpV2 = ContentsRect.sizeDelta;

                    // Text taller than 360 scrolls from min = basePos to max = height - 360 +
                    // basePos, which always works out to -212. For a height of 500 that range is
                    // -352 to -212, a span of 140.
                    if (tmpV2.y > 360)
                    {   //スクロールする
                        content_scroll = true;

                        content_scroll_min = basePos;
                        content_scroll_max = tmpV2.y - 360 + basePos;
                        content_scroll_y = basePos;

                        ReContentsSc.ScrBar.gameObject.SetActive(true);

                    }
                    else
                    {   //スクロールしない
                        content_scroll = false;

                        ReContentsSc.ScrBar.gameObject.SetActive(false);
                    }
                    
                    sta = 21;
                }

                break;
            case 21:    //コンテンツ表示状態常時入力受付

                // Up or down moves the text by 12 in each frame the key reports NORMAL, clamped to
                // the range set in state 20.
                if (content_scroll == true)
                {
                    if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL))    //下
                    {
                        content_scroll_y = content_scroll_y + 12;
                        
                        if (content_scroll_max < content_scroll_y)
                        {
                            content_scroll_y = content_scroll_max;
                        }

                        //求めた位置に設定してやる
                        Vector3 tmpPos = ContentsRect.transform.localPosition;
                        tmpPos.y = content_scroll_y;
                        ContentsRect.transform.localPosition = tmpPos;
                    }

                    if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL))     //上
                    {
                        content_scroll_y = content_scroll_y - 12;

                        if (content_scroll_min > content_scroll_y)
                        {
                            content_scroll_y = content_scroll_min;
                        }

                        //求めた位置に設定してやる
                        Vector3 tmpPos = ContentsRect.transform.localPosition;
                        tmpPos.y = content_scroll_y;
                        ContentsRect.transform.localPosition = tmpPos;
                    }
                }

                // OK and cancel both close the contents view and go back to the list with the same
                // steps.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.REPEAT))      //OK
                {
                    con.List.SetActive(true);
                    con.SubSc.gameObject.SetActive(true);

                    con.HelpContents.SetActive(false);   //内容系を消す
                    con.HelpList.SetActive(true);
                    con.Contents.SetActive(false);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    L2Core.seManager.playSE(null, 145);
                    sta = 1;
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.REPEAT))    //キャンセル
                {
                    con.List.SetActive(true);
                    con.SubSc.gameObject.SetActive(true);

                    con.HelpContents.SetActive(false);   //内容系を消す
                    con.HelpList.SetActive(true);
                    con.Contents.SetActive(false);

                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    L2Core.seManager.playSE(null, 145);
                    sta = 1;

                }

                break;

            // Slide in from the left: starting at -800 the ninth frame reaches -80, and the tenth
            // snaps to 0 and hands over to list input.
            case 80:        //左から来る

                scroll_count--;

                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    RecordBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    RecordBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 1;
                }
                break;

            // Mirror of state 80, starting at +800 and moving left.
            case 81:    //右から来る
                scroll_count--;

                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    RecordBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    RecordBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 1;

                }
                break;

            // Exit to the left for rightSlide: the panel goes from 0 to -720 over nine frames,
            // then the canvas is hidden and sys.callSlideEnd is called.
            case 82:    //右側に移動していく

                scroll_count--;

                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    RecordBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    m_obj.SetActive(false);
                    sta = 0;
                    sys.callSlideEnd();
                }

                break;

            // Exit to the right for leftSlide, the mirror of state 82.
            case 83:    //左側に移動していく

                scroll_count--;

                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    RecordBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    m_obj.SetActive(false);
                    sta = 0;
                    sys.callSlideEnd();
                }

                break;
            // Deferred close from EndSwitch: hides the canvas and resets the setMess counter so
            // the next batch of messages starts at index 0.
            case 100:   //Menuを閉じる状態
                m_obj.SetActive(false);
                StringCount = 0;
                sta = 0;
                break;

            default:
                {
                    // Any state not listed only prints a message each frame.
                    print("エラーだってよ");
                }
                break;
        }

        return true;
    }

    public override bool Back()                                     //背面処理
    {
        return true;
    }

    /// <summary>
    /// カーソルの位置をもとに戻す関数
    /// </summary>
    void SetCursolPosition()
    {
        // Places the cursor at once with the same row formula as the glide; for example, cursol_y
        // 7 gives -130.
        Vector3 cursolPos = con.cursol.transform.localPosition;
        cursolPos.y = (cursol_y - 4) * 44 * -1 + 2;
        con.cursol.transform.localPosition = cursolPos;   //カーソルは最初は４の位置にある
    }

    /// <summary>
    /// リストの再読み込み
    /// </summary>
    void ListRefresh()
    {
        // Walks the record chain from getStartBunsyouemon, then fills the 40 slots. getBunsyouemon
        // takes the index by ref, and the loop ends once -1 is left there.
        L2Menu.BUNSYOEMON bunsyouemon;

        //リストの登場件数を調べる
        int loop1 = sys.getStartBunsyouemon();

        RecordCount = 0;
        // local_no[0] is the start index. After each call that returns true, the index left in
        // loop1 is stored as the next entry, so RecordCount ends as the number of true returns.
        local_no[RecordCount] = loop1;

        while (loop1 != -1)
        {
            //リストにあったのなら
            var tmpSlot = sys.getBunsyouemon(ref loop1, out bunsyouemon);

            if (tmpSlot)
            {
                //リストの登場件数を数える
                RecordCount += 1;
                local_no[RecordCount] = loop1;

            }

        }

        //リストの登場件数を調べる終了


        //ソート分岐　初期化もやってます
        if (RecoreMode == 0)    //隻否モード
        {
            //隻否モードの時だけカーソルを消す、開くなどをなくすよ

            if (RecordCount == 0)  //なにもないよー
            {
                // For an empty list the cursor and sub-menu are hidden and RecordMax is 0, so the
                // wraps in state 1 keep the index at 0.
                con.cursol.gameObject.SetActive(false);
                con.SubSc.gameObject.SetActive(false);
                RecordMax = 0;
            }
            else
            {
                con.cursol.gameObject.SetActive(true);
                con.SubSc.gameObject.SetActive(true);
                RecordMax = RecordCount - 1;
            }

            // All 40 slots are switched on; rows with a record show the icon and texts, and the
            // rest show only NoText.
            for (int i = 0; i < 40; i++)    //すべてのスロットの初期化
            {
                con.SlotSc[i].gameObject.SetActive(true);

                if (RecordCount > i)
                {
                    // Re-reads each record by its stored index; loop1 serves as a scratch copy
                    // because the call takes it by ref.
                    loop1 = local_no[i];
                    sys.getBunsyouemon(ref loop1, out bunsyouemon);

                    //あるとき
                    switch (bunsyouemon.id)
                    {
                        case 0:
                            con.SlotSc[i].SetSlotContents(bunsyouemon, SpritesIconSekihi, sys);
                            break;
                        case 1:
                            con.SlotSc[i].SetSlotContents(bunsyouemon, SpritesIconKataribe, sys);
                            break;
                        case 2:
                            con.SlotSc[i].SetSlotContents(bunsyouemon, SpritesIconShop, sys);
                            break;
                        case 3:
                            con.SlotSc[i].SetSlotContents(bunsyouemon, SpritesIconSnap, sys);
                            break;
                    }

                    con.SlotSc[i].Icon.gameObject.SetActive(true);
                    con.SlotSc[i].PlaceText.gameObject.SetActive(true);
                    con.SlotSc[i].MainText.gameObject.SetActive(true);
                    con.SlotSc[i].NewText.gameObject.SetActive(false);
                    con.SlotSc[i].NoText.gameObject.SetActive(false);

                }
                else
                {
                    //存在しない場合はNoTextだけ見えるようにする
                    con.SlotSc[i].Icon.gameObject.SetActive(false);
                    con.SlotSc[i].PlaceText.gameObject.SetActive(false);
                    con.SlotSc[i].MainText.gameObject.SetActive(false);
                    con.SlotSc[i].NewText.gameObject.SetActive(false);
                    con.SlotSc[i].NoText.gameObject.SetActive(true);
                }
            }
        }
        else                    //語り部モード
        {

        }
    }

    RectTransform ContentsRefresh()
    {
        // Reads the selected record through a local copy of its storage index, since the call
        // takes it by ref, and returns the RectTransform from SetContents that state 20 measures
        // and moves.
        int stnum = local_no[cursol_y];

        L2Menu.BUNSYOEMON bunsyouemon;
        sys.getBunsyouemon(ref stnum, out bunsyouemon);

        RectTransform retTra = ReContentsSc.SetContents(bunsyouemon, sys);

        return retTra;

    }

    /// <summary>
    /// Swaps every listed field of the records at storage indices local_no[c1] and local_no[c2] in
    /// the array from getAllBunsyouemonData, so argument order does not matter. It does not redraw
    /// anything; every caller runs ListRefresh afterwards.
    /// </summary>
    void ChengeBunsyouuemon(int c1, int c2)
    {
        L2Menu.BUNSYOEMON[] allBun;
        L2Menu.BUNSYOEMON bunTmp;

        int tmpint0 = local_no[c1];
        int tmpint1 = local_no[c2];

        allBun = sys.getAllBunsyouemonData();

        // bunTmp holds record tmpint1's values, including its ten kataribe_text entries copied one
        // by one, before the next block overwrites them.
        bunTmp = new L2Menu.BUNSYOEMON(10);

        //まず現在生きているリストを一時保存
        bunTmp.id = allBun[tmpint1].id;
        bunTmp.field_no = allBun[tmpint1].field_no;
        bunTmp.view_id = allBun[tmpint1].view_id;
        bunTmp.view_sheet_name = allBun[tmpint1].view_sheet_name;
        bunTmp.name_sheet = allBun[tmpint1].name_sheet;
        bunTmp.name_id = allBun[tmpint1].name_id;
        bunTmp.race_name = allBun[tmpint1].race_name;
        bunTmp.place_name = allBun[tmpint1].place_name;
        bunTmp.bg_name = allBun[tmpint1].bg_name;
        bunTmp.main_sheet = allBun[tmpint1].main_sheet;
        bunTmp.main_id = allBun[tmpint1].main_id;
        for (int i = 0; i < 10; i++)
        {
            bunTmp.kataribe_text[i] = allBun[tmpint1].kataribe_text[i];
        }

        //原本を上書きするわよ
        allBun[tmpint1].id = allBun[tmpint0].id;
        allBun[tmpint1].field_no = allBun[tmpint0].field_no;
        allBun[tmpint1].view_id = allBun[tmpint0].view_id;
        allBun[tmpint1].view_sheet_name = allBun[tmpint0].view_sheet_name;
        allBun[tmpint1].name_sheet = allBun[tmpint0].name_sheet;
        allBun[tmpint1].name_id = allBun[tmpint0].name_id;
        allBun[tmpint1].race_name = allBun[tmpint0].race_name;
        allBun[tmpint1].place_name = allBun[tmpint0].place_name;
        allBun[tmpint1].bg_name = allBun[tmpint0].bg_name;
        allBun[tmpint1].main_sheet = allBun[tmpint0].main_sheet;
        allBun[tmpint1].main_id = allBun[tmpint0].main_id;
        for (int i = 0; i < 10; i++)
        {
            allBun[tmpint1].kataribe_text[i] = allBun[tmpint0].kataribe_text[i];
        }


        //逆のほうへ
        allBun[tmpint0].id = bunTmp.id;
        allBun[tmpint0].field_no = bunTmp.field_no;
        allBun[tmpint0].view_id = bunTmp.view_id;
        allBun[tmpint0].view_sheet_name = bunTmp.view_sheet_name;
        allBun[tmpint0].name_sheet = bunTmp.name_sheet;
        allBun[tmpint0].name_id = bunTmp.name_id;
        allBun[tmpint0].race_name = bunTmp.race_name;
        allBun[tmpint0].place_name = bunTmp.place_name;
        allBun[tmpint0].bg_name = bunTmp.bg_name;
        allBun[tmpint0].main_sheet = bunTmp.main_sheet;
        allBun[tmpint0].main_id = bunTmp.main_id;
        for (int i = 0; i < 10; i++)
        {
            allBun[tmpint0].kataribe_text[i] = bunTmp.kataribe_text[i];
        }

    }

    public override void setAdjust(int lr)
    {
        // The value takes effect at the next StartSwitch, so it must be set before that call.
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
    /// Appends at StringCount; MessString has ten entries, so at most ten calls fit between the
    /// resets in Init and state 100.
    /// </summary>
    public override void setMess(string mess)
    {
        //メッセージセットは2段構え選択肢も2択に対応してます
        MessString[StringCount] = mess;
        StringCount = StringCount + 1;
    }
}
