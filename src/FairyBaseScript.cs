/*
 * Controls a fairy that follows the player. groundFirst runs once per update and switches on fz,
 * taking the fairy from its appear step through following, turning and waiting to a leave step and
 * then release. Following is a three-stage chain each frame: setPlayerTargetPosition picks a
 * point, setMaxSpeed turns stance and direction into target velocities, and speedControll eases
 * hSpeed and vSpeed toward them. Subclasses hook in through fairyAction, which runs inside the
 * active steps and for any fz value the switch does not name. A countdown in expireTime sends the
 * fairy to its leave step when it runs out.
 */
using UnityEngine;
using L2Hit;
using L2Base;
using L2MobTask;

/// <summary>
/// 妖精系の基底クラス
/// </summary>
public abstract class FairyBaseScript : GroundCharacter {

    /// <summary>
    /// Values written to fz. MOVE_TO_TREASURE and WAIT + 1 are reached by fz++ from MOVE and WAIT
    /// and act as turn-in-progress steps, and OFF follows BYE by ++fz. Subclass steps start above
    /// WAIT + 1, so groundFirst's default case routes them to fairyAction.
    /// </summary>
    public enum ACTIONSTEP {
        START,
        MOVE,
        MOVE_TO_TREASURE,
        WAIT,
        BYE = 255,
        OFF
    }

    /// <summary>
    /// Read by setMaxSpeed and checkStance. DASH is a passing value that makes checkStance start a
    /// fresh walk or wait clip whichever side of 40 the distance falls.
    /// </summary>
    public enum STANCE {
        WALK,
        WAIT,
        DASH
    }

    /// <summary>
    /// Lifetime setting, multiplied by 60 into expireTime by groundInit.
    /// </summary>
    public int fairyTimer;
    /// <summary>
    /// Index passed to sys.setFlagData: set to 1 when the appear step ends and back to 0 when the
    /// leave clip ends.
    /// </summary>
    public int flagNo;
    public ParticleSystem startParticle;
    public ParticleSystem moveParticle;
    public ParticleSystem endParticle;

    protected SpriteStudioContainer mySS;
    protected int appearId;
    protected int byeId;
    protected int turnId;
    protected int waitId;
    protected int walkId;

    /// <summary>
    /// Point the fairy steers toward, rewritten by setPlayerTargetPosition or by subclasses.
    /// </summary>
    protected Vector3 targetPos;
    protected int expireTime;

    /// <summary>
    /// Speed cap ramped by setMaxSpeed: up to 3 while walking, down to 1 while waiting, 0 for any
    /// other stance.
    /// </summary>
    protected float maxSpeed;
    protected float waitSpeed;
    /// <summary>
    /// Velocity goals from setMaxSpeed, zeroed by byeAction and by subclass steps; speedControll
    /// eases hSpeed and vSpeed toward them.
    /// </summary>
    protected float targetHSpd;
    protected float targetVSpd;
    protected byte moveStance;
    /// <summary>
    /// Per-frame subclass hook. In the MOVE and WAIT steps groundFirst rechecks fz after calling
    /// it, so a subclass that writes its own fz value takes over that frame.
    /// </summary>
    protected abstract void fairyAction();

    public void refreshSSData() {
        mySS.refreshSpriteStudio();
    }

    /// <summary>
    /// Plays the walk clip for the current facing. When fz is WAIT, the current frame number is
    /// passed to the new clip instead of 0. Sets fz to MOVE, so callers using their own step values
    /// must overwrite fz afterwards.
    /// </summary>
    protected void startWalk() {
        int tempFrameNo = 0;
        if (fz == (int)ACTIONSTEP.WAIT)
            tempFrameNo = mySS.getCurrentFrameNo();

        switch ((int)MoveDirection) {
        case (int)ObjectDirection.LEFT:
            mySS.setAnime(walkId, 0, tempFrameNo, 1.0f);
            break;
        default:
            mySS.setAnime(walkId + 1, 0, tempFrameNo, 1.0f);
            break;
        }

        // The move particle and its sound start only when a particle system is assigned.
        if (moveParticle != null) {
            moveParticle.Play();
            playSE(98);
        }
        
        moveStance = (byte)STANCE.WALK;
        fz = (int)ACTIONSTEP.MOVE;
    }

    /// <summary>
    /// Mirror of startWalk for the wait clip: the frame is carried over only when fz is MOVE, and
    /// fz becomes WAIT.
    /// </summary>
    protected void startWait() {
        int tempFrameNo = 0;
        if (fz == (int)ACTIONSTEP.MOVE)
            tempFrameNo = mySS.getCurrentFrameNo();

        switch ((int)MoveDirection) {
        case (int)ObjectDirection.LEFT:
            mySS.setAnime(waitId, 0, tempFrameNo, 1.0f);
            break;
        default:
            mySS.setAnime(waitId + 1, 0, tempFrameNo, 1.0f);
            break;
        }

        moveStance = (byte)STANCE.WAIT;
        fz = (int)ACTIONSTEP.WAIT;
    }

