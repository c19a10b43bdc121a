/*
 * Runs a stage-finish effect that shakes the screen and plays a one-shot sound plus a looping
 * sound from a child EnvSEPlayer. initEfxAnime sets fz to 1. ActionCharacterFarst then removes the
 * loop as soon as any particle system stops and moves fz to 2 once fewer than two particles
 * remain. finished reports true only after that and once the screen controller stops shaking, and
 * setDelete lets a caller end the task through the base deleteflag check.
 */
using UnityEngine;

public class BossStageFinishEfx : AbstractEffectBase
{
    public GameObject loopSe;

    private EnvSEPlayer eqSe;
    private Animator myAnime;
    private bool animeCheck;
    private float animeSpd;

    public float vStartShake = 6;
    public float hStartShake = 6;
    public float vShakeReduceRate = 0.3f;
    public float hShakeReduceRate = 0.3f;

    public override void Init()
    {
        base.Init();
        // Replaces the flag that base.Init assigned with the value the other effects use when
        // asked to be unstoppable.
        systemStopFlg = 66584;
        myAnime = GetComponent<Animator>();
        animeCheck = myAnime != null;
        if (animeCheck)
        {
            animeSpd = myAnime.speed;
        }
        zDrawOffset = 0.0f;
        fz = 0;
        Vector3 locPos = transform.localPosition;
        locPos.z = 20;
        transform.localPosition = locPos;

        // The loop player is created here as a child from loopSe, so Init must run before
        // initEfxAnime calls recoverLoop and play on it.
        eqSe = Instantiate<GameObject>(loopSe, transform).GetComponent<EnvSEPlayer>();
        eqSe.forceInit();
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
            // actionPosition takes the transform's x and y every frame and keeps its own z.
            actionPosition.x = transform.position.x;
            actionPosition.y = transform.position.y;
            switch (fz)
            {
                case 0:
                    break;
                case 1:
                    bool flg = true;
                    int cnt = 0;
                    for (int i = 0; i < mcParticles.Length; i++)
                    {
                        // flg is the AND of every isPlaying, so it turns false as soon as any one
                        // system stops. With no systems it stays true and fz never leaves 1.
                        flg &= mcParticles[i].isPlaying;
                        cnt += mcParticles[i].particleCount;
                    }
                    if (flg == false)
                    {
                        eqSe.removeLoop();
                        // Fewer than two live particles counts as done, so one lingering particle
                        // does not hold the effect. Until then removeLoop is called again on every
                        // frame.
                        if (cnt < 2)
                        {
                            fz++;
                        }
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
    }

    protected override void initEfxAnime()
    {
        deleteflag = false;
        playSE(20, 1.0f, 1.0f);
        setYShakeOrder(vStartShake, vShakeReduceRate);
        setXShakeOrder(hStartShake, hShakeReduceRate);
        eqSe.recoverLoop();
        eqSe.play(0);
        fz = 1;
    }

    public void setDelete()
    {
        deleteflag = true;
    }

    public bool finished()
    {
        // fz passes 1 only after the particle check in ActionCharacterFarst, so this stays false
        // before initEfxAnime and during the particle phase.
        if (fz > 1)
        {
            return !getL2Core().screenController.isScreenShaking();
        }
        return false;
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
