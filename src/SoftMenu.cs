/*
 * Runs the software menu page: a 4-row by 6-column grid of program icons, three switchable sets
 * (tabs) of installed programs, and a memory bar showing how much of a 1000 or 2000 limit the
 * active set uses. Init builds the canvas, markers, trail images and bar segments once;
 * StartSwitch then rebuilds every set from the system's live data, and Farst runs a per-frame
 * state machine through slide-in, grid cursor, tab header, slide-out and end states. Choosing an
 * icon starts an install or uninstall animation in the per-slot arrays, and RefreshMemoryBar
 * advances it each frame, settles finished slots and compacts removed ones. Equipped items, menu
 * pages that depend on particular programs, and the live data sent back through SystemLiveDataSet
 * all follow the active set, so every path that leaves the page or changes tab calls InstallFinish
 * first to settle pending animations.
 */
using UnityEngine;
using System;


using TMPro;
using L2Base;
using L2Menu;

using UnityEngine.UI;



/// <summary>
/// Relies on base-class members sys, sta, first, m_obj and sys_obj. sta selects the Farst branch;
/// first is cleared at the end of Init, and StartSwitch does nothing while it is still set.
/// </summary>
public class SoftMenu : L2Menu.MenuObjBase
{
    /// <summary>
    /// Slide-in direction stored by setAdjust: 0 shows the page at once, 1 slides it in from +800,
    /// 2 from -800.
    /// </summary>
    private int scroll;
    /// <summary>
    /// Current horizontal offset of SoftBase during a slide; it changes by 80 units per frame.
    /// </summary>
    private float scroll_pos;
    /// <summary>
    /// Frames left in a slide. It is set to 10 and decremented before the test, so a slide makes 9
    /// steps of 80 units and then either snaps to 0 (slide-in) or tears the page down (slide-out).
    /// </summary>
    private int scroll_count;
    private RectTransform SoftBase;
    private SoftWearMenuController con;
    /// <summary>
    /// Cursor column 0..5; with cursol_y (row 0..3) it gives the grid index y * 6 + x, 0..23, which
    /// LiveDataLocal and EquipPosition store.
    /// </summary>
    private int cursol_x;
    private int cursol_y;
    private GameObject icon_go;
    private RectTransform MemoryBarOver;
    private GameObject e_obj;
    private GameObject mb_obj;
    public GameObject EquipMark;
    public GameObject IconFlashLight;
    private L2SystemCore L2Core;
    /// <summary>
    /// Frames left of the cursor trail effect; trail_active sets it to 8 and Farst counts it down,
    /// hiding one trail image when 4, 2 and 1 frames are left.
    /// </summary>
    private int trail_count;
    /// <summary>
    /// Offset unit from the cursor to its trail images, pointing against the move; Farst multiplies
    /// it by 3, 6 and 9.
    /// </summary>
    private Vector2 trail_vec;
    /// <summary>
    /// Index 0..2 of the soft set being shown and edited; every per-slot array below is read at
    /// this index.
    /// </summary>
    private int ActiveTabNo;
    /// <summary>
    /// True while the tab header has focus, which makes RefreshTab pulse the active tab.
    /// </summary>
    private bool ActiveTab_flg;
    private int ActiveTab_AnimetionCount;
    /// <summary>
    /// Memory limit, 1000 or 2000. Bar widths are memory / mem_max * 600, so 600 units stand for
    /// the whole limit at either size.
    /// </summary>
    private float mem_max;
    /// <summary>
    /// Per set, 26 slots holding installed programs in install order. Removals shift later slots
    /// down, so used slots stay packed at the front and the first null ends the list.
    /// </summary>
    public ItemData[][] SoftSetArray;
    /// <summary>
    /// Per-slot animation state read by RefreshMemoryBar: in state 1 the bar segment grows by
    /// InstallSpeed each frame, in state 2 it shrinks, and in state 0 it is drawn at full width.
    /// </summary>
    private int[][] InstallCheck;
    /// <summary>
    /// Current width of a slot's bar segment in bar units (0..600), not in memory; GetMemNow
    /// converts it back with * mem_max / 600.
    /// </summary>
    private float[][] InstallCount;
    /// <summary>
    /// Width change per frame, memory / 10. With mem_max 1000 a full segment is memory * 0.6 units
    /// wide, so any install takes 6 frames; with 2000 it takes 3.
    /// </summary>
    private float[][] InstallSpeed;
    /// <summary>
    /// Grid icon Image of each slot, kept so it can be dimmed to half alpha when the slot is
    /// removed.
    /// </summary>
    private Image[][] SoftSetIconImage;
    /// <summary>
    /// Grid index of each slot, used to find the slot's Equip_Marker when it is installed,
    /// uninstalled or reinstalled.
    /// </summary>
    private int[][] EquipPosition;
    private bool[][] FlashCheck;
    /// <summary>
    /// Per set, grid index of each slot's program in slot order with -1 after the last; the first
    /// 24 entries are what SystemLiveDataSet sends and StartSwitch reads back.
    /// </summary>
    private int[][] LiveDataLocal;
    /// <summary>
    /// 24-entry buffers used to exchange live data with the system; StartSwitch replaces each with
    /// the array getSoftLiveData returns, and SystemLiveDataSet copies LiveDataLocal into them
    /// before sending.
    /// </summary>
    private int[][] LiveDataLocal_wk;
    /// <summary>
    /// Set by SearchSoftWear when any grid program is owned; without it the cursor stays hidden and
    /// the page cannot leave the tab header.
    /// </summary>
    private bool SoftPresence;
    /// <summary>
    /// Pulsing alpha of the red over-limit segment; MemOverDraw adds over_step each frame and
    /// reverses the step at 0.9 and 0.4.
    /// </summary>
    private float over_alpha;
    private float over_step;
    private int flash_cnt;
    /// <summary>
    /// State Farst enters when a slide-in finishes: 1 for the grid, 2 for the tab header.
    /// </summary>
    private int w_sta;
    private TextMeshProUGUI tmptext;
    /// <summary>
    /// Three trail copies of the cursor, created in Init with their alpha scaled by trail_alpha.
    /// </summary>
    private GameObject[] cursol_trail = new GameObject[3];
    /// <summary>
    /// One equip marker and one combination light per grid cell, both indexed y * 6 + x.
    /// </summary>
    private GameObject[] Equip_Marker = new GameObject[24];
    private GameObject[] CombLight = new GameObject[24];
    /// <summary>
    /// One memory bar segment per slot, laid out left to right by RefreshMemoryBar.
    /// </summary>
    private RectTransform[] MemoryBarIcon = new RectTransform[26];
    [Tooltip("残像の幅1.0～3.0くらいで")]
    public float trail_width = 3f;
    private MenuSelectArrow[] MenuSelectArrowSC = new MenuSelectArrow[2];
    private float[] trail_alpha = new float[] { 0.7f, 0.4f, 0.2f };