    /// <summary>
    /// Plays the turn clip for the current facing without touching fz or MoveDirection. Callers
    /// flip MoveDirection once AnimeEndFlag reports the clip finished.
    /// </summary>
    protected void startTurn() {
        switch ((int)MoveDirection) {
        case (int)ObjectDirection.LEFT:
            mySS.setAnime(turnId, 1, 0, 1.0f);
            break;
        default:
            mySS.setAnime(turnId + 1, 1, 0, 1.0f);
            break;
        }
    }

    /// <summary>
    /// Target is 25 units above the point from pl.getPlayerPositon(), shifted 12 units toward the
    /// held direction. Right is tested first, so with both bits set the shift is +12.
    /// </summary>
    protected virtual void setPlayerTargetPosition() {
        targetPos = pl.getPlayerPositon();
        targetPos.y += 25;
        PLAYEREVENT inEvent = sys.getPlayerEvent();
        if ((inEvent.actionEvent & (int)PLAYERACTION.right) != 0) {
            targetPos.x += 12;
        } else if ((inEvent.actionEvent & (int)PLAYERACTION.left) != 0) {
            targetPos.x -= 12;
        }

    }

    /// <summary>
    /// Each call moves maxSpeed 0.25 toward 3 while walking or toward 1 while waiting; going from 1
    /// to 3 takes 8 calls. Any other stance zeroes it. The result is then split along the angle to
    /// targetPos. Example: maxSpeed 3 with the target 30 right and 40 above gives about 1.8
    /// horizontal and 2.4 vertical.
    /// </summary>
    protected void setMaxSpeed() {
        float radian = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);

        switch (moveStance) {
        case (byte)STANCE.WALK:
            maxSpeed += 0.25f;
            if (maxSpeed > 3)
                maxSpeed = 3;
            break;
        case (byte)STANCE.WAIT:
            maxSpeed -= 0.25f;
            if (maxSpeed < 1)
                maxSpeed = 1;
            break;
        default:
            maxSpeed = 0;
            break;
        }

