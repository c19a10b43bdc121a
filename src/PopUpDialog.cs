/*
 * Shows short notification popups in a ring of five slots, each sliding in from one side, holding,
 * then sliding back out. Callers push a kind and a parameter through setMess(int) and then call
 * StartSwitch. StartSwitch turns them into an icon and localized text in the next slot in
 * rotation, and queues an upward nudge for popups already on screen. Farst runs once per frame,
 * advancing each slot's state and frame counter, and hides the canvas once every slot is idle.
 * Init has to have run first, because StartSwitch, Farst and popupInit use the controller it looks
 * up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpDialog : L2Menu.MenuObjBase
{
    /// <summary>
    /// Argument buffers filled by the two setMess overloads. StringCount and IntCount are the next
    /// write index for each and are reset to 0 by StartSwitch.
    /// </summary>
    string[] MessString = new string[10];
    int StringCount;
    int[] MessInt = new int[10];
    int IntCount;
    PopUpDialogController con;
    int languageNo;
    int before_dialog;

    /// <summary>
    /// Slot the next popup takes. It runs 0 to 4 and wraps, so a sixth popup reuses the slot of the
    /// first.
    /// </summary>
    int NextMesCount;
    /// <summary>
    /// Per-slot state read by Farst: 0 idle, 1 sliding in, 2 holding, 3 sliding out. States 9 and
    /// 10 each last one frame and then lead to 1.
    /// </summary>
    int[] Status = new int[5];
    /// <summary>
    /// Frames of upward movement still owed to each slot. Each new popup adds UpCount to every slot
    /// that is not idle.
    /// </summary>
    int[] UpStatus = new int[5];
    float[] PopPos = new float[5];
    /// <summary>
    /// Frames left in the slot's current state.
    /// </summary>
    int[] Count = new int[5];
    L2SystemCore L2Core;
    [Tooltip("前のAreatからつぎのAreatが出るまでの時間をフレーム数で")]
    public int AreatIntervalTime;
    /// <summary>
    /// Frames left during which a new kind-2 message is dropped. Farst counts it down once per
    /// call.
    /// </summary>
    int AreatIntervalTimeCount;
    /// <summary>
    /// Per-frame rise and the number of rise frames per newer popup, so a popup climbs about 24
    /// units for each one added below it.
    /// </summary>
    float UpStep;
    int UpCount;
    /// <summary>
    /// Per-frame horizontal step, and the frame count of a slide-out. SideStep is negative when
    /// popups enter from the left.
    /// </summary>
    float SideStep;
    int SideCount;

    public PopUpDialog() : base()
    {

    }

    /// <summary>
    /// 切り替え開始　NF切り替え等で一旦バックに戻る際に待機中で呼ばれ無い対策で実装
    /// </summary>
    public override void StartSwitch()
    {
        // Only after Init has run: this shows the canvas and starts the animation in Farst.
        if (first != true)
        {
            m_obj.SetActive(true);
            sta = 1;
        }

        bool flag = true;
        languageNo = sys.getNowLangageNo();



        // A kind-2 message that arrives while the interval counter is still running is discarded.
        // Resetting the indices lets the next setMess calls overwrite it.
        if ((MessInt[0] == 2) && (AreatIntervalTimeCount > 0))
        {
            flag = false;
            IntCount = 0;
            StringCount = 0;
        }

        if (flag == true)
        {
            // MessInt[0] picks the icon and the text, and MessInt[1] is its parameter. Example:
            // pushing 2 then 5 reads the key popDialog5, calls playSE with 289 and restarts the
            // interval counter.
            switch (MessInt[0])
            {
                case 0:
                    con.PopUpDialog_Icon[NextMesCount].sprite = con.IconSource[0];
                    con.PopUpDialog_Text[NextMesCount].text = sys.getMojiText(true, "system", "popDialog2",GarvoZa.mojiScriptType.system);
                    break;
                case 1:
                    con.PopUpDialog_Icon[NextMesCount].sprite = con.IconSource[1];
                    string s = sys.getMojiText(true, "system", "popDialog1",GarvoZa.mojiScriptType.system);
                    // Appends the monster name looked up from the id in MessInt[1].
                    s += GetMonsterName(MessInt[1]);
                    con.PopUpDialog_Text[NextMesCount].text = s;
                    break;
                case 2:
 
                    con.PopUpDialog_Icon[NextMesCount].sprite = con.IconSource[2];
                    s = "popDialog" + MessInt[1].ToString();
                    con.PopUpDialog_Text[NextMesCount].text = sys.getMojiText(true, "system", s, GarvoZa.mojiScriptType.system);
                    AreatIntervalTimeCount = AreatIntervalTime;

                    switch (MessInt[1])
                    {
                        case 3:
                        case 4:
                        case 11:
                        case 12:
                        case 13:
                            L2Core.seManager.playSE(null, 288);
                            break;
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 14:
                            L2Core.seManager.playSE(null, 289);
                            break;
                    }
                    break;
                case 3:
                    con.PopUpDialog_Icon[NextMesCount].sprite = con.IconSource[3];
                    s = "costumeKey" + MessInt[1].ToString();
                    con.PopUpDialog_Text[NextMesCount].text = sys.getMojiText(true, "system", s, GarvoZa.mojiScriptType.system);
                    break;
            }

            // Queues a rise for every popup already showing, so older ones move up to make room
            // above the new one.
            for (int i = 0; i < 5; i++)
            {
                if (Status[i] != 0)
                {
                    UpStatus[i] = UpStatus[i] + UpCount;
                }
            }
            // Clears both buffers so this message's values are not read again by the next
            // StartSwitch.
            MessStringClear();
            con.PopUpDialog_Once[NextMesCount].gameObject.SetActive(true);
            PopPos[NextMesCount] = 360;
            // The popup starts 360 units outside the resting x that Farst snaps to: 416 on the
            // right, -96 on the left.
            if (con.InOutSide == true)
            {
                con.PopUpDialog_Once[NextMesCount].transform.localPosition = new Vector3(-456, -197, 1200);
            }
            else
            {
                con.PopUpDialog_Once[NextMesCount].transform.localPosition = new Vector3(776, -197, 1200);
            }
            Status[NextMesCount] = 1;
            UpStatus[NextMesCount] = 0;
            // Slide-in length in frames. With the default InOutSpeed of 0.5 this is 30 frames of
            // SideStep 12, covering exactly the 360 units.
            Count[NextMesCount] = (int)(60.0f * con.InOutSpeed);

            NextMesCount++;
            if (NextMesCount > 4)
            {
                NextMesCount = 0;
            }

            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);

            IntCount = 0;
            StringCount = 0;
        }

    }

     /// <summary>
    /// 切り替え終了　//今回のアップデートで一旦バックに戻る際に待機中で状態を切り替えるように対応
    /// </summary>
    public override void EndSwitch()
    {
        // Farst's state 100 hides the canvas on the next frame and then rests in state 0.
        sta = 100;
    }

    /// <summary>
    /// 左スライド
    /// </summary>
    /// <returns></returns>
    public override L2Menu.MENUOBJECT leftSlide()
    {
        return L2Menu.MENUOBJECT.app;
    }
    /// <summary>
    /// 右スライド
    /// </summary>
    /// <returns></returns>
    public override L2Menu.MENUOBJECT rightSlide()
    {
        return L2Menu.MENUOBJECT.book;
    }

    /// <summary>
    /// SAVEデータ等と関係無いゲーム開始時にやりたい初期化
    /// </summary>
    public override void Init()
    {
        // Runs once; clearing first here is also what lets StartSwitch use m_obj.
        if (first == true)
        {
            m_obj = Instantiate(Resources.Load("Draderia/popDialogueCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
            m_obj.transform.SetParent(this.transform, false);
            m_obj.SetActive(false);
            m_obj.GetComponent<Canvas>().sortingOrder = 0;
            // Registered through setMenuObjectNF under the PopDialog slot, not through
            // setMenuObject.
            sys.setMenuObjectNF(this, (int)L2Menu.NFCANVAS.PopDialog);
            this.transform.SetParent(sys_obj.transform, false);
            L2Core = sys.getL2SystemCore();

            con = m_obj.GetComponent<PopUpDialogController>();
            first = false;
            for (int i = 0; i < 5; i++)
            {
                Status[i] = 0;
                con.PopUpDialog_Once[i].gameObject.SetActive(false);
            }
            NextMesCount = 0;
            // Example with the default CountUpSpeed of 0.1: UpCount is 6 frames and UpStep is 4
            // units.
            UpStep = 24.0f / (60.0f * con.CountUpSpeed);
            UpCount = (int)(60.0f * con.CountUpSpeed);

            SideStep = 360.0f / (60.0f * con.InOutSpeed);
            // A slide-out takes 60 frames whatever InOutSpeed is. At the default of 0.5 that
            // carries a popup 720 units.
            SideCount = 60;
            if (con.InOutSide == true)
            {
                // Negated so that the same subtraction used during slide-in moves left-entering
                // popups to the right.
                SideStep = SideStep * -1.0f;
            }

            before_dialog = 99;
            AreatIntervalTimeCount = 0;
        }
    }


    /// <summary>
    /// 処理
    /// </summary>
    /// <returns></returns>
    public override bool Farst()
    {
        Vector3 v;

        // A language change hides every popup at once, with no slide-out.
        if (languageNo != sys.getNowLangageNo())
        {
            languageNo = sys.getNowLangageNo();
            
            for (int i = 0; i < 5; i++)
            {
                con.PopUpDialog_Once[i].gameObject.SetActive(false);
                Status[i] = 0;
            }
        }

        // While the title flag is set, each busy popup stops animating and is parked at its
        // resting x. It stays visible, because only its state is cleared.
        if (sys.checkSysFlag(L2Base.SYSTEMFLAG.TITLENOW) != 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (Status[i] != 0)
                {
                        Status[i] = 0;
                        v = con.PopUpDialog_Once[i].transform.localPosition;
                        if (con.InOutSide == true)
                        {
                            v.x = -96;
                        }
                        else
                        {
                            v.x = 416;
                        }
                        con.PopUpDialog_Once[i].transform.localPosition = v;
                }
            }
        }

        if (AreatIntervalTimeCount > 0)
        {
            AreatIntervalTimeCount--;
        }

        switch (sta)
        {
            case 0://何もしていない　メニューに戻っておとなしくしているのが正解
                break;
            case 1://スクロール
                for (int i = 0; i < 5; i++)
                {
                    switch (Status[i])
                    {
                        case 0:
                            break;
                        case 1:
                            v = con.PopUpDialog_Once[i].transform.localPosition;
                            v.x = v.x - SideStep;
                            con.PopUpDialog_Once[i].transform.localPosition = v;
                            Count[i]--;
                            // Snaps to the exact resting x so that float steps cannot leave it off
                            // by a fraction. It then holds for WaitTime seconds at 60 frames each,
                            // which is 180 frames at the default of 3.
                            if (Count[i] == 0)
                            {
                                if (con.InOutSide == true)
                                {
                                    v.x = -96;
                                }
                                else
                                {
                                    v.x = 416;
                                }

                                con.PopUpDialog_Once[i].transform.localPosition = v;

                                Status[i] = 2;
                                Count[i] = (int)(con.WaitTime * 60.0f);
                            }
                            break;
                        case 2:
                            Count[i]--;
                            if (Count[i] == 0)
                            {
                                Status[i] = 3;
                                Count[i] = SideCount;
                            }
                            break;
                        case 3:
                            v = con.PopUpDialog_Once[i].transform.localPosition;
                                v.x = v.x + SideStep;
                            con.PopUpDialog_Once[i].transform.localPosition = v;
                                Count[i]--;
                                // After SideCount frames the slot is hidden and becomes idle.
                                if (Count[i] <= 0)
                                {
                                    con.PopUpDialog_Once[i].gameObject.SetActive(false);
                                    Status[i] = 0;
                                }
                           break;
                        case 9:
                            Status[i] = 10;
                            break;
                        case 10:
                            Status[i] = 1;
                            break;
                    }
                }
                // flag records whether any slot is still busy. The rise is applied in every busy
                // state, including while a popup is sliding.
                int flag = 0;
                for (int i = 0; i < 5; i++)
                {
                    if (Status[i] != 0)
                    {
                        flag = 1;
                        if (UpStatus[i] > 0)
                        {
                                UpStatus[i]--;
                                v = con.PopUpDialog_Once[i].transform.localPosition;
                                v.y =v.y + UpStep;
                                con.PopUpDialog_Once[i].transform.localPosition = v;
                        }
                    }
                }

                // With every slot idle, state 100 hides the canvas on the next frame.
                if (flag == 0)
                {
                    sta = 100;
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

    /// <summary>
    /// Nulls all ten strings and zeroes all ten ints, resetting both write indices.
    /// </summary>
    private void MessStringClear()
    {
        int i;

        for (i = 0; i < 10; i++)
        {
            MessString[i] = null;
        }
        StringCount = 0;



        for (i = 0; i < 10; i++)
        {
            MessInt[i] = 0;
        }
        IntCount = 0;
    }

    /// <summary>
    /// Resolves a monster id to a sheet name and an entry name through BookIdConv, then fetches
    /// that entry from the moblib text script.
    /// </summary>
    public string GetMonsterName(int MonsterId)
    {
        string SheetName = BookIdConv.GetSheetName(MonsterId);
        string IdName = BookIdConv.GetIdName(MonsterId);

        return sys.getMojiText(false, SheetName, IdName, GarvoZa.mojiScriptType.moblib);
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
        // Appends to MessInt. StartSwitch reads index 0 as the kind and index 1 as its parameter,
        // so the kind must be pushed first.
        MessInt[IntCount] = mess;
        IntCount++;
    }
    /// <summary>
    /// 文字渡し
    /// </summary>
    /// <param name="mess"></param>
    public override void setMess(string mess)
    {
        MessString[StringCount] = mess;
        StringCount++;
    }

    /// <summary>
    /// ポップアップを一旦消もす。
    /// </summary>
    public override void popupInit()
    {
        // Busy popups restart a full slide-out from where they are, and idle ones are hidden.
        // NextMesCount returns to 0, so the next popup takes slot 0 even if it is still sliding
        // out.
        for (int i = 0; i < 5; i++)
        {
            if (Status[i] != 0)
            {
                Status[i] = 3;
                Count[i] = SideCount;
            }
            else
            {
                con.PopUpDialog_Once[i].gameObject.SetActive(false);
            }
        }
        NextMesCount = 0;
    }

}
