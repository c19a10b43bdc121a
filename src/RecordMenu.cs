/*
 * Runs the record list menu: a canvas of eight slots over a chain of records read from the system
 * object, a cursor moved with up and down, and slide animations for switching to or from
 * neighbouring menus. StartSwitch shows the canvas, rebuilds the list from the top and picks an
 * entry animation from the value setAdjust stored. leftSlide and rightSlide start exit animations
 * that end in callSlideEnd. Farst is the per-frame step, driven by sta: 1 handles input, 80 and 81
 * slide in, 82 and 83 slide out, and 100 hides the canvas at once. ListRefresh walks the record
 * chain and fills the slots.
 */
using UnityEngine;


public class RecordMenu : L2Menu.MenuObjBase
{
    /// <summary>
    /// Entry direction stored by setAdjust: 0 shows the list in place, 1 slides it in from +800, 2
    /// from -800.
    /// </summary>
    int scroll;
    /// <summary>
    /// Offset added to the resting x of -530 during a slide. Each slide frame changes it by 80.
    /// </summary>
    float scroll_pos;
    int scroll_count;

    RectTransform RecordBase;
    RecordMenuController con;

    /// <summary>
    /// Cursor row among the eight slots, with 0 at the top.
    /// </summary>
    int cursol_y;
    L2SystemCore L2Core;

    /// <summary>
    /// Number of records found by ListRefresh, and the index of the record shown in the top slot.
    /// </summary>
    int RecordCount;
    int RecordStartCount;

    /// <summary>
    /// Cursor animation state: the previous row, a flag set while moving, and the blend from the
    /// old row to the new in steps of 0.25.
    /// </summary>
    int old_cursol_y;
    int cursol_moveflg;
    float cursol_v;

    string[] MessString = new string[10];
    int StringCount;

    int RecoreMode;


    /// <summary>
    /// Icon sheets for record ids 0 to 3, handed to each slot.
    /// </summary>
    Sprite[] SpritesIconSekihi;
    Sprite[] SpritesIconKataribe;
    Sprite[] SpritesIconShop;
    Sprite[] SpritesIconSnap;

    public RecordMenu() : base()
    {

    }

