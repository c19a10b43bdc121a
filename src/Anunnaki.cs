/*
 * Floor enemy that alternates between waiting and drifting in a random direction, bouncing off its
 * movement limits, and may spawn one copy of itself from branchPrefab. fz holds the state: 0
 * waits, 1 moves, and 1024 and 1025 stop and fade the body after groundBack sees HP below 1.
 * Copies remember their parent, so on reset they are switched off for deletion instead of being
 * re-initialised, while originals get full state back.
 */
using L2MobTask;
using UnityEngine;

public class Anunnaki : GroundCharacter {
    public GameObject branchPrefab;

    SpriteStudioContainer mainSS;
    int waitId;

    bool deleteFlg = false;

    /// <summary>
    /// Set only on copies spawned by branchAction; copies start branched and so never spawn copies
    /// of their own.
    /// </summary>
    Anunnaki parent;
    bool branched;

    float moveRad;
    float nowSpd;
    float moveSpd;

    int waitFrame;
    int moveFrame;
    int count;

    public int baseWaitFrame = 60;
    public int hardestWaitFrame = -1;
    public int baseMoveFrame = 60;
    public int hardestMoveFrame = -1;


    /// <summary>
    /// The copy plays the wait animation from the parent's current frame, so both stay in step.
    /// </summary>
    public void setBranchParameter(Anunnaki p, int frame) {
        resetParameter();
        setParameter();
        parent = p;
        branched = true;
        mainSS.setAnime(waitId, 1, frame, Speed);
    }

    /// <summary>
    /// Restores full alpha, zero speed and the wait state.
    /// </summary>
    void setParameter() {
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(true);

        // Example: Speed 1 gives 0.75, which acceleration reaches in 20 ticks.
        moveSpd = 0.75f * Speed;
        locMode = preLocMode = LocationMode.BOUND_ANU_FLOOR;
        fz = 0;
        hSpeed = vSpeed = 0;
        nowSpd = moveRad = 0;
    }


    public void branchAction() {
        if(branchPrefab == null)
            return;

        Anunnaki anu = Instantiate(branchPrefab, actionPosition, Quaternion.identity).GetComponent<Anunnaki>();
        anu.initTask();
        anu.setBranchParameter(this, mainSS.getCurrentFrameNo());
    }

