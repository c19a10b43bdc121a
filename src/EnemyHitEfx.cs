/*
 * Plays one of three directional hit animations at a randomly shifted spot. setEffectParameter
 * moves the position, stores direction and attack power, and can switch systemStopFlg. The first
 * frame's initEfxAnime then picks the animation at random, and the inherited Init and checkActive
 * keep the task alive while the sprite runs or particles report activity.
 */
using UnityEngine;
using L2MobTask;


public class EnemyHitEfx : AbstractEffectBase
{
    public override void setEffectParameter(ObjectDirection parDir,bool unstoppable, int power = 0,float hitRad = 0) {
        if (unstoppable) {
            systemStopFlg = 66584;
        }
        Vector3 locPos = transform.position;
        locPos.z -= 0.2f;
        // If getRandom(11) yields 0 to 10, each offset runs from +2.0 down to -2.0 in steps of
        // 0.4. For example, 3 gives 2.0 - 1.2 = +0.8.
        locPos.x += 2.0f - 4.0f * getRandom(11) / 10.0f;
        locPos.y += 2.0f - 4.0f * getRandom(11) / 10.0f;
        transform.position = locPos;
        MoveDirection = parDir;
        weaponAttackPower = bodyAttackPower = power;
    }

    /// <summary>
    /// No Animator is used, so there is nothing to freeze when the task stops.
    /// </summary>
    protected override void stopAllAnimations(bool stop)
    {
    }
    
    protected override void initEfxAnime()
    {
        mySS = SSContainers[0];
        mySS.initSSData();
        mySS.setAnimeActive(true);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                // Of the twelve values 0 to 11, four pick hit1, four pick hit2 and the other four
                // (1, 4, 8, 9) pick hit3. Each therefore plays a third of the time if
                // getRandom(12) is uniform over that range.
                switch (getRandom(12))
                {
                    case 0:
                    case 3:
                    case 7:
                    case 11:
                        mySS.setAnime(mySS.getAnimeIndexNo("hit1L"), 1);
                        break;
                    case 2:
                    case 5:
                    case 6:
                    case 10:
                        mySS.setAnime(mySS.getAnimeIndexNo("hit2L"), 1);
                        break;
                    default:
                        mySS.setAnime(mySS.getAnimeIndexNo("hit3L"), 1);
                        break;
                }
                break;
            case ObjectDirection.RIGHT:
            default:
                switch (getRandom(12))
                {
                    case 0:
                    case 3:
                    case 7:
                    case 11:
                        mySS.setAnime(mySS.getAnimeIndexNo("hit1R"), 1);
                        break;
                    case 2:
                    case 5:
                    case 6:
                    case 10:
                        mySS.setAnime(mySS.getAnimeIndexNo("hit2R"), 1);
                        break;
                    default:
                        mySS.setAnime(mySS.getAnimeIndexNo("hit3R"), 1);
                        break;
                }
                break;
        }
    }

    public override void resetActionCharacter(bool total_reset) {
        // There is no deleteflag guard, so every call stops and clears the particles again.
        deleteflag = true;
        for (int i = 0; i < ptclCnt; i++) {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
            particlesActiveFlg[i].setActiveFalse();
        }
        mySS.setAnimeActive(false);
    }
}
