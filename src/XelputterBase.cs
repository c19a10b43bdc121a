/*
 * Drives a slide-in panel that lists posts from the system's post store, newest first, five rows
 * at a time with a cursor, and an enlarged view for reading one post. Init builds the canvas once
 * and wires up the seven row objects. StartSwitch loads the posts and fills the rows each time the
 * menu is entered. Farst is a per-frame state machine held in sta: it slides the panel in and out,
 * moves the cursor, scrolls the list and opens the detail view, and EndSwitch puts everything
 * back. The five visible rows sit between a spare row above and one below; a spare is filled
 * before a scroll animation glides the list by one row, and then all five rows are rewritten.
 * PosSet carries the horizontal slide offset, which both the panel position and the row widths
 * follow.
 */
using UnityEngine;
using UnityEngine.UI;

public class XelputterBase : L2Menu.MenuObjBase
{
    /// <summary>
    /// Holds the references of the instantiated canvas and is set in Init, so every other method
    /// needs Init to have run first.
    /// </summary>
    private XelputterController con;
    private L2SystemCore L2Core;

    /// <summary>
    /// Slot 0 is a spare row 64 units above the first visible row, slots 1 to 5 are the visible
    /// rows, and slot 6 is a spare row below them.
    /// </summary>
    public GameObject[] TweetObj = new GameObject[7];
    public GameObject TweetObj_L;

    /// <summary>
    /// Scripts of the seven rows, at the same indices as TweetObj.
    /// </summary>
    private XelputterMainSC[] XelMainSc = new XelputterMainSC[7];
    private XelputterMainSC XelMainSc_L;

    private int MesStart;
    /// <summary>
    /// Horizontal slide offset of the panel: 540 is fully aside and 0 is fully open.
    /// </summary>
    public float PosSet = 540f;
    private float PosSet_y;
    /// <summary>
    /// Cursor row within the visible rows, from 0 to 4; the selected post is
    /// xelSource[XelMessageFirst - cursol_y].
    /// </summary>
    private int cursol_y;
    L2Menu.XELPTTERDATA[] xelSource;
    private int xelcount;
    private float vertical_size;
    private float zzz;

    /// <summary>
    /// Index of the post shown in row 1; row n shows the post at XelMessageFirst - (n - 1).
    /// </summary>
    private int XelMessageFirst;
    private int XelMessageFocus;
    private int XelMessageEnd;
    private int XelDrawFirst;

    /// <summary>
    /// Vertical offset of the row container. It rests at -64, rises to 0 to bring row 6 into view,
    /// and falls to -128 to bring row 0 into view.
    /// </summary>
    private float ScrollPos;
    private float[] TweetSize = new float[7];
    private float[] TweetPos = new float[7];

    /// <summary>
    /// Detail-view scroll: ContentsSize is the enlarged post's height, ContentsEnd is how far it
    /// overflows the 320-unit window, and ContentsStart is the current scroll amount, from 0 to
    /// ContentsEnd.
    /// </summary>
    private float ContentsSize;
    private float ContentsPos;
    private float ContentsEnd;
    private float ContentsStart;

    /// <summary>
    /// Cursor glide: the counter goes from 0 to 1 in steps of 0.5 while the cursor is lerped from
    /// CursolSrcPos to CursolDstPos.
    /// </summary>
    private bool CursolMoveFlg;
    private float CursolMoveCounter;
    private float CursolSrcPos;
    private float CursolDstPos;
    private float MaskWindow;
    /// <summary>
    /// Frames left before the detail view finishes opening.
    /// </summary>
    private int Mask_count;
    /// <summary>
    /// Extra horizontal offset added to every panel position, set through Set_XelGeta.
    /// </summary>
    private float Geta_X;

    public Sprite[] SpritesIcon;

