/*
 * Draws a fading dash sprite with additive colour blending that deals damage only for its first
 * few frames. setDirection picks the left or right animation, arms atkCount and shows the sprite.
 * groundFirst fades alpha and shifts green toward blue each frame, stops the particles when alpha
 * runs out, and ends the task once no particles remain. resetActionCharacter sets finished, so the
 * next groundFirst ends the task at once.
 */
using UnityEngine;
using L2MobTask;


public class RatatoskShadow : GroundCharacter
{
    private SpriteStudioContainer mySS;
    private bool finished = false;
    private int atkCount;

    public override bool groundBack()
    {
        return true;
    }
    protected override void recoverEnemyDamageColor()
    {
    }

    public override bool groundFirst()
    {
        if (finished)
        {
            return false;
        }

        switch (fz)
        {
            case 0:
                // With atkCount at 3 from setDirection, attack power lasts three frames of
                // counting down and is zeroed on the fourth, after which it stays 0.
                if (atkCount > 0)
                {
                    atkCount--;
                }
                else
                {
                    weaponAttackPower = bodyAttackPower = 0;
                }
                float nAlph = mySS.alpha;
                float nBlu = mySS.blue;
                float nGrn = mySS.green;
                // Alpha drops 0.016 per frame, so from 1.0 it goes below zero after about 63
                // frames (1.0 - 63 * 0.016 = -0.008).
                nAlph -= 0.016f;
                // Green falls and blue rises by 0.01 per frame, with green clamped at 0 and blue
                // at 1.
                nGrn -= 10.0f / 1000;
                if (nGrn < 0)
                {
                    nGrn = 0;
                }
                nBlu += 10.0f / 1000;
                if (nBlu > 1)
                {
                    nBlu = 1;
                }
                if (nAlph < 0)
                {
                    // On the frame alpha would go negative, the colour is not written; the sprite
                    // is hidden instead and particle emission stops.
                    nAlph = 0;
                    fz = 1;
                    for (int i = 0; i < ptclCnt; i++)
                    {
                        mcParticles[i].Stop();
                    }
                    mySS.setAnimeActive(false);
                }
                else
                {
                    mySS.setColor(nAlph, mySS.red, nGrn, nBlu);
                }
                break;
            case 1:
                int cnt = 0;
                // Any system still playing is stopped again each frame, and the task ends when the
                // live particle total reaches zero.
                for (int i = 0; i < ptclCnt; i++)
                {
                    if (mcParticles[i].isPlaying)
                    {
                        mcParticles[i].Stop();
                    }
                    cnt += mcParticles[i].particleCount;
                }
                if (cnt < 1)
                {
                    return false;
                }
                break;
        }

        return true;
    }

    public void setDirection(ObjectDirection dir)
    {
        MoveDirection = dir;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mySS.setAnime(mySS.getAnimeIndexNo("dashLeffect") /*アニメのインデックス番号*/, 0 /*一度だけアニメさせたい時は0*/, 0, Speed);
                break;
            case ObjectDirection.RIGHT:
            default:
                mySS.setAnime(mySS.getAnimeIndexNo("dashReffect") /*アニメのインデックス番号*/, 0 /*一度だけアニメさせたい時は0*/, 0, Speed);
                break;
        }
        // This restarts the three-frame damage window each time a direction is set.
        atkCount = 3;
        mySS.setAnimeActive(true);
    }

    //初期設定(destroyで破棄され、各々のスクリプトのfirstで呼ばれる)
    public override void groundInit()
    {
        mySS = SSContainers[0];
        mySS.initSSData();
        mySS.startColorBlend();
        mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

        fz = 0;

        resetParameter();
        locMode = preLocMode = LocationMode.fie_main_front2;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        finished = true;
        for (int i = 0; i < ptclCnt; i++)
        {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
            particlesActiveFlg[i].setActiveFalse();
        }
    }

    public override void Final()
    {
        // The colour blending started in groundInit is torn down before the container reference is
        // dropped.
        mySS.destroyColorBlend();
        mySS = null;
        base.Final();
    }
}
