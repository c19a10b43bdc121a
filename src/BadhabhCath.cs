/*
 * Runs a boss that first spawns three sister units and waits until each has reported leaving
 * through setSisterOut. It then times a docking sequence before its own five-part sprite body
 * starts animating. After docking, groundFirst works as a per-frame state machine on fz: state 4
 * reads the player's x offset and either attacks (5) or turns and travels between centre, left and
 * right stations (6, 7), returning to 4 once a move brakes to a stop. Each attack also makes the
 * sister stored in outList for the current station fire. groundBack switches to the death state
 * when HP drops below 1, and the colour methods tint and fade all five parts from the body part's
 * current colour.
 */
using UnityEngine;

public class BadhabhCath : L2MobTask.GroundCharacter {
    public GameObject moriganPrefab;
    public GameObject machaPrefab;
    public GameObject nemainPrefab;
    public GameObject BadhabhBullet;
    [Space]
    public float baseBulletSpeed = 1.0f;
    public float hardestBulletSpeed = -1.0f;
    /// <summary>
    /// The power pair goes through getLevelModValue in resetParameter to give bulletPow.
    /// </summary>
    public int baseBulletPower = 8;
    public int hardestBulletPower = -1;
    [Space]
    [Tooltip("合体時に動かすエフェクトフラグです。")]
    public L2Flag.L2FlagBoxEnd[] dockingFlags;

    /// <summary>
    /// hardmode is switched on when sys.getGameLevel() is at or above this value; it widens every
    /// attack pattern.
    /// </summary>
    public int hardModeDifficulty;

    // 本体
    private L2MobTask.SpriteStudioContainer bodySS;
    /// <summary>
    /// The four limb containers get the same colour and animation calls as bodySS, are rooted to it
    /// with setTargetRoot, and are pinned to its joints every frame by fixAnimeParts.
    /// </summary>
    private L2MobTask.SpriteStudioContainer armLSS;
    private L2MobTask.SpriteStudioContainer armRSS;
    private L2MobTask.SpriteStudioContainer wingLSS;
    private L2MobTask.SpriteStudioContainer wingRSS;

    /// <summary>
    /// Each pair names one joint twice: xx2b is found on the limb container and b2xx on the body,
    /// under the same joint name, and jointToOtherParts lines them up.
    /// </summary>
    private GameObject al2b, b2al;
    private GameObject ar2b, b2ar;
    private GameObject wl2b, b2wl;
    private GameObject wr2b, b2wr;

    // フラグ関係
    private const byte CENTER = 0, LEFT = 1, RIGHT = 2;
    /// <summary>
    /// bodyPos is the current station and also an offset added to deadId; preBodyPos is the station
    /// it came from. From the centre, preBodyPos picks the next side, so arriving from the left
    /// sends it right and any other arrival sends it left.
    /// </summary>
    private byte bodyPos, preBodyPos;

    // 汎用カウント用
    private int count;

    // アニメーション関係
    private int deadId, waitId, attackId;
    /// <summary>
    /// Only the base names are looked up; the right-hand and left-hand variants of wait and attack
    /// are reached as index +1 and +2.
    /// </summary>
    private int turnLId, turnLendId;
    private int turnRId, turnRendId;

    private int bulletPow;
    private float bulletSpd;

    /// <summary>
    /// Stations are computed once in groundInit from the view limits; setMoveParameter picks one by
    /// bodyPos.
    /// </summary>
    private Vector3 centerPos, rightPos, leftPos;
    /// <summary>
    /// moveSpd is 3.5 * Speed and aclSpd is a fifth of it, so the speed climbs from zero to full in
    /// five frames and falls back in about five.
    /// </summary>
    private float moveSpd;
    private float aclSpd;
    /// <summary>
    /// Heading to the target station in radians, fixed for the whole move.
    /// </summary>
    private float moveRad;

    /// <summary>
    /// nowSpd is the speed along moveRad. checkX is the x at which braking starts, and brakeFlg is
    /// set once that x has been passed.
    /// </summary>
    private float nowSpd;
    private float checkX;
    private bool brakeFlg;

