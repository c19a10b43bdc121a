/*
 * Holds a ball sprite for a Dokkalfar and, when sparked, plays a spark animation and can spawn a
 * DokkalfarMagic. setEffectParameter copies the owner, position and magic settings. Init loads the
 * ball animation and picks the spark index from the owner's direction. fz moves from 0 (ball
 * waiting) to 1 (spark playing) to 2 (done), and the ball sparks by itself, without magic, once
 * the owner's hit points drop below 1.
 */
using UnityEngine;
using L2MobTask;

public class DokkalfarEfx : MoveCharacterBase
{
    public GameObject MagicPrefab;

    private SpriteStudioContainer mySS;

    private bool deleteflag;

    private int sparkId;

    private Dokkalfar parObj;
    private byte MagicType;
    private float AnimeSpeed;
    private float MoveSpeed;
    private int AttackPower;

    public void setEffectParameter(Dokkalfar parent,Vector3 setPos,byte mType,float animeSpd,float moveSpd,int atkPow)
    {
        parObj = parent;
        Vector3 locPos = setPos;
        zDrawOffset = 0.2f;//プレイヤーが常に奥
        MoveDirection = parObj.MoveDirection;
        transform.position = locPos;
        MagicType = mType;
        AnimeSpeed = animeSpd;
        MoveSpeed = moveSpd;
        AttackPower = atkPow;
    }

    public override void Init()
    {
        mySS = SSContainers[0];
        mySS.initSSData();
        mySS.setAnimeActive(true);

        // The right-facing spark is taken to be the animation right after sparkL, so RIGHT and any
        // other direction add one to its index.
        sparkId = mySS.getAnimeIndexNo("sparkL");
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;
            case ObjectDirection.RIGHT:
            default:
                sparkId++;
                break;
        }
        mySS.setAnime(mySS.getAnimeIndexNo("ball"), 0);
        fz = 0;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        deleteflag = true;
        mySS.setAnimeActive(false);
        for (int i = 0; i < ptclCnt; i++)
        {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
        }
        for (int i = 0; i < lightCnt; i++)
        {
            mcLights[i].enabled = false;
        }
    }

    public void sparkBall(bool fire)
    {
        //球着火 & 炎生成
        if(fz == 0)
        {
            // The fz check lets sparkBall act only once; later calls do nothing, including the
            // automatic one when the owner runs out of hit points.
            fz = 1;
            mySS.setAnime(sparkId, 1);
            zDrawOffset = -0.2f;

            if (fire)
            {
                GameObject mgc = Instantiate(MagicPrefab, transform.position, Quaternion.identity);
                DokkalfarMagic mObj = mgc.GetComponent<DokkalfarMagic>();
                // The magic gets this effect's direction and actionPosition, plus the type, power
                // and speeds stored by setEffectParameter.
                mObj.setMagicParameters(MoveDirection, actionPosition, MagicType, AttackPower, AnimeSpeed, MoveSpeed);
                mObj.initTask(5);//プレイヤー取得順を遅らせて(Playerは0)、Hit判定を最後に走らせる
            }
        }
    }

    public override bool ActionCharacterFarst()
    {
        if (deleteflag)
        {
            return false;
        }
        switch (fz)
        {
            case 0:
                // parObj is read without a null check, so setEffectParameter must run before the
                // first frame.
                if (parObj.NowHitPoint < 1)
                {
                    sparkBall(false);
                }
                break;
            case 1:
                if (mySS.AnimeEndFlag)
                {
                    // Both this return and the default case end the task once the spark animation
                    // has finished.
                    fz = 2;//このエフェクトは実行が終わった段階で削除
                    return false;
                }
                break;
            default:
                return false;
        }

        return true;
    }

    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null)
    {
        //何もしない。
    }

    public override bool ActionCharacterBack()
    {
        return true;
    }

    public override void Final()
    {
        mySS = null;
        base.Final();
    }
}
