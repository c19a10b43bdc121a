/*
 * Wraps a prefab of particle systems, lights and an optional Animator as a task that ends once its
 * particles are done. base.Init arms the first-frame hook, and initEfxAnime then pauses the task
 * right away if the system flag given by systemStopFlg is already raised. ActionCharacterFarst
 * ends the task when every system has stopped and no particles remain, and resetActionCharacter
 * shuts down particles, lights and the Animator once.
 */
using UnityEngine;


public class ParticleAnimeEfx : AbstractEffectBase
{
    private Animator myAnime;
    private bool animeCheck;
    private float animeSpd;

    public override void Init()
    {
        base.Init();
        myAnime = GetComponent<Animator>();
        animeCheck = myAnime != null;
        if (animeCheck)
        {
            animeSpd = myAnime.speed;
        }
        zDrawOffset = -1.0f;
    }

    public override void Final()
    {
        mySS = null;
        myAnime = null;
        base.Final();
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (deleteflag == false)
        {
            for (int i = 0; i < mcParticles.Length; i++)
            {
                mcParticles[i].Stop(true);
                mcParticles[i].Clear(true);
                // This reset also deactivates each particle's GameObject and forces its active
                // flag off.
                mcParticles[i].gameObject.SetActive(false);
                particlesActiveFlg[i].forceSetActiveFlag(false);
            }
            for (int i = 0; i < mcLights.Length; i++)
            {
                mcLights[i].enabled = false;
            }
            if (animeCheck)
            {
                myAnime.speed = 0.0f;
            }
        }
        deleteflag = true;
    }

    public override bool ActionCharacterFarst()
    {
        if (base.ActionCharacterFarst())
        {
            // With no particle systems flg starts true, so such an effect is never ended by this
            // check.
            bool flg = mcParticles.Length == 0;
            int cnt = 0;
            for (int i = 0; i < mcParticles.Length; i++)
            {
                flg |= mcParticles[i].isPlaying;
                cnt += mcParticles[i].particleCount;
            }
            // The effect ends once every system has stopped and no particles remain; while any is
            // playing it stays alive even with zero particles.
            if (flg == false && cnt < 1)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void setEffectParameter(ObjectDirection parDir, bool unstoppable, int power = 0, float hitRad = 0)
    {
        // systemStopFlg must be final before the first frame, because initEfxAnime reads it then.
        if (unstoppable)
        {
            systemStopFlg = 66584;
        }
    }

    protected override void initEfxAnime()
    {
        // An effect spawned while its stop flag is already raised starts frozen through
        // stopTask(true), which also calls stopAllAnimations.
        if(sys.getSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0)
        {
            stopTask(true);
        }
    }

    protected override void stopAllAnimations(bool stop)
    {
        if (animeCheck)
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
}