    //******必要最低限の初期化と終了処理と稼働確認用********
    public override void StartSwitch()
    {
        // Guard: first is cleared only at the end of Init, so nothing here runs before the objects
        // it uses exist.
        if (!first)
        {
            //システムのライブデータからインストール状態を復元する
            int x, y;
            ItemData itemda;
            GameObject buf_go;
            Image buf_img;
            for (int j = 0; j < 3; j++)
            {
                // Read the set's saved grid indices; entries run in install order and end at the
                // first -1.
                LiveDataLocal_wk[j] = sys.getSoftLiveData(j);
                for (int i = 0; i < 24; i++)
                {
                    LiveDataLocal[j][i] = LiveDataLocal_wk[j][i];
                }
                for (int i = 0; i < 24; i++)
                {
                    // Markers are hidden again on each pass; RefreshIcon below sets them from the
                    // active set alone.
                    Equip_Marker[i].SetActive(false);
                }
                for (int i = 0; i < 26; i++)
                {
                    // Slots are cleared before refilling, so a list shorter than the previous one
                    // leaves no stale programs behind.
                    SoftSetArray[j][i] = null;
                }
                for (int i = 0; i < 24; i++)
                {
                    // -1 ends the list; at most 24 entries are read, matching the system's array
                    // size.
                    if (LiveDataLocal[j][i] == -1)
                    {
                        break;
                    }
                    // Split the grid index into column and row; for example 13 gives x = 1, y = 2.
                    x = LiveDataLocal[j][i] % 6;
                    y = LiveDataLocal[j][i] / 6;
                    itemda = L2SystemCore.getItemData(con.iconField[y].icons[x].name);
                    SoftSetArray[j][i] = itemda;
                    // Restored programs start settled at full width with no install animation;
                    // they are equipped here, but RefreshIcon below re-derives equipment from the
                    // active set.
                    InstallCheck[j][i] = 0;
                    InstallCount[j][i] = 0;
                    sys.equipItem(SoftSetArray[j][i].getItemId(), true);
                    InstallSpeed[j][i] = itemda.getSoftMemory() / 10f;
                    buf_go = con.iconField[y].icons[x].gameObject;
                    buf_img = buf_go.GetComponent<Image>();
                    SoftSetIconImage[j][i] = buf_img;
                    buf_img.color = new Color(1, 1, 1, 1);
                    EquipPosition[j][i] = y * 6 + x;
                    Equip_Marker[EquipPosition[j][i]].SetActive(true);
                }
                LiveDataLocal[ActiveTabNo][24] = -1;
                LiveDataLocal[ActiveTabNo][25] = -1;
            }

            // The active set comes from the system, so the icons, equipment and dependent menu
            // pages that follow reflect it.
            ActiveTabNo = sys.isNowSoftSet();
            RefreshIcon();
            MenuLiveSet();

            //カーソルの初期位置
            int work_x = 0;
            int work_y = 0;
            // Put the cursor on the first owned program in row-major order; the search also sets
            // SoftPresence.
            if (SearchSoftWear(ref work_x, ref work_y))
            {
                con.cursol.gameObject.SetActive(true);
                cursol_x = work_x;
                cursol_y = work_y;
                RefreshInformation(cursol_x, cursol_y);
            }
            else
            {
                con.cursol.gameObject.SetActive(false);
                TextMeshProUGUI ttt = con.menu_text[3].GetComponent<TextMeshProUGUI>();
                ttt.text = string.Empty;
            }

            //メモリ上限
            if (sys.isHaveItem("MSX") > 1)
            {
                mem_max = 2000f;
                con.Msx[0].gameObject.SetActive(false);
                con.Msx[1].gameObject.SetActive(true);
                con.menu_text[1].text = "2000";
                con.menu_text[2].text = "MSX3+";
            }
            else
            {
                mem_max = 1000f;
                con.Msx[0].gameObject.SetActive(false);
                con.Msx[1].gameObject.SetActive(true);
                con.menu_text[1].text = "1000";
                con.menu_text[2].text = "Mobile Super X";
            }

            // true resets every slot of all three sets to state 0 before drawing, so the bar opens
            // with full-width segments.
            RefreshMemoryBar(true);
            MenuSelectArrowSC[0].ArrowSetAction(MenuSelectArrow.MenuSelectAction.close_wait);
            MenuSelectArrowSC[1].ArrowSetAction(MenuSelectArrow.MenuSelectAction.close_wait);
            // With no owned program the page starts on the tab header with the active tab pulsing.
            if (SoftPresence)
            {
                RefreshTab(ActiveTabNo, false);
                w_sta = 1;
            }
            else
            {
                RefreshTab(ActiveTabNo, true);
                w_sta = 2;
            }
            // The trail offsets 3, 6 and 9 in Farst are therefore 3, 6 and 9 units from the
            // cursor.
            trail_width = 1f;
            con.menu_text[0].text = ((int)GetMemNow()).ToString();
            m_obj.SetActive(true);

            //スライドイン
            switch (scroll)
            {
                case 0:
                    SoftBase.transform.localPosition = new Vector3(0f, 0f, 600);
                    sta = 1;
                    break;
                case 2:
                    scroll_pos = -800f;
                    SoftBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600);
                    sta = 80;
                    scroll_count = 10;
                    break;
                case 1:
                    scroll_pos = 800f;
                    SoftBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600);
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
        }
    }

    /// <summary>
    /// Sends live data, which first settles the active set's animations, and lets the next Farst
    /// run the state 100 teardown.
    /// </summary>
    public override void EndSwitch()
    {
        SystemLiveDataSet();
        sta = 100;
    }

    public override void restart()
    {
        // Clears the TextType label looked up in Init.
        tmptext.text = string.Empty;
    }


    /// <summary>
    /// Per-frame state machine on sta; it returns true in every state.
    /// </summary>
    public override bool Farst()//毎回実行される処理
    {
        bool r = false;

        switch (sta)
        {
            case 0:
                break;
            case 1:
                // REPEAT lets a held key keep moving the cursor; the else-if chain handles one
                // direction per frame.
                if (sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT))
                {
                    r = true;
                    // cursolmove_point also writes trail_vec, but the line below replaces it with
                    // a unit vector against the move, scaled by trail_width.
                    if (cursolmove_point(0, ref cursol_x, ref cursol_y))
                    {
                        trail_active();
                        trail_vec = Vector2.down * trail_width;
                    }
                    else if (SoftPresence)
                    {
                        sta = 2;//ヘッダー移行
                        con.cursol.gameObject.SetActive(false);
                        ActiveTab_flg = true;
                        ActiveTab_AnimetionCount = 0;
                        RefreshTab(ActiveTabNo, ActiveTab_flg);
                        trail_un_active();
                    }
                    // The move sound plays even when the cursor did not move.
                    L2Core.seManager.playSE(null, 18);

                    RefreshInformation(cursol_x, cursol_y);

                }
                else if (sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT))
                {
                    r = true;
                    // At row 3 cursolmove_point puts the cursor on row 0 but reports no move, so
                    // the trail is cleared instead of drawn; left and right below wrap columns the
                    // same way.
                    if (cursolmove_point(1, ref cursol_x, ref cursol_y))
                    {
                        trail_active();
                        trail_vec = Vector2.up * trail_width;
                    }
                    else
                    {
                        trail_un_active();
                    }
                    L2Core.seManager.playSE(null, 18);

                    RefreshInformation(cursol_x, cursol_y);

                }
                else if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
                {
                    r = true;
                    if (cursolmove_point(2, ref cursol_x, ref cursol_y))
                    {
                        trail_active();
                        trail_vec = Vector2.right * trail_width;
                    }
                    else
                    {
                        trail_un_active();
                    }
                    L2Core.seManager.playSE(null, 18);

                    RefreshInformation(cursol_x, cursol_y);

                }
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
                {
                    r = true;
                    if (cursolmove_point(3, ref cursol_x, ref cursol_y))
                    {
                        trail_active();
                        trail_vec = Vector2.left * trail_width;
                    }
                    else
                    {
                        trail_un_active();
                    }
                    L2Core.seManager.playSE(null, 18);

                    RefreshInformation(cursol_x, cursol_y);

                }
                // Only owned programs react. MemOverCheck refuses a program that is not yet in the
                // set if it would exceed the limit; programs already in the set pass, so they can
                // always be toggled.
                if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    ItemData itemd = L2SystemCore.getItemData(con.iconField[cursol_y].icons[cursol_x].name);
                    if (sys.isHaveItem(itemd.getItemId()) != 0)
                    {
                        if (!MemOverCheck())
                        {
                            SoftMenuAction();
                        }
                    }
                }
                if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                }

                //決定確認アクション
                icon_go = con.iconField[cursol_y].icons[cursol_x].gameObject;
                con.cursol.transform.position = icon_go.transform.position;
                //カーソル残像
                MemOverDraw();
                // Countdown from 8: with 8 left all three images are placed 3, 6 and 9 units
                // behind; at 4 the first is hidden and the others pulled to 3 and 6; at 2 the
                // second is hidden and the last pulled to 3; at 1 the last is hidden.
                if (trail_count > 0)
                {
                    switch (trail_count - 1)
                    {
                        case 0:
                            trail_invisible(2);
                            break;
                        case 1:
                            trail_invisible(1);
                            cursol_trail[2].transform.position = con.cursol.transform.position + (Vector3)(trail_vec * 3);
                            break;
                        case 3:
                            trail_invisible(0);
                            cursol_trail[1].transform.position = con.cursol.transform.position + (Vector3)(trail_vec * 3);
                            cursol_trail[2].transform.position = con.cursol.transform.position + (Vector3)(trail_vec * 6);
                            break;
                        case 7:
                            cursol_trail[0].transform.position = con.cursol.transform.position + (Vector3)(trail_vec * 3);
                            cursol_trail[1].transform.position = con.cursol.transform.position + (Vector3)(trail_vec * 6);
                            cursol_trail[2].transform.position = con.cursol.transform.position + (Vector3)(trail_vec * 9);
                            break;
                    }
                    trail_count--;
                }

                //メモリバー的なものが動く分の大きさを管理
                RefreshMemoryBar(false);
                break;
            case 2:
                // Install animations keep running while the header has focus.
                if (isInstallNow())
                {
                    RefreshMemoryBar(false);
                }
                // Returning to the grid needs an owned program, since the cursor must sit on some
                // cell.
                if (sys.getL2Keys(L2KEYS.down, KEYSTATE.DOWN))
                {
                    if (SoftPresence)
                    {
                        ActiveTab_flg = false;
                        MenuSelectArrowSC[0].ArrowSetAction(MenuSelectArrow.MenuSelectAction.close_wait);
                        MenuSelectArrowSC[1].ArrowSetAction(MenuSelectArrow.MenuSelectAction.close_wait);
                        con.cursol.gameObject.SetActive(true);
                        L2Core.seManager.playSE(null, 18);
                        sta = 1;
                    }
                }
                else if (sys.getL2Keys(L2KEYS.left, KEYSTATE.REPEAT))
                {
                    //ページ戻りか送りか
                    ActiveTab_AnimetionCount = 0;
                    // SystemLiveDataSet runs before ActiveTabNo changes because InstallFinish
                    // settles only the current set. The new set is then made current in the
                    // system, icons are re-equipped to match it, its bar is redrawn and dependent
                    // pages updated.
                    SystemLiveDataSet();
                    ActiveTabNo--;
                    // Wraps 0 back to 2; the right branch wraps 2 to 0.
                    if (ActiveTabNo < 0)
                    {
                        ActiveTabNo = 2;
                    }
                    sys.setSoftSet(ActiveTabNo);
                    RefreshIcon();
                    RefreshMemoryBar(true);
                    MenuLiveSet();
                    L2Core.seManager.playSE(null, 18);
                    MenuSelectArrowSC[0].ArrowSetAction(MenuSelectArrow.MenuSelectAction.open);

                }
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.REPEAT))
                {
                    //ページ戻りか送りか
                    ActiveTab_AnimetionCount = 0;
                    SystemLiveDataSet();
                    ActiveTabNo++;
                    if (ActiveTabNo > 2)
                    {
                        ActiveTabNo = 0;
                    }
                    sys.setSoftSet(ActiveTabNo);
                    RefreshIcon();
                    RefreshMemoryBar(true);
                    MenuLiveSet();
                    L2Core.seManager.playSE(null, 18);
                    MenuSelectArrowSC[1].ArrowSetAction(MenuSelectArrow.MenuSelectAction.open);
                }
                // Called every frame so the active tab keeps pulsing while ActiveTab_flg is true.
                RefreshTab(ActiveTabNo, ActiveTab_flg);
                MemOverDraw();
                break;
            // Slide-in from the left: 9 steps of +80, then the page is placed at 0 and the state
            // saved in w_sta takes over.
            case 80:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos += 80f;
                    SoftBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600);
                }
                else
                {
                    SoftBase.transform.localPosition = new Vector3(0f, 0f, 600);
                    sta = w_sta;
                }
                break;
            case 81:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos -= 80f;
                    SoftBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600);
                }
                else
                {
                    SoftBase.transform.localPosition = new Vector3(0f, 0f, 600);
                    sta = w_sta;
                }
                break;
            // Slide-out started by rightSlide: 9 steps of -80 from 0, then the active set is made
            // current, the player rechecks its equipped programs, the bar is hidden, the page
            // deactivated and the slide end reported.
            case 82:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos -= 80f;
                    SoftBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600);
                }
                else
                {
                    sys.setSoftSet(ActiveTabNo);
                    sys.getPlayer().checkEquipSoft();
                    DeleteMemoryBar();
                    m_obj.SetActive(false);
                    sta = 0;
                    sys.callSlideEnd();
                }
                break;
            // Mirror of state 82 for leftSlide, moving right.
            case 83:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos += 80f;
                    SoftBase.transform.localPosition = new Vector3(scroll_pos, 0f, 600);
                }
                else
                {
                    sys.setSoftSet(ActiveTabNo);
                    sys.getPlayer().checkEquipSoft();
                    DeleteMemoryBar();
                    m_obj.SetActive(false);
                    sta = 0;
                    sys.callSlideEnd();
                }
                break;
            // Teardown after EndSwitch: like the slide-out end, but without movement and without
            // callSlideEnd.
            case 100:
                InstallFinish();
                sys.setSoftSet(ActiveTabNo);
                sys.getPlayer().checkEquipSoft();
                DeleteMemoryBar();
                m_obj.SetActive(false);
                sta = 0;
                break;


            default:
                print("エラーだってよ");
                break;
        }

        return true;
    }
    public override bool Back()//撮影後の遅延処理
    {

        return true;
    }


    //******各々個別の処理(必要な場合のみ)********
    //システムに現在のライブデータを送信する
    private void SystemLiveDataSet()
    {
        InstallFinish();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 24; j++)
            {
                LiveDataLocal_wk[i][j] = LiveDataLocal[i][j];
            }
            sys.setSoftLiveData(i, LiveDataLocal_wk[i]);
        }
    }
    //残像のライブ処理
    private void trail_active()
    {
        trail_count = 8;
        for (int i = 0; i < 3; i++)
        {
            cursol_trail[i].SetActive(true);
        }
    }
    private void trail_invisible(int trail_no)
    {
        cursol_trail[trail_no].SetActive(false);
    }
    /// <summary>
    /// Stops the trail at once; trail_count 0 skips Farst's countdown.
    /// </summary>
    private void trail_un_active()
    {
        trail_count = 0;
        for (int i = 0; i < 3; i++)
        {
            cursol_trail[i].SetActive(false);
        }
    }
    //*****各関数*****
    /////カーソル移動関係/////
    private bool cursolmove_point(int mov_vec, ref int cx, ref int cy)//0:up,1:down,2:left,3:right
    {
        int buf_cx = cx;
        int buf_cy = cy;
        bool is_move = true;

        switch (mov_vec)
        {
            case 0://up
                if (cy == 0)
                {
                    cy = 0;
                    is_move = false;
                }
                else
                {
                    cy--;
                    trail_vec.x = 0;
                    trail_vec.y = cy - buf_cy;
                }
                break;
            case 1://down
                if (cy == 3)
                {
                    cy = 0;
                    is_move = false;
                }
                else
                {
                    cy++;
                    trail_vec.x = 0;
                    trail_vec.y = cy - buf_cy;
                }
                break;
            case 2://left
                if (cx == 0)
                {
                    cx = 5;
                    is_move = false;
                }
                else
                {
                    cx--;
                    trail_vec.x = buf_cx - cx;
                    trail_vec.y = 0;
                }
                break;
            case 3://right
                if (cx == 5)
                {
                    cx = 0;
                    is_move = false;
                }
                else
                {
                    cx++;
                    trail_vec.x = buf_cx - cx;
                    trail_vec.y = 0;
                }
                break;
        }
        return is_move;
    }
    /// <summary>
    /// Mover that visits only owned cells. Up and down step through rows (wrapping clears is_move)
    /// and in each row test columns cx, cx+1, cx-1, cx+2, cx-2 and so on, taking the first owned
    /// one; left and right step along the row with wrap. Landing on the start cell also returns
    /// false.
    /// </summary>
    private bool cursolmove_point_old(int mov_vec, ref int cx, ref int cy)//0:up,1:down,2:left,3:right
    {
        int buf_cx = cx;
        int buf_cy = cy;
        int cyc = cy;
        int cxc = cx;
        bool is_move = true;
        switch (mov_vec)
        {
            case 0://up
                for (int k = 0; k < 4; k++)
                {//全体を検索
                    cyc -= 1;
                    if (cyc < 0)
                    {
                        cyc = 3;
                        is_move = false;
                    }
                    for (int t = 0; t < 6; t++)
                    {
                        if (serach_icon(t + cxc, cyc))//プラス側からサーチ
                        {
                            cy = cyc;
                            cx = t + cxc;
                            trail_vec.x = buf_cx - cx;
                            trail_vec.y = cy - buf_cy;
                            return is_move;
                        }
                        if (serach_icon((t * -1) + cxc, cyc))//マイナス側からサーチ
                        {
                            cy = cyc;
                            cx = (t * -1) + cxc;
                            trail_vec.x = buf_cx - cx;
                            trail_vec.y = cy - buf_cy;
                            return is_move;
                        }
                    }
                }
                return is_move;

            case 1://down
                for (int k = 0; k < 4; k++)
                {//全体を検索
                    cyc += 1;
                    if (cyc > 3)
                    {
                        cyc = 0;
                        is_move = false;
                    }
                    for (int t = 0; t < 6; t++)
                    {
                        if (serach_icon(t + cxc, cyc))//プラス側からサーチ
                        {
                            cy = cyc;
                            cx = t + cxc;
                            trail_vec.x = buf_cx - cx;
                            trail_vec.y = cy - buf_cy;
                            return is_move;
                        }
                        if (serach_icon((t * -1) + cxc, cyc))//マイナス側からサーチ
                        {
                            cy = cyc;
                            cx = (t * -1) + cxc;
                            trail_vec.x = buf_cx - cx;
                            trail_vec.y = cy - buf_cy;
                            return is_move;
                        }
                    }
                }
                return is_move;

            case 2://left
                do
                {
                    cx--;
                    if (cx < 0)
                    {
                        cx = 5;
                        is_move = false;
                    }
                    ItemData itemda = L2SystemCore.getItemData(con.iconField[cy].icons[cx].name);
                    if ((sys.isHaveItem(itemda.getItemId())) != 0)
                    {
                        trail_vec.x = buf_cx - cx;
                        trail_vec.y = 0;
                        break;
                    }
                } while (true);
                break;
            case 3://right
                do
                {
                    cx++;
                    if (cx > 5)
                    {
                        cx = 0;
                        is_move = false;
                    }
                    ItemData itemda = L2SystemCore.getItemData(con.iconField[cy].icons[cx].name);
                    if ((sys.isHaveItem(itemda.getItemId())) != 0)
                    {
                        trail_vec.x = buf_cx - cx;
                        trail_vec.y = 0;
                        break;
                    }
                } while (true);
                break;
        }

        if ((cx == buf_cx) && (cy == buf_cy))
        {
            is_move = false;
        }
        return is_move;
    }
    /// <summary>
    /// False for cells outside the 6 by 4 grid; otherwise whether the cell's program is owned.
    /// </summary>
    private bool serach_icon(int dx, int dy)
    {
        if (dx < 0)
        {
            return false;
        }
        if (dx > 5)
        {
            return false;
        }
        if (dy < 0)
        {
            return false;
        }
        if (dy > 3)
        {
            return false;
        }
        ItemData itemda = L2SystemCore.getItemData(con.iconField[dy].icons[dx].name);
        if (sys.isHaveItem(itemda.getItemId()) == 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Row-major scan for the first owned program, returning its cell through the refs;
    /// SoftPresence is set to the result.
    /// </summary>
    private bool SearchSoftWear(ref int work_cursol_x, ref int work_cursol_y)
    {
        for (int k = 0; k < con.iconField.Length; k++)
        {
            for (int t = 0; t < con.iconField[k].icons.Length; t++)
            {
                if ((sys.isHaveItem(con.iconField[k].icons[t].name)) != 0)
                {
                    work_cursol_x = t;
                    work_cursol_y = k;
                    SoftPresence = true;
                    return true;
                }
            }
        }
        SoftPresence = false;
        return false;
    }

    /////リフレッシュ系/////
    private void RefreshIcon()
    {
        for (int i = 0; i < con.iconField.Length; i++)
        {
            for (int k = 0; k < con.iconField[i].icons.Length; k++)
            {
                GameObject icon_go = con.iconField[i].icons[k].gameObject;
                Image image = icon_go.GetComponent<Image>();

                ItemData itemda = L2SystemCore.getItemData(con.iconField[i].icons[k].name);
                if (sys.isHaveItem(itemda.getItemId()) == 0)
                {
                    con.iconField[i].icons[k].invisible_icon();

                }
                else
                {
                    con.iconField[i].icons[k].visible_icon();
                    if (SoftEquipTab(i, k))
                    {
                        image.color = new Color(1, 1, 1, 1);
                        Equip_Marker[i * 6 + k].SetActive(true);
                        sys.equipItem(con.iconField[i].icons[k].name,true);
                    }
                    else
                    {
                        image.color = new Color(1, 1, 1, 0.5f);
                        Equip_Marker[i * 6 + k].SetActive(false);
                        sys.unEquipItem(con.iconField[i].icons[k].name);
                    }

                }
            }
        }
    }
    private void RefreshIconEquip()
    {

    }

    /// <summary>
    /// TabMenu[2..4] are the three set tabs. Inactive tabs get alpha 0.4, the active one 0.7, or
    /// with t a pulse of |30 - count| / 150 + 0.8: 1.0 at count 0, 0.8 at 30, about 0.99 at 59,
    /// then count wraps to 0, giving a 60-frame cycle.
    /// </summary>
    private void RefreshTab(int ATNo, bool t)
    {
        Image buf_image;
        for (int i = 0; i < 3; i++)
        {
            buf_image = con.TabMenu[2 + i].gameObject.GetComponent<Image>();
            if (ATNo != i)
            {
                buf_image.color = new Color(1, 1, 1, 0.4f);
            }
            else
            {
                if (t)
                {
                    buf_image.color = new Color(1, 1, 1, (((float)Math.Abs(30 - ActiveTab_AnimetionCount)) / (float)150) + 0.8f);
                    ActiveTab_AnimetionCount++;
                    if (ActiveTab_AnimetionCount >= 60)
                    {
                        ActiveTab_AnimetionCount = 0;
                    }
                }
                else
                {
                    buf_image.color = new Color(1, 1, 1, 0.7f);
                }
            }
        }
    }


    //アイコンの下にでる説明文のリフレッシュ
    private void RefreshInformation(int dx, int dy)
    {
        ItemData i_data = L2SystemCore.getItemData(con.iconField[dy].icons[dx].name);
        TextMeshProUGUI ttt = con.menu_text[3].GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI ttt2 = con.menu_text[4].GetComponent<TextMeshProUGUI>();
        if (sys.isHaveItem(i_data.getItemId()) == 0)
        {
            ttt.text = string.Empty;
            ttt2.text = string.Empty;
        }
        else
        {
            ttt.text = sys.getMojiText(true, "softText", con.iconField[dy].icons[dx].name, GarvoZa.mojiScriptType.item);
            ttt2.text = GetSoftTypeText(con.iconField[dy].icons[dx].name);
        }
    }
    /// <summary>
    /// Maps a program name to one of four type keys and looks up that key's localized label; names
    /// not listed keep the initial softType1. Every call writes the name to the debug log.
    /// </summary>
    private string GetSoftTypeText(string sname)
    {
        string menuname = "softType1";
        Debug.Log("Soft name : " + sname);
        if (sname == "Xelputter")
        {
            menuname = "softType1";
        } 
        else if (sname == "G Map")
        {
            menuname = "softType1";
        }
        else if (sname == "G Street")
        {
            menuname = "softType3";
        }
        else if (sname == "TextTrax")
        {
            menuname = "softType2";
        }
        else if (sname == "R Book")
        {
            menuname = "softType2";
        }
        else if (sname == "Mantra")
        {
            menuname = "softType2";
        }
        else if (sname == "Guild")
        {
            menuname = "softType1";
        }
        else if (sname == "Research")
        {
            menuname = "softType2";
        }
        else if (sname == "Enga Musica")
        {
            menuname = "softType2";
        }
        else if (sname == "Beo Eg-Lana")
        {
            menuname = "softType3";
        }
        else if (sname == "Alarm")
        {
            menuname = "softType1";
        }
        else if (sname == "Snapshots")
        {
            menuname = "softType2";
        }
        else if (sname == "Skull")
        {
            menuname = "softType2";
        }
        else if (sname == "Race Reader")
        {
            menuname = "softType3";
        }
        else if (sname == "Death Village")
        {
            menuname = "softType4";
        }
        else if (sname == "R and C")
        {
            menuname = "softType4";
        }
        else if (sname == "Capstar II")
        {
            menuname = "softType4";
        }
        else if (sname == "L House Moving")
        {
            menuname = "softType4";
        }
        else if (sname == "Mekuri Master")
        {
            menuname = "softType4";
        }
        else if (sname == "Bounce Shot")
        {
            menuname = "softType4";
        }
        else if (sname == "Miracle Witch")
        {
            menuname = "softType4";
        }
        else if (sname == "Future DC")
        {
            menuname = "softType4";
        }
        else if (sname == "La-Mulana")
        {
            menuname = "softType4";
        }
        else if (sname == "La-Mulana2")
        {
            menuname = "softType4";
        }
        return sys.getMojiText(false, "menu", menuname, GarvoZa.mojiScriptType.system);
    }
    //メモリオーバーになるかの確認
    private bool MemOverCheck()
    {
        float buf;
        ItemData Iselect = L2SystemCore.getItemData(con.iconField[cursol_y].icons[cursol_x].name);
        if (isInstallSoft(Iselect) == 99)
        {
            buf = GetMemNow_r();
            if ((buf + Iselect.getSoftMemory()) > mem_max)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// For each combination defined for the program in the given slot, if the combination is
    /// active, every grid cell whose program name matches one of its members starts its flash
    /// light, and the combination sound plays once per active combination.
    /// </summary>
    private void CombinationFixCheck(int soft_count)
    {
        SoftwareData softdata = SoftSetArray[ActiveTabNo][soft_count].getSoftData();
        int buf = softdata.getCombinationCount();

        for (int i = 0; i < buf; i++)
        {
            SoftwareDatabaseSystem.SoftCombinationSetting sc = softdata.getCombination(i);
            if (sc.isCombinationActive())
            {
                //発光開始処理
                for (int k = 0; k < sc.softs.Length; k++)
                {
                    for (int chk1 = 0; chk1 < 4; chk1++)
                    {
                        for (int chk2 = 0; chk2 < 6; chk2++)
                        {
                            if (sc.softs[k].itemDbName == con.iconField[chk1].icons[chk2].ThisItemData().getItemName())
                            {
                                CombinationLightFlash CLF = CombLight[chk1 * 6 + chk2].GetComponent<CombinationLightFlash>();
                                CLF.SetFlash();
                            }
                        }
                    }

                }
                L2Core.seManager.playSE(null, 122);
            }
            else
            {

            }
        }
    }
    /// <summary>
    /// When the cursor is on an owned program not in the set that would not fit, shows a pulsing
    /// red segment from the current fill to the bar's end. With limit 1000 and 800 used, it starts
    /// at 800 / 1000 * 600 + 7 = 487 and is 120 wide. It uses the animated total from GetMemNow,
    /// unlike MemOverCheck.
    /// </summary>
    private void MemOverDraw()
    {
        float buf, buf_pos;
        RectTransform buf_rectT;
        Image buf_image;
        ItemData Iselect = L2SystemCore.getItemData(con.iconField[cursol_y].icons[cursol_x].name);
        if (sys.isHaveItem(Iselect.getItemId()) != 0)
        {
            if (isInstallSoft(Iselect) == 99)
            {
                buf = GetMemNow();
                if ((buf + Iselect.getSoftMemory()) > mem_max)
                {
                    buf_pos = (buf / mem_max) * 600f + 7;
                    MemoryBarOver.transform.localPosition = new Vector3(buf_pos, -30, 0);
                    buf_rectT = MemoryBarOver.GetComponentInChildren<RectTransform>();
                    buf_rectT.sizeDelta = new Vector2(((mem_max - buf) / mem_max) * 600f, 18f);
                    buf_image = MemoryBarOver.GetComponentInChildren<Image>();
                    buf_image.color = new Color(1, 0, 0, over_alpha);
                    MemoryBarOver.gameObject.SetActive(true);
                    over_alpha += over_step;
                    if (over_alpha >= 0.9f || over_alpha <= 0.4f)
                    {
                        over_step *= -1;
                    }

                }
                else
                {
                    MemoryBarOver.gameObject.SetActive(false);
                }
            }
            else
            {
                MemoryBarOver.gameObject.SetActive(false);
            }
        }
        else
        {
            MemoryBarOver.gameObject.SetActive(false);
        }
    }

    //メモリ比の作成
    private void RefreshMemoryBar(bool fix)
    {
        int i = 0;
        if (fix)
        {
            SoftInstallFix();
        }
        DeleteMemoryBar();
        RectTransform buf_rectT;
        Image buf_image, buf_image2;
        float bufp;


        float start_point = 7;
        // Segments are laid end to end from x = 7, each advancing start_point by its current
        // width.
        for (i = 0; i < 26; i++)
        {
            if (SoftSetArray[ActiveTabNo][i] != null)
            {
                MemoryBarIcon[i].gameObject.SetActive(true);
                MemoryBarIcon[i].transform.localPosition = new Vector3(start_point, -30, 0);
                //ボーダーの背景
                buf_image = MemoryBarIcon[i].GetComponentInChildren<Image>();
                // getSoftType indexes con.MemBar for the segment's background sprite.
                buf_image.sprite = con.MemBar[(int)SoftSetArray[ActiveTabNo][i].getSoftType()];//SoftType
                //アイコン書き込み
                var iicon_obj = buf_image.transform.Find("icon").gameObject;
                buf_image2 = iicon_obj.GetComponent<Image>();
                buf_image2.sprite = L2SystemCore.getSoftIconSprite(SoftSetArray[ActiveTabNo][i]);

                buf_rectT = MemoryBarIcon[i].GetComponentInChildren<RectTransform>();
                bufp = SoftSetArray[ActiveTabNo][i].getSoftMemory();
                switch (InstallCheck[ActiveTabNo][i])
                {
                    case 0:
                        // Settled segment at full width; for example memory 200 at limit 1000 is
                        // 120 units.
                        buf_rectT.sizeDelta = new Vector2((bufp / mem_max) * 600f, 18f);
                        start_point += (bufp / mem_max) * 600f;
                        break;
                    case 1:
                        // Installing: memory 200 at limit 1000 grows by 20 per frame and reaches
                        // its full 120 on the sixth frame.
                        InstallCount[ActiveTabNo][i] += InstallSpeed[ActiveTabNo][i];
                        if (InstallCount[ActiveTabNo][i] >= (bufp / mem_max) * 600f)
                        {
                            InstallCount[ActiveTabNo][i] = (bufp / mem_max) * 600f;
                            // On reaching full width the slot settles and the program is reported
                            // live, which may enable a dependent menu page.
                            InstallCheck[ActiveTabNo][i] = 0;
                            con.menu_text[0].text = ((int)GetMemNow()).ToString();
                            //ライブデータ送信
                            sys.setSoftLive(ActiveTabNo, SoftSetArray[ActiveTabNo][i].getItemName(), true);
                            MenuLiveSet();
                        }
                        buf_rectT.sizeDelta = new Vector2(InstallCount[ActiveTabNo][i], 18f);
                        start_point += InstallCount[ActiveTabNo][i];
                        con.menu_text[0].text = ((int)GetMemNow()).ToString();
                        break;
                    case 2:
                        // Uninstalling: the segment shrinks; once it is 1 unit or less it is set
                        // to 0 and hidden, and it no longer advances start_point.
                        InstallCount[ActiveTabNo][i] -= InstallSpeed[ActiveTabNo][i];
                        if (InstallCount[ActiveTabNo][i] <= 1)
                        {
                            InstallCount[ActiveTabNo][i] = 0;
                            MemoryBarIcon[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            buf_rectT.sizeDelta = new Vector2(InstallCount[ActiveTabNo][i], 18f);
                            start_point += InstallCount[ActiveTabNo][i];
                            con.menu_text[0].text = ((int)GetMemNow()).ToString();
                        }
                        break;
                }


            }

        }

        // Removes slots whose uninstall finished. The scan runs backward so shifting later slots
        // down never moves an unvisited slot, since every index below j is untouched.
        for (int j = 25; j > -1; j--)
        {
            if ((InstallCheck[ActiveTabNo][j] == 2) && (InstallCount[ActiveTabNo][j] == 0))
            {
                // The grid icon goes back to half alpha and the program is reported not live
                // before its slot is removed.
                SoftSetIconImage[ActiveTabNo][j].color = new Color(1, 1, 1, 0.5f);
                sys.setSoftLive(ActiveTabNo, SoftSetArray[ActiveTabNo][j].getItemName(), false);
                MenuLiveSet();
                MemOverDraw();
                //ソートする
                if (j == 25)
                {
                    SoftSetArray[ActiveTabNo][25] = null;
                    LiveDataLocal[ActiveTabNo][25] = -1;
                }
                else
                {
                    // Shift every later slot down one place so the list stays packed and
                    // LiveDataLocal keeps the same order.
                    for (int k = j; k < 25; k++)
                    {
                        //詰める
                        SoftSetArray[ActiveTabNo][k] = SoftSetArray[ActiveTabNo][k + 1];
                        InstallCount[ActiveTabNo][k] = InstallCount[ActiveTabNo][k + 1];
                        InstallCheck[ActiveTabNo][k] = InstallCheck[ActiveTabNo][k + 1];
                        SoftSetIconImage[ActiveTabNo][k] = SoftSetIconImage[ActiveTabNo][k + 1];
                        EquipPosition[ActiveTabNo][k] = EquipPosition[ActiveTabNo][k + 1];
                        LiveDataLocal[ActiveTabNo][k] = LiveDataLocal[ActiveTabNo][k + 1];
                    }
                }
            }
        }
        con.menu_text[0].text = ((int)GetMemNow()).ToString();
    }
    /// <summary>
    /// Memory currently shown as used: settled slots count full memory, animating ones convert bar
    /// width back, so a 30-unit width at limit 1000 counts as 50.
    /// </summary>
    private float GetMemNow()
    {
        int i = 0;
        float re = 0;
        for (i = 0; i < 26; i++)
        {
            if (SoftSetArray[ActiveTabNo][i] != null)
            {
                switch (InstallCheck[ActiveTabNo][i])
                {
                    case 0:
                        re += SoftSetArray[ActiveTabNo][i].getSoftMemory();
                        break;
                    case 1:
                        re += (InstallCount[ActiveTabNo][i] * mem_max) / 600f;
                        break;
                    case 2:
                        re += (InstallCount[ActiveTabNo][i] * mem_max) / 600f;
                        break;
                }
            }
        }
        return re;
    }
    /// <summary>
    /// Like GetMemNow, but installing slots count their full memory, so space being installed into
    /// is already taken; uninstalling slots still count their shrinking width.
    /// </summary>
    private float GetMemNow_r()
    {
        int i = 0;
        float re = 0;
        for (i = 0; i < 26; i++)
        {
            if (SoftSetArray[ActiveTabNo][i] != null)
            {
                switch (InstallCheck[ActiveTabNo][i])
                {
                    case 0:
                        re += SoftSetArray[ActiveTabNo][i].getSoftMemory();
                        break;
                    case 1:
                        re += SoftSetArray[ActiveTabNo][i].getSoftMemory();
                        break;
                    case 2:
                        re += (InstallCount[ActiveTabNo][i] * mem_max) / 600f;
                        break;
                }
            }
        }
        return re;
    }
    /// <summary>
    /// Clears every slot and live entry of all three sets; Init calls it after allocating the
    /// arrays.
    /// </summary>
    private void SetSoftSetNull()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int Off = 0; Off < 26; Off++)
            {
                SoftSetArray[i][Off] = null;
                LiveDataLocal[i][Off] = -1;
            }
        }
    }
    /// <summary>
    /// Hides all bar segments; the Unity object test skips entries that are null or destroyed.
    /// </summary>
    private void DeleteMemoryBar()
    {
        for (int i = 0; i < 26; i++)
        {
            if (MemoryBarIcon[i])
            {
                MemoryBarIcon[i].gameObject.SetActive(false);
            }
        }
    }

    //どこからでも全てのソフトをStatus=0にする
    private void SoftInstallFix()
    {
        {
            for (int i = 0; i < 3; i++)
            {
                for (int Off = 0; Off < 26; Off++)
                {
                    InstallCheck[i][Off] = 0;
                }
            }
        }
    }

    //どこからでも、インストール中かをチェックする
    private bool isInstallNow()
    {
        for (int i = 0; i < 26; i++)
        {
            if (InstallCheck[ActiveTabNo][i] != 0)
            {
                return true;
            }
        }
        return false;
    }

    //ソフトが現在のタブ内にインストールされているか
    private bool SoftEquipTab(int y, int x)
    {
        ItemData itemda = L2SystemCore.getItemData(con.iconField[y].icons[x].name);
        for (int i = 0; i < 26; i++)
        {
            if (SoftSetArray[ActiveTabNo][i] == itemda)
            {
                return true;
            }
        }
        return false;
    }

    //持ってるかどうか
    private bool GetisHaveMsx3p()
    {
        if (sys.isHaveItem("MSX3p") > 0)
        {
            return true;
        }
        return false;
    }
    //検索します
    private int isInstallSoft(ItemData item)
    {
        for (int i = 0; i < 26; i++)
        {
            if (SoftSetArray[ActiveTabNo][i] == item)
            {
                return i;//戻り値の番号にインストールされています
            }
        }
        return 99;//見つかりません
    }
    //ソフトメニューを操作
    private void SoftMenuAction()
    {
        int p = 99;
        ItemData itemda = L2SystemCore.getItemData(con.iconField[cursol_y].icons[cursol_x].name);
        p = isInstallSoft(itemda);
        if (p == 99)
        {//見つからないんだったら
            //空いているところに入れて
            p = 0;
            // Removals keep the slots packed, so the first null slot is the end of the list.
            while (SoftSetArray[ActiveTabNo][p] != null)
            {
                p++;
            }
            SoftSetArray[ActiveTabNo][p] = itemda;//ItemDataを入れる
            // The grid index recorded here is what SystemLiveDataSet later sends and StartSwitch
            // restores.
            LiveDataLocal[ActiveTabNo][p] = (cursol_y * 6 + cursol_x);
            InstallCheck[ActiveTabNo][p] = 1;//起動中ステータスにして
            InstallCount[ActiveTabNo][p] = 0;//インストールカウントも開始
            // The program is equipped as soon as installing starts, not when its segment is full.
            sys.equipItem(SoftSetArray[ActiveTabNo][p].getItemId(),true);
            //インストールスピードの算出
            InstallSpeed[ActiveTabNo][p] = (itemda.getSoftMemory()) / 10f;
            GameObject buf = con.iconField[cursol_y].icons[cursol_x].gameObject;
            Image image = buf.GetComponent<Image>();
            SoftSetIconImage[ActiveTabNo][p] = image;
            image.color = new Color(1, 1, 1, 1);
            EquipPosition[ActiveTabNo][p] = (cursol_y * 6 + cursol_x);
            Equip_Marker[EquipPosition[ActiveTabNo][p]].SetActive(true);
            //確認する
            L2Core.seManager.playSE(null, 120);
            CombinationFixCheck(p);
        }
        else
        {
            //見つかったんだったら
            //消すぞ
            switch (InstallCheck[ActiveTabNo][p])
            {
                case 0:
                    sys.unEquipItem(SoftSetArray[ActiveTabNo][p].getItemId());
                    Equip_Marker[EquipPosition[ActiveTabNo][p]].SetActive(false);
                    InstallCheck[ActiveTabNo][p] = 2;//アンインストール中ステータスにして
                    // The shrink starts from full width; memory 200 at limit 1000 starts at 120
                    // and loses 20 per frame.
                    InstallCount[ActiveTabNo][p] = (SoftSetArray[ActiveTabNo][p].getSoftMemory() / mem_max) * 600f;//インストールカウントもその容量から変更して
                    InstallSpeed[ActiveTabNo][p] = (itemda.getSoftMemory()) / 10f;
                    //確認する
                    L2Core.seManager.playSE(null, 121);
                    break;
                case 1:
                    // The bar shrinks from its current partial width. The program was equipped
                    // when the install started, so it is unequipped here.
                    sys.unEquipItem(SoftSetArray[ActiveTabNo][p].getItemId());
                    Equip_Marker[EquipPosition[ActiveTabNo][p]].SetActive(false);
                    InstallCheck[ActiveTabNo][p] = 2;//アンインストール中ステータスにするだけ

                    L2Core.seManager.playSE(null, 121);

                    break;
                case 2:
                    // Installing resumes from the current partial width, so the segment grows back
                    // without restarting from 0.
                    InstallCheck[ActiveTabNo][p] = 1;//起動中ステータスにして
                    sys.equipItem(SoftSetArray[ActiveTabNo][p].getItemId(),true);
                    Equip_Marker[EquipPosition[ActiveTabNo][p]].SetActive(true);
                    L2Core.seManager.playSE(null, 120);

                    CombinationFixCheck(p);
                    break;
            }
        }
    }

    //D+Cの動きがおかしいので起動中・アンインストール中のため、セーブする前に処理が完全に終わることによってデータを修正する
    //データを正確にするために一応ここの処理は必要不可欠
    private void InstallFinish()
    {
        int i = 0;
        while (i < 26)
        {
            if (SoftSetArray[ActiveTabNo][i] != null)
            {
                switch (InstallCheck[ActiveTabNo][i])
                {
                    case 0:
                        i++;
                        break;
                    case 1:
                        //ライブデータ送信
                        InstallCheck[ActiveTabNo][i] = 0;
                        sys.setSoftLive(ActiveTabNo, SoftSetArray[ActiveTabNo][i].getItemName(), true);
                        sys.equipItem(SoftSetArray[ActiveTabNo][i].getItemId(),true);
                        MenuLiveSet();
                        i++;
                        break;
                    case 2:
                        //ライブデータ送信
                        sys.setSoftLive(ActiveTabNo, SoftSetArray[ActiveTabNo][i].getItemName(), false);
                        sys.unEquipItem(SoftSetArray[ActiveTabNo][i].getItemId());

                        MenuLiveSet();


                        //こんな感じで消す
                        if (i == 25)
                        {
                            SoftSetArray[ActiveTabNo][25] = null;
                            LiveDataLocal[ActiveTabNo][25] = -1;
                            i++;
                        }
                        else
                        {
                            for (int k = i; k < 25; k++)
                            {
                                //詰める
                                SoftSetArray[ActiveTabNo][k] = SoftSetArray[ActiveTabNo][k + 1];
                                InstallCount[ActiveTabNo][k] = InstallCount[ActiveTabNo][k + 1];
                                InstallCheck[ActiveTabNo][k] = InstallCheck[ActiveTabNo][k + 1];
                                SoftSetIconImage[ActiveTabNo][k] = SoftSetIconImage[ActiveTabNo][k + 1];
                                EquipPosition[ActiveTabNo][k] = EquipPosition[ActiveTabNo][k + 1];
                                LiveDataLocal[ActiveTabNo][k] = LiveDataLocal[ActiveTabNo][k + 1];
                            }
                        }
                        break;
                }
            }
            else
            {
                i++;
            }
        }
    }

    //各メニューライブ状態処理
    private void MenuLiveSet()
    {
        //skull live check
        if (sys.isSoftLive(ActiveTabNo,ItemDatabaseSystem.ItemNames.Skull))
        {
            sys.setMenuLive(MENUOBJECT.skull, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.skull, false);
        }

        //mantra live check
        if (sys.isSoftLive(ActiveTabNo, ItemDatabaseSystem.ItemNames.Mantra))
        {
            sys.setMenuLive(MENUOBJECT.mantra, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.mantra, false);
        }

        //report live check
        if (sys.isSoftLive(ActiveTabNo, ItemDatabaseSystem.ItemNames.Research))
        {
            sys.setMenuLive(MENUOBJECT.report, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.report, false);
        }

        //book live check
        if (sys.isSoftLive(ActiveTabNo, ItemDatabaseSystem.ItemNames.RBook))
        {
            sys.setMenuLive(MENUOBJECT.book, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.book, false);
        }

        //text live check
        if (sys.isSoftLive(ActiveTabNo, ItemDatabaseSystem.ItemNames.TextTrax))
        {
            sys.setMenuLive(MENUOBJECT.text, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.text, false);
        }

        //music live check
        if (sys.isSoftLive(ActiveTabNo, ItemDatabaseSystem.ItemNames.EngaMusica))
        {
            sys.setMenuLive(MENUOBJECT.music, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.music, false);
        }

        //snap live check
        if (sys.isSoftLive(ActiveTabNo, ItemDatabaseSystem.ItemNames.Snapshots))
        {
            sys.setMenuLive(MENUOBJECT.snap, true);
        }
        else
        {
            sys.setMenuLive(MENUOBJECT.snap, false);
        }
    }



    //******MENUOBJAppBase用関数********
    override public MENUOBJECT leftSlide()
    {
        //ここではslideEnd時の直前の処理を呼んではいけません
        //該当処理は"restart()の直前""end()の直前"直前が対象なのでSlideSystemにて行われます。

        InstallFinish();//ちょーひつよーっ


        sta = 83;
        SystemLiveDataSet();
        scroll_count = 10;
        scroll_pos = 0f;



        return sys.getLeftSideMenu(MENUOBJECT.app);
    }
    /// <summary>
    /// Mirror of leftSlide: state 82 moves the page left and the menu to the right is returned.
    /// </summary>
    override public MENUOBJECT rightSlide()
    {
        //ここではslideEnd時の直前の処理を呼んではいけません
        //該当処理は"restart()の直前""end()の直前"直前が対象なのでSlideSystemにて行われます。
        InstallFinish();//ちょーひつよーっ
        sta = 82;
        SystemLiveDataSet();
        scroll_count = 10;
        scroll_pos = 0f;


        return sys.getRightSideMenu(MENUOBJECT.app);
    }
    override public void setAdjust(int lr)
    {
        // Read by the next StartSwitch to choose the slide-in.
        scroll = lr;
    }
    /// <summary>
    /// One-time setup: loads the page canvas, registers this object as the app menu, creates the
    /// trail images, markers, combination lights and bar segments, allocates the per-set arrays and
    /// clears first.
    /// </summary>
    override public void Init()
    {
        if (first)
        {
            // The canvas is created inactive; StartSwitch activates it and the teardown states
            // deactivate it again.
            m_obj = (GameObject)Instantiate(Resources.Load("Draderia/menusoftCanvas"), Vector3.zero, Quaternion.identity);
            m_obj.transform.SetParent(this.transform, false);

            m_obj.SetActive(false);
            m_obj.GetComponent<Canvas>().sortingOrder = 0;

            sys.setMenuObject(this, MENUOBJECT.app);
            transform.SetParent(sys_obj.transform, false);

            GameObject soft_base = m_obj.transform.Find("SoftBase").gameObject;
            SoftBase = soft_base.GetComponent<RectTransform>();
            e_obj = SoftBase.transform.Find("equip").gameObject;

            mb_obj = SoftBase.transform.Find("Window2").gameObject;
            mb_obj = mb_obj.transform.Find("MemoryBar").gameObject;


            L2Core = sys.getL2SystemCore();
            con = m_obj.GetComponent<SoftWearMenuController>();
            con.setL2System(sys);

            //残像作ってる
            for (int i = 0; i < 3; i++)
            {
                cursol_trail[i] = (GameObject)Instantiate(con.cursol_trail.gameObject, con.cursol.transform.position, Quaternion.identity);
                cursol_trail[i].transform.SetParent(m_obj.transform, false);
                cursol_trail[i].SetActive(false);
                // Each copy keeps the cursor image's colour with alpha scaled by 0.7, 0.4 and 0.2,
                // so trail images further back are fainter.
                var img = cursol_trail[i].GetComponentInChildren<Image>();
                Color buf_c = img.color;
                buf_c.a *= trail_alpha[i];
                img.color = buf_c;
            }
            //EquipMarkerの作成
            for (int i = 0; i < 4; i++)
            {
                for (int k = 0; k < 6; k++)
                {
                    // Markers and lights are placed over their grid icons and parented under the
                    // equip object.
                    Equip_Marker[i * 6 + k] = (GameObject)Instantiate(EquipMark, con.iconField[i].icons[k].transform.position, Quaternion.identity);
                    //set parent
                    Equip_Marker[i * 6 + k].transform.SetParent(e_obj.transform, false);
                    Equip_Marker[i * 6 + k].transform.position = con.iconField[i].icons[k].transform.position;
                    Equip_Marker[i * 6 + k].SetActive(false);
                    CombLight[i * 6 + k] = (GameObject)Instantiate(IconFlashLight, con.iconField[i].icons[k].transform.position, Quaternion.identity);
                    //set parent
                    CombLight[i * 6 + k].transform.SetParent(e_obj.transform, false);
                    Vector3 buffpos = con.iconField[i].icons[k].transform.position;
                    // Each combination light sits 16 units right of and 16 units below its icon's
                    // position.
                    buffpos.x += 16;
                    buffpos.y -= 16;
                    CombLight[i * 6 + k].transform.position = buffpos;
                }
            }
            //MemoryBarのStart処理
            for (int i = 0; i < 26; i++)
            {
                // Segments are created hidden and parented under the memory bar object;
                // RefreshMemoryBar shows and places them.
                MemoryBarIcon[i] = (RectTransform)Instantiate(con.membar, new Vector3(0, -30, 0), Quaternion.identity);
                //set parent
                MemoryBarIcon[i].transform.SetParent(mb_obj.transform, false);
                MemoryBarIcon[i].gameObject.SetActive(false);
            }
            //MemoryBar over display用
            MemoryBarOver = (RectTransform)Instantiate(con.membar, new Vector3(0, -30, 0), Quaternion.identity);
            //set parent
            MemoryBarOver.transform.SetParent(mb_obj.transform, false);
            Image over_main_img = MemoryBarOver.GetComponentInChildren<Image>();
            // The over-limit segment uses MemBar[4] and hides its icon child, since it marks a
            // range rather than a program.
            over_main_img.sprite = con.MemBar[4];
            var del_over_img = over_main_img.transform.Find("icon").gameObject;
            del_over_img.SetActive(false);

            MemoryBarOver.gameObject.SetActive(false);

            ActiveTab_flg = false;
            ActiveTab_AnimetionCount = 0;
            ActiveTabNo = sys.isNowSoftSet();

            SoftSetArray = new ItemData[3][];
            InstallCheck = new int[3][];
            InstallCount = new float[3][];
            InstallSpeed = new float[3][];
            SoftSetIconImage = new Image[3][];
            EquipPosition = new int[3][];
            FlashCheck = new bool[3][];//アイコンの明滅

            LiveDataLocal = new int[3][];
            LiveDataLocal_wk = new int[3][];

            for (int j = 0; j < 3; j++)
            {
                // 26 slots per set, two more than the 24 grid cells.
                SoftSetArray[j] = new ItemData[26];//ItemDataだけを入れておく
                InstallCheck[j] = new int[26];//0:未起動 1:起動中 2:アンインストール中
                InstallCount[j] = new float[26];
                InstallSpeed[j] = new float[26];
                SoftSetIconImage[j] = new Image[26];
                EquipPosition[j] = new int[26];//EquipPositionを参照して現在インストール中のものか、ローディング中かを判別する。記録される値は ( icon_y * 6 + icon_x )。
                FlashCheck[j] = new bool[26];//アイコンの明滅

                LiveDataLocal[j] = new int[26];
                // The exchange buffers hold only 24 entries, the size of the system's live data.
                LiveDataLocal_wk[j] = new int[24];

                for (int i = 0; i < 26; i++)
                {

                    SoftSetArray[j][i] = null;//ItemDataだけを入れておく
                    InstallCheck[j][i] = 0;//0:未起動 1:起動中 2:アンインストール中
                    InstallCount[j][i] = 0;
                    InstallSpeed[j][i] = 0;
                    SoftSetIconImage[j][i] = null;
                    EquipPosition[j][i] = 0;//EquipPositionを参照して現在インストール中のものか、ローディング中かを判別する。記録される値は ( icon_y * 6 + icon_x )。
                    FlashCheck[j][i] = false;//アイコンの明滅
                    LiveDataLocal[j][i] = -1;
                }
                for (int i = 0; i < 24; i++)
                {
                    LiveDataLocal_wk[j][i] = -1;
                }
            }

            //アイコン明滅用
            over_alpha = 0.8f;
            // Starts the over-limit pulse at 0.8 fading down.
            over_step = -0.025f;
            flash_cnt = 0;

            //タブ下矢印用
            MenuSelectArrowSC[0] = con.TabArrow[0].gameObject.GetComponent<MenuSelectArrow>();
            MenuSelectArrowSC[1] = con.TabArrow[1].gameObject.GetComponent<MenuSelectArrow>();

            SetSoftSetNull();

            // Marks this menu page itself as available.
            sys.setMenuLive(MENUOBJECT.app, true);

            tmptext = SoftBase.transform.Find("Window2").transform.Find("TextType").GetComponent<TextMeshProUGUI>();

            // From here on StartSwitch does its work and Init does nothing.
            first = false;
        }

    }
    override public void Hit()
    {
    }
    override public void Final()
    {
    }
    override public void pause(int level)//強制解除系の関数
    {
    }
    override public void setMess(int mess)
    {
        return;
    }
}
