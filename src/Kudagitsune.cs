/*
 * A small ground enemy that emerges from hiding, waits facing one way, turns around a few times
 * and then sinks back, looping through states kept in fz and advanced once per groundFirst.
 * groundInit looks up the left-facing animation indices. resetActionCharacter puts the enemy into
 * the hidden countdown state. groundBack records damage and death in fields that groundFirst then
 * reads. Every animation is picked by direction: the stored index for LEFT and the index after it
 * for any other direction. Its timings come from base and hardest values through getLevelModValue
 * in resetParameter.
 */
using System;
using L2Flag;
using L2MobTask;
using UnityEngine;

public class Kudagitsune : GroundCharacter
{
    SpriteStudioContainer mainSS;

    /// <summary>
    /// Turned into intervalFrame by resetParameter; it sets how long the enemy stays hidden between
    /// sinking and emerging again.
    /// </summary>
    public int baseIntervalFrame = 60;
    public int hardestIntervalFrame = -1;

    /// <summary>
    /// Turned into waitFrame by resetParameter; it sets how long each wait lasts before a turn or
    /// sink decision.
    /// </summary>
    public int baseWaitFrame = 180;
    public int hardestWaitFrame = -1;

    /// <summary>
    /// Indices of the left-facing animations; for any other facing the code uses the index after
    /// each one.
    /// </summary>
    int deadId = 0;
    int inId = 0;
    int outId = 0;
    int waitId = 0;
    int turnId = 0;

    int intervalFrame = 0;
    int waitFrame = 0;
    /// <summary>
    /// Counts turns started since the last emergence; it is reset only in state 1 and gates the
    /// random sink roll in state 2.
    /// </summary>
    int turnCount = 0;
    /// <summary>
    /// Shared down-counter: hidden frames in state 0 and wait frames in state 2.
    /// </summary>
    int count = 0;

    /// <summary>
    /// Set by groundBack when damage was taken and cleared at the end of every groundFirst, so it
    /// forces at most one sink decision per setting.
    /// </summary>
    bool dmgFlg = false;

