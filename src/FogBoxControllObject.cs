/*
 * Fades a fog box's colour to targetColor over a set number of frames when CheckFlags turn on, and
 * does nothing while the system stop flag is set. Farst steps sta: 0 waits for the flags and
 * computes per-channel steps, 1 applies one step per call and finishes on targetColor, and 2 waits
 * for the flags to turn off before a new run. Init applies targetColor at once if the flags are
 * already on.
 */
using UnityEngine;
using L2Flag;

public class FogBoxControllObject : L2Task.L2TaskSystemBase {
    public int layerNo;
    private uint systemStopFlg = 24u;

    [Tooltip("制御対象のフォグボックスインスタンスです。")]
    public FogBoxControllerScript targetFogBox;
    [Tooltip("移行後の色です。元の色設定にかかわらず、この色へ移行します。")]
    public Color targetColor;
    [Tooltip("移行にかけるフレーム数です。")]
    public int frames;
    [Tooltip("動作チェック用フラグ。TrueになるとtargetColorへ移行します。実行後に一度falseになった後にtrueに直すと再度実行できますが色は戻しません。起動状態でtrueの場合は強制的に色設定を変更します。")]
    public L2FlagBoxParent[] CheckFlags;

    private L2SystemCore sysCore;
    private int sta;
    private int count;
    private Color nowColor;
    private float addA;
    private float addR;
    private float addG;
    private float addB;

    public override bool Back()
    {
        return true;
    }
    
    public override bool Farst()
    {
        if (sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) == 0)
        {
            switch (sta)
            {
                case 0:
                    if (sys.checkStartFlag(CheckFlags))
                    {
                        // A frames value below 1 is treated as 1 for the step size. With frames 4
                        // and alpha going from 0 to 1, addA is 0.25.
                        float frameCount = frames > 1 ? frames : 1;
                        sta = 1;
                        // frames 4 sets count to 3, giving three setColor calls, the last with
                        // targetColor. Frames 0 or 1 set targetColor on the first call.
                        count = frames - 1;
                        nowColor = targetFogBox.FogColorController.mixColor;
                        addA = (targetColor.a - nowColor.a) / frameCount;
                        addR = (targetColor.r - nowColor.r) / frameCount;
                        addG = (targetColor.g - nowColor.g) / frameCount;
                        addB = (targetColor.b - nowColor.b) / frameCount;
                        // The fog is switched on for the fade; once it finishes, it stays on only
                        // if targetColor's alpha is above zero.
                        targetFogBox.setFogActive(true);
                    }
                    break;
                case 1:
                    count--;
                    if (count < 1)
                    {
                        nowColor = targetColor;
                        sta = 2;
                        if (nowColor.a > 0)
                        {
                            targetFogBox.setFogActive(true);
                        }
                        else {
                            targetFogBox.setFogActive(false);
                        }
                    }
                    else {
                        nowColor.a += addA;
                        nowColor.r += addR;
                        nowColor.g += addG;
                        nowColor.b += addB;
                    }
                    targetFogBox.FogColorController.setColor(nowColor);

                    break;
                default:
                    // Leaving the finished state does not restore the colour, so the next run
                    // fades from the current mixColor.
                    if (!sys.checkStartFlag(CheckFlags))
                    {
                        sta = 0;
                        count = 0;
                    }
                    break;
            }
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
        if (sys.checkStartFlag(CheckFlags))
        {
            sta = 2;
            count = 0;
            targetFogBox.FogColorController.setColor(targetColor);
            if (targetColor.a > 0)
            {
                targetFogBox.setFogActive(true);
            }
            else {
                targetFogBox.setFogActive(false);
            }
        }
        else {
            // The fog keeps its current colour and is switched off only if that colour's alpha is
            // not above zero.
            nowColor = targetFogBox.FogColorController.mixColor;
            if (!(nowColor.a > 0))
            {
                targetFogBox.setFogActive(false);
            }
            sta = 0;
            count = 0;

        }
    }

    public override void pause(int level)
    {
    }

    // Use this for initialization
    void Start()
    {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;
        sys.setSceneTask(this, layerNo, true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