    //=========================================================
    //
    //
    //=========================================================
    public override void StartSwitch()
    {
        Vector3 k2 = Vector3.zero;
        // Init clears first, so nothing here runs until Init has run once.
        if (first == false)
        {

            ScrollPos = -64.0f;

            XelMessageFocus = 0;
            XelMessageFirst = 0;

            cursol_y = 0;
            ContentsPos = 0.0f;
            PosSet_y = 382.0f;

            //表示するつぶやきデータ
            xelSource = sys.getXelptterData();
            //つぶやきリストのカウント
            xelcount = sys.getXeleptterStuckCount();

            XelMessageEnd = xelcount - 5;
            if (XelMessageEnd < 0)
            {
                XelMessageEnd = 0;
            }

            // The last entry of the store is the newest, so the list opens with that entry in row
            // 1 and the cursor on it.
            XelMessageFocus = xelcount - 1;
            XelMessageFirst = xelcount - 1;

            int tempdc = 0;
            int tempdc2 = xelcount;
            if (xelcount != 0)
            {
                if (xelcount > 5)
                {
                    tempdc = 5;
                }
                else
                {
                    tempdc = xelcount;
                }
                XelDrawFirst = xelcount - 1;

                // Rows 1 to 5 are stacked 64 units apart from 382 downward, each taking the next
                // older post. With 3 posts, rows 1 to 3 get entries 2, 1 and 0, and rows 4 and 5
                // are hidden.
                for (int co = 0; co < 5; co++)
                {
                    if (co < tempdc)
                    {
                        TweetObj[co + 1].gameObject.SetActive(true);

                        k2.Set(0, (float)PosSet_y, 0);
                        TweetObj[co + 1].transform.localPosition = k2;

                        XelMainSc[co + 1].TextSet(SpritesIcon,xelSource[tempdc2 - 1]);
                        XelMainSc[co + 1].SetWidthSize(540.0f);
                        XelMainSc[co + 1].SetBascSc(this.gameObject);

                        PosSet_y -= 64.0f;
                        tempdc2--;
                        if (tempdc2 < 0)
                        {
                            tempdc2 = 0;
                        }

                    }
                    else
                    {
                        TweetObj[co + 1].gameObject.SetActive(false);

                    }

                }
                // With five or more posts, spare row 6 is placed just below row 5; AfterTextSet
                // replaces its text before it is scrolled into view.
                if (xelcount > 4)
                {
                    TweetObj[6].gameObject.SetActive(true);
                    k2.Set(0, (float)PosSet_y, 0);
                    TweetObj[6].transform.localPosition = k2;


                    XelMainSc[6].TextSet(SpritesIcon, xelSource[0]);
                    XelMainSc[6].SetWidthSize(540.0f);
                    XelMainSc[6].SetBascSc(this.gameObject);
                }

                // Spare row 0 sits 64 units above row 1, so moving the container down by 64 puts
                // it exactly where row 1 was; BeforeTextSet refills it first.
                TweetObj[0].gameObject.SetActive(true);
                k2.Set(0, 446.0f, 0);
                TweetObj[0].transform.localPosition = k2;

                XelMainSc[0].TextSet(SpritesIcon, xelSource[0]);
                XelMainSc[0].SetWidthSize(540.0f);
                XelMainSc[0].SetBascSc(this.gameObject);
            }
            else
            {
                // With no posts every row, the spares included, is hidden, and the later states
                // skip all row and cursor work.
                for (int co = 0; co < 7; co++)
                {
                    TweetObj[co].gameObject.SetActive(false);
                }
            }

            // The panel starts aside at 540 plus the offset and the list at its resting offset;
            // state 1 then waits for the open key.
            k2.Set( 540.0f + Geta_X, 0.0f, 575.0f);
            con.Xel_Plane.transform.localPosition = k2;


            k2.Set( 0, (float)ScrollPos, 0);
            con.Xel_Base.transform.localPosition = k2;

            sta = 1;
            con.Cursol.SetActive(false);
            con.LPanelBlack.SetActive(false);
            con.sc_bar.gameObject.SetActive(false);
            con.sc_bar_l.gameObject.SetActive(false);
            
            con.HelpBar1.SetActive(false);
            con.HelpBar2.SetActive(false);

            MaskWindow = 220.0f;

            m_obj.SetActive(true);


        }
    }

