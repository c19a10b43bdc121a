/*
 * Plays a sprite animation named by leftAnimeName or rightAnimeName, depending on MoveDirection,
 * optionally together with an Animator. Init only arms the first-frame hook and fetches the
 * Animator. setEffectParameter sets position, direction, attack power and possibly systemStopFlg,
 * and initEfxAnime starts the sprite on the first frame. checkActive adds an Animator-based test
 * on top of the base one.
 */
using UnityEngine;
using L2MobTask;


public class SSResponseEfx : AbstractEffectBase
{
    /// <summary>
    /// Both names must match animations in the first SSContainers entry; they are looked up by name
    /// each time initEfxAnime runs.
    /// </summary>
    public string leftAnimeName;
    public string rightAnimeName;

    private Animator myAnime;
    private float animeSpd;

    public override void setEffectParameter(ObjectDirection parDir,bool unstoppable, int power=0,float hitRad = 0) {
        if (unstoppable) {
            systemStopFlg = 66584;
        }
        Vector3 locPos = transform.position;
        locPos.z -= 0.2f;
        transform.position = locPos;
        MoveDirection = parDir;
        bodyAttackPower = weaponAttackPower = power;
    }

    public override void Init() {
        // base.Init is not called, so systemStopFlg is changed only by setEffectParameter.
        initflag = true;
        myAnime = GetComponent<Animator>();
    }

    protected override void stopAllAnimations(bool stop)
    {
        if (myAnime != null)
        {
            if (stop)
            {
                animeSpd = myAnime.speed;
                myAnime.speed = 0.0f;
            }
            else
            {
                myAnime.speed = animeSpd;
            }
        }
    }

    protected override bool checkActive()
    {
        // The base result is checked first, so a live sprite or particles keep the effect alive
        // whatever the Animator is doing.
        if (base.checkActive())
        {
            return true;
        }

        // For a looping state normalizedTime keeps growing past 1.0, so this test holds the effect
        // only through the first cycle.
        if (myAnime != null)
        {
            // The effect is also kept alive while the normalizedTime of layer 0's current state is
            // under 1.0.
            if (myAnime.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                return true;
            }
        }
        return false;
    }

    protected override void initEfxAnime() {
        mySS = SSContainers[0];
        mySS.initSSData();
        mySS.setAnimeActive(true);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mySS.setAnime(mySS.getAnimeIndexNo(leftAnimeName) /*アニメのインデックス番号*/, 1 /*一度だけアニメさせたい時は0*/);
                break;
            case ObjectDirection.RIGHT:
            default:
                mySS.setAnime(mySS.getAnimeIndexNo(rightAnimeName) /*アニメのインデックス番号*/, 1 /*一度だけアニメさせたい時は0*/);
                break;
        }

        if (myAnime != null)
        {
            animeSpd = myAnime.speed;
        }
    }

    public override void resetActionCharacter(bool total_reset) {
        if (deleteflag == false)
        {
            // Only the first reset freezes the Animator, hides the sprite and clears the
            // particles; later calls just keep deleteflag set.
            stopAllAnimations(true);
            mySS.setAnimeActive(false);
            for (int i = 0; i < ptclCnt; i++)
            {
                mcParticles[i].Stop(true);
                mcParticles[i].Clear(true);
                particlesActiveFlg[i].forceSetActiveFlag(false);
                particlesActiveFlg[i].setActiveFalse();
            }
        }
        deleteflag = true;
    }

    public override void Final()
    {
        myAnime = null;
        base.Final();
    }
}
