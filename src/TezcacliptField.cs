/*
 * Registers itself as a scene task on Start. When shakeField is called, it waits
 * iceFallIntervalFrame + 1 frames, calls fallIce on every entry in ices, and then returns to idle.
 * sta 0 is idle and 1 is counting, and resetIceField, also run by Init, forces idle.
 */
using UnityEngine;
using L2MobTask;
using L2Task;

public class TezcacliptField : L2TaskSystemBase
{
    public TezcatlipocaIce[] ices;
    public int iceFallIntervalFrame = 5;

    private int sta;
    private int count;

    private L2SystemCore sysCore;

    // Use this for initialization
    void Start()
    {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;
        sys.setSceneTask(this, 99, true);
    }

    public void resetIceField()
    {
        sta = 0;
        count = 0;
    }
    public void shakeField()
    {
        count = 0;
        // Calling again while counting restarts the wait from zero.
        sta = 1;
    }
    //毎フレーム実行
    public override bool Back()
    {
        return true;
    }
    public override bool Farst()
    {
        switch (sta)
        {
            case 0:
                break;
            case 1:
                count++;
                // With the default of 5, count must reach 6, so the ice falls on the sixth Farst
                // after shakeField.
                if(count > iceFallIntervalFrame)
                {
                    for(int i = 0; i < ices.Length; i++)
                    {
                        ices[i].fallIce();
                    }
                    count = 0;
                    sta = 0;
                }
                break;
            default:
                // Any other sta value is put back to idle.
                sta = 0;
                break;
        }
        return true;
    }
    public override void Final()
    {
    }
    public override void Hit()
    {
    }
    public override void Init()
    {
        resetIceField();
    }
    public override void pause(int level)
    {
    }
}
