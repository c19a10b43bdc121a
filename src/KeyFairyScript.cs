/*
 * Leads the player to key targets. While in the base MOVE or WAIT steps it scans the target list
 * from the scroll system. When an active target lies within 120 units, it takes over fz with its
 * own steps numbered from 5, which groundFirst's default case routes back into fairyAction. In
 * those steps it steers to the key, turning when needed, and stops under 6 units. It then plays a
 * two-part clip, triggers keyAction on the key and leaves through byeAction. If the key goes
 * inactive on the way, checkKeyActive aims at the player again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 鍵捜しのゲーム用妖精
/// </summary>
public class KeyFairyScript : FairyBaseScript {

    /// <summary>
    /// Starts at 5, with OPEN at 77, so no value collides with the base steps groundFirst handles
    /// itself.
    /// </summary>
    private enum KEYSTEP {
        MOVE = 5,
        WAIT,
        GET,
        TURN,
        OPEN = 77
    }

    /// <summary>
    /// Reloaded from ScrollSystem.KeyFairyTargets on every reset, while key is cleared.
    /// </summary>
    private List<KeyFairyTargetScript> targets;
    private KeyFairyTargetScript key;
    private int keyPreLId;
    private int keyPreRId;
    private int keyActLId;
    private int keyActRId;

    public override void groundInit() {
        base.groundInit();
        keyPreLId = mySS.getAnimeIndexNo("yeahLpre");
        keyActLId = mySS.getAnimeIndexNo("yeahL");
        keyPreRId = mySS.getAnimeIndexNo("yeahRpre");
        keyActRId = mySS.getAnimeIndexNo("yeahR");
    }

    /// <summary>
    /// In the key-approach steps, a missing or inactive key makes the fairy aim at the player
    /// again. When the stance changes, checkStance writes the base MOVE or WAIT value into fz,
    /// handing control back to groundFirst's follow logic.
    /// </summary>
    private void checkKeyActive() {
        switch (fz) {
        case (int)KEYSTEP.MOVE:
        case (int)KEYSTEP.WAIT:
        case (int)KEYSTEP.TURN:
            if (key == null || !key.isTargetActive()) {
                setPlayerTargetPosition();
                checkStance();
            }
            break;
        }
    }

    /// <summary>
    /// Key-approach version of checkStance. Walking stops inside 40; waiting resumes walking beyond
    /// 40, grabs the key under 6, and otherwise turns if the key is behind. startWait and startWalk
    /// write base step values, so fz is overwritten right after them.
    /// </summary>
    protected void checkStanceKey() {
        float dx = targetPos.x - actionPosition.x;
        float dy = targetPos.y - actionPosition.y;
        float fl = Mathf.Sqrt(dy * dy + dx * dx);

        switch (moveStance) {
        case (byte)STANCE.WALK:
            if (fl < 40) {
                startWait();
                fz = (int)KEYSTEP.WAIT;
            }
            break;
        case (byte)STANCE.WAIT:
            if (fl > 40) {
                startWalk();
                fz = (int)KEYSTEP.MOVE;
            } else if (fl < 6) {
                // Under 6 units the fairy stops dead, snaps onto the key position and plays the
                // pre clip; GET waits for that clip to end.
                fz = (int)KEYSTEP.GET;
                hSpeed = vSpeed = targetHSpd = targetVSpd = 0;
                actionPosition = key.transform.position;

                switch ((int)MoveDirection) {
                case (int)ObjectDirection.LEFT:
                    mySS.setAnime(keyPreLId, 1, 0, 1.0f);
                    break;
                default:
                    mySS.setAnime(keyPreRId, 1, 0, 1.0f);
                    break;
                }
            } else {
                // Between 6 and 40 the WAIT stance keeps maxSpeed at 1 or more, so the fairy keeps
                // creeping toward the key until it is under 6. A turn starts only if the key lies
                // on the far side of its facing.
                switch ((int)MoveDirection) {
                case (int)ObjectDirection.LEFT:
                    if (targetPos.x > actionPosition.x) {
                        startTurn();
                        fz = (int)KEYSTEP.TURN;
                    }
                    break;
                default:
                    if (targetPos.x < actionPosition.x) {
                        startTurn();
                        fz = (int)KEYSTEP.TURN;
                    }
                    break;
                }
            }
            break;
        }
    }

    protected override void fairyAction() {
        // Runs first so a lost key is handled before the step logic below.
        checkKeyActive();

        switch (fz) {
        case (int)ACTIONSTEP.MOVE:
        case (int)ACTIONSTEP.WAIT:
            // The first active key within 120 units, in list order, is chosen.
            int targetCount = targets.Count;
            for (int i = 0; i < targetCount; ++i) {
                if (targets[i].isTargetActive()) {
                    key = targets[i];
                    float dx = key.transform.position.x - actionPosition.x;
                    float dy = key.transform.position.y - actionPosition.y;

                    if (Mathf.Sqrt(dy * dy + dx * dx) < 120.0f) {
                        targetPos = key.transform.position;
                        
                        switch ((int)MoveDirection) {
                        case (int)ObjectDirection.LEFT:
                            // checkStance may write a base step value, which is then replaced by
                            // KEYSTEP.MOVE.
                            if (targetPos.x <= actionPosition.x) {
                                checkStance();
                                fz = (int)KEYSTEP.MOVE;
                            } else {
                                startTurn();
                                fz = (int)KEYSTEP.TURN;
                            }
                            break;
                        default:
                            if (targetPos.x >= actionPosition.x) {
                                checkStance();
                                fz = (int)KEYSTEP.MOVE;
                            } else {
                                startTurn();
                                fz = (int)KEYSTEP.TURN;
                            }
                            break;
                        }
                        speedControll();
                        break;
                    }
                }
            }
            break;
        case (int)KEYSTEP.MOVE:
            // A false result means the leave step has just begun, so the key logic is skipped.
            if (!isActive())
                break;
            targetPos = key.transform.position;
            switch ((int)MoveDirection) {
            case (int)ObjectDirection.LEFT:
                // The turn check reads targetHSpd from the previous setMaxSpeed call, because
                // setMaxSpeed runs after it.
                if (targetHSpd > 0) {
                    startTurn();
                    fz = (int)KEYSTEP.TURN;
                } else {
                    checkStanceKey();
                }
                break;
            default:
                if (targetHSpd < 0) {
                    startTurn();
                    fz = (int)KEYSTEP.TURN;
                } else {
                    checkStanceKey();
                }
                break;
            }
            setMaxSpeed();
            speedControll();
            break;
        case (int)KEYSTEP.WAIT:
            if (!isActive())
                break;
            targetPos = key.transform.position;
            switch ((int)MoveDirection) {
            case (int)ObjectDirection.LEFT:
                checkStanceKey();
                break;
            default:
                checkStanceKey();
                break;
            }
            setMaxSpeed();
            speedControll();
            break;
        case (int)KEYSTEP.GET:
            // After the pre clip, the action clip plays at Speed and OPEN waits for it.
            if (mySS.AnimeEndFlag) {
                switch ((int)MoveDirection) {
                case (int)ObjectDirection.LEFT:
                    mySS.setAnime(keyActLId, 1, 0, Speed);
                    break;
                default:
                    mySS.setAnime(keyActRId, 1, 0, Speed);
                    break;
                }
                fz = (int)KEYSTEP.OPEN;
            }
            break;
        case (int)KEYSTEP.OPEN:
            // keyAction is called only while a key is held. The fairy leaves either way: byeAction
            // sets fz to BYE and groundFirst takes over.
            if (mySS.AnimeEndFlag) {
                if (key != null) {
                    key.keyAction();
                }

                byeAction();
            }
            break;
        case (int)KEYSTEP.TURN:
            if (!isActive())
                break;
            targetPos = key.transform.position;
            // After the turn clip, MoveDirection flips and checkStanceKey chooses the next step.
            if (mySS.AnimeEndFlag) {
                switch ((int)MoveDirection) {
                case (int)ObjectDirection.LEFT:
                    MoveDirection = ObjectDirection.RIGHT;
                    break;
                default:
                    MoveDirection = ObjectDirection.LEFT;
                    break;
                }
                checkStanceKey();
            }
            setMaxSpeed();
            speedControll();
            break;
        }
    }

    public override void resetActionCharacter(bool total_reset) {
        base.resetActionCharacter(total_reset);
        key = null;
        targets = sys.getL2SystemCore().ScrollSystem.KeyFairyTargets;
    }
}