        targetHSpd = maxSpeed * Mathf.Cos(radian);
        targetVSpd = maxSpeed * Mathf.Sin(radian);
    }

    /// <summary>
    /// Each speed moves 0.05 per call toward the sign of its target and is clamped once it passes
    /// the target. Example: vSpeed -2 with targetVSpd -1 becomes -2.05 and is clamped straight to
    /// -1, while 0.5 heading for -1 takes 30 calls. With a zero target the speed steps 0.05 toward
    /// zero.
    /// </summary>
    protected void speedControll() {
        if (targetVSpd < 0) {
            vSpeed -= 0.05f;
            if (vSpeed < targetVSpd)
                vSpeed = targetVSpd;
        } else if (targetVSpd > 0) {
            vSpeed += 0.05f;
            if (vSpeed > targetVSpd)
                vSpeed = targetVSpd;
        } else if (vSpeed < 0) {
            vSpeed += 0.05f;
        } else if (vSpeed > 0) {
            vSpeed -= 0.05f;
        }

        if (targetHSpd < 0) {
            hSpeed -= 0.05f;
            if (hSpeed < targetHSpd)
                hSpeed = targetHSpd;
        } else if (targetHSpd > 0) {
            hSpeed += 0.05f;
            if (hSpeed > targetHSpd)
                hSpeed = targetHSpd;
        } else if (hSpeed < 0) {
            hSpeed += 0.05f;
        } else if (hSpeed > 0) {
            hSpeed -= 0.05f;
        }
    }

    /// <summary>
    /// 消えるアクション
    /// </summary>
    protected void byeAction() {
        mySS.setAnime(byeId, 1, 0, 1.0f);
        fz = (int)ACTIONSTEP.BYE;
        // Zero targets let the BYE step's speedControll calls bring the fairy to rest while the
        // leave clip plays.
        targetHSpd = targetVSpd = 0f;
    }
    /// <summary>
    /// 期限が切れているかどうかを確認する
    /// </summary>
    /// <returns></returns>
    protected bool isActive() {
        // The countdown runs only after START and outside boss battles. When it drops below 0 the
        // fairy enters the leave step, and the false return tells callers to skip their per-frame
        // work. Example: fairyTimer 2 gives 120, so the 121st counted call ends it.
        if (fz > (int)ACTIONSTEP.START &&
            sys.getSysFlag(SYSTEMFLAG.BOSS_BATTLE) == 0) {
            --expireTime;
            if (expireTime < 0) {
                byeAction();
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Uses straight-line distance to targetPos. Under 40 switches to waiting and over 40 to
    /// walking, each only if the stance differs; at exactly 40 nothing changes. Example: dx 30 and
    /// dy 40 give 50, so a waiting fairy starts walking.
    /// </summary>
    protected void checkStance() {
        float dx = targetPos.x - actionPosition.x;
        float dy = targetPos.y - actionPosition.y;
        float fl = Mathf.Sqrt(dy * dy + dx * dx);

        if (fl < 40) {
            if (moveStance != (int)STANCE.WAIT)
                startWait();    // アニメーション入れ替え
        } else if (fl > 40 && moveStance != (int)STANCE.WALK) {
            startWalk();
        }
    }

    public override bool groundFirst() {
        pl = sys.getPlayer();
        if (pl == null)                 // 主人公がいない場合は削除
        {
            getL2Core().releaseFairy(true);
            return false;
        }

        switch (fz) {
        // 100 is the value stored by groundInit and by a full reset. It fires the start particle
        // and sound once, then hands over to START.
        case 100:
            if (startParticle != null)
                startParticle.Play();
            sys.getL2SystemCore().seManager.playSE(gameObject, 97);
            fz = (int)ACTIONSTEP.START;
            break;
        case (int)ACTIONSTEP.START:
            // targetVSpd here holds 1.5 divided by the appear clip's frame count, set on a full
            // reset, so vSpeed falls from 1.5 to 0 across the clip. Example: a 30-frame clip
            // subtracts 0.05 per update.
            if (vSpeed > 0) {
                vSpeed -= targetVSpd;
                if (vSpeed < 0)
                    vSpeed = 0;
            }

            if (mySS.AnimeEndFlag) {
                setPlayerTargetPosition();

                if (targetPos.x < actionPosition.x) {
                    MoveDirection = ObjectDirection.LEFT;
                } else {
                    MoveDirection = ObjectDirection.RIGHT;
                }
                sys.setFlagData(0, flagNo, 1);
                startWalk();
                speedControll();
            }
            break;
        case (int)ACTIONSTEP.MOVE:
            if (isActive()) {
                fairyAction();
                // fairyAction may have moved fz to a subclass step; if so, the follow logic is
                // skipped this frame.
                if (fz == (int)ACTIONSTEP.MOVE) {
                    setPlayerTargetPosition();
                    setMaxSpeed();
                    speedControll();

                    // A turn is detected from the sign of targetHSpd against the facing. fz++
                    // moves MOVE to MOVE_TO_TREASURE, which is handled as a turn in progress.
                    switch ((int)MoveDirection) {
                    case (int)ObjectDirection.LEFT:
                        if (targetHSpd > 0) {
                            startTurn();
                            fz++;
                        } else {
                            checkStance();
                        }
                        break;
                    default:
                        if (targetHSpd < 0) {
                            startTurn();
                            fz++;
                        } else {
                            checkStance();
                        }
                        break;
                    }
                }
            }
            break;
        case (int)ACTIONSTEP.MOVE_TO_TREASURE:
            if (isActive()) {
                fairyAction();
                setPlayerTargetPosition();
                // After the turn clip, MoveDirection flips and DASH forces checkStance to start
                // the walk or wait clip in the new facing, which also sets fz back to MOVE or
                // WAIT.
                if (mySS.AnimeEndFlag) {
                    switch ((int)MoveDirection) {
                    case (int)ObjectDirection.LEFT:
                        MoveDirection = ObjectDirection.RIGHT;
                        break;
                    default:
                        MoveDirection = ObjectDirection.LEFT;
                        break;
                    }
                    moveStance = (byte)STANCE.DASH;
                    checkStance();
                }
                setMaxSpeed();
                speedControll();
            }
            break;
        case (int)ACTIONSTEP.WAIT:
            if (isActive()) {
                fairyAction();
                if (fz == (int)ACTIONSTEP.WAIT) {
                    setPlayerTargetPosition();
                    setMaxSpeed();
                    speedControll();

                    // While waiting, a turn comes from player input rather than velocity: facing
                    // left, left input starts it; otherwise right input does. fz++ leads to the
                    // WAIT + 1 step.
                    PLAYEREVENT inEvent = sys.getPlayerEvent();

                    switch ((int)MoveDirection) {
                    case (int)ObjectDirection.LEFT:
                        if ((inEvent.actionEvent & (int)PLAYERACTION.left) != 0) {
                            startTurn();
                            fz++;
                        } else {
                            checkStance();
                        }
                        break;
                    default:
                        if ((inEvent.actionEvent & (int)PLAYERACTION.right) != 0) {
                            startTurn();
                            fz++;
                        } else {
                            checkStance();
                        }
                        break;
                    }
                }
            }
            break;
        case (int)ACTIONSTEP.WAIT + 1:
            if (isActive()) {
                fairyAction();
                setPlayerTargetPosition();
                setMaxSpeed();
                speedControll();
                // After the turn clip, MoveDirection flips and startWait replays the wait clip
                // facing the new way.
                if (mySS.AnimeEndFlag) {
                    switch ((int)MoveDirection) {
                    case (int)ObjectDirection.LEFT:
                        MoveDirection = ObjectDirection.RIGHT;
                        break;
                    default:
                        MoveDirection = ObjectDirection.LEFT;
                        break;
                    }
                    startWait();
                }
            }
            break;
        case (int)ACTIONSTEP.BYE:
            if (mySS.AnimeEndFlag) {
                // When the leave clip ends: end effects and sound, the star timer, the flag
                // cleared, speeds zeroed and fz advanced to OFF.
                if (endParticle != null)
                    endParticle.Play();
                mySS.setAnimeActive(false);
                sys.getL2SystemCore().seManager.playSE(gameObject, 97);
                sys.getL2SystemCore().startFairyStarTimer();
                sys.setFlagData(0, flagNo, 0);
                ++fz;
                hSpeed = vSpeed = 0;
            } else {
                speedControll();
            }
            break;
        case (int)ACTIONSTEP.BYE + 1:
            // Stops each of the first ptclCnt emitters and waits until their live particle counts
            // sum to zero, so emitted particles fade out before releaseFairy(false) removes the
            // fairy.
            int pCount = 0;

            for (int i = 0; i < ptclCnt; ++i) {
                if (mcParticles[i].isPlaying) {
                    mcParticles[i].Stop();
                }
                pCount += mcParticles[i].particleCount;
            }

            if (pCount < 1) {
                sys.getL2SystemCore().releaseFairy(false);
                return false;
            }
            break;
        default:
            // Any fz value not named above, including subclass steps, is left to fairyAction.
            fairyAction();
            break;
        }

        return true;
    }

    public override bool groundBack() {
        return true;
    }

    public override void groundInit() {
        width = 16;
        height = 18;
        Weight = 5;
        setCenterHeightMode(1);

        maxSpeed = 0;

        // Starting at 100 makes the first groundFirst play the start effects.
        fz = 100;
        systemStopFlg = 0x0001041C;
        preLocMode = locMode = LocationMode.INSTANCE_NORMAL;
        mySS = SSContainers[0];
        mySS.initSSData();

        mySS.startColorBlend();
        mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mySS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        // Clips are looked up by name. Direction-sensitive ones are the left variants, and the
        // code plays the other side at index + 1.
        appearId = mySS.getAnimeIndexNo("appear");
        byeId = mySS.getAnimeIndexNo("bye");
        turnId = mySS.getAnimeIndexNo("turnL");
        waitId = mySS.getAnimeIndexNo("waitL");
        walkId = mySS.getAnimeIndexNo("walkL");

        startPosition = actionPosition = transform.position;

        nowHp = 100;

        pl = sys.getPlayer();

        expireTime = fairyTimer * 60;
        zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
    }

    /// <summary>
    /// A full reset restarts the appear sequence and registers this fairy as current in the system
    /// core. A partial reset snaps the fairy onto the player target point and, unless it is
    /// leaving, replays the wait clip.
    /// </summary>
    public override void resetActionCharacter(bool total_reset) {
        if (total_reset) {
            resetParameter();
            mySS.setAnimeActive(true);
            mySS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
            mySS.setAnime(appearId, 1, 0, 1.0f);
            fz = 100;
            moveStance = 0;
            vSpeed = 1.5f;
            hSpeed = 0f;
            targetVSpd = vSpeed / mySS.getFrameCountInAnimation(appearId);
            sys.getL2SystemCore().setCurrentFairy(this);
        } else {
            setPlayerTargetPosition();
            actionPosition = targetPos;
            zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
            hSpeed = 0;
            vSpeed = 0.25f;
            
            // BYE and OFF are excluded so a partial reset does not pull a leaving fairy back into
            // waiting.
            if (fz != (int)ACTIONSTEP.BYE && fz != (int)ACTIONSTEP.BYE + 1) {
                startWait();    // アニメーション入れ替え
            }
        }
    }

    /// <summary>
    /// Detaches the fairy and releases the color blend before base.Final. mySS is null afterwards,
    /// so nothing that uses it may run later.
    /// </summary>
    public override void Final() {
        transform.SetParent(null);
        mySS.destroyColorBlend();
        mySS = null;

        base.Final();
    }
}