    public override bool groundFirst() {
        if(deleteFlg) {
            return false;
        }

        if(fz < DeadSTANo && mainSS.AnimeEndFlag) {
            mainSS.setAnime(waitId, 0, 0, Speed);
        }
        switch(fz) {
            //wait
            case 0:
                count++;
                // An original that has not branched yet spawns a copy when getRandom(10) returns
                // 1, 4 or 8.
                if(count > waitFrame) {
                    if(!branched) {
                        switch(getRandom(10)) {
                            case 1:
                            case 4:
                            case 8:
                                branchAction();
                                branched = true;
                                break;
                            default:
                                break;
                        }
                    }
                    count = 0;
                    fz = 1;
                    // The angle comes in steps of 10 degrees and is negated for the five listed
                    // values. Example: 7 gives 70 degrees, or -70 when negated.
                    moveRad = getRandom(19) * 10;
                    switch(getRandom(10)) {
                        //rnd invert
                        case 0:
                        case 1:
                        case 3:
                        case 4:
                        case 9:
                            moveRad *= -1;
                            break;
                        default:
                            break;
                    }
                    moveRad *= (float)Mathf.Deg2Rad;
                    nowSpd = 0;
                }
                break;
            //move
            case 1:
                count++;
                if(count > moveFrame) {
                    // Deceleration of 3.2% of moveSpd per tick; from 0.75 the speed drops below
                    // 0.1 after 28 ticks, and the enemy returns to waiting.
                    nowSpd -= moveSpd * 0.032f;
                    if(nowSpd < 0.1f) {
                        hSpeed = vSpeed = 0;

                        count = 0;
                        fz = 0;
                    } else {
                        hSpeed = nowSpd * Mathf.Cos(moveRad);
                        vSpeed = nowSpd * Mathf.Sin(moveRad);
                    }
                } else {
                    if(nowSpd < moveSpd) {
                        // Acceleration of 5% of moveSpd per tick, capped at moveSpd.
                        nowSpd += (moveSpd * 0.05f);
                        if(nowSpd > moveSpd)
                            nowSpd = moveSpd;
                        hSpeed = nowSpd * Mathf.Cos(moveRad);
                        vSpeed = nowSpd * Mathf.Sin(moveRad);
                    }
                }
                //bound
                if((limitFlg & (V_LIMIT_UP | V_LIMIT_DOWN)) != 0) {
                    // Adds the overshoot reported for the crossed limit.
                    actionPosition.y += vOver;
                }
                if((limitFlg & (V_LIMIT_RIGHT | V_LIMIT_LEFT)) != 0) {
                    actionPosition.x += hOver;
                }
                break;
            case 1024:
                // First fading tick: freezes animation, movement and particles, and removes attack
                // power so the fading body does no damage.
                mainSS.stopAnime();
                hSpeed = vSpeed = 0;
                for(int i = 0; i < ptclCnt; i++) {
                    mcParticles[i].Stop(true);
                }
                bodyAttackPower = weaponAttackPower = 0;
                changeEnemyDamageColor();
                fz++;
                break;
            case 1025:
                recoverEnemyDamageColor();
                float alpha = mainSS.alpha;
                // Alpha drops by 0.016 per tick, so from full alpha it falls below 0 after 63
                // ticks; removal then waits until every particle has died out.
                alpha -= 0.016f;
                if(alpha < 0) {
                    mainSS.setAnimeActive(false);
                    int pCnt = 0;
                    for(int i = 0; i < ptclCnt; i++) {
                        if(mcParticles[i].isPlaying) {
                            mcParticles[i].Stop(true);
                        }
                        pCnt += mcParticles[i].particleCount;
                    }
                    if(pCnt < 1) {
                        taskDead();
                        taskOut();
                        fz++;
                        if(parent != null) {
                            return false;
                        }
                    }
                } else {
                    mainSS.setColor(alpha, mainSS.red, mainSS.green, mainSS.blue);
                }
                break;
            default:
                break;
        }
        return true;
    }

    public override bool groundBack() {
        // HP below 1 moves to DeadSTANo once; states at or above DeadSTANo are left alone.
        if(fz < DeadSTANo && nowHp < 1) {
            fz = DeadSTANo;
        }
        return true;
    }

    public override void groundInit()
    {
        width = 16;
        height = 16;
        gravity = 0.125f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);

        waitId = mainSS.getAnimeIndexNo("wait");
        setCenterHeightMode(1);
        // A single HP, so any damage that takes it below 1 kills.
        nowHp = 1;
    }

    protected override bool resetParameter() {
        if(base.resetParameter()) {
            // Wait and move durations are recomputed through getLevelModValue on each successful
            // reset.
            moveFrame = getLevelModValue(baseMoveFrame, hardestMoveFrame);
            waitFrame = getLevelModValue(baseWaitFrame, hardestWaitFrame);
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // Copies are switched off and flagged, so groundFirst returns false from then on.
        if(parent != null) {
            deleteFlg = true;
            mainSS.setAnimeActive(false);
            for(int i = 0; i < ptclCnt; i++) {
                mcParticles[i].Stop(true);
                mcParticles[i].Clear(true);
            }
        } else {
            deleteFlg = false;
            // A total reset restores HP, so a killed original comes back; without one, a dead
            // original leaves the task list.
            if(total_reset) {
                nowHp = 1;
            }
            if(nowHp > 0) {
                if(resetParameter()) {
                    parent = null;
                    branched = false;//親にセットする。デバッグモードで生かすという都合上、Emergencyの処理がたまに呼ばれて初期ポジに行ってしまう
                    setParameter();
                    mainSS.setAnime(waitId, 0, 0, Speed);
                } else {
                    taskOut();
                }
            } else {
                taskOut();
            }
        }
    }


    public override void Final() {
        // Releases the colour blend before the base class finishes.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
