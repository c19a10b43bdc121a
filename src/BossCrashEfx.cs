/*
 * Slows the game for a boss crash. The first frame blocks input with the DUMMYINPUT system flag
 * and plays a sound. ActionCharacterFarst then steps fz through a short delay, a stretch at 10 fps
 * and a wait for the particles to finish. The frame rate goes back to 60 before the particle wait
 * begins, and checkActive always answers true so only this state machine ends the task.
 */
using UnityEngine;


public class BossCrashEfx : AbstractEffectBase
{
    public bool autoSystemRecover = false;
    public int slowFrames = 60;

    private Animator myAnime;
    private bool animeCheck;
    private float animeSpd;

    private int frameCount;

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

        frameCount = 0;
        fz = 0;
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
            }
            for (int i = 0; i < mcLights.Length; i++)
            {
                mcLights[i].enabled = false;
            }
            // The Animator is frozen rather than disabled, and the deleteflag check makes repeated
            // resets do this work only once.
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
            // fz 0 counts frames 1 to 5 until frameCount exceeds 4. fz 1 holds the game at 10 fps
            // until frameCount exceeds slowFrames, which is 61 frames with the default of 60. Any
            // later fz waits for the particles.
            switch (fz)
            {
                case 0:
                    frameCount++;
                    if(frameCount > 4)
                    {
                        fz++;
                        frameCount = 0;
                        getL2Core().setGameFps(10);
                    }
                    break;
                case 1:
                    frameCount++;
                    if (frameCount > slowFrames)
                    {
                        getL2Core().setGameFps(60);
                        frameCount = 0;
                        fz++;
                    }
                    break;
                default:
                    // With no particle systems flg starts true, so the check below never ends the
                    // effect.
                    bool flg = mcParticles.Length == 0;
                    int cnt = 0;
                    for (int i = 0; i < mcParticles.Length; i++)
                    {
                        // flg stays true while any system is playing, so the effect ends once
                        // every system has stopped and no particles remain.
                        flg |= mcParticles[i].isPlaying;
                        cnt += mcParticles[i].particleCount;
                    }
                    if (flg == false && cnt < 1)
                    {
                        if (autoSystemRecover)
                        {
                            // DUMMYINPUT, set in initEfxAnime, is cleared here only when
                            // autoSystemRecover is on; otherwise it stays set after the effect
                            // ends.
                            sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
                        }
                        return false;
                    }
                    break;
            }

            return true;
        }
        return false;
    }

    protected override bool checkActive()
    {
        return true;
    }

    public override void setEffectParameter(ObjectDirection parDir, bool unstoppable, int power = 0, float hitRad = 0)
    {
        if (unstoppable)
        {
            systemStopFlg = 66584;
        }
        // hitRad is in radians and 57.29578 converts it to degrees for a rotation about the z
        // axis. For example, 1.5708 gives about 90 degrees.
        gameObject.transform.rotation = Quaternion.AngleAxis(hitRad * 57.29578f, Vector3.forward);
    }

    protected override void initEfxAnime()
    {
        frameCount = 0;
        deleteflag = false;
        sys.setSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);

        playSE(134, 1.0f, 1.0f);
    }

    protected override void stopAllAnimations(bool stop)
    {
        if (animeCheck)
        {
            if (stop)
            {
                // The speed is saved before it is zeroed, so a later call with stop false restores
                // it.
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