    private bool hardmode;


    /// <summary>
    /// systers is in spawn order, while outList is in the order the sisters called setSisterOut;
    /// attacks index outList by station.
    /// </summary>
    private AbstractBadhabhSisters[] systers;
    private AbstractBadhabhSisters[] outList;
    private int outCount;

    /// <summary>
    /// Records sisters in arrival order; state 1 of groundFirst waits until three have arrived.
    /// resetActionCharacter clears the list.
    /// </summary>
    public void setSisterOut(AbstractBadhabhSisters sister) {
        outList[outCount] = sister;
        outCount++;

    }

    /// <summary>
    /// Sets every part to full red with no green, keeping the body's current alpha and blue, so the
    /// whole boss flashes as one.
    /// </summary>
    protected override void changeEnemyDamageColor() {
        float alpha = bodySS.alpha;
        armLSS.setColor(alpha, 1.0f, 0.0f, bodySS.blue);
        bodySS.setColor(alpha, 1.0f, 0.0f, bodySS.blue);
        armRSS.setColor(alpha, 1.0f, 0.0f, bodySS.blue);
        wingLSS.setColor(alpha, 1.0f, 0.0f, bodySS.blue);
        wingRSS.setColor(alpha, 1.0f, 0.0f, bodySS.blue);
    }

    /// <summary>
    /// Each call lowers red and blue by 0.08 down to zero and repaints all parts only while either
    /// is still above zero. A full red flash of 1.0 clears after 13 calls (12 calls leave 0.04).
    /// </summary>
    protected override void recoverEnemyDamageColor() {
        float red, blue, alpha;
        bool flg = false;
        alpha = bodySS.alpha;
        if (bodySS.red > 0.0f) {
            flg = true;
            red = bodySS.red - 0.08f;
            if (red < 0.0f) {
                red = 0.0f;
            }
        } else {
            red = 0;
        }
        if (bodySS.blue > 0.0f) {
            flg = true;
            blue = bodySS.blue - 0.08f;
            if (blue < 0.0f) {
                blue = 0.0f;
            }
        } else {
            blue = 0;
        }
        if (flg) {
            bodySS.setColor(alpha, red, 0, blue);
            armLSS.setColor(alpha, red, 0, blue);
            armRSS.setColor(alpha, red, 0, blue);
            wingLSS.setColor(alpha, red, 0, blue);
            wingRSS.setColor(alpha, red, 0, blue);
        }
    }

    /// <summary>
    /// Each call drops alpha by 0.034 and red by 0.08 and clears blue. Starting from alpha 1.0, the
    /// 30th call takes alpha below zero and calls taskOut instead of painting.
    /// </summary>
    protected override void enemyDownColorChange() {
        float alpha = bodySS.alpha;
        if (alpha > 0.0f) {
            alpha -= 0.034f;
            if (alpha > 0.0f) {
                float red = bodySS.red;
                if (red > 0.0f) {
                    red = bodySS.red - 0.08f;
                    if (red < 0.0f) {
                        red = 0.0f;
                    }
                }
                bodySS.setColor(alpha, red, 0, 0);
                armLSS.setColor(alpha, red, 0, 0);
                armRSS.setColor(alpha, red, 0, 0);
                wingLSS.setColor(alpha, red, 0, 0);
                wingRSS.setColor(alpha, red, 0, 0);
            } else {
                taskOut();
            }
        } else {
            taskOut();
        }
    }

    /// <summary>
    /// Plays the same animation index on all five containers so the limbs stay in step with the
    /// body.
    /// </summary>
    private void setAnime(int id, int loop, int start, float spd) {
        armLSS.setAnime(id, loop, start, spd);
        armRSS.setAnime(id, loop, start, spd);
        bodySS.setAnime(id, loop, start, spd);
        wingLSS.setAnime(id, loop, start, spd);
        wingRSS.setAnime(id, loop, start, spd);
    }

