/*
 * Drives a flying enemy that bobs up and down while patrolling sideways across the view, turning
 * near either edge or when backHit is raised, and stopping at intervals to fire three note
 * bullets. groundFirst is a state machine on fz: 0 moves, 1 turns, 3 winds up and fires, 4
 * recovers, and DeadSTANo starts a falling death animation. groundBack feeds it by switching to
 * the dead state or setting forceTurn. resetParameter and resetInterbal supply the level-scaled
 * note strength and the attack timing.
 */
using L2MobTask;
using UnityEngine;

public class Gandharva : GroundCharacter {

    //音符関連
    [Tooltip("音符の最低攻撃力")] public int BaseOnpuPower;
    [Tooltip("音符の最低速度倍率")] public float BaseOnpuSpeed;
    [Tooltip("最難関時の音符攻撃力")] public int HardestOnpuPower = -1;
    [Tooltip("最難関時の音符速度倍率")] public float HardestOnpuSpeed = -1;

    //挙動用情報
    [Tooltip("Lv0時の行動分岐間隔。秒です。")] public int BaseIntervalSeconds;
    [Tooltip("最難関時の行動分岐間隔。秒です。")] public int HardestIntervalSeconds = -1;

    //音符＆その飛翔パターンです。
    [Tooltip("音符のPrefabです。")] public GameObject OnpuPrefab;

    //ガンダルヴァＳＳ情報
    SpriteStudioContainer bodySS;

    int OnpuPower;
    float OnpuSpeed;
    int IntervalFrame;
    int BaseIntervalFrame;

    int attackID;
    int attackPreID;
    int deadID;
    int turnID;
    int walkID;

    Vector3 sightPointA;        //敵探知座標
    Vector3 sightPointB;        //敵探知座標
    Vector3 sightScale;

    Vector3 basePosition;
    float vDeg;

    float baseY;
    float targetY;
    float moveSpeed;
    float maxSpeed;

    int actionCount;
    bool forceTurn;


