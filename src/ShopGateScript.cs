/*
 * Watches a rectangle for the player. Once entry is triggered, it fades the screen, opens a dialog
 * through a ShopTask, and restores the player and the music when the dialog ends. Start registers
 * the object as a scene task. Farst then drives the sta states, taking the scroll system and
 * player lazily because they may not exist on the first calls. System flags tie entry and exit
 * together: MENUOPEN and DRAMATEJI are set on entry, and the closing step waits for DRAMATEJI to
 * clear before removing SHOPING and MENUOPEN. fieldEventMode skips the button check, the player
 * action orders and the coloring.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2Task;
using L2Flag;


/// <summary>
/// Gate that opens a shop or storyteller dialog when the player presses up inside its rectangle, or
/// on touch when fieldEventMode is set. It runs as a scene task: sta 0 waits for entry, 1 fades
/// out, 2 opens the dialog, 255 waits for the dialog to close.
/// </summary>
public class ShopGateScript : L2TaskSystemBase
{
    [Tooltip("ゲートの幅です。")]
    public float GateWidth = 0;
    [Tooltip("ゲートの高さです。")]
    public float GateHeight = 0;

    [Tooltip("ショップのPrefabです。ここでは制御していないのでショップでも語り部でも中身はOKです。")]
    public GameObject shopPrefab;

    [Tooltip("店内BGMの番号です。状況で変わる場合はゲートごと入れ替えが楽？０より小さい場合はBGM変更無しです。")]
    public int bgmNo = -1;

    [Tooltip("このショップのシート名")]
    public string sheetName;

    [Tooltip("Unityアニメ メイン")]
    public GameObject Anime_Main;

    [Tooltip("Unityアニメ サブ")]
    public GameObject Anime_Sub;

    [Tooltip("このショップゲートを語り部として使う場合はチェックを入れてください。")]
    public bool isKataribe = false;

    [Tooltip("このチェックが入っていると範囲接触起動型になり、ゲート演出がなくなります。")]
    public bool fieldEventMode = false;

    /// <summary>
    /// Set when a field event fires and cleared once the player leaves the rectangle or on
    /// shadowVisble, so standing in the area triggers it only once.
    /// </summary>
    private bool fieldActionFlg = false;

    private L2SystemCore sysCore;
    private ViewProperty myView;

    private int sta = 0;

    private GameObject plObj;

    private Rect myRect;

    private BGScrollSystem bgsys;

    private float scale;
    private int count;
    private bool changeBGM;
    private float clVal;

    /// <summary>
    /// Mask passed to checkSysFlag on the button path. A nonzero result blocks entry.
    /// </summary>
    private uint systemStopFlg = 66616u;

    private void Start()
    {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;
        sys.setSceneTask(this, -1, true);

        // Starting rectangle only. Farst recomputes it every frame in sta 0, so it follows the
        // transform.
        myRect = new Rect(
            (int)(transform.position.x - GateWidth * 0.5f),
            (int)(transform.position.y) - 1,
            GateWidth,
            GateHeight +1);
    }

    private void OnDrawGizmos()
    {
        Vector3 pos = transform.position;
        // The gizmo is drawn upward from the base. The entry rectangle also reaches one unit below
        // the base and is one unit taller.
        pos.y += GateHeight * 0.5f;
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(pos, new Vector3(GateWidth, GateHeight, 1.0f));    
    }

    public override void Init()
    {
        sta = 0;
    }

    public override bool Farst()
    {
        // Until the scroll system exists, every call returns early and the state machine does not
        // run. Once it is found, myView and plObj are taken once.
        if (bgsys == null)
        {
            bgsys = sysCore.ScrollSystem;
            if (bgsys == null)
            {
                return true;
            }

            myView = bgsys.roomSetter.getCurrentView(transform.position.x, transform.position.y);
            plObj = sys.getPlayer().gameObject;
        }
        switch (sta)
        {

            case 0:
                //開く判定処理
                switch (sys.getPlayer().getSta())
                {
                    // No entry while the player is warping, collecting an item or already in a
                    // gate.
                    case NewPlayer.PLAYER_MST.WARP_ACTION:
                    case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
                    case NewPlayer.PLAYER_MST.GETITEM_J:
                    case NewPlayer.PLAYER_MST.GATE:
                    case NewPlayer.PLAYER_MST.GETITEM:
                        return true;
                    default:
                        // Only the room containing the gate reacts, and never on a frame with a
                        // WARPED event.
                        if(myView.Room == bgsys.getCurrentView().Room) {
                            PLAYEREVENT wk = sys.getPlayerEvent();
                            if ((wk.actionEvent & PLAYEREVENT.WARPED) != 0)
                            {
                                return true;
                            }
 
                            Vector3 pos = transform.position;
                            // Values are truncated toward zero. Example: position (10.7, 5.4),
                            // GateWidth 4 and GateHeight 3 give x from 8 to 12 and y from 4 to 8.
                            myRect.xMin = (int)(pos.x - GateWidth  * 0.5f);
                            myRect.yMin = (int)(pos.y - 1);
                            myRect.xMax = (int)(myRect.xMin+GateWidth);
                            myRect.yMax = (int)(myRect.yMin+GateHeight+1);

                            // Contains includes the minimum edges and excludes the maximum edges.
                            if (myRect.Contains(plObj.transform.position, false)){
                                if(fieldActionFlg) {
                                    return true;
                                }

                                bool actFrg = false;
                                // Field mode fires on contact alone and ignores systemStopFlg.
                                if(fieldEventMode) {
                                    fieldActionFlg = true;
                                    sysCore.resetGameScreenParameters();
                                    scale = 1.0f;
                                    count = 60;
                                    sysCore.gameScreenFadeOut(0.7f, count);
                                    actFrg = true;
                                } else {
                                    if (sys.checkSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
                                    {
                                        return true;
                                    }

                                    // The button path needs up pressed, no action event pending, no
                                    // animation in use and the player able to take an order.
                                    if((wk.actionEvent & PLAYEREVENT.ACTIONFLGEVENT) == 0 &&
                                      !sys.getPlayer().isUsingAnimeActive() &&
                                      (wk.actionKeys & (int)PLAYERACTIONKEYS.up) != 0 &&
                                      sys.getPlayer().checkCanSetActionOrder(true)) {

                                        // Button path: plays sound 63 on the player, moves the
                                        // player to the gate position and orders the ingate action
                                        // before the 60-frame fade to 0.7.
                                        int se_hd = sysCore.seManager.playSE(plObj, 63);
                                        sysCore.seManager.releaseGameObjectFromPlayer(se_hd);
                                        sysCore.resetGameScreenParameters();

                                        NewPlayer newpl = sys.getPlayer();
                                        newpl.setPlayerPosInView(pos);
                                        newpl.setActionOder(PLAYERACTIONODER.ingate);

                                        scale = 1.0f;
                                        count = 60;
                                        sysCore.gameScreenFadeOut(0.7f, count);
                                        clVal = 0.0f;

                                        sys.setSysFlag(SYSTEMFLAG.SHOPINGATE);

                                        actFrg = true;
                                    }
                                }

                                if(actFrg) {
                                    // Shared by both paths: advance to the fade wait and, if bgmNo
                                    // is 0 or more, fade the base BGM volume to 0 over the same
                                    // count.
                                    sta = 1;
                                    sys.setSysFlag(SYSTEMFLAG.MENUOPEN);
                                    sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);

                                    if(bgmNo < 0) {
                                        changeBGM = false;
                                    } else {
                                        changeBGM = true;
                                        sysCore.musicManager.setBaseBGMVolume(0.0f, count ,false);
                                    }
                                }
                            } else {
                                fieldActionFlg = false;
                            }
                        }
                        break;
                }
                break;
            case 1:
                //フェードが戻ってくるのを待つ
                count -= 1;
                // sta 2 is reached on the 60th call. In button mode the player color rises by
                // 0.016 on each of the 59 calls before that, ending near 0.944, so the clamp at 1
                // is not reached.
                if(count < 1) {
                    sta = 2;
                } else if(!fieldEventMode && clVal < 1.0f){
                    clVal += 0.016f;
                    if(clVal > 1.0f) {
                        clVal = 1.0f;
                    }
                    sys.getPlayer().setPlayerColor(1,clVal,clVal,clVal);
                }
                break;
            case 2:
                Vector3 ps = new Vector3(0, 0, 0);
                Canvas cns;
                // A storyteller uses the talk canvas (2) and a shop the shop canvas (1). The canvas's parent
                // must carry a ShopTask.
                if(isKataribe) {
                    cns = sysCore.getDialogCanvas(2);
                } else {
                    cns = sysCore.getDialogCanvas(1);
                }
                // The canvas's parent object is moved under the scroll system at the local origin
                // before the shop starts.
                GameObject cobj = cns.transform.parent.gameObject;
                ShopTask spt = cns.transform.parent.GetComponent<ShopTask>();
                cobj.transform.SetParent(sysCore.ScrollSystem.transform);
                cobj.transform.localPosition = ps;
                // SHOPING is set before initShop and setOption. sheetName and the two animation
                // objects are passed on to the shop.
                sys.setSysFlag(SYSTEMFLAG.SHOPING);
                spt.initShop(bgmNo);
                spt.setOption(sheetName, Anime_Main, Anime_Sub, null);
                if(fieldEventMode) {
                    // なし。
                } else {
                    sys.getPlayer().setActionOder(PLAYERACTIONODER.hide);
                }
                // sta 255 waits for the dialog. Nothing in this class clears DRAMATEJI.
                sta = 255;
                break;
            case 255:
                if(sys.getSysFlag(SYSTEMFLAG.DRAMATEJI) == 0) {
                    if(fieldEventMode) {
                        // なし。
                    } else {
                        sys.getPlayer().resetPlayerColor();
                        sys.getPlayer().setActionOder(PLAYERACTIONODER.wait);
                    }
                    sys.delSysFlag(SYSTEMFLAG.SHOPING);
                    sys.delSysFlag(SYSTEMFLAG.MENUOPEN);
                    sys.runToMojiScFlagQ();

                    // Music is restored only if it was faded on entry: the base volume goes back
                    // to 1.0 over 30, the shop track bgmNo is stopped, and its player volume is
                    // reset.
                    if(changeBGM) {
                        // 終了で　0.0 - 1.0f
                        sysCore.musicManager.setBaseBGMVolume(1.0f, 30, false);
                        sysCore.musicManager.stopMusic(bgmNo);
                        sysCore.musicManager.getMusicPlayer(bgmNo).Volume = 1.0f;
                        changeBGM = false;
                    }
                    // Back to sta 0. In field mode fieldActionFlg is still set, so the player must
                    // leave the rectangle before the gate can fire again.
                    sta = 0;
                }
                break;
        }
        return true;
    }
    public override void shadowVisble()
    {
        // Clearing the flag lets a field event fire again on the next entry.
        fieldActionFlg = false;
        base.shadowVisble();
    }
    public override void Hit()
    {
    }

    public override bool Back()
    {
        //何もしない
        return true;
    }


    public override void Final(){
        // クラス全体で共用しているんじゃないものは
        // 掃除しないとGCられないので忘れないで。
        sysCore = null;
        myView = null;
        plObj = null;
        bgsys = null;
    }

    public override void pause(int level)
    {
    }
}