    /// <summary>
    /// Enters state 7 from rest, with speeds zeroed, toward the station now held in bodyPos, so
    /// bodyPos must be updated first.
    /// </summary>
    private void setMoveParameter() {
        fz = 7;
        Vector3 nextPos;
        switch (bodyPos) {
            case CENTER:
                nextPos = centerPos;
                break;
            case LEFT:
                nextPos = leftPos;
                break;
            default:
                nextPos = rightPos;
                break;
        }
        float tx = nextPos.x - actionPosition.x;
        float ty = nextPos.y - actionPosition.y;
        moveRad = Mathf.Atan2(ty, tx);
        // checkX sits five frames of full horizontal speed short of the target. Example: moveSpd
        // 3.5 on a level heading gives len 3.5, so braking starts 17.5 units before the target x.
        float len = moveSpd * Mathf.Cos(moveRad);
        checkX = nextPos.x - len * 5.0f;
        brakeFlg = false;
        nowSpd = 0.0f;
        hSpeed = 0.0f;
        vSpeed = 0.0f;
        // 移動サウンド
        playSE(157, 0.8f, 1.3f);
        playSE(233, 0.8f, 0.6f);
    }

    /// <summary>
    /// Called in state 4 when an animation ends. It either starts a turn and move (state 7) or
    /// plays an attack animation for the current station and enters state 5.
    /// </summary>
    private void checkNextAction() {
        Vector3 playerPos = pl.getPlayerPositon();
        float deltaX = playerPos.x - actionPosition.x;
        float deltaY = playerPos.y - actionPosition.y;
        switch (bodyPos) {
            case CENTER:
                // At the centre, a player within 50 units horizontally triggers a dodge to a side
                // station; otherwise the centre attack plays.
                if (deltaX < 50 && deltaX > -50) {
                    // 回避動作
                    if (preBodyPos == LEFT) {
                        setAnime(turnLId, 1, 0, Speed);
                        preBodyPos = bodyPos;
                        bodyPos = RIGHT;
                        setMoveParameter();
                    } else {
                        setAnime(turnRId, 1, 0, Speed);
                        preBodyPos = bodyPos;
                        bodyPos = LEFT;
                        setMoveParameter();
                    }
                } else {
                    setAnime(attackId, 1, 0, Speed);
                    fz = 5;
                }
                break;
            case LEFT:
                // On the left station the boss goes back to the centre unless the player is at
                // least 50 units to its right; the right station mirrors this with -50.
                if (deltaX < 50) {
                    setAnime(turnRendId, 1, 0, Speed);
                    preBodyPos = bodyPos;
                    bodyPos = CENTER;
                    setMoveParameter();
                } else {
                    // +2 selects the left-station attack, matching waitId + 2 in state 7.
                    setAnime(attackId + 2, 1, 0, Speed);
                    fz = 5;
                }
                break;
            default:
                if (deltaX > -50) {
                    setAnime(turnLendId, 1, 0, Speed);
                    preBodyPos = bodyPos;
                    bodyPos = CENTER;
                    setMoveParameter();
                } else {
                    setAnime(attackId + 1, 1, 0, Speed);
                    fz = 5;
                }
                break;
        }
    }


    /// <summary>
    /// Updates every container first so the joint objects hold this frame's positions, then snaps
    /// each limb joint onto its body joint.
    /// </summary>
    private void fixAnimeParts() {
        armLSS.forceUpdate();
        armRSS.forceUpdate();
        wingLSS.forceUpdate();
        wingRSS.forceUpdate();
        bodySS.forceUpdate();
        armLSS.jointToOtherParts(al2b, b2al);
        armRSS.jointToOtherParts(ar2b, b2ar);
        wingLSS.jointToOtherParts(wl2b, b2wl);
        wingRSS.jointToOtherParts(wr2b, b2wr);
    }