    //=========================================================
    //
    //
    //=========================================================
    public override void EndSwitch()
    {
        // The panel slides in with or without posts, so it is always put back aside.
        PosSet = 540.0f;
        sys.delSysFlag(L2Base.SYSTEMFLAG.XELPTTERON);

        Vector3 k2 = Vector3.zero;
        k2.Set(PosSet + Geta_X, 0.0f, 575.0f);
        con.Xel_Plane.transform.localPosition = k2;

        // With no posts the cursor, the rows and the enlarged view were never shown, so only the
        // common teardown runs.
        if (xelcount != 0)
        {
            con.Cursol.SetActive(false);
            con.sc_bar.gameObject.SetActive(false);

            if (xelcount != 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (i < xelcount)
                    {
                        // Returns each filled row to the widths of the hidden panel, matching
                        // PosSet 540.
                        XelMainSc[i + 1].ChengeWidth(PosSet);

                    }
                }
            }
            // Closes the highlight on the selected row in case the detail view was open.
            XelMainSc[cursol_y + 1].ChangeSubMenu(false);
            con.Panel_L.SetActive(false);
            con.LPanelBlack.SetActive(false);
        }

        m_obj.SetActive(false);
        con.HelpBar1.SetActive(false);
        con.HelpBar2.SetActive(false);
        sys.drawPauseHelpBar(true);
        // State 100 keeps the canvas hidden on later Farst calls.
        sta = 100;

    }

    //=========================================================
    //
    //
    //=========================================================
    public override L2Menu.MENUOBJECT leftSlide()
    {
        // Sliding left from this menu leads to the report menu and sliding right to the item menu.
        return L2Menu.MENUOBJECT.report;
    }
    //=========================================================
    //
    //
    //=========================================================
    public override L2Menu.MENUOBJECT rightSlide()
    {
        return L2Menu.MENUOBJECT.item;
    }

    //=========================================================
    //
    //
    //=========================================================
    public override void Init()
    {
        const string _resourcepass = "Draderia/xelputterCanvas";
        // Runs once. Clearing first at the end is also what lets StartSwitch proceed.
        if (first)
        {
            m_obj = (GameObject)Instantiate(Resources.Load(_resourcepass),
                                                            Vector3.zero,
                                                            Quaternion.identity);

            m_obj.transform.SetParent(transform, false);
            m_obj.SetActive(false);

            m_obj.GetComponent<Canvas>().sortingOrder = 0;

            sys.setMenuObjectNF(this, 2);

            this.transform.SetParent(sys_obj.transform, false);

            L2Core = sys.getL2SystemCore();
            con = m_obj.GetComponent<XelputterController>();
            Geta_X = 0.0f;

            Vector3 kn2 = Vector3.zero;
            kn2.Set(Geta_X, 0.0f, 575.0f);
            con.Xel_Plane.transform.localPosition = kn2;


            xelSource = sys.getXelptterData();

            // Moves the seven row objects under Xel_Base so that shifting that one container
            // scrolls them all together; each row script is given the system reference.
            for (int i = 0; i < 7; i++)
            {
                TweetObj[i] = con.TweetMainObject[i];
                TweetObj[i].transform.SetParent(con.Xel_Base.transform, false);
                XelMainSc[i] = TweetObj[i].GetComponent<XelputterMainSC>();
                XelMainSc[i].SetSystem(sys);
            }
            // The enlarged row lives under its own container, Xel_Base_L, which the detail view
            // scrolls separately.
            TweetObj_L = con.TweetMainObjectL;
            TweetObj_L.transform.SetParent(con.Xel_Base_L.transform, false);
            XelMainSc_L = TweetObj_L.GetComponent<XelputterMainSC>();
            XelMainSc_L.SetSystem(sys);

            con.Panel_L.SetActive(false);

            // The loaded sprites are handed to every TextSet and TextSetUp call.
            SpritesIcon = Resources.LoadAll<Sprite>("Textures/xel_icon");


            first = false;
            con.HelpBar1.SetActive(false);
            con.HelpBar2.SetActive(false);
        }
    }

    //=========================================================
    //
    //
    //=========================================================
    public override bool Farst()
    {
        // Called once per frame. temp_cursol keeps the cursor row from before this frame's input,
        // so a change can start the glide further down.
        XelMessageFocus = XelMessageFirst - cursol_y;
        int temp_cursol = cursol_y;
        Vector3 k2 = Vector3.zero;
        switch (sta)
        {
            //表示
            case 0:
                break;

            //待機中(タイミングを計って開く)
            case 1:
                // Opens only on a press of the slide key while the SEIHAIMON flag is clear; the
                // XELPTTERON flag stays set until the panel has closed again.
                if(sys.getSysFlag(L2Base.SYSTEMFLAG.SEIHAIMON) == 0 && sys.getL2Keys(L2Base.L2KEYS.rslide, L2Base.KEYSTATE.DOWN) == true)
                {
                    sta = 2;
                    
                    PosSet = 540.0f;

                    sys.setSysFlag(L2Base.SYSTEMFLAG.XELPTTERON);

                    sys.outLeftInfoBar(0);
                    sys.outRightInfoBar(0);

                    L2Core.seManager.playSE(null, 144);
                    con.HelpBar1.SetActive(true);
                    sys.drawPauseHelpBar(false);
                }
                break;

            //パネル展開
            case 2:
                // Slides 64 units per frame: from 540 it reaches 28 on the eighth frame and is
                // clamped to 0 on the ninth, which finishes the opening.
                PosSet -= 64.0f;
                if(PosSet < 0) {
                    PosSet = 0.0f;
                    sta = 3;
                    sys.setLeftInfoBar(sys.getMojiText(false, "system", "slideDialog3", GarvoZa.mojiScriptType.system));
                    if(xelcount > 5)
                    {
                        con.sc_bar.gameObject.SetActive(true);
                        // The thumb size is the visible share of the list, so 20 posts give 5 / 20
                        // = 0.25.
                        con.sc_bar.size = 5.0f / ((float)xelcount);
                        con.sc_bar.value = 0.0f;
                    }

                    if (xelcount != 0)
                    {
                        con.Cursol.SetActive(true);
                        Vector3 j2 = con.Cursol.transform.localPosition;
                        // Cursor rows are 64 units apart with row 0 at 320, so row 2 is at 192.
                        j2.y = (float)(cursol_y * -64.0f + 320.0f);
                        con.Cursol.transform.localPosition = j2;
                    }
                }

                // The panel position and the row widths follow PosSet on every frame of the slide.
                k2.Set(PosSet + Geta_X, 0.0f, 575.0f);
                con.Xel_Plane.transform.localPosition = k2;
                if (xelcount != 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        if (i < xelcount)
                        {
                            XelMainSc[i + 1].ChengeWidth(PosSet);

                        }
                    }
                }
                break;

            //つぶやきをことをテキスト表示
            case 3:
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT) == true)
                {
                    if(xelcount != 0)
                    {
                        L2Core.seManager.playSE(null, 18);
                        cursol_y= cursol_y-1;
                        // Moving above row 0 keeps the cursor there and shifts the window one post
                        // newer. At the newest post nothing scrolls; otherwise row 0 is filled and
                        // state 8 animates the shift.
                        if (cursol_y < 0)
                        {

                            cursol_y = 0;
                            XelMessageFirst +=1;
                            if (XelMessageFirst >= xelcount)
                            {
                                XelMessageFirst = xelcount - 1;
                            }
                            else
                            {
                                BeforeTextSet();
                                sta = 8;
                            }
                        }
                        ScrollBarRefresh();
                    }
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT) == true)
                {
                    if (xelcount != 0)
                    {
                        L2Core.seManager.playSE(null, 18);
                        cursol_y= cursol_y+1;
                        // The cursor cannot pass the last post, so with three posts it stops at
                        // row 2.
                        if (cursol_y > xelcount - 1)
                        {
                            cursol_y = xelcount - 1;
                        }
                        else
                        {
                            // Past row 4 the cursor stays put and the window shifts one post
                            // older. XelMessageFirst is held at 4 or more, so row 5 never reads
                            // below entry 0. With 8 posts, XelMessageFirst goes from 7 to 6 and
                            // row 6 receives entry 2 before state 7 scrolls it in.
                            if (cursol_y > 4)
                            {
                                cursol_y = 4;
                                XelMessageFirst -= 1;
                                if(XelMessageFirst < 4)
                                {
                                    XelMessageFirst = 4;
                                }
                                else
                                {
                                    AfterTextSet();
                                    sta = 7;
                                }

                            }
                        }
                        ScrollBarRefresh();
                    }
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.lslide, L2Base.KEYSTATE.DOWN) == true)
                {
                    sta = 4;
                    PosSet = 0.0f;
                    con.Cursol.SetActive(false);
                    con.sc_bar.gameObject.SetActive(false);
                    L2Core.seManager.playSE(null, 145);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.outLeftInfoBar(0);
                    
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN) == true)
                {
                    sta = 4;
                    PosSet = 0.0f;
                    con.Cursol.SetActive(false);
                    con.sc_bar.gameObject.SetActive(false);
                    L2Core.seManager.playSE(null, 145);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.outLeftInfoBar(0);
                }

                // Opens the post under the cursor in the enlarged row and marks it read. The
                // window starts at a height of -220 with the content near the top, and state 5
                // finishes the layout after 10 frames.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN) == true)
                {
                    if(xelcount != 0)
                    {


                        XelMainSc[cursol_y + 1].ChangeSubMenu(true);

                        con.Panel_L.SetActive(true);
                        con.LPanelBlack.SetActive(true);

                        XelMainSc_L.TextSetUp(SpritesIcon, xelSource[XelMessageFirst - cursol_y]);
                        xelSource[XelMessageFirst - cursol_y].readflag = true;
                       
                        TweetObj_L.SetActive(true);
                        XelMainSc_L.ChangeSubMenuR(1.0f);

                        MaskWindow = -220.0f;
                        RectTransform rt = con.Panel_L.GetComponent<RectTransform>();
                        Vector2 size = rt.sizeDelta;
                        size.y = MaskWindow;
                        rt.sizeDelta = size;

                        ContentsPos = 0.0f;
                        RectTransform xel_Base_L = con.Xel_Base_L.GetComponent<RectTransform>();
                        Vector3 now = xel_Base_L.localPosition;
                        now.y = ContentsPos - 4.0f;
                        xel_Base_L.localPosition = now;
                        Mask_count = 10;

                        L2Core.seManager.playSE(null, 144);
                        // MSDNTCANCEL stays set while the detail view is open and is cleared on
                        // each path in state 6 that closes it.
                        sys.setSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                        con.HelpBar1.SetActive(false);
                        con.HelpBar2.SetActive(true);
                        sta = 5;
                    }
                }

                if (temp_cursol != cursol_y)
                {
                    // Starts a two-frame glide between the old and new cursor rows. A scroll at an
                    // edge leaves cursol_y unchanged and so starts no glide.
                    CursolMoveFlg = true;
                    CursolMoveCounter = 0.0f;
                    CursolSrcPos = (float)(temp_cursol * -64.0f + 320.0f);
                    CursolDstPos = (float)(cursol_y * -64.0f + 320.0f);

                }

                if(CursolMoveFlg)
                {
                    // Moving from row 0 to row 1, the cursor goes from 320 to 288 at counter 0.5,
                    // then to 256 at counter 1.
                    CursolMoveCounter += 0.5f;
                    if(CursolMoveCounter >= 1.0f)
                    {
                        CursolMoveCounter = 1.0f;
                        CursolMoveFlg = false;
                    }

                    Vector3 j1 = con.Cursol.transform.localPosition;
                    j1.y = CursolMoveCounter * CursolDstPos + ( 1.0f - CursolMoveCounter ) * CursolSrcPos;
                    con.Cursol.transform.localPosition = j1;
                }

                break;

            //パネル収納
            case 4:
                // Slides back out 64 units per frame; on reaching 540 the info bars are restored
                // and state 1 waits again.
                PosSet += 64.0f;
                if (PosSet > 540.0f)
                {
                    PosSet = 540.0f;
                    sys.delSysFlag(L2Base.SYSTEMFLAG.XELPTTERON);
                    con.HelpBar1.SetActive(false);
                    sys.drawPauseHelpBar(true);

                    // The left info bar text depends on the isHolyGrail, getHolyLive and ONGURDIAN
                    // checks, while the right bar is restored in every case.
                    if(sys.isHolyGrail() == true)
                    {
                        //プレイアブル判定
                        if (sys.getHolyLive() == true && sys.checkSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) == 0){
                            sys.setLeftInfoBar(sys.getMojiText(false, "system", "slideDialog2", GarvoZa.mojiScriptType.system));
                        }
                        else
                        {
                            sys.setLeftInfoBar(sys.getMojiText(false, "system", "itemDialog6", GarvoZa.mojiScriptType.system));
                        }
                    }
                    sys.setRightInfoBar(sys.getMojiText(false, "system", "slideDialog1", GarvoZa.mojiScriptType.system));
                    sta = 1;
                }

                k2.Set(PosSet + Geta_X, 0.0f, 575.0f);
                con.Xel_Plane.transform.localPosition = k2;
                if (xelcount != 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        if (i < xelcount)
                        {
                            XelMainSc[i + 1].ChengeWidth(PosSet);

                        }
                    }
                }
                break;

            //詳細表示へ
            case 5:
                // Counts down from the 10 set on confirm. For nine frames the content is held at
                // -564, below the window; on the tenth frame the window opens to 320 and the
                // content height is measured.
                Mask_count -= 1;
                if (Mask_count == 0)
                {
                    MaskWindow = 320.0f;

                    // ChangeSubMenuR returns the enlarged post's height, and ContentsEnd is its
                    // overflow, so a height of 500 gives 180 units of scroll.
                    ContentsSize = XelMainSc_L.ChangeSubMenuR(1.0f);
                    ContentsEnd = ContentsSize - 320.0f;
                    ContentsStart = 0.0f;

                    RectTransform rt = con.Panel_L.GetComponent<RectTransform>();
                    Vector2 size = rt.sizeDelta;
                    size.y = MaskWindow;
                    rt.sizeDelta = size;

                    Vector3 pos = rt.transform.localPosition;
                    pos.y = -168.0f;
                    rt.transform.localPosition = pos;

                    // The side bar appears only when the text overflows, and its thumb is the
                    // visible share, so a height of 640 gives 320 / 640 = 0.5.
                    if (ContentsSize > 320.0f)
                    {
                        con.sc_bar_l.gameObject.SetActive(true);
                        con.sc_bar_l.size = 320.0f / ContentsSize;
                        con.sc_bar_l.value = 0.0f;
                    }
                    else
                    {
                        con.sc_bar_l.gameObject.SetActive(false);
                    }
                    sta = 6;
                }
                else
                {
                    ContentsPos = -560.0f;
                    RectTransform xel_Base_L = con.Xel_Base_L.GetComponent<RectTransform>();
                    Vector3 now = xel_Base_L.localPosition;
                    now.y = ContentsPos - 4.0f;
                    xel_Base_L.localPosition = now;
                }
                break;

            //詳細表示
            case 6:
                // Scrolling needs an overflow. Holding up or down moves the content up to four
                // units per frame, one at a time, with the bar at ContentsStart / ContentsEnd; 6
                // of 12 gives 0.5. The content moves relative to where state 5 left it.
                if(ContentsEnd > 0.0f)
                {
                    if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL) == true)
                    {
                        for(int i = 0; i < 4; i++)
                        {
                            if(ContentsStart < ContentsEnd)
                            {
                                ContentsStart += 1.0f;
                                RectTransform xel_Base_L = con.Xel_Base_L.GetComponent<RectTransform>();
                                Vector3 now = xel_Base_L.localPosition;
                                now.y = now.y + 1.0f;
                                xel_Base_L.localPosition = now;
                                con.sc_bar_l.value = ContentsStart / ContentsEnd;
                            }
                            else
                            {
                                // At the end the bar is pinned to its limit, so the leftover steps
                                // of the frame change nothing else.
                                con.sc_bar_l.value = 1.0f;
                            }
                        }

                    }
                    else if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL) == true)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (ContentsStart > 0.0f)
                            {
                                ContentsStart -= 1.0f;
                                RectTransform xel_Base_L = con.Xel_Base_L.GetComponent<RectTransform>();
                                Vector3 now = xel_Base_L.localPosition;
                                now.y = now.y - 1.0f;
                                xel_Base_L.localPosition = now;
                                con.sc_bar_l.value = ContentsStart / ContentsEnd;
                            }
                            else
                            {
                                con.sc_bar_l.value = 0.0f;
                            }
                        }

                    }

                }


                // Confirm and cancel both close only the detail view and return to the list.
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN) == true)
                {
                    XelMainSc[cursol_y + 1].ChangeSubMenu(false);
                    con.Panel_L.SetActive(false);
                    con.LPanelBlack.SetActive(false);

                    L2Core.seManager.playSE(null, 145);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    con.HelpBar1.SetActive(true);
                    con.HelpBar2.SetActive(false);
                    sta = 3;
                }

                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN) == true)
                {
                    XelMainSc[cursol_y + 1].ChangeSubMenu(false);
                    con.Panel_L.SetActive(false);
                    con.LPanelBlack.SetActive(false);
                    L2Core.seManager.playSE(null, 145);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    con.HelpBar1.SetActive(true);
                    con.HelpBar2.SetActive(false);

                    sta = 3;
                }

                // lslide closes the detail view and starts sliding the whole panel out in one
                // step.
                if (sys.getL2Keys(L2Base.L2KEYS.lslide, L2Base.KEYSTATE.DOWN) == true)
                {
                    XelMainSc[cursol_y + 1].ChangeSubMenu(false);
                    con.Panel_L.SetActive(false);
                    con.LPanelBlack.SetActive(false);
                    sta = 4;
                    PosSet = 0.0f;
                    con.Cursol.SetActive(false);
                    con.sc_bar.gameObject.SetActive(false);
                    con.HelpBar2.SetActive(false);
                    L2Core.seManager.playSE(null, 145);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    sys.outLeftInfoBar(0);
                }
                break;

            //表示の修正
            case 7:
                // Raises the list 8 units per frame from -64 to 0 over eight frames, bringing row
                // 6 into view. The container then snaps back to -64 and ReTextSet rewrites rows 1
                // to 5 for the new window, so the snap shows the same posts.
                ScrollPos += 8.0f;
                if(ScrollPos >= 0.0f)
                {
                    ScrollPos = -64.0f;
                    sta = 3;
                    ReTextSet();
                }
                k2.Set(0.0f, (float)ScrollPos, 0);
                con.Xel_Base.transform.localPosition = k2;
                break;

            //表示の修正
            case 8:
                // Mirror of state 7: lowers the list to -128 to bring row 0 into view, then snaps
                // back and rewrites the rows.
                ScrollPos -= 8.0f;
                if (ScrollPos <= -128.0f)
                {
                    ScrollPos = -64.0f;
                    sta = 3;
                    ReTextSet();
                }
                k2.Set(0.0f, (float)ScrollPos, 0);
                con.Xel_Base.transform.localPosition = k2;
                break;

            //終了
            case 100:
                m_obj.SetActive(false);
                sta = 100;
                break;

            //指定外動作
            default:
                print("エラーだってよ");
                break;
        }

        return true;
    }

    //=========================================================
    //
    //
    //=========================================================
    public override bool Back()
    {
        // Back reports true and changes no state.
        return true;
    }

    private void ScrollBarRefresh()
    {
        // The value runs from 0 at the newest window to 1 when row 5 reaches entry 0; with 9 posts
        // and XelMessageFirst at 6, (9 - 6 - 1) / 4 = 0.5. With five or fewer posts the bar is
        // left as it is.
        if (xelcount > 5)
        {
            float S = (1.0f / (xelcount - 5));
            float temp = (xelcount - XelMessageFirst - 1);
            con.sc_bar.value = S * temp;
        }
    }

    void ContentRead(int StartRead)
    {
        string sheet = "test";
        string name = "d";
        string src;
        int c_count = MesStart;

        // script_run may replace sheet and name through its ref parameters, so the text lookup
        // uses wherever the script ended.
        script_run(ref sheet, ref name);
        src = sys.getMojiText(true, sheet, name, GarvoZa.mojiScriptType.xelputter);
    }

    void ContentsWidthChenge(float d)
    {
        for (int i = 0; i < 5; i++)
        {
        }
    }

    private bool script_run(ref string sheet, ref string id_name)
    {
        try
        {


            int sheet_no;
            int id_name_no;

            // Each pass turns the sheet and ID into numbers in the xelputter script and runs that
            // line. runScriptLine can rewrite sheet and id_name, which steers the next pass, and a
            // false result ends the loop.
            while (true)
            {
                //名前からシート番号に直す
                sheet_no = sys.mojiSheetNameToNo(sheet, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));

                //IDからi番号に直す
                id_name_no = sys.mojiIdToNo(sheet, id_name, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));

                //スクリプトを実行、falseが出たら終了
                if (sys.runScriptLine(sys.getMojiScriptData(sheet_no, id_name_no, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter)),
                                                        sheet_no,
                                                        id_name_no,
                                                        ref sheet,
                                                        ref id_name) == false)
                {
                    break;
                }
               

            } 
        }
        catch (System.Exception)
        {
            // Any exception is printed and reported as false, leaving sheet and id_name as they
            // were when it was thrown.
            print("Xelputterスクリプトエラー");
            
            return false;
        }
        return true;

    }

    private void ResetPosition()
    {
        Vector3 k2 = Vector3.zero;
        int temp;
        temp = xelcount;

        if (xelcount > 5)
        {
            temp = 5;
        }

        // Stacks the filled rows from 382 downward by each row's measured height; heights of 64
        // and 96 put rows 1, 2 and 3 at 382, 318 and 222.
        PosSet_y = 382.0f;

        for (int i = 0; i < 5; i++)
        {
            if (i < temp)
            {
               k2.y =  PosSet_y;
               TweetObj[ i + 1 ].transform.localPosition = k2;
               XelMainSc[i + 1].GetContentsSize();
               PosSet_y -= XelMainSc[i + 1].GetContentsSize();
            }
        }
    }

    private void ReTextSet()
    {
        int count = XelMessageFirst;
        // Fills rows 1 to 5 from XelMessageFirst toward older posts; the count guard stops at
        // entry 0 when fewer than five remain.
        for (int i = 0; i < 5; i++)
        {
            if (count >= 0)
            {
                XelMainSc[i + 1].TextSet(SpritesIcon, xelSource[count], true);
                count--;
            }
        }

    }

    private void BeforeTextSet()
    {
        int count = XelMessageFirst;
        // Called right after XelMessageFirst moves one post newer, so row 0 gets the post that is
        // about to become row 1.
        XelMainSc[0].TextSet(SpritesIcon, xelSource[count], true);

    }

    private void AfterTextSet()
    {
        int count = XelMessageFirst;
        // Row 6 gets the post four below the new XelMessageFirst, which becomes row 5; the caller
        // keeps XelMessageFirst at 4 or more, so the index is never negative.
        count -= 4;
        XelMainSc[6].TextSet(SpritesIcon, xelSource[count], true);
    }

    public void Set_XelGeta(float g)
    {
        Vector3 k2 = Vector3.zero;
        // The offset is stored so that every later placement of the panel adds it.
        Geta_X = g;
        k2.Set(PosSet + Geta_X, 0.0f, 570.0f);
        con.Xel_Plane.transform.localPosition = k2;

    }
    //=========================================================
    //
    //
    //=========================================================
    public override void Hit() { }
    /// <summary>
    /// These overrides have empty bodies, so the base calls do nothing for this menu.
    /// </summary>
    public override void Final() { }
    public override void pause(int level) { }
    public override void setMess(int mess) { }
}
