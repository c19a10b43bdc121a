/*
 * On each ActionCharacterFarst call where panishFlags are met, calls panishThunder on every
 * PanishEye gathered under this object in Init, then applies afterFlags. Unless afterFlags clears
 * panishFlags, the eyes are triggered again on the next call, restarting their wait. The eye list
 * is gathered only once.
 */
using UnityEngine;

public class PanishChecker : L2MobTask.MoveCharacterBase
{
    [Tooltip("このフラグがONになると天罰が発動します。")]
    public L2Flag.L2FlagBoxParent[] panishFlags;
    [Tooltip("天罰が発動すると動くフラグです。通常はPanish Flagsをリセットする感じになると思います。")]
    public L2Flag.L2FlagBoxEnd[] afterFlags;

    PanishEye[] eyes;
    int eyeCnt;

    public override bool ActionCharacterBack()
    {
        return true;
    }

    public override bool ActionCharacterFarst()
    {
        if(sys.checkStartFlag(panishFlags))
        {
            for(int i=0;i<eyeCnt;i++)
            {
                eyes[i].panishThunder();
            }
            sys.setEffectFlag(afterFlags);
        }
        return true;
    }

    public override void Init()
    {

        systemStopFlg = 66588u;
        resetActionCharacter(true);
        eyes = GetComponentsInChildren<PanishEye>();
        eyeCnt = eyes.Length;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if(total_reset)
        {
            fz = 0;
        }
    }

}
