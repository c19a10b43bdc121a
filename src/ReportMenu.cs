/*
 * Runs the report page of a menu: a list of up to twelve reports and a scrolling text view, driven
 * by the state value sta that Farst dispatches on each call. StartSwitch reads the report count
 * flag and unpacks the stored read bits into ReportRead, then picks an entry slide from the value
 * setAdjust stored. In state 1 the player moves a wrapping cursor and opens a report; ReportAction
 * marks it read and shows its text in state 2, and ReportCancel returns to the list. Leaving by a
 * side slide or EndSwitch packs ReportRead back into a bitmask through SetReportMemory. Init must
 * run first to build the canvas and cache the controller.
 */
using L2Menu;
using UnityEngine;

public class ReportMenu : MenuObjBase
{
    /// <summary>
    /// Entry direction set by setAdjust: 0 means no slide, 1 and 2 pick the two slide-in cases in
    /// StartSwitch.
    /// </summary>
    int scroll;
    /// <summary>
    /// Current horizontal offset of ReportBase during a slide, moved 80 units per Farst call.
    /// </summary>
    float scroll_pos;
    /// <summary>
    /// Calls left in a slide; it is set to 10, so a slide makes nine 80-unit steps and then
    /// finishes.
    /// </summary>
    int scroll_count;
    RectTransform ReportBase;
    ReportMenuController con;
    /// <summary>
    /// Read state per list row, index 0 being the first row; filled from and saved back to the
    /// packed value of getReportRead and setReportRead.
    /// </summary>
    bool[] ReportRead = new bool[12];
    /// <summary>
    /// Selected row, 0 to ReportCount-1; it also picks which reportText key is shown.
    /// </summary>
    int cursol_y;
    short ReportCount;
    bool onceCheck;
    /// <summary>
    /// Vertical scroll offset of the report text in state 2, clamped between 0 and the text's
    /// overflow height.
    /// </summary>
    float TextScrollPosition;
    /// <summary>
    /// Scratch copy of the packed read bits; 12 bits, with the highest of them belonging to row 0.
    /// </summary>
    int ReportMemory;
    L2SystemCore L2Core;

