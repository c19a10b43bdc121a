/*
 * Debug menu that shows the player's scene, view and in-view position as editable fields, and
 * warps the player to the values entered. Opening the menu reads the current position into the
 * fields. doDebugWarp parses them and hands them to the system core, then either moves the player
 * at once or changes scene, after which Update waits for the new scene's scroll system.
 */
using UnityEngine;
using UnityEngine.UI;

using L2Base;

public class L2DebugWarpMenu : AbstractL2DebugSubMenuBase {
    private BGScrollSystem currentBGSys;
    private int currentScene;
    private int view_x;
    private int view_y;
    private int pl_x;
    private int pl_y;
    private float pl_fz;

    /// <summary>
    /// True from a scene change until the core reports the new scroll system; jumpPosition does
    /// nothing in the meantime.
    /// </summary>
    private bool sceneJump=false;

    private InputField m_ifscene;
    private InputField m_ifviewX;
    private InputField m_ifviewY;
    private InputField m_ifplX;
    private InputField m_ifplY;
    private InputField m_ifplZ;

    private GameObject playerObj;

    private L2SystemCore sysCore;
    public override void openMenu() {
        base.openMenu();
        currentBGSys=GameObject.Find("BGScrollSystemBase").GetComponent<BGScrollSystem>();
        sceneJump = false;
        getCurrentPosData();
    }
    /// <summary>
    /// Fields are found by object name once, so those objects must exist when this component wakes.
    /// </summary>
    private void Awake() {
        m_ifscene=GameObject.Find("SceneNo").GetComponent<InputField>();
        m_ifviewX=GameObject.Find("ViewX").GetComponent<InputField>();
        m_ifviewY=GameObject.Find("ViewY").GetComponent<InputField>();
        m_ifplX=GameObject.Find("PosX").GetComponent<InputField>();
        m_ifplY=GameObject.Find("PosY").GetComponent<InputField>();
        m_ifplZ=GameObject.Find("PosZ").GetComponent<InputField>();
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    }
    private void Update() {
        if (sceneJump) {
            currentBGSys = sysCore.ScrollSystem;
            if (currentBGSys != null) {
                sceneJump = false;
            }
        }
    }
    
    public void doDebugWarp() {
        // int.Parse and float.Parse throw on empty or non-numeric text, before anything is handed
        // to the core.
        int jumpScene=int.Parse(m_ifscene.text);
        view_x=int.Parse(m_ifviewX.text);
        view_y=int.Parse(m_ifviewY.text);
        pl_x=int.Parse(m_ifplX.text);
        pl_y=int.Parse(m_ifplY.text);
        pl_fz=float.Parse(m_ifplZ.text);
        sysCore.setJumpPosition(view_x, view_y, pl_x, pl_y, pl_fz);
        
        // For a different scene the screen fades out over 10 frames and that scene is loaded; the
        // position was already stored in the core.
        if (sysCore.SceaneNo != jumpScene) {
            sysCore.gameScreenFadeOut(10);
            sysCore.setFadeInFlag(true);
            sysCore.changeFieldSceane(jumpScene, true, false);
            sceneJump=true;
        } else {
            jumpPosition();
        }
    }
    
    private void jumpPosition() {
        if (sceneJump) {
            return;
        }
        
        Vector3 pos=new Vector3();
        // The player moves only when the core returns a stored position; the background's player
        // position, the fairy and the camera are then reset to match.
        if (sysCore.getJumpPosition(out pos)) {
            sysCore.L2Sys.movePlayer(pos);
            currentBGSys.setPlayerPosition(pos, false);
            sysCore.resetFairy();
            currentBGSys.forceResetCameraPosition();
        }
    }
    
    private void getCurrentPosData() {
        playerObj = sysCore.L2Sys.getPlayer().gameObject;
        Vector3 pos = playerObj.transform.position;
        
        ViewProperty view = currentBGSys.roomSetter.getCurrentView(pos.x, pos.y);
        
        currentScene = sysCore.SceaneNo;
        m_ifscene.text = "" + currentScene;
        float dx;
        float dy;
        // Outside any view, the view fields show -1 and the position is measured from the world
        // origin.
        if (view == null) {
            m_ifviewX.text="-1";
            m_ifviewY.text="-1";
            dx = 0;
            dy = 0;
        } else {
            m_ifviewX.text = "" + view.ViewX;
            m_ifviewY.text = "" + view.ViewY;
            dx = pos.x - view.ViewLeft;
            dy = pos.y - view.ViewBottom;
        }
        
        // The offset from the view's bottom-left corner is scaled by NumberCls, rounded, then
        // divided by 80 with integer division toward zero, so a scaled offset of 250 shows 3 and
        // one of -90 shows -1.
        int x = (int)Mathf.Round(dx * BGAbstractScrollController.NumberCls);
        int y = (int)Mathf.Round(dy * BGAbstractScrollController.NumberCls);
        x /= 80;
        y /= 80;
        
        m_ifplX.text=""+x;
        m_ifplY.text=""+y;
        // Depth is shown unscaled, as the raw world z.
        m_ifplZ.text=""+playerObj.transform.position.z;
    }
}