    /// <summary>
    /// Per-frame logic. The death branch returns before fixAnimeParts, so from then on the limbs
    /// are no longer re-jointed.
    /// </summary>
    public override bool groundFirst() {
        // Runs once on entering the death state: fz is pushed past DeadSTANo, so later frames take
        // the early return below.
        if (fz == DeadSTANo) {
            ++fz;
            taskDeadNoFlag();
            changeEnemyDamageColor();
            // The dead animation index is offset by bodyPos (0, 1 or 2).
            setAnime(deadId + bodyPos, 1, 0, 1.0f);
            // 被撃墜SE
            playSE(137, 1.0f, 0.95f);
            return true;
        } else {
            if (fz > DeadSTANo) {
                return true;
            }
        }
        switch (fz) {
            case 0:
                // 動作開始指示
                systers[0].startBossFight(hardmode);
                systers[1].startBossFight(hardmode);
                systers[2].startBossFight(hardmode);
                ++fz;
                break;
            case 1:
                // ３たいが離れ終わったかチェック
                if (outCount > 2) {
                    fz = 2;
                    count = 0;
                }
                break;
            case 2:
                // １秒待ち
                ++count;
                // count passes 30 on the 31st frame of this state.
                if (count > 30) {
                    count = 0;
                    bodyPos = CENTER;
                    fz++;
                    systers[0].startDocking();
                    systers[1].startDocking();
                    systers[2].startDocking();
                    // 合体指示
                    playSE(166, 0.8f, 1.5f);
                }
                break;
            case 3:
                count++;
                // Docking lasts until count passes 180; only then do the parts start animating,
                // having been switched off in groundInit and resetActionCharacter.
                if (count > 180) {
                    count = 0;
                    fz = 4;
                    systers[0].finishDocking();
                    systers[1].finishDocking();
                    systers[2].finishDocking();
                    bodySS.setAnimeActive(true);
                    armLSS.setAnimeActive(true);
                    armRSS.setAnimeActive(true);
                    wingLSS.setAnimeActive(true);
                    wingRSS.setAnimeActive(true);
                    setAnime(waitId, 1, 0, Speed);
                    // dockingFlags are handed to the system here, as docking completes.
                    sys.setEffectFlag(dockingFlags);
                    // 合体完了
                    playSE(110, 0.8f, 1.5f);
                    // バーニア
                    playSE(119, 0.8f, 0.75f);
                }
                break;
            case 4:
                // 左右確認
                if (bodySS.AnimeEndFlag) {
                    checkNextAction();
                }
                break;
            case 5:
                // 攻撃
                if (bodySS.getAnimeFlag(0) != 0) {
                    playSE(13, 0.7f, 0.7f);
                    playSE(233, 0.8f, 1.3f);
                    switch (bodyPos) {
                        case CENTER:
                            if (hardmode) {
                                // Angles in degrees before conversion: hardmode gives 10, -40,
                                // -90, -140, -190 (five shots 50 apart); normal gives 10, -90,
                                // -190.
                                for (int i = 0; i < 5; ++i) {
                                    StraitEnemyBullet enb = Instantiate(BadhabhBullet, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                                    enb.initTask();
                                    enb.setBulletParameter(bulletPow, bulletSpd, 1.0f, (10.0f - (50.0f * i)) * Mathf.Deg2Rad, "bullet", true);
                                }
                            } else {
                                for (int i = 0; i < 3; ++i) {
                                    StraitEnemyBullet enb = Instantiate(BadhabhBullet, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                                    enb.initTask();
                                    enb.setBulletParameter(bulletPow, bulletSpd, 1.0f, (10.0f - (100.0f * i)) * Mathf.Deg2Rad, "bullet", true);
                                }
                            }
                            // outList[0] is the first sister that reported leaving; it fires from
                            // the centre, the second from the left and the third from the right.
                            outList[0].shotBossBullet(ref actionPosition);
                            break;
                        case LEFT:
                            if (hardmode) {
                                // Left station: hardmode fires at -10, 10 and 30 degrees; normal
                                // fires once at 10.
                                for (int i = 0; i < 3; ++i) {
                                    StraitEnemyBullet enb = Instantiate(BadhabhBullet, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                                    enb.initTask();
                                    enb.setBulletParameter(bulletPow, bulletSpd, 1.0f, (-10.0f + (20.0f * i)) * Mathf.Deg2Rad, "bullet", true);
                                }
                            } else {
                                StraitEnemyBullet enb =  Instantiate(BadhabhBullet, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                                enb.initTask();
                                enb.setBulletParameter(bulletPow, bulletSpd, 1.0f, 10 * Mathf.Deg2Rad, "bullet", true);
                            }
                            outList[1].shotBossBullet(ref actionPosition);
                            break;
                        default:
                            // Right station mirrors the left: hardmode fires at 190, 170 and 150
                            // degrees; normal fires once at 170.
                            if (hardmode) {
                                for (int i = 0; i < 3; ++i) {
                                    StraitEnemyBullet enb = Instantiate(BadhabhBullet, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                                    enb.initTask();
                                    enb.setBulletParameter(bulletPow, bulletSpd, 1.0f, (190.0f - (20.0f * i)) * Mathf.Deg2Rad, "bullet", true);
                                }
                            } else {
                                StraitEnemyBullet enb = Instantiate(BadhabhBullet, actionPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                                enb.initTask();
                                enb.setBulletParameter(bulletPow, bulletSpd, 1.0f, 170 * Mathf.Deg2Rad, "bullet", true);
                            }
                            outList[2].shotBossBullet(ref actionPosition);
                            break;
                    }
                    fz = 6;
                }
                break;
            case 6:
                // 離れて配置につくためのアニメ
                if (bodySS.AnimeEndFlag) {
                    switch (bodyPos) {
                        case CENTER:
                            if (preBodyPos == LEFT) {
                                setAnime(turnLId, 1, 0, Speed);
                                preBodyPos = bodyPos;
                                bodyPos = RIGHT;
                            } else {
                                setAnime(turnRId, 1, 0, Speed);
                                preBodyPos = bodyPos;
                                bodyPos = LEFT;
                            }
                            break;
                        case LEFT:
                            setAnime(turnRendId, 1, 0, Speed);
                            preBodyPos = bodyPos;
                            bodyPos = CENTER;
                            break;
                        default:
                            setAnime(turnLendId, 1, 0, Speed);
                            preBodyPos = bodyPos;
                            bodyPos = CENTER;
                            break;
                    }
                    // Sets fz to 7 and zeroes the speeds.
                    setMoveParameter();
                }
                break;
            case 7:
                // 移動
                if (bodySS.AnimeEndFlag) {
                    switch (bodyPos) {
                        case CENTER:
                            setAnime(waitId, 1, 0, Speed);
                            break;
                        case LEFT:
                            setAnime(waitId + 2, 1, 0, Speed);
                            break;
                        default:
                            setAnime(waitId + 1, 1, 0, Speed);
                            break;
                    }
                }
                // While braking, speed drops by aclSpd each frame; when it goes below zero the
                // boss stops and returns to state 4.
                if (brakeFlg) {
                    nowSpd -= aclSpd;
                    if (nowSpd < 0) {
                        nowSpd = 0.0f;
                        hSpeed = 0.0f;
                        vSpeed = 0.0f;
                        brakeFlg = false;
                        fz = 4;
                    } else {
                        hSpeed = nowSpd * Mathf.Cos(moveRad);
                        vSpeed = nowSpd * Mathf.Sin(moveRad);
                    }
                } else {
                    // Braking starts when the boss has crossed checkX in its direction of travel:
                    // moving left (hSpeed < 0) with checkX to its right, or the reverse. On the
                    // first frame hSpeed is 0, so it only accelerates.
                    float len = checkX - actionPosition.x;
                    if (hSpeed < 0 && len > 0) {
                        brakeFlg = true;
                        nowSpd -= aclSpd;
                    } else if (hSpeed > 0 && len < 0) {
                        brakeFlg = true;
                        nowSpd -= aclSpd;
                    } else {
                        // Acceleration is capped at moveSpd.
                        nowSpd += aclSpd;
                        if (nowSpd > moveSpd) {
                            nowSpd = moveSpd;
                        }
                    }
                    hSpeed = nowSpd * Mathf.Cos(moveRad);
                    vSpeed = nowSpd * Mathf.Sin(moveRad);
                }
                break;
            default:
                // < Wait Pose >
                break;
        }
        // Runs for every live state, including the docking wait.
        fixAnimeParts();
        return true;
    }

    /// <summary>
    /// Moves into the death state once HP is below 1, unless fz is already at or past deadSta.
    /// </summary>
    public override bool groundBack() {
        if (fz < deadSta && nowHp < 1) {
            fz = deadSta;
        }
        return true;
    }

    /// <summary>
    /// Builds the five parts, their joints, animation indices and stations, and spawns the three
    /// sisters at the boss's own position.
    /// </summary>
    public override void groundInit() {
        width = 10;
        height = 60;
        gravity = 0.125f;
        setCenterHeightMode(1);

        // 親オブジェクト
        bodySS = SSContainers[0];
        bodySS.initSSData();
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1, 0, 0, 0);
        // Parts start tinted with nothing added, with animation off until docking finishes in
        // state 3.
        bodySS.setAnimeActive(false);
        // 左腕
        armLSS = SSContainers[1];
        armLSS.initSSData();
        armLSS.startColorBlend();
        armLSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armLSS.setColor(1, 0, 0, 0);
        armLSS.setAnimeActive(false);
        // 右腕
        armRSS = SSContainers[2];
        armRSS.initSSData();
        armRSS.startColorBlend();
        armRSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armRSS.setColor(1, 0, 0, 0);
        armRSS.setAnimeActive(false);
        // 左翼
        wingLSS = SSContainers[3];
        wingLSS.initSSData();
        wingLSS.startColorBlend();
        wingLSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        wingLSS.setColor(1, 0, 0, 0);
        wingLSS.setAnimeActive(false);
        // 右翼
        wingRSS = SSContainers[4];
        wingRSS.initSSData();
        wingRSS.startColorBlend();
        wingRSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        wingRSS.setColor(1, 0, 0, 0);
        wingRSS.setAnimeActive(false);

        // 本体では基本的に本体のジョイント位置の把握に使用
        b2al = bodySS.getPartsJointObject("joint_armL");
        b2ar = bodySS.getPartsJointObject("joint_armR");
        b2wl = bodySS.getPartsJointObject("joint_wingL");
        b2wr = bodySS.getPartsJointObject("joint_wingR");
        // こっちで部品のジョイント位置を把握して本体のジョイントに合わせる
        al2b = armLSS.getPartsJointObject("joint_armL");
        ar2b = armRSS.getPartsJointObject("joint_armR");
        wl2b = wingLSS.getPartsJointObject("joint_wingL");
        wr2b = wingRSS.getPartsJointObject("joint_wingR");

        // Indices come from the body's animation list and are shared by all five containers
        // through setAnime.
        waitId = bodySS.getAnimeIndexNo("wait");
        deadId = bodySS.getAnimeIndexNo("dead");
        attackId = bodySS.getAnimeIndexNo("attack");
        turnLId = bodySS.getAnimeIndexNo("turnL");
        turnRId = bodySS.getAnimeIndexNo("turnR");
        turnLendId = bodySS.getAnimeIndexNo("turnLend");
        turnRendId = bodySS.getAnimeIndexNo("turnRend");

        // The limbs are rooted to the body so their transforms follow it.
        armLSS.setTargetRoot(bodySS);
        wingLSS.setTargetRoot(bodySS);
        armRSS.setTargetRoot(bodySS);
        wingRSS.setTargetRoot(bodySS);

        // Cath本体初期化
        startPosition.x = (myView.LimitLeft + myView.LimitRight) * 0.5f;
        startPosition.y = (myView.LimitTop + myView.LimitBottom) * 0.5f;
        this.transform.position = startPosition;
        centerPos = startPosition;
        // Side stations are 90 units in from each view edge and 50 units above the half-height
        // line from the bottom. Example: with limits 0 to 480, the left x is 90 and the right x is
        // 390; with height 60, y is LimitBottom + 80.
        leftPos.x = myView.LimitLeft + 90f;
        leftPos.y = myView.LimitBottom + height * 0.5f + 50.0f;
        leftPos.z = centerPos.z;
        rightPos.x = myView.LimitRight - 90f;
        rightPos.y = leftPos.y;
        rightPos.z = centerPos.z;

        // Both arrays hold exactly three entries; outList is filled later by setSisterOut.
        systers = new AbstractBadhabhSisters[3];
        outList = new AbstractBadhabhSisters[3];
        systers[0] = Instantiate(moriganPrefab, this.transform.position, Quaternion.identity).GetComponent<AbstractBadhabhSisters>();
        systers[1] = Instantiate(machaPrefab, this.transform.position, Quaternion.identity).GetComponent<AbstractBadhabhSisters>();
        systers[2] = Instantiate(nemainPrefab, this.transform.position, Quaternion.identity).GetComponent<AbstractBadhabhSisters>();
        systers[0].initTask();
        // Each sister gets this boss as master plus a different second value: 0, 120 and -120.
        systers[0].setMaster(this, 0);
        systers[1].initTask();
        systers[1].setMaster(this, 120);
        systers[2].initTask();
        systers[2].setMaster(this, -120);

        pl = sys.getPlayer();

        nowHp = 1;
    }

    /// <summary>
    /// Only when the base reset succeeds are bullet power, bullet speed and hardmode recomputed for
    /// the current game level.
    /// </summary>
    protected override bool resetParameter() {
        if (base.resetParameter()) {
            bulletPow = getLevelModValue(baseBulletPower, hardestBulletPower);
            // The level-modified speed is scaled by 4; with baseBulletSpeed 1.0 the base is 4.0.
            bulletSpd = 4.0f * getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
            hardmode = (sys.getGameLevel() >= hardModeDifficulty);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// A total reset restores HP to 1. A live boss restarts at state 0 with cleared colours and
    /// parts frozen; a dead one, or a failed parameter reset, removes the task.
    /// </summary>
    public override void resetActionCharacter(bool total_reset) {
        if (total_reset) {
            nowHp = 1;
        }
        if (nowHp > 0) {
            if (resetParameter()) {
                // fz 0 makes the next groundFirst order the sisters to start the boss fight again.
                fz = 0;
                preLocMode = locMode = LocationMode.SCRIPT_MODE;
                hSpeed = 0;
                vSpeed = 0;
                // Speed scales both move speed and acceleration, so the five-frame ramp holds at
                // any Speed.
                moveSpd = 3.5f * Speed;
                aclSpd = moveSpd * 0.2f;
                armLSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
                armLSS.setAnimeActive(false);
                bodySS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
                bodySS.setAnimeActive(false);
                armRSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
                armRSS.setAnimeActive(false);
                wingLSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
                wingLSS.setAnimeActive(false);
                wingRSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
                wingRSS.setAnimeActive(false);
                // The arrival list must be emptied here, or state 1 would see last run's count and
                // skip waiting.
                outList[0] = null;
                outList[1] = null;
                outList[2] = null;
                outCount = 0;
                // Offsets drawing so the boss sits at the scroll system's front z.
                zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
            } else {
                taskOut();
            }
        } else {
            taskOut();
        }
    }

    /// <summary>
    /// Releases the colour blends, then drops every part, joint and sister reference before
    /// base.Final runs.
    /// </summary>
    public override void Final() {
        armLSS.destroyColorBlend();
        bodySS.destroyColorBlend();
        armRSS.destroyColorBlend();
        wingLSS.destroyColorBlend();
        wingRSS.destroyColorBlend();
        armLSS = null;
        bodySS = null;
        armRSS = null;
        wingLSS = null;
        wingRSS = null;
        b2al = null;
        b2ar = null;
        b2wl = null;
        b2wr = null;
        al2b = null;

        wl2b = null;
        ar2b = null;
        wr2b = null;
        systers[0] = null;
        systers[1] = null;
        systers[2] = null;
        systers = null;
        outList[0] = null;
        outList[1] = null;
        outList[2] = null;
        outList = null;
        base.Final();
    } //Final

}