    /// <summary>
    /// The wait animation uses RESET_ON_END, while in, turn and out use DELETE_ON_END and are
    /// polled through AnimeEndFlag; the wait itself ends on count.
    /// </summary>
    private void startWait()
    {
        fz = 2;
        count = waitFrame;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(waitId, (int)SpriteStudioContainer.AnimeFLG.RESET_ON_END, 0, Speed);
                break;
            default:
                mainSS.setAnime(waitId + 1, (int)SpriteStudioContainer.AnimeFLG.RESET_ON_END, 0, Speed);
                break;
        }
    }

    /// <summary>
    /// Facing is flipped only when this animation ends in state 3; turnCount counts turns started,
    /// not turns finished.
    /// </summary>
    private void startTurn()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                break;
            default:
                mainSS.setAnime(turnId + 1, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                break;
        }
        turnCount++;
        fz = 3;
    }

    /// <summary>
    /// Once this animation ends, state 4 hides the sprite and restarts the hidden countdown.
    /// </summary>
    private void startOut()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(outId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                break;
            default:
                mainSS.setAnime(outId + 1, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                break;
        }
        fz = 4;
    }

    public override bool groundFirst()
    {
        switch (fz)
        {
            //カウントして出現開始
            case 0:
                count--;
                // Checked after the decrement, so an intervalFrame of 1 or less emerges on the
                // very first frame.
                if (count < 1)
                {
                    fz = 1;
                    // The sprite was switched off while hidden and must be reactivated before the
                    // emerge animation can show.
                    mainSS.setAnimeActive(true);
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(inId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(inId + 1, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                            break;
                    }
                }
                break;

            //穴から出てくるとカウント開始
            case 1:
                if (mainSS.AnimeEndFlag)
                {
                    turnCount = 0;
                    startWait();
                }
                break;

            //カウントして回転or埋まる
            case 2:
                // Damage or a player within 240 cuts the wait short and sinks at once, whatever
                // the turn count.
                if (dmgFlg || checkPlayerInSight(240f))
                {
                    startOut();
                }
                else
                {
                    count--;
                    if (count < 1)
                    {
                        // Trace from emergence: waits that end with turnCount 0, 1 and 2 each
                        // start a turn, so three turns always happen unless cut short; from
                        // turnCount 3 on, each finished wait rolls getRandom(10).
                        if (turnCount > 2)
                        {
                            // Results 0, 1, 2, 5, 7 and 8 sink; any other result turns again and
                            // the tally keeps growing.
                            switch (MoveCharacterBase.getRandom(10))
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 5:
                                case 7:
                                case 8:
                                    startOut();
                                    break;
                                default:
                                    startTurn();
                                    break;
                            }
                        }
                        else
                        {
                            startTurn();
                        }
                    }
                }
                break;

            //回転
            case 3:
                if (mainSS.AnimeEndFlag)
                {
                    // Facing is flipped before startWait so the wait animation matches the new
                    // side.
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            MoveDirection = ObjectDirection.RIGHT;
                            break;
                        default:
                            MoveDirection = ObjectDirection.LEFT;
                            break;
                    }
                    startWait();
                }
                break;

            //埋まる
            case 4:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnimeActive(false);
                    fz = 0;
                    count = intervalFrame;
                }
                break;

            case 1024://dead
                // Moves on to 1025 at once so the death animation starts only once; 1025 waits for
                // it to end before taskDead.
                fz++;
                changeEnemyDamageColor();
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setAnime(deadId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, 1);
                        break;
                    default:
                        mainSS.setAnime(deadId + 1, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, 1);
                        break;
                }
                break;
            case 1025://dead_move
                if (mainSS.AnimeEndFlag)
                {
                    taskDead();
                }
                break;
        }
        // Damage seen this frame is used up here; groundBack has to set it again for it to count
        // on the next pass.
        dmgFlg = false;
        return true;
    }

    public override bool groundBack()
    {
        // Once fz reaches deadSta, damage and HP are no longer checked, so death is entered only
        // once.
        if (fz < deadSta)
        {
            if (totalDmg > 0)
            {
                dmgFlg = true;
            }
            if (nowHp < 1)
            {
                fz = deadSta;
            }
        }
        return true;
    }

    public override void groundInit()
    {
        width = (float)16.0;
        height = (float)16.0;
        gravity = (float)0.125;

        mainSS = SSContainers[0];

        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor((float)1.0, (float)0.0, (float)0.0, (float)0.0);
        mainSS.setAnimeActive(false);
        // Only the left-facing names are looked up; the +1 offsets elsewhere rely on each
        // right-facing animation sitting right after its left one.
        deadId = mainSS.getAnimeIndexNo("deadL");
        inId = mainSS.getAnimeIndexNo("inL");
        outId = mainSS.getAnimeIndexNo("outL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        waitId = mainSS.getAnimeIndexNo("waitL");

        pl = sys.getPlayer();
        zDrawOffset = 1;
        // A single hit point, so any damage that brings HP below 1 makes groundBack switch to the
        // death state.
        nowHp = 1;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            // Level-scaled timings are recomputed only when the base reset succeeds; a false
            // result makes resetActionCharacter remove the task.
            intervalFrame = getLevelModValue(baseIntervalFrame, hardestIntervalFrame);
            waitFrame = getLevelModValue(baseWaitFrame, hardestWaitFrame);

            return true;
        }
        return false;
    }

    public override void resetActionCharacter(Boolean total_reset)
    {
        //total_reset 開始直後extは呼ばれない
        if (total_reset)
        {
            // A total reset revives a killed instance; without one, a dead instance is removed
            // below.
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                mainSS.setColor(1, 0, 0, 0);

                mainSS.setAnimeActive(false);

                locMode = LocationMode.STAND_BEHIND;
                preLocMode = LocationMode.STAND_BEHIND;

                vSpeed = 0;
                hSpeed = 0;

                dmgFlg = false;
                // Starts hidden and emerges after intervalFrame frames.
                count = intervalFrame;
                fz = 0;
            }
            else
            {
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }

    public override void Final()
    {
        // Releases the color blend started in groundInit before dropping the container and running
        // the base cleanup.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }

}
