/*
 * Plays a charge sprite animation that tracks a joint object. groundInit loads the jewel_base
 * animation index and resets to idle. startChageEfx stores the joint, starts the animation with a
 * sound and sets fz to 1. groundFirst then copies the joint's position into actionPosition every
 * frame until endChargeEfx returns fz to 0.
 */
using UnityEngine;
using L2MobTask;


public class RatatoskLaserCharge : GroundCharacter
{
    private SpriteStudioContainer mainSS;
    private GameObject jointObj;

    private int jwlId;

    public override bool groundBack()
    {
        return true;
    }
    public void startChageEfx(GameObject joint)
    {
        jointObj = joint;
        mainSS.setAnime(jwlId /*アニメのインデックス番号*/, 0 /*一度だけアニメさせたい時は0*/, 0, Speed);
        mainSS.setAnimeActive(true);
        playSE(113, 1.0f, 1.12f);

        fz = 1;
    }
    public void endChargeEfx()
    {
        fz = 0;
        mainSS.setAnimeActive(false);
    }

    //毎フレーム実行される
    public override bool groundFirst()
    {
        switch (fz)
        {
            case 0:
                break;
            case 1:
                // jointObj is read every frame without a null check, so it must stay alive while
                // fz is 1.
                actionPosition.x = jointObj.transform.position.x;
                actionPosition.y = jointObj.transform.position.y;
                actionPosition.z = jointObj.transform.position.z;
                break;
        }
        return true;
    }

    public override void groundInit()
    {
        mainSS = SSContainers[0];
        mainSS.initSSData();
        jwlId = mainSS.getAnimeIndexNo("jewel_base");

        // Starting from a reset leaves the sprite hidden until startChageEfx is called.
        resetActionCharacter(true);
    }

    protected override bool resetParameter()
    {
        return base.resetParameter();
    }

    public override void resetActionCharacter(bool total_reset)
    {
        mainSS.setAnimeActive(false);
        fz = 0;
    }
}