    protected override bool resetParameter() {
        if(base.resetParameter()) {
            OnpuPower = getLevelModValue(BaseOnpuPower, HardestOnpuPower);
            OnpuSpeed = getLevelModValue(BaseOnpuSpeed, HardestOnpuSpeed);
            int seconds = getLevelModValue(BaseIntervalSeconds, HardestIntervalSeconds);
            // Seconds become frames at 60 per second, so 3 seconds gives 180.
            BaseIntervalFrame = seconds * 60;
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset) {
        // A total reset revives the enemy; otherwise a defeated one is removed instead of reset.
        if(total_reset) {
            nowHp = 1;
        }
        if(nowHp > 0) {
            if(resetParameter()) {
                forceTurn = false;
                // Walk speed is 30% of Speed, so Speed 2 gives an hSpeed of ±0.6.
                maxSpeed = moveSpeed = Speed * 0.3f;
                gravity = 0;
                fz = 0;
                actionCount = 0;
                // setColor takes alpha first (see the fade in state 0xff), so this means full
                // opacity with zero RGB, which adds no tint under the additive blend set in
                // groundInit.
                bodySS.setColor(1, 0, 0, 0);
                bodySS.setAnimeActive(true);

                MoveDirection = InitDirection;
                // basePosition.y stays at this start height, and the bob is added on top of it
                // every frame.
                basePosition = actionPosition = startPosition;
                vDeg = 0;
                setMoveParameter();
            } else {
                taskOut();
            }
        } else {
            taskOut();
        }


    }


    void resetInterbal() {
        // Shifts the attack interval by a multiple of 5 frames around BaseIntervalFrame;
        // BaseIntervalFrame 180 with a roll of 10 gives 180 + 5*5 = 205.
        IntervalFrame = BaseIntervalFrame + (15 - getRandom(30)) * 5;
    }

    void setMoveParameter() {
        switch(MoveDirection) {
            case ObjectDirection.LEFT:
                // Walking left plays walkID and walking right the next index, while startTurn uses
                // the opposite pairing for turnID.
                bodySS.setAnime(walkID, 0, 0, Speed);
                hSpeed = moveSpeed * -1;
                break;
            default:
                bodySS.setAnime(walkID + 1, 0, 0, Speed);
                hSpeed = moveSpeed * +1;
                break;
        }
        targetY = baseY;
        // The interval is re-rolled on every return to walking, after a turn as well as after an
        // attack.
        resetInterbal();
        fz = 0; //移動時
    }

    void startTurn() {
        hSpeed = 0;
        fz = 1;
        switch(MoveDirection) {
            case ObjectDirection.LEFT:
                bodySS.setAnime(turnID + 1, 1, 0, Speed);
                break;
            default:
                bodySS.setAnime(turnID, 1, 0, Speed);
                break;
        }
    }

    public override void groundInit() {

        // The body uses only the first sprite container, and its additive blend is set once here.
        bodySS = SSContainers[0];
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

        attackID = bodySS.getAnimeIndexNo("attack");
        attackPreID = bodySS.getAnimeIndexNo("attackPre");
        deadID = bodySS.getAnimeIndexNo("deadL");
        turnID = bodySS.getAnimeIndexNo("turnL");
        walkID = bodySS.getAnimeIndexNo("flyL");

        float d = 80;
        float rad;
        locMode = preLocMode = LocationMode.CIRCLE;
        rad = -(180 - 20) * 0.017453293f;
        sightPointA = new Vector3(d * Mathf.Cos(rad), d * Mathf.Sin(rad), 0);
        rad = -(180 - 80) * 0.017453293f;
        sightPointB = new Vector3(d * Mathf.Cos(rad), d * Mathf.Sin(rad), 0);
        sightScale = new Vector3(-1, 1, 1);

        pl = sys.getPlayer();
        width = 10;
        height = 20;
        baseY = startPosition.y;

        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - transform.position.z;
        nowHp = 1;
    }

    public override bool groundFirst() {
        switch(fz) {
            // DeadSTANo is not a constant, so it is matched with a when guard; this branch runs
            // once, starting the fall with gravity and the death animation for the current
            // direction, and fz++ then moves past it.
            case var value when value == DeadSTANo:
                taskDead();
                changeEnemyDamageColor();
                gravity = 0.0125f;
                switch(MoveDirection) {
                    case ObjectDirection.LEFT:
                        bodySS.setAnime(deadID, 1, 0, Speed);
                        break;
                    default:
                        bodySS.setAnime(deadID + 1, 1, 0, Speed);
                        break;
                }
                fz++;
                forceTurn = false;

                return true;
        }

        // From the frame after death, fz is above DeadSTANo, so movement, bobbing and attacks stop
        // here.
        if(fz > DeadSTANo) {
            return true;
        }


        if(nowHp > 0) {
            // vDeg steps by 3 per frame and wraps from 357 to 0, giving a 120-frame bob cycle.
            vDeg = vDeg > 354 ? 0 : vDeg + 3;
        }

        // Only x is copied from actionPosition; y is rebuilt from the fixed base height at the
        // end, so the sine offset never builds up.
        basePosition.x = actionPosition.x;
        switch(fz) {
            case 0: //飛行中

                //方向転換フラグがあるならば
                if(forceTurn) {
                    // A pending turn takes priority and skips this frame's attack count.
                    startTurn();
                    break;
                }
                //残る射撃までのフレームを数える
                actionCount++;

                // The attack starts on the frame actionCount exceeds IntervalFrame, so 205 means
                // the 206th walking frame. Turning does not reset actionCount, though
                // setMoveParameter re-rolls the limit.
                if(IntervalFrame < actionCount) {

                    //攻撃する
                    bodySS.setAnime(attackPreID, 1, 0, Speed);
                    hSpeed = 0;
                    actionCount = 0;
                    fz = 3;     //攻撃動作へ
                } else {


                    //左に移動中
                    switch(MoveDirection) {
                        case ObjectDirection.LEFT:
                            //終端に達しているならば方向転換
                            if(basePosition.x < myView.LimitLeft + 40) {
                                startTurn();
                            }
                            break;
                        default:
                            //終端に達しているならば方向転換
                            if(basePosition.x > myView.LimitRight - 40) {
                                startTurn();
                            }
                            break;
                    }

                }

                break;
            case 1:     //エリア端で方向転換中
                // Direction flips only when the turn animation ends, and hSpeed stays 0 until
                // then.
                if(bodySS.AnimeEndFlag) {
                    switch(MoveDirection) {
                        case ObjectDirection.LEFT:
                            MoveDirection = ObjectDirection.RIGHT;
                            break;
                        default:
                            MoveDirection = ObjectDirection.LEFT;
                            break;
                    }
                    setMoveParameter();
                }
                break;
            case 2:
                break;
            case 3:     //攻撃モーション中
                if(bodySS.AnimeEndFlag) {
                    bodySS.setAnime(attackID, 1, 0, Speed);
                    fz = 4;
                    GameObject g;
                    StraitEnemyBullet stxa;
                    float RAD1;
                    // 0.017453293 is π/180. The three notes are 120° apart and start from one of
                    // five angles; each angle is picked by two of the listed roll values, and the
                    // default takes the rest.
                    float RAD2 = 0.017453293f * 120;
                    switch(getRandom(10)) {
                        case 0:
                        case 8:
                            RAD1 = 0.017453293f * 5;
                            break;
                        case 2:
                        case 6:
                            RAD1 = 0.017453293f * 77.0f;
                            break;
                        case 1:
                        case 7:
                            RAD1 = 0.017453293f * 149;
                            break;
                        case 3:
                        case 4:
                            RAD1 = 0.017453293f * 221;
                            break;
                        default:
                            RAD1 = 0.017453293f * 294;
                            break;
                    }
                    // A start of 77° sends the notes out at 77°, 197° and 317°, named onpu1 to
                    // onpu3.
                    for(int i = 0; i < 3; i++) {
                        g = GameObject.Instantiate<GameObject>(OnpuPrefab, transform.position, Quaternion.identity);
                        stxa = g.GetComponent<StraitEnemyBullet>();
                        stxa.initTask(5);
                        stxa.setBulletParameter(OnpuPower, OnpuSpeed, 1, RAD1 + RAD2 * i, "onpu" + (i + 1), false);
                    }
                }
                break;
            case 4:
                if(bodySS.AnimeEndFlag) {
                    // After the attack animation the count restarts and walking resumes in the
                    // same direction.
                    actionCount = 0;
                    setMoveParameter();
                }
                break;
            case 0xff:
                // Fades by 0.1 alpha per frame, about ten frames from full opacity, and removes
                // the task once alpha drops below zero.
                float a = bodySS.alpha;
                a -= 0.1f;
                if(a < 0) {
                    a = 0;
                    taskOut();
                }
                bodySS.setColor(a, bodySS.red, bodySS.green, bodySS.blue);

                break;
        }
        // forceTurn lasts one pass: a request from groundBack is only acted on if the next pass
        // here finds fz at 0.
        forceTurn = false;

        actionPosition.x = basePosition.x;
        actionPosition.y = basePosition.y + 5.0f * Mathf.Sin(vDeg * 0.017453293f);
        return true;

    }

    public override bool groundBack() {
        // Death takes precedence over a turn request in the same frame.
        if(nowHp < 1 && fz < deadSta) {
            fz = deadSta;
        } else if(backHit) {
            forceTurn = true;
        }

        return true;
    }

    public override void Final() {
        OnpuPrefab = null;
        bodySS = null;
        base.Final();
    }
}
