/*
 * Plays a directional sprite animation chosen from MoveDirection, optionally together with an
 * Animator whose speed is saved and restored around task stops. Init arms only the first-frame
 * hook and fetches the Animator. initEfxAnime starts the sprite on the first frame, and
 * resetActionCharacter shuts the sprite, Animator and particles down once.
 */
using UnityEngine;


public class EnemyCrushEfx : AbstractEffectBase
{
    private Animator myAnime;
    private float animeSpd;

    public override void setEffectParameter(ObjectDirection parDir,bool unstoppable,int power=0,float hitRad = 0)
    {
        if (unstoppable)
        {
            systemStopFlg = 66584;
        }
        Vector3 locPos = transform.position;
        locPos.z -= 0.2f;
        transform.position = locPos;
        MoveDirection = parDir;
        // Both attack powers are set to power, which is 0 when omitted.
        bodyAttackPower = weaponAttackPower = power;
    }

    public override void Init()
    {
        // base.Init is not called, so systemStopFlg is never assigned here; only
        // setEffectParameter changes it.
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

    protected override void initEfxAnime()
    {
        mySS = SSContainers[0];
        mySS.initSSData();
        mySS.setAnimeActive(true);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mySS.setAnime(mySS.getAnimeIndexNo("dead bombL"), 1);
                break;
            case ObjectDirection.RIGHT:
            default:
                mySS.setAnime(mySS.getAnimeIndexNo("dead bombR"), 1);
                break;
        }

        if (myAnime != null)
        {
            animeSpd = myAnime.speed;
        }
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (deleteflag == false)
        {
            // Only the first reset does this work. stopAllAnimations(true) also saves the Animator
            // speed before zeroing it.
            stopAllAnimations(true);
            mySS.setAnimeActive(false);
            for (int i = 0; i < ptclCnt; i++)
            {
                mcParticles[i].Stop(true);
                mcParticles[i].Clear(true);
                // Each particle's companion active flag is cleared twice: once by force and once
                // through setActiveFalse.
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