    public ReportMenu()
    {

    }
    public override void StartSwitch()
    {
        // first stays true until Init has built the canvas and controller, so nothing is set up
        // before then.
        if (first) return;

        //タグを開いた時に行う処理
        {
            sys.getFlag(sys.SeetNametoNo("00system"), "report-b", ref ReportCount);
            ReportMemory = sys.getReportRead();
            // Unpacks the 12 low bits from lowest upward into rows 11 down to 0; e.g. a value with
            // bits 11 and 0 set marks rows 0 and 11 read.
            for (int i = 0; i < 12; i++)
            {
                if ((ReportMemory & 1) == 1)
                {
                    ReportRead[11 - i] = true;
                }
                else
                {
                    ReportRead[11 - i] = false;
                }
                ReportMemory = ReportMemory / 2;
            }
            // With no reports the cursor is hidden, and state 1 ignores the movement and ok keys.
            if (ReportCount == 0)
            {
                con.cursol.gameObject.SetActive(false);
            }
            else
            {
                con.cursol.gameObject.SetActive(true);
                cursol_y = 0;
                // Rows are 26 units apart starting at y 125; row 3 sits at 125 - 78 = 47.
                con.cursol.transform.localPosition = new Vector3(-322, 125 - cursol_y * 26, 0);
            }

            // ReportRefresh branches on sta, so sta must be 1 before the call for it to draw the
            // list view.
            sta = 1;
            ReportRefresh();
            m_obj.SetActive(true);
        }
        //上下からのスクロールだった場合、演出を調整
        {
            //スクロールの設定を調整
            switch (scroll)
            {
                case 0:
                    // Without a slide the base is placed at rest at x 0, z 600 and input starts on
                    // the next call.
                    ReportBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 1;
                    break;
                case 2://下から
                    // Starts 800 units left of rest; state 80 adds 80 per call, reaching -80 after
                    // nine calls, and the tenth snaps to 0.
                    scroll_pos = -800;
                    ReportBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    sta = 80;
                    scroll_count = 10;
                    break;
                case 1://上から
                    // Mirror of the case above: starts at +800 and state 81 subtracts 80 per call
                    // before snapping to 0.
                    scroll_pos = 800;
                    ReportBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
        }
    }
    public override void EndSwitch()
    {
        // Clears MSDNTCANCEL, which ReportAction sets while a report is open; state 100 then saves
        // and hides the page on the next Farst call.
        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
        sta = 100;
    }

    public override MENUOBJECT leftSlide()
    {
        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
        // State 83 adds 80 per call from 0, and on the tenth call hides the page, saves the read
        // bits and calls callSlideEnd; the neighbour menu comes from sys.
        sta = 83;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getLeftSideMenu(MENUOBJECT.report);
    }
    public override MENUOBJECT rightSlide()
    {
        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
        // Same as leftSlide but state 82 moves the base the other way, subtracting 80 per call.
        sta = 82;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getRightSideMenu(MENUOBJECT.report);
    }

    public override void Init()
    {

        // Builds the UI only once; later calls do nothing.
        if (first)
        {
            // The loaded canvas stays hidden until StartSwitch shows it.
            m_obj = Instantiate(Resources.Load("Staff/reportCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
            m_obj.transform.SetParent(this.transform, false);
            m_obj.SetActive(false);
            m_obj.GetComponent<Canvas>().sortingOrder = 0;
            // Registered under MENUOBJECT.report, the same key passed to getLeftSideMenu and
            // getRightSideMenu.
            sys.setMenuObject(this, MENUOBJECT.report);
            transform.SetParent(sys_obj.transform, false);

            var ReportBasePre = m_obj.transform.Find("ReportBase").gameObject;
            ReportBase = ReportBasePre.GetComponent<RectTransform>();
            L2Core = sys.getL2SystemCore();
            // The controller supplies the cursor, list rows and text objects that every later
            // method uses.
            con = m_obj.GetComponent<ReportMenuController>();
            first = false;
        }
    }

    public override bool Farst()
    {
        // Fetched on each call because state 2 resizes and moves this text rect.
        var RPContentsText = con.tmpro_s.gameObject;
        var RPContentsTextR = RPContentsText.GetComponent<RectTransform>();
        switch (sta)
        {
            //stop
            case 0:
                break;

            //main
            case 1:
                if (ReportCount > 0)
                {
                    // Up wraps from the top row to ReportCount-1 and down wraps from the last row
                    // to 0; e.g. with 5 reports, up on row 0 goes to row 4.
                    if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.DOWN))
                    {
                        cursol_y--;
                        if (cursol_y < 0)
                        {
                            cursol_y = ReportCount - 1;
                        }
                        L2Core.seManager.playSE(null, 18);
                        con.cursol.transform.localPosition = new Vector3(-322, 125 - cursol_y * 26, 0);
                    }
                    else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.DOWN))
                    {
                        cursol_y++;
                        if (cursol_y == ReportCount)
                        {
                            cursol_y = 0;
                        }
                        L2Core.seManager.playSE(null, 18);
                        con.cursol.transform.localPosition = new Vector3(-322, 125 - cursol_y * 26, 0);
                        // Ends the call after a down move, so ok is not checked in the same call.
                        break;
                    }

                    // Opening a report switches to state 2 and sets MSDNTCANCEL until the text
                    // view is left.
                    if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                    {
                        ReportAction();
                        sys.setSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    }
                }
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                {
                    
                }
                break;
            //explain
            case 2:
                // onceCheck is set by ReportAction, so these panel toggles run only on the first
                // state-2 call.
                if (onceCheck)
                {
                    con.ReportContents.gameObject.SetActive(true);
                    con.HelpList.SetActive(false);
                    con.HelpContents.SetActive(true);
                    onceCheck = false;
                }
                {
                    var RPContentsText_sizeDelta = RPContentsTextR.sizeDelta;
                    // The text box is 290 units high; shorter text counts as 290 so the overflow
                    // below is never negative.
                    if (RPContentsText_sizeDelta.y <= 290)
                    {
                        RPContentsText_sizeDelta.y = 290;
                    }

                    var RPContentsText_anchoredPosition = RPContentsTextR.anchoredPosition;
                    // Overflow is the text height minus 290; e.g. a 450-high text gives 160 units
                    // of scroll range.
                    RPContentsText_anchoredPosition.y = RPContentsText_sizeDelta.y - 290;
                    if (RPContentsText_anchoredPosition.y == 0)
                    {
                        RPContentsText_anchoredPosition.y = 0;
                    }

                    // Up and down use NORMAL so holding them scrolls 4 units per call, while
                    // cancel needs a fresh DOWN press.
                    if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL))
                    {
                        TextScrollPosition -= 4;
                        if (TextScrollPosition < 0)
                        {
                            TextScrollPosition = 0;
                        }
                    }
                    else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL))
                    {
                        TextScrollPosition += 4;
                        // Clamps to the overflow, so the text's bottom stops at the box's bottom.
                        if (TextScrollPosition > RPContentsText_anchoredPosition.y)
                        {
                            TextScrollPosition = RPContentsText_anchoredPosition.y;
                        }
                    }
                    else if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                    {
                        // Returns to the list view and clears the flag set when the report was
                        // opened.
                        ReportCancel();
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                    }

                    // Text that fits stays pinned at y 145 whatever TextScrollPosition holds;
                    // longer text is shifted up by the offset.
                    if (RPContentsText_anchoredPosition.y == 0)
                    {
                        RPContentsTextR.anchoredPosition = new Vector2(-345, 145);
                    }
                    else
                    {
                        RPContentsTextR.anchoredPosition = new Vector2(-345, TextScrollPosition + 145);
                    }
                }
                break;
            //up slide
            case 80:
                // The first nine calls move 80 units; the tenth snaps to rest and returns to list
                // input.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    ReportBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    ReportBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 1;
                }
                break;

            //down slide
            case 81:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    ReportBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    ReportBase.transform.localPosition = new Vector3(0, 0, 600);
                    sta = 1;
                }
                break;
            //right slide
            case 82:
                // After nine 80-unit moves the page hides, read bits are saved and sys is told the
                // slide has finished.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    ReportBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    m_obj.SetActive(false);
                    SetReportMemory();
                    sta = 0;
                    sys.callSlideEnd();
                }
                break;
            //left slide
            case 83:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    ReportBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                }
                else
                {
                    m_obj.SetActive(false);
                    SetReportMemory();
                    sta = 0;
                    sys.callSlideEnd();
                }
                break;
            //finish
            case 100:
                // Entered from EndSwitch; saves the read bits and hides the page in one call, then
                // idles in state 0.
                SetReportMemory();
                m_obj.SetActive(false);
                sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
                sta = 0;
                break;
            default:
                print("エラーだってよ");
                break;
        }
        // Returns true in every state.
        return true;
    }

    //バック処理
    public override bool Back()
    {
        return true;
    }

    //メモリに値を入れ込む
    void SetReportMemory()
    {
        // Packs rows 0 to 11 with a left shift each step, so row 0 ends in bit 11, the reverse of
        // the unpacking in StartSwitch.
        ReportMemory = 0;
        for (int i = 0; i < 12; i++)
        {
            ReportMemory *= 2;
            if (ReportRead[i])
            {
                ReportMemory |= 1;
            }
        }
        sys.setReportRead(ReportMemory);
    }

    //表示更新
    void ReportRefresh()
    {
        // The view drawn depends on sta, so callers set sta first.
        switch(sta)
        {
            case 1:
                {
                con.ReportContents.gameObject.SetActive(false);
                con.ReportList.gameObject.SetActive(true);
                con.HelpList.SetActive(true);
                con.HelpContents.SetActive(false);

                // Re-reads the count, so a change to the flag since StartSwitch shows when
                // returning from a report.
                sys.getFlag(sys.SeetNametoNo("00system"), "report-b", ref ReportCount);
                if (ReportCount == 0)
                {
                    con.cursol.gameObject.SetActive(false);
                }
                else
                {
                    con.cursol.gameObject.SetActive(true);
                    con.cursol.transform.localPosition = new Vector3(-322, 125 - cursol_y * 26, 0);
                }

                int i = 0;
                // Shows the first ReportCount rows, white if read and reddish if unread, stopping
                // at 12; the loop below hides the rest.
                while (i < ReportCount)
                {
                    con.ReportListN[i].gameObject.SetActive(true);
                    var ReportListN = con.ReportListN[i].GetComponent<TMPro.TextMeshProUGUI>();
                    if (ReportRead[i])
                    {
                        ReportListN.color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        ReportListN.color = new Color(1, 0.556863f, 0.556863f, 1);
                    }
                    i++;
                    if (i > 11) break;
                }
                for (; i < 12; i++)
                {
                    con.ReportListN[i].gameObject.SetActive(false);
                }
            }
        break;
        case 2://内容
            {
                con.ReportList.gameObject.SetActive(false);
                con.HelpList.SetActive(false);
                con.HelpContents.SetActive(true);
                con.cursol.gameObject.SetActive(false);
                // The text key is "reportText" plus the 1-based row, e.g. row 0 reads
                // "reportText1".
                con.tmpro_s.text = sys.getMojiText(false, "menuTexts", "reportText" + (cursol_y + 1), GarvoZa.mojiScriptType.system);
            }
            break;
        }
    }

    //選択した文章を表示
    void ReportAction()
    {
        // sta must be 2 before ReportRefresh so it draws the text view.
        sta = 2;
        ReportRead[cursol_y] = true;
        // Starts the scroll offset at 4; one up press brings it to 0.
        TextScrollPosition = 4;
        ReportRefresh();
        onceCheck = true;
        L2Core.seManager.playSE(null, 120);
    }

    //選択した文章の表示を抜ける
    void ReportCancel()
    {
        // ReportRefresh redraws the row colours, so the report just read now shows white.
        sta = 1;
        ReportRefresh();
        L2Core.seManager.playSE(null, 121);
    }
    public override void setAdjust(int lr)
    {
        // Kept for the next StartSwitch, which picks the entry slide from it.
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

}
