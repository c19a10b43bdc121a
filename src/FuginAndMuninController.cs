/*
 * Runs a two-bird boss fight in which fugin and munin take turns flying while the other sits on
 * one of two landing slots, with their combined hit points shown as one boss gauge.
 * ActionCharacterFarst is a state machine on fz. State 100 re-shows the gauge, state 0 waits
 * startWaitFrame frames, state 1 alternates the birds, and state 0xff ends the fight once both are
 * at zero HP. Each bird has a status (fuginSta, muninSta) that the other bird's handler advances,
 * and posFlag records which bird holds which slot so a landing bird picks the free one. Init only
 * allocates the slot arrays, while resetActionCharacter fills them and works out the flight
 * length.
 */
using L2MobTask;
using UnityEngine;

public class FuginAndMuninController : MoveCharacterBase {
    public enum StartMode {
        Fugin,
        Munin
    }

    [Tooltip("フギンのシーン内インスタンスを登録します。")] public MuginAndFuninBase fugin;
    [Tooltip("ムニンのシーン内インスタンスを登録します。")] public MuginAndFuninBase munin;
    [Tooltip("難易度０時の飛行時間をフレームで設定します。フギン、ムニンとも共通です。")] public int baseActionFrame;
    [Tooltip("難易度９時の飛行時間をフレームで設定します。フギン、ムニンとも共通です。")] public int hardestActionFrame;
    [Tooltip("入室後、先制攻撃側が飛び立つまでの待ちフレームです。")] public int startWaitFrame;

    public StartMode startMode;


    /// <summary>
    /// Landing slots: index 0 is taken from fugin's start position and index 1 from munin's, both
    /// refilled on each reset that runs while fz is below 255.
    /// </summary>
    Vector3[] basePositions;
    int flyingTime;
    int waitingTime;
    int fuginCnt;
    int muninCnt;
    /// <summary>
    /// Per-bird status set only by this controller: 0 waits on the ground, 1 takes off on the next
    /// pass, and 2 is flying and counting toward flyingTime.
    /// </summary>
    int fuginSta;
    int muninSta;
    /// <summary>
    /// Frame counter for the start delay; state 100 leaves it at 1, so state 0 continues from
    /// there.
    /// </summary>
    int baseCount;
    /// <summary>
    /// Occupant of each landing slot, indexed like basePositions: 1 for fugin, 2 for munin, 0 while
    /// the bird that held it is in the air.
    /// </summary>
    int[] posFlag;
    /// <summary>
    /// Set by reset so the next frame calls setDrawBossHPFlag once with the sum of both birds'
    /// BaseHp.
    /// </summary>
    bool gaugeInit;

    public override void Init() {
        basePositions = new Vector3[2];
        posFlag = new int[2];
        fz = 0;
    }


    /// <summary>
    /// Only refills state while fz is below 255. Once both birds are down and fz has run past 0xff, a
    /// reset keeps the fight finished.
    /// </summary>
    public override void resetActionCharacter(bool total_reset) {
        if (fz < 255) {
            // Restarts from state 100 so the next frame re-shows the gauge before the start delay.
            fz = 100;
            fuginSta = 0;
            muninSta = 0;
            baseCount = 0;
            gaugeInit = true;
            basePositions[0] = fugin.getMFStartPosition();
            basePositions[1] = munin.getMFStartPosition();
            // Each bird begins on its own slot: fugin (1) on slot 0 and munin (2) on slot 1.
            posFlag[0] = 1;
            posFlag[1] = 2;

            //難易度チェック
            int diff = sys.getGameLevel();
            // The difference is scaled by level / 9, so level 9 reaches hardestActionFrame.
            // For example, base 300, hardest 200 and level 9 give 300 + (-100)*9/9 = 200
            // frames.
            float fw = baseActionFrame + (hardestActionFrame - baseActionFrame) * diff / 9f;
            // Rounding covers the levels in between: base 300, hardest 200 and level 4 give
            // 255.56, stored as 256.
            flyingTime = (int)Mathf.Round(fw);
            waitingTime = flyingTime;
        }

        // A partial reset hides the gauge; if the fight is still running, gaugeInit and state 100
        // show it again on the next frame.
        if(!total_reset) {
            sys.setDrawBossHPFlag(false, 0);
        }

    }