    /// <summary>
    /// 切り替え開始　NF切り替え等で一旦バックに戻る際に待機中で呼ばれ無い対策で実装
    /// </summary>
    public override void StartSwitch()
    {
        // Only after Init has run. The list is rebuilt starting from record 0.
        if (first != true)
        {
            if (MessString[0] == "w")
            {
                RecoreMode = 1;
            }
            else
            {
                RecoreMode = 0;
            }
            RecoreMode = 0;
            m_obj.SetActive(true);
            RecordStartCount = 0;
            ListRefresh();
            // Example for scroll 1: the base starts at x 270 (800 - 530). State 81 moves it 80
            // left per frame, reaching -450 after nine moves, and the tenth frame snaps it to
            // -530.
            switch (scroll)
            {
                case 0:
                    RecordBase.localPosition = new Vector3(-530, -297, 600);
                    sta = 1;
                    break;
                case 2:
                    scroll_pos = -800;
                    RecordBase.localPosition = new Vector3(scroll_pos - 530, -297, 600);
                    sta = 80;
                    scroll_count = 10;
                    break;
                case 1:
                    scroll_pos = 800;
                    RecordBase.localPosition = new Vector3(scroll_pos - 530, -297, 600);
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
        }
    }

    /// <summary>
    /// 切り替え終了　//今回のアップデートで一旦バックに戻る際に待機中で状態を切り替えるように対応
    /// </summary>
    public override void EndSwitch()
    {
        sta = 100;
    }

    /// <summary>
    /// 左スライド
    /// </summary>
    /// <returns></returns>
    public override L2Menu.MENUOBJECT leftSlide()
    {
        // Exits toward the right, since state 83 adds 80 per frame. Returns the menu the system
        // places to the left of the text menu.
        sta = 83;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getLeftSideMenu(L2Menu.MENUOBJECT.text);
    }
    /// <summary>
    /// 右スライド
    /// </summary>
    /// <returns></returns>
    public override L2Menu.MENUOBJECT rightSlide()
    {
        // Exits toward the left through state 82, and returns the menu to the right of the text
        // menu.
        sta = 82;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getRightSideMenu(L2Menu.MENUOBJECT.text);
    }

    /// <summary>
    /// SAVEデータ等と関係無いゲーム開始時にやりたい初期化
    /// </summary>
    public override void Init()
    {
        // Runs once: creates and hides the canvas, finds RecordBase inside it, and loads the four
        // icon sheets.
        if (first == true)
        {
            m_obj = Instantiate(Resources.Load("Draderia/recordCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
            m_obj.transform.SetParent(this.transform, false);
            m_obj.SetActive(false);
            m_obj.GetComponent<Canvas>().sortingOrder = 0;
            // Registered under the text key, the same key leftSlide and rightSlide use to ask for
            // neighbours.
            sys.setMenuObject(this, L2Menu.MENUOBJECT.text);
            this.transform.SetParent(sys_obj.transform, false);
            GameObject ob = m_obj.transform.Find("RecordBase").gameObject as GameObject;
            RecordBase = ob.GetComponent<RectTransform>();
            L2Core = sys.getL2SystemCore();

            con = m_obj.GetComponent<RecordMenuController>();
            first = false;

            StringCount = 0;
                SpritesIconSekihi = Resources.LoadAll<Sprite>("Textures/record thum1");
                SpritesIconKataribe = Resources.LoadAll<Sprite>("Textures/record thum2");
                SpritesIconShop = Resources.LoadAll<Sprite>("Textures/record thum3");
                SpritesIconSnap = Resources.LoadAll<Sprite>("Textures/record thum4");


            RecordCount = 3;
        }
    }


    /// <summary>
    /// 処理
    /// </summary>
    /// <returns></returns>
    public override bool Farst()
    {
        switch (sta)
        {
            case 0://何もしていない　メニューに戻っておとなしくしているのが正解
                break;
            case 1://通常
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT) == true)
                {
                    // Up moves the cursor while it is below the top row. At the top row it scrolls
                    // the list back one record instead.
                    if (cursol_y > 0)
                    {
                        old_cursol_y = cursol_y;
                        cursol_y--;
                        cursol_moveflg = 1;
                        cursol_v = 0.0f;
                    }

                    else if (RecordStartCount > 0)
                    {
                        RecordStartCount--;
                        ListRefresh();
                    }
                }
                else if(sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT) == true)
                {
                    // Down moves the cursor while it is above row 7 and not on the last record.
                    // Otherwise the list scrolls one record if any remain below the window.
                    // Example: with 12 records, start 0 and cursor 7, start becomes 1 and the
                    // slots show records 1 to 8.
                    if (cursol_y < 7 && cursol_y < RecordCount - 1 - RecordStartCount)
                    {
                        old_cursol_y = cursol_y;
                        cursol_y++;
                        cursol_moveflg = 1;
                        cursol_v = 0.0f;
                    }
                    else
                    {
                        if (RecordStartCount < RecordCount - 8)
                        {
                            RecordStartCount++;
                        }
                        ListRefresh();
                    }
                }
                else if(sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN) == true)
                {
                    // Left and right pick one of two highlights in SubSc. They use DOWN, so
                    // holding the key does not repeat, unlike up and down.
                    con.SubSc.HiLightSet(0);
                }
                else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN) == true)
                {
                    con.SubSc.HiLightSet(1);
                }
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN) == true)
                {

                }
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN) == true)
                {

                }
                // Example moving from row 2 to row 3: ofs1 is 176 and ofs2 is 220. y is set to 67,
                // 56 and 45 on three frames, and on the fourth the blend reaches 1 and the cursor
                // lands on 23.
                if (cursol_moveflg == 1)
                {
                    Vector3 v;

                    float ofs1 = (7 - cursol_y) * 44.0f;
                    float ofs2 = (7 - old_cursol_y) * 44.0f;
                    v = con.cursol.transform.localPosition;
                    v.y = ofs1 * cursol_v + ofs2 * (1.0f - cursol_v) - 153;
                    con.cursol.transform.localPosition = v;
                    cursol_v = cursol_v + 0.25f;
                    if (cursol_v >= 1.0f)
                    {
                        v = con.cursol.transform.localPosition;
                        v.y = ofs1 - 153;
                        con.cursol.transform.localPosition = v;
                        cursol_moveflg = 0;
                    }

                }

                break;


            // Ten frames in all: nine steps of 80, then a snap to x -530 and a return to normal
            // input.
            case 80://右スクロール
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    RecordBase.localPosition = new Vector3(scroll_pos - 530, -297, 600);
                }
                else
                {
                    RecordBase.localPosition = new Vector3(-530, -297, 600);
                    sta = 1;
                }
                break;
            case 81://左スクロール
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    RecordBase.localPosition = new Vector3(scroll_pos - 530, -297, 600);
                }
                else
                {
                    RecordBase.localPosition = new Vector3(-530, -297, 600);
                    sta = 1;
                }
                break;
            // Nine steps of 80 away from the resting x, then the canvas is hidden and callSlideEnd
            // is called.
            case 82://右スクロール終了
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos - 80;
                    RecordBase.localPosition = new Vector3(scroll_pos - 530, -297, 600);
                }
                else
                {
                    m_obj.SetActive(false);
                    sta = 0;
                    sys.callSlideEnd();
                }
                break;
            case 83://左スクロール終了
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos = scroll_pos + 80;
                    RecordBase.localPosition = new Vector3(scroll_pos - 530, -297, 600);
                }
                else
                {
                    m_obj.SetActive(false);
                    sta = 0;
                    sys.callSlideEnd();
                }
                break;
            case 100://スクロール終了
                m_obj.SetActive(false);
                sta = 0;
                break;
            default:
                print("エラーだってよ");
                break;
        }


        return true;
    }
    /// <summary>
    /// バックキー処理
    /// </summary>
    /// <returns></returns>
    public override bool Back()
    {
        return true;
    }


    void ListRefresh()
    {
        // Holds the chain handles of up to 40 records plus the final -1. BnCount[i] is the handle
        // used to fetch record i.
        int[] BnCount = new int[41];

        int now_count = sys.getStartBunsyouemon();
        
        // The first handle is written at index 0, where the reads below start.
        BnCount[0] = now_count;
        RecordCount = 0;
        int r;
        L2Menu.BUNSYOEMON b;
        // getBunsyouemon moves now_count to the next handle, and the walk stops at -1. RecordCount
        // ends as the number of successful reads.
        while (now_count != -1)
        {
            if (sys.getBunsyouemon(ref now_count ,out b) == true)
            {
                RecordCount++;
                BnCount[RecordCount] = now_count;
            }
        }

            // With no records every slot hides. With fewer than eight, the first RecordCount slots
            // are filled from record 0 and RecordStartCount is not used. Otherwise the eight slots
            // show records from RecordStartCount on.
            if (RecordCount == 0)
            {
            for(int i = 0; i < 8; i++)
            {
                con.SlotSc[i].gameObject.SetActive(false);
            }
            }
            else if (RecordCount < 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (i < RecordCount)
                    {
                         con.SlotSc[i].gameObject.SetActive(true);
                         r = BnCount[i];
                         sys.getBunsyouemon(ref r ,out b);
                    // The record id picks the icon sheet. An id outside 0 to 3 leaves the slot's
                    // earlier contents in place.
                    switch (b.id)
                    {
                        case 0:
                            con.SlotSc[i].SetSlotContents(b, SpritesIconSekihi, sys);
                            break;
                        case 1:
                            con.SlotSc[i].SetSlotContents(b, SpritesIconKataribe, sys);
                            break;
                        case 2:
                            con.SlotSc[i].SetSlotContents(b, SpritesIconShop, sys);
                            break;
                        case 3:
                            con.SlotSc[i].SetSlotContents(b, SpritesIconSnap, sys);
                            break;
                    }
                    }
                    else
                    {
                        con.SlotSc[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
            for (int i = 0; i < 8; i++)
            {
                    con.SlotSc[i].gameObject.SetActive(true);
                    r = BnCount[i + RecordStartCount];
                    sys.getBunsyouemon(ref r, out b);
                switch (b.id)
                {
                    case 0:
                        con.SlotSc[i].SetSlotContents(b, SpritesIconSekihi, sys);
                        break;
                    case 1:
                        con.SlotSc[i].SetSlotContents(b, SpritesIconKataribe, sys);
                        break;
                    case 2:
                        con.SlotSc[i].SetSlotContents(b, SpritesIconShop, sys);
                        break;
                    case 3:
                        con.SlotSc[i].SetSlotContents(b, SpritesIconSnap, sys);
                        break;
                }
                }
            }


    }

    /// <summary>
    /// スライド終了時に表示するページを最初か最後かを決める
    /// </summary>
    /// <param name="lr"></param>
    public override void setAdjust(int lr)
    {
        // Stored for the next StartSwitch, which reads it as the entry direction.
        scroll = lr;
    }

    /// <summary>
    /// ヒットバック処理　
    /// </summary>
    public override void Hit()
    {

    }

    /// <summary>
    /// TouchUp処理
    /// </summary>
    public override void Final()
    {

    }


    public override void pause(int level)
    {

    }

    /// <summary>
    /// 値渡し
    /// </summary>
    /// <param name="mess"></param>
    public override void setMess(int mess)
    {
    }
    /// <summary>
    /// 文字渡し
    /// </summary>
    /// <param name="mess"></param>
    public override void setMess(string mess)
    {
        // Appends to MessString. StartSwitch compares index 0 with w.
        MessString[StringCount] = mess;
        StringCount++;
    }
}
