/*
 * Drives sys.setHolyLive from awakeFlags. ActionCharacterFarst calls setHolyLive(false) once when
 * the flags become met (fz 0 to 1) and setHolyLive(true) once when they clear (fz 1 to 0). A
 * partial reset and Final also restore true.
 */
using UnityEngine;

public class HolyGrailCancellerScript : L2MobTask.MoveCharacterBase
{
    [Tooltip("このフラグがTrueになると聖杯が使えなくなります。何も設定していない場合はそのViewが常に聖杯使用不可になります。")]
    public L2Flag.L2FlagBoxParent[] awakeFlags;
    public override bool ActionCharacterBack()
    {
        return true;
    }

    public override bool ActionCharacterFarst()
    {
        switch(fz)
        {
            case 0:
                if (sys.checkStartFlag(awakeFlags))
                {
                    sys.setHolyLive(false);
                    fz++;
                }
                break;
            case 1:
                if(!sys.checkStartFlag(awakeFlags))
                {
                    sys.setHolyLive(true);
                    fz = 0;
                }
                break;
        }
        return true;
    }

    public override void Init()
    {
        systemStopFlg = 66584u;
        fz = 0;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            fz = 0;
        }
        else
        {
            // fz 2 matches no case in ActionCharacterFarst, so after a partial reset nothing
            // toggles until a total reset returns fz to 0.
            fz = 2;
            sys.setHolyLive(true);
        }
    }

    public override void Final()
    {
        sys.setHolyLive(true);
        base.Final();
    }

}