    public override bool ActionCharacterFarst() {

        // This runs before the pause check, so the gauge appears on the first frame even while
        // paused.
        if(gaugeInit) {
            sys.setDrawBossHPFlag(true, fugin.BaseHp + munin.BaseHp);
            gaugeInit = false;
        }



        //ポーズもしくは姿勢制御中ならば終了
        if((eventActiveFlg & 0x06) != 0) {
            //停止
            return true;
        }


        switch(fz) {
            case 100:
                fz = 0;
                baseCount++;
                sys.setDrawBossHPFlag(true, fugin.NowHitPoint + munin.NowHitPoint);
                break;
            case 0:
                baseCount++;
                // With startWaitFrame 60, baseCount is 1 after state 100 and reaches 61 on the
                // 60th frame here; only the bird chosen by startMode is set to take off, and the
                // other waits at status 0.
                if(baseCount > startWaitFrame) {
                    baseCount = 0;
                    fz = 1;
                    fuginCnt = 0;
                    muninCnt = 0;
                    if(startMode == StartMode.Fugin) {
                        fuginSta = 1;
                    } else {
                        muninSta = 1;
                    }
                }
                // The gauge tracks the combined HP on every frame of the delay.
                sys.setBossHP(fugin.NowHitPoint + munin.NowHitPoint);

                break;
            // Munin is handled before fugin in each frame, which sets the hand-off timing: when
            // munin lands it sets fuginSta to 1 and fugin takes off in that same frame, but a
            // muninSta of 1 set by fugin's landing is only read on the next frame.
            case 1:
                if(munin.NowHitPoint > 0) {
                    switch(muninSta) {
                        //待機中ならば
                        case 0:
                            //相手の飛行終了を待つ
                            if(munin.getSta() == 0) {
                                muninCnt++;
                                //相手の死亡でただちに着陸
                                if(fugin.NowHitPoint < 1) {
                                    // With fugin dead, munin takes off as soon as its own getSta
                                    // reads 0 instead of waiting for a hand-off.
                                    muninSta = 1;
                                }
                            }
                            break;
                        //着陸用位置設定
                        case 1:
                            //飛行へ移行させる
                            munin.callActionFromController(0);
                            muninCnt = 0;
                            muninSta = 2;
                            // Take-off frees whichever slot holds 2, so the next landing choice
                            // sees that slot as free.
                            if(posFlag[0] == 2) {
                                posFlag[0] = 0;
                            } else {
                                posFlag[1] = 0;
                            }
                            break;
                        case 2:
                            // Counting only advances while fugin is alive; with fugin dead, munin
                            // stays at status 2.
                            if(fugin.NowHitPoint > 0) {
                                muninCnt++;
                                if(muninCnt > flyingTime) {
                                    muninSta = 0;
                                    // Hand-off: fugin's block later in this same frame sees status
                                    // 1 and takes off.
                                    fuginSta = 1;

                                    // Fugin still holds its slot here, so when one slot is taken
                                    // both branches land munin on the free one. The roll only
                                    // matters when both flags match: cases 0, 1, 3, 7 and 8 pick
                                    // slot 0 if both are free and slot 1 if both are taken, and
                                    // the other values do the reverse.
                                    int rnd = MoveCharacterBase.getRandom(10);
                                    switch(rnd) {
                                        case 0:
                                        case 1:
                                        case 3:
                                        case 7:
                                        case 8:
                                            if(posFlag[0] != 0) {
                                                munin.setLandingPosition(basePositions[1]);
                                                posFlag[1] = 0x02;
                                            } else {
                                                munin.setLandingPosition(basePositions[0]);
                                                posFlag[0] = 0x02;
                                            }
                                            break;
                                        default:
                                            if(posFlag[1] != 0) {
                                                munin.setLandingPosition(basePositions[0]);
                                                posFlag[0] = 0x02;
                                            } else {
                                                munin.setLandingPosition(basePositions[1]);
                                                posFlag[1] = 0x02;
                                            }
                                            break;
                                    }

                                    //飛行へ移行させる
                                    munin.callActionFromController(1);
                                    //着陸した場所を設定
                                }

                            }
                            break;
                        case 0xff:
                            //全滅
                            break;
                    }

                }




                if(fugin.NowHitPoint > 0) {
                    switch(fuginSta) {
                        //待機中ならば
                        case 0:
                            //相手の飛行終了を待つ
                            if(fugin.getSta() == 0) {
                                fuginCnt++;
                                //相手の死亡でただちに着陸
                                if(munin.NowHitPoint < 1) {
                                    fuginSta = 1;
                                }

                            }
                            break;
                        //着陸用位置設定
                        case 1:
                            //飛行へ移行させる
                            fugin.callActionFromController(0);
                            fuginCnt = 0;
                            fuginSta = 2;
                            // Take-off frees whichever slot holds 1.
                            if(posFlag[0] == 1) {
                                posFlag[0] = 0;
                            } else {
                                posFlag[1] = 0;
                            }
                            break;
                        case 2:
                            if(munin.NowHitPoint > 0) {
                                fuginCnt++;
                                if(fuginCnt > flyingTime) {
                                    fuginSta = 0;

                                    // Munin is still marked on its slot here because it frees it
                                    // only on the next frame, so the same free-slot choice as in
                                    // munin's landing applies.
                                    int rnd = MoveCharacterBase.getRandom(10);
                                    switch(rnd) {
                                        case 0:
                                        case 1:
                                        case 3:
                                        case 7:
                                        case 8:
                                            if(posFlag[0] != 0) {
                                                fugin.setLandingPosition(basePositions[1]);
                                                posFlag[1] = 0x01;
                                            } else {
                                                fugin.setLandingPosition(basePositions[0]);
                                                posFlag[0] = 0x01;
                                            }
                                            break;
                                        default:
                                            if(posFlag[1] != 0) {
                                                fugin.setLandingPosition(basePositions[0]);
                                                posFlag[0] = 0x01;
                                            } else {
                                                fugin.setLandingPosition(basePositions[1]);
                                                posFlag[1] = 0x01;
                                            }
                                            break;

                                    }
                                    //飛行へ移行させる
                                    muninSta = 1;
                                    // The muninSta of 1 set just above is read on the next frame,
                                    // since munin's block already ran in this one.
                                    fugin.callActionFromController(1);
                                    //着陸した場所を設定
                                }
                            }
                            break;
                    }
                }

                // Both birds at zero HP ends the fight, and the gauge is not updated on that
                // frame.
                if(munin.NowHitPoint < 1 && fugin.NowHitPoint < 1) {
                    fz = 0xff;
                } else {
                    sys.setBossHP(fugin.NowHitPoint + munin.NowHitPoint);
                }
                break;

            case 0xff:
                if((munin._EventActiveFlag & fugin._EventActiveFlag | 0x08) != 0) {
                    sys.setDrawBossHPFlag(false, 0);
                    taskDead();
                    taskOut();
                    // The value 256 matches no case, so this teardown runs once and later frames
                    // do nothing.
                    fz++;
                }

                break;
        }

        return true;

    }

    public override void taskDead() {
        // Bit 0x08 lies outside the 0x06 mask tested at the start of ActionCharacterFarst, so it
        // does not stop the state machine.
        eventActiveFlg |= 0x08;
        recoveryObj.startRecovery();
        if(shdowtask != null) {
            getShadowObject().pause(5);
        }
        for(int i = 0; i < SSContainers.Length; i++) {
            SSContainers[i].resetForceUpdateFlag();
        }
    }
    public override void Final() {
        // Hides the gauge before the base teardown.
        sys.setDrawBossHPFlag(false, 0);
        base.Final();
    }

    public override bool ActionCharacterBack() {
        return true;

    }

}
