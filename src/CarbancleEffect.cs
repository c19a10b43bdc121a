/*
 * Shows a single directional sprite animation with additive colour blending and ends when it
 * finishes. Init starts the animation at once, so MoveDirection must already be set by
 * setEffectParameter for LEFT to be chosen; any other direction plays the right-facing version.
 * Farst ends the task when the base check fails or the sprite animation has ended, and
 * ActionCharacterFarst ends it after resetActionCharacter.
 */
using UnityEngine;
using L2MobTask;

public class CarbancleEffect : MoveCharacterBase
{
    private SpriteStudioContainer mySS;

    private bool deleteflag;

    public void setEffectParameter(ObjectDirection parDir)
    {
        Vector3 locPos = transform.position;
        locPos.z -= 0.1f;
        transform.position = locPos;
        MoveDirection = parDir;
    }

    public override void Init()
    {
        initCurbancleEfxAnime();
    }

    private void initCurbancleEfxAnime()
    {
        mySS = SSContainers[0];
        mySS.initSSData();
        mySS.startColorBlend();
        mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        // The argument order is alpha, red, green, blue, as RatatoskShadow passes them, so this is
        // full alpha with zero added colour.
        mySS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        mySS.setAnimeActive(true);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mySS.setAnime(mySS.getAnimeIndexNo("saveEndL"), 1);
                break;
            case ObjectDirection.RIGHT:
            default:
                mySS.setAnime(mySS.getAnimeIndexNo("saveEndR"), 1);
                break;
        }
    }
    
    public override void resetActionCharacter(bool total_reset)
    {
        deleteflag = true;
        mySS.setAnimeActive(false);
    }
    
    public override bool Farst()
    {
        if (base.Farst())
        {
            // mySS is null only after Final. In that case the task keeps running for as long as
            // base.Farst allows.
            if (mySS != null)
            {
                if (mySS.AnimeEndFlag == true)
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    public override bool ActionCharacterFarst()
    {
        if (deleteflag)
        {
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
