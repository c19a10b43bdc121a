/*
 * Runs a ground enemy that walks, waits, turns around and fires volleys of projectiles toward the
 * player's position, as a per-frame state machine driven by the value in fz. groundInit caches the
 * sprite container, the animation indices and the joint object that serves as muzzle.
 * resetActionCharacter recomputes the level-scaled parameters through resetParameter and chooses
 * walking or falling as the starting state. groundBack moves fz to deadSta once HP is gone, or
 * raises forceTurn on backHit. groundFirst consumes that state, lets actionShift pick random
 * actions while walking or waiting, and spawns bullets while fz is 4.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

[AddComponentMenu("L-2Project/L2MobTask/キナリス")]
public class Kinnaris : L2MobTask.GroundCharacter
{
    /// <summary>
    /// All five Base/Hardest pairs are fed to getLevelModValue in resetParameter, and each result
    /// goes into the private field declared between them. The Hardest values of the int pairs
    /// default to -1.
    /// </summary>
    public int BaseOnpuPower;
    private int OnpuAttackPower;
    public int HardestOnpuPower = -1;

    public float BaseOnpuSpeed;
    private float OnpuSpeed;
    public float HardestOnpuSpeed;

    public int BaseMaxOnpus;
    private int MaxOnpu;
    public int HardestMaxOnpus = -1;

    public int BaseActionIntervalSeconds;
    private int ActionInterval;
    public int HardestActionIntervalSeconds = -1;

    public int BaseOnpuIntervalFrames;
    private int OnpuInterval;
    public int HardestOnpuIntervalFrames = -1;

    /// <summary>
    /// Instantiated at the joint position for every shot. It must carry a StraitEnemyBullet
    /// component, because that component is fetched and used directly.
    /// </summary>
    public GameObject OnpuPrefab;

    private L2MobTask.SpriteStudioContainer bodySS;

    private float MoveSpeed;            // スピード
    /// <summary>
    /// Shared counter with two uses: it counts actionShift calls while walking or waiting, and it
    /// counts frames between shots while fz is 4. It is zeroed when an attack begins and after each
    /// shot.
    /// </summary>
    private int actCnt;
    /// <summary>
    /// Shots fired in the current volley. It also picks the bullet name suffix, cycling 1, 2, 3.
    /// </summary>
    private int onpuCnt;

    private float checkLength;

    private float revLength;

    /// <summary>
    /// Each of these holds the left-facing animation index. Every other direction uses the index
    /// after it, except the attack, which has separate atkLId and atkRId.
    /// </summary>
    private int atkPreId;
    private int waitId;
    private int deadId;
    private int turnId;
    private int walkId;
    private int atkLId;
    private int atkRId;

    /// <summary>
    /// Set by groundBack on backHit. The next groundFirst call honours it on the ground and clears
    /// it at its end, so a request lasts one call.
    /// </summary>
    private bool forceTurn = false;

    /// <summary>
    /// Supplies both the spawn position and the aim origin of every projectile.
    /// </summary>
    private GameObject joint;

    // 初期化
    protected override bool resetParameter()
    {
        // The Onpu values are recomputed only when the base reset succeeds. Otherwise false is
        // returned, and resetActionCharacter calls taskOut.
        if (base.resetParameter())
        {
            OnpuAttackPower = this.getLevelModValue(BaseOnpuPower, HardestOnpuPower);
            OnpuSpeed = this.getLevelModValue(BaseOnpuSpeed, HardestOnpuSpeed);
            OnpuInterval = this.getLevelModValue(BaseOnpuIntervalFrames, HardestOnpuIntervalFrames);
            // The seconds value is multiplied by 60 so it can be compared with actCnt. For
            // example, 2 gives 120, so the 121st actionShift call is the first to make a decision.
            ActionInterval = this.getLevelModValue(BaseActionIntervalSeconds, HardestActionIntervalSeconds) * 60; ;
            MaxOnpu = this.getLevelModValue(BaseMaxOnpus, HardestMaxOnpus);

            return true;
        }

        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // A total reset revives a defeated enemy by restoring HP before the check below. Without
        // it, an enemy at 0 HP is removed through taskOut.
        if (total_reset)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (this.resetParameter())
            {
                // Walking speed is 0.4 times Speed; Speed 2 gives hSpeed of plus or minus 0.8.
                MoveSpeed = 1f * 0.4f * Speed;


                forceTurn = false;

                groundReset();
                MoveDirection = InitDirection;

                // スプライトスタジオアニメの初期化
                bodySS.setAnimeActive(true);
                // Resets the additive blend colour to the same value groundInit sets.
                bodySS.setColor(1f, 0f, 0f, 0f);

                // Starting on the ground enters walking (fz 1). Any other location mode goes
                // through startFalling, which forces FALL.
                switch (locMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        this.startWalking();
                        break;
                    default:
                        this.startFalling();
                        break;
                }
                // Restarts the action timer so the first random decision waits a full
                // ActionInterval.
                actCnt = 0;
            }
            else
            {
                this.taskOut();
            }
        }
        else
        {
            this.taskOut();
        }
    }

    // 初期化（子側でオーバーライド）
    public override void groundInit()
    {
        // Fixed collision size, gravity and starting HP. These are set here rather than in
        // resetActionCharacter.
        width = 18f;
        height = 6f;
        gravity = 0.25f;
        nowHp = 1;

        checkLength = 20f;
        revLength = 30;
        // Stores the result of sys.getPlayer(), whose getPlayerPositon supplies the aim target in
        // the fz 4 branch.
        this.pl = sys.getPlayer();


        // スプライトスタジオアニメ情報を取得
        bodySS = SSContainers[0];
        bodySS.setAnimeActive(true);
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1f, 0f, 0f, 0f);

        // Looks up the left-facing animation indices by name; the right-facing ones are reached by
        // adding one.
        atkPreId = bodySS.getAnimeIndexNo("attackPreL");
        waitId = bodySS.getAnimeIndexNo("waitL");
        atkLId = bodySS.getAnimeIndexNo("attackL");
        atkRId = bodySS.getAnimeIndexNo("attackR");
        deadId = bodySS.getAnimeIndexNo("deadL");
        turnId = bodySS.getAnimeIndexNo("turnL");
        walkId = bodySS.getAnimeIndexNo("walkL");

        // 当たり判定
        joint = bodySS.getPartsJointObject("joint");
    }

    #region action function

    // パターン:歩く
    private void startWalking()
    {
        // Sets fz to 1 and moves at MoveSpeed with a sign chosen by direction. groundFirst treats
        // fz 1 as walking with wall and edge checks.
        int tmp_ani = walkId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                hSpeed = -MoveSpeed;
                break;
            default:
                tmp_ani++;
                hSpeed = MoveSpeed;
                break;
        }
        fz = 1;
        vSpeed = 0f;
        bodySS.setAnime(tmp_ani, 0, 0, this.Speed);
    }

    // パターン:まつ
    private void startWaiting()
    {
        // Sets fz to 0 with no horizontal movement; from there groundFirst only lets actionShift
        // choose the next action.
        int tmp_ani = waitId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                hSpeed = 0;
                break;
            default:
                tmp_ani++;
                hSpeed = 0;
                break;
        }
        fz = 0;
        vSpeed = 0f;
        bodySS.setAnime(tmp_ani, 0, 0, this.Speed);
    }

    // パターン:おきる
    private void startFalling()
    {
        // Picks the walk animation for the facing but passes 0 instead of Speed as the last
        // argument. It forces FALL mode with all speeds zeroed and fz 0, so landing is handled by
        // groundFirst.
        int tmp_ani = walkId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                tmp_ani++;
                break;
        }
        locMode = MoveCharacterBase.LocationMode.FALL;
        fz = 0;
        vSpeed = 0f;
        hSpeed = 0f;
        bodySS.setAnime(tmp_ani, 0, 0, 0);
    }

    // パターン:ずんぐり半回転
    private void startTurn()
    {
        // Sets fz to 2, stops movement and plays turnParticle. The direction is flipped only when
        // the turn animation ends in groundFirst, so the turn animation is chosen for the old
        // facing.
        int tmp_ani = turnId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                tmp_ani++;
                break;
        }
        fz = 2;
        this.turnParticle.Play();
        hSpeed = 0;
        bodySS.setAnime(tmp_ani, 1, 0, this.Speed);
    }

    // パターン:攻撃準備
    private void startAtack()
    {
        // Sets fz to 3 and stops. When the prepare animation ends, groundFirst switches to the
        // attack animation and to fz 4.
        int tmp_ani = atkPreId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                tmp_ani++;
                break;
        }
        fz = 3;
        hSpeed = 0;
        bodySS.setAnime(tmp_ani, 1, 0, this.Speed);
    }

    #endregion


    private void actionShift()
    {
        // Called each frame from the waiting (fz 0) and walking (fz 1) branches. It does nothing
        // until actCnt exceeds ActionInterval, then draws one random case and restarts the timer.
        actCnt++;

        if (actCnt > ActionInterval)
        {
            switch (L2MobTask.MoveCharacterBase.getRandom(10))
            {
                // Case 0 keeps the current action and only restarts the timer.
                case 0:
                    // 何もしない
                    break;
                case 1:
                    // Case 1 delays instead of deciding. For example, with ActionInterval 120,
                    // actCnt 121 drops to 111, and the next draw comes 10 calls later when it
                    // reaches 121 again.
                    actCnt -= 10;
                    return;
                case 2:
                case 5:
                    // Toggles between waiting and walking: from waiting (fz 0) it starts walking,
                    // and from walking it stops to wait.
                    switch (fz)
                    {
                        case 0:
                            this.startWalking();
                            break;
                        default:
                            this.startWaiting();
                            break;
                    }
                    break;
                case 3:
                case 6:
                case 9:
                    // While waiting these cases turn around, while walking they start an attack;
                    // the next group does the reverse.
                    switch (fz)
                    {
                        case 0:
                            this.startTurn();
                            break;
                        default:
                            this.startAtack();
                            break;
                    }
                    break;
                case 4:
                case 7:
                case 8:
                    switch (fz)
                    {
                        case 1:
                            this.startTurn();
                            break;
                        default:
                            this.startAtack();
                            break;
                    }
                    break;
            }

            actCnt = 0;
        }
    }

    // 行動制御（ボスでオーバーライド）
    public override bool groundFirst()
    {
        // Removes the enemy once it has sunk further past the bottom limit than its own height.
        if ((0 != (V_LIMIT_DOWN & limitFlg)) && vOver > this.height)
        {
            this.taskOut();
            return true;
        }

        float tmp_fl;

        // Runs once on entering death: it stops on the ground or keeps falling in the air, and
        // plays the death animation for the facing. The fz++ below makes every later call take the
        // early return in the next branch.
        if (fz == DeadSTANo)
        {
            this.taskDead();
            switch (locMode)
            {
                case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                    hSpeed = 0;
                    break;
                default:
                    locMode = MoveCharacterBase.LocationMode.FALL;
                    break;
            }

            switch (MoveDirection)
            {
                case MoveCharacterBase.ObjectDirection.LEFT:
                    bodySS.setAnime(deadId, 1, 0, this.Speed);
                    break;
                default:
                    bodySS.setAnime(deadId + 1, 1, 0, this.Speed);
                    break;
            }
            fz++;
            changeEnemyDamageColor();

            return true;

        }
        else if (fz > DeadSTANo)
        {
            return true;
        }

        switch (locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:
                switch (preLocMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        // A backHit turn request restarts the turn even mid-action. fz then reads
                        // 2, so the turn branch below runs in the same call.
                        if (forceTurn)
                        {
                            this.startTurn();
                        }

                        switch (fz)
                        {
                            case 0:

                                this.actionShift();

                                break;
                            // Walking: on a left or right limit it is pushed back by hOver and
                            // turns. Otherwise it turns at a wall or where the edge check reports
                            // no floor ahead, and only with neither does the random action timer
                            // advance.
                            case 1:
                                // 端で止まらない
                                if ((0 != ((V_LIMIT_LEFT | V_LIMIT_RIGHT) & limitFlg)))
                                {
                                    this.actionPosition.x += hOver;
                                    this.startTurn();
                                }
                                else
                                {
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.LEFT:

                                            if (0 != (COL_LEFT_WALL & collHitFlag)
                                               || checkLeftFloorEdge(ref actionPosition, out tmp_fl))
                                            {
                                                // 足場無し
                                                startTurn();
                                            }
                                            else
                                            {
                                                actionShift();
                                            }

                                            break;

                                        default:
                                            if (0 != (COL_RIGHT_WALL & collHitFlag)
                                                || checkRightFloorEdge(ref actionPosition, out tmp_fl))
                                            {
                                                // 足場無し
                                                startTurn();
                                            }
                                            else
                                            {
                                                actionShift();
                                            }

                                            break;
                                    }

                                }
                                break;
                            // After the turn animation finishes, the direction is flipped first,
                            // so that startWalking picks the animation and speed sign for the new
                            // facing.
                            case 2:
                                // 切り替え待ち
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.LEFT:

                                            MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                                            break;
                                        default:

                                            MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                                            break;
                                    }

                                    this.startWalking();
                                }
                                break;
                            // Once the prepare animation ends, it switches to the attack loop and
                            // zeroes both counters, so the first shot waits OnpuInterval frames.
                            case 3:
                                // 攻撃準備
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.LEFT:
                                            bodySS.setAnime(atkLId, 0, 0, this.Speed);
                                            break;
                                        default:
                                            bodySS.setAnime(atkRId, 0, 0, this.Speed);
                                            break;
                                    }

                                    onpuCnt = 0;
                                    actCnt = 0;
                                    fz = 4;
                                }
                                break;
                            case 4:
                                // 攻撃
                                actCnt++;

                                // A shot fires on the frame actCnt exceeds OnpuInterval. With
                                // OnpuInterval 20 and MaxOnpu 3, shots come on every 21st frame,
                                // and waiting resumes right after the third.
                                if (actCnt > OnpuInterval)
                                {
                                    Vector3 pos = pl.getPlayerPositon();
                                    Vector3 jointPos = joint.transform.position;
                                    // The angle is measured in radians from the joint to a point
                                    // 10 units above the player position. A player at joint plus
                                    // (30, -10) gives atan2(0, 30) = 0.
                                    float Angle = Mathf.Atan2(pos.y + 10f - jointPos.y, pos.x - jointPos.x);
                                    actCnt = 0;

                                    // 球発射
                                    GameObject attackBullet = Instantiate(this.OnpuPrefab, jointPos, Quaternion.identity) as GameObject;
                                    StraitEnemyBullet tmp_bullet = attackBullet.GetComponent<StraitEnemyBullet>();

                                    tmp_bullet.initTask(5);

                                    tmp_bullet.setBulletParameter(OnpuAttackPower
                                                                  , OnpuSpeed
                                                                  , 1f
                                                                  , Angle
                                                                  , "onpu" + (1 + (onpuCnt % 3)).ToString()
                                                                  , false);

                                    onpuCnt++;
                                    this.playSE(90, 1f, 1f);

                                    // The limit is checked after the shot, so at least one bullet
                                    // is fired per attack even when MaxOnpu is 0 or less.
                                    if (onpuCnt >= MaxOnpu)
                                    {
                                        onpuCnt = 0;
                                        this.startWaiting();
                                    }
                                }

                                break;
                        }
                        break;
                    // Arriving on the ground from any other mode counts as a landing and resumes
                    // walking.
                    case MoveCharacterBase.LocationMode.FALL:
                        startWalking();
                        break;
                    default:
                        // 着地
                        startWalking();
                        break;
                }
                break;
            // Leaving the ground starts the falling pose once; later frames in FALL do nothing
            // here.
            case MoveCharacterBase.LocationMode.FALL:
                switch (preLocMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        startFalling();
                        break;
                    default:
                        break;
                }
                break;
            default:
                // Any other location mode is forced to FALL.
                locMode = MoveCharacterBase.LocationMode.FALL;
                break;
        }
        // Clears the turn request here, whichever branch ran, including frames where it was not
        // honoured.
        forceTurn = false;
        return true;
    }

    // 行動制御
    public override bool groundBack()
    {
        //-------------------
        // 死亡
        if (nowHp < 1 && fz < deadSta)
        {
            // Death takes priority over backHit; fz is only moved forward, never back down from a
            // higher value.
            fz = deadSta;
        }
        else if (backHit) // キネ反
        {
            // Requests a turn for the next groundFirst.
            forceTurn = true;
        }

        return true;
    }

    public override void Final()
    {
        // Drops the sprite container reference before the base teardown.
        bodySS = null;
        base.Final();
    }

}
