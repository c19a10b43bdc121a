/*
 * Shared lifecycle for one-shot effect tasks. Init arms initflag, and the first
 * ActionCharacterFarst call then runs the subclass's initEfxAnime exactly once; after that the
 * task runs until deleteflag is set. Farst also asks checkActive, which by default keeps the
 * effect alive while the sprite animation has not ended or particles report activity. A stop
 * request also freezes subclass animations through stopAllAnimations.
 */
using UnityEngine;


public abstract class AbstractEffectBase : L2MobTask.MoveCharacterBase
{
    protected L2MobTask.SpriteStudioContainer mySS;

    protected bool deleteflag;
    protected bool initflag;

    public override void Init()
    {
        // Setup waits for the first ActionCharacterFarst, so values set between Init and that
        // frame, such as MoveDirection, are already in place when initEfxAnime runs.
        initflag = true;
        systemStopFlg = 66648;
    }

    public override bool ActionCharacterFarst()
    {
        if (initflag)
        {
            initflag = false;
            initEfxAnime();
        }

        if (deleteflag)
        {
            return false;
        }
        return true;
    }

    public override bool ActionCharacterBack()
    {
        return true;
    }

    protected virtual bool checkActive()
    {
        bool isActive = false;

        if (mySS != null && !mySS.AnimeEndFlag)
        {
            isActive = true;
        }
        int cnt = 0;
        bool flg = false;
        for (int i = 0; i < ptclCnt; i++)
        {
            flg = mcParticles[i].isPlaying;

            cnt += mcParticles[i].particleCount;
        }
        if (cnt > 0 || flg)
        {
            isActive = true;
        }
        return isActive;
    }

    public override bool Farst()
    {
        if (base.Farst())
        {
            return checkActive();
        }
        return false;
    }

    public override void stopTask(bool stop)
    {
        base.stopTask(stop);
        if (stop)
        {
            stopAllAnimations(stop);
        }
    }

    public override void Final()
    {
        mySS = null;
        base.Final();
    }

    public abstract void setEffectParameter(ObjectDirection parDir, bool unstoppable = false, int power = 0, float hitRad = 0);
    protected abstract void stopAllAnimations(bool stop);
    protected abstract void initEfxAnime();
}
