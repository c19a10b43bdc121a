/*
 * Debug form of the system core that persists across scene loads, runs the shared system update
 * every frame and toggles a debug menu with F12.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using L2Base;
using L2MobTask;

public class L2DebugCore : L2SystemCore {

    public L2DebugMenuPanel menuPanel;

    public EventSystem eventSys;
    
    public int forceWait = 0;

    private DebugSystem l2debug;

    private byte menuMode=0;

    private EventSystem evsysBack;

    void Awake() {
        DontDestroyOnLoad(this);
        Cursor.visible=false;
        Debug.Log("Debug Core Start");
        l2debug = new DebugSystem();
        
        MoveCharacterBase.initCharacterRandomSeed();
        
        // Fills the inherited sys reference from the object named GameSystem, so the scene must
        // contain it.
        sys = GameObject.Find("GameSystem").GetComponent<L2System>();
        EventSystem.current = eventSys;

        menuMode = 0;
        warpActivatedCount = 10;
    }
    
    // Update is called once per frame
    void Update () {
        systemUpdate();
        
        if (Input.GetKeyDown(KeyCode.F12)) {
            // menuMode 0 means closed; opening enables eventSys and the panel, and closing
            // disables both.
            if (menuMode==0) {
                menuMode=1;
                evsysBack=EventSystem.current;
                eventSys.enabled=true;
                menuPanel.openMenu();
            }else{
                menuMode=0;
                eventSys.enabled=false;
                menuPanel.closeAll();
            }
        }
        
        // Each frame writes forceWait log lines, so a larger value makes every frame take longer.
        for (int i = 0; i < forceWait; ++i) {
            Debug.Log("WaitLoop +" + i);
        }
    }
    
    public void submitHandler() {
    }
}
