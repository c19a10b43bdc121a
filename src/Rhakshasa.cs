/*
 * Drives a ground enemy that patrols a floor, turns at walls and ledges, and sometimes jumps up to
 * or down from a nearby ledge. Once the game level reaches a threshold, it also fires a straight
 * bullet at a player it can see. resetParameter computes the level-scaled values, and
 * resetActionCharacter applies them; groundInit caches the sprite container, the animation indices
 * and the bullet joint. Each groundFirst call is a per-tick state machine keyed on fz, while
 * changes of location mode (ground, fall, jump) decide when it lands or falls. The start* helpers
 * set speed, animation and fz together, and the jump probes upCheck and downCheck record jumpMode
 * for the launch step.
 */
using UnityEngine;

public class Rhakshasa : L2MobTask.GroundCharacter
{

    // =========================================================================================
    // リファレンス更新が強く求められるプロパティ。自動でキャラが変わるもの。
    public GameObject BulletPrefab;
    /// <summary>
    /// Each Base/Hardest pair is blended by getLevelModValue in resetParameter. The resulting
    /// FirePower and FireSpeed are given to every bullet spawned in the firing state.
    /// </summary>
    public int BaseFirePower = 0;
    public float BaseFireSpeed = 0;
    public int HardestFirePower = -1;   // ※プロパティなのでリファレンスの更新を！
    public float HardestFireSpeed = -1; // ※プロパティなのでリファレンスの更新を！
    [Tooltip("火炎攻撃開始難易度")]
    public int HardModeBorder = 0;

    [Tooltip("基本ジャンプチェック開始秒")]
    public int BaseJumpIntervalSeconds = 20;
    [Tooltip("最大難易度ジャンプチェック開始秒")]
    public int HardestJumpIntervalSeconds = -1; // ※プロパティなのでリファレンスの更新を！
    // =========================================================================================


    // キャラが変更する可能性の強いプロパティ
    int FirePower = 0;
    float FireSpeed = 0;


    // ワーク変数
    L2MobTask.SpriteStudioContainer bodySS = null;
    float MoveSpeed = 0;
    float JumpSpeed = 0;
    /// <summary>
    /// Counts groundFirst calls in the walking state toward jumpInterval. It is reset to 0 after a
    /// jump, after any turn, jump or attack started through attackCheck, and after firing. It is
    /// lowered by 10 when checkJump finds no jump in either direction.
    /// </summary>
    int actCnt = 0;
    /// <summary>
    /// Horizontal reach of a jump, used by upCheck and downCheck as both the landing distance and
    /// the ray length. It is set to JumpSpeed * 27 on reset.
    /// </summary>
    float targetX = 0;
    int freezCnt;

    // 本体画像基本アニメ
    int atkRId = 0;
    int atkLId = 0;
    int atkPreId = 0;
    int deadId = 0;
    int turnId = 0;
    int walkId = 0;
    int jumpLId = 0;
    int jumpRId = 0;
    int jumpPreId = 0;
    int jumpEndId = 0;

    /// <summary>
    /// Written only by upCheck or downCheck just before they return true, and read when the crouch
    /// animation ends. Any other value leaves vSpeed at the 0 set by startJump.
    /// </summary>
    int jumpMode = 0;   // 1:上 2:下
    /// <summary>
    /// Number of walking ticks that actCnt must exceed before jump checks are attempted.
    /// </summary>
    int jumpInterval = 0;

    // 攻撃モードフラグ
    bool atkModeOn = false;

    // 弾道位置
    GameObject bulletPos;



    // -----------------------------------------------------------

    // リセット処理
    protected override bool resetParameter()
    {
        // Level-dependent values are recomputed only when the base reset succeeds; otherwise
        // nothing here changes and false is passed back to the caller.
        if (base.resetParameter())
        {
            FirePower = getLevelModValue(BaseFirePower, HardestFirePower);
            FireSpeed = getLevelModValue(BaseFireSpeed, HardestFireSpeed);

            // 攻撃モードフラグ
            if (nowGameLevel >= HardModeBorder)
            {
                // Firing is enabled at and above HardModeBorder; with the default border of 0 it
                // is on at every level of 0 or more.
                atkModeOn = true;
            }
            else
            {
                atkModeOn = false;
            }

            // The blended seconds value is multiplied by 60 to compare with actCnt, so a blended
            // value of 20 gives 1200.
            jumpInterval = getLevelModValue(BaseJumpIntervalSeconds, HardestJumpIntervalSeconds) * 60;
            return true;
        }
        return false;
    }

    // リアクションキャラクターリセット時の処理
    public override void resetActionCharacter(bool total_reset)
    {
        // A total reset revives the character with 1 hit point; otherwise a character already at 0
        // stays down and is taken out below.
        if (total_reset)
        {
            nowHp = 1;
        }

        // 必ず分岐前に実行(条件分岐の後に実行)
        if (nowHp > 0)
        {

            // パラメーターセット
            if (resetParameter())
            {
                // 通常時残存ルーチン
                MoveSpeed = 0.28f * Speed;
                // Movement values scale with Speed. At Speed 1 walking hSpeed is 0.28, jump hSpeed
                // is 1.0 and targetX is 27; at Speed 2 these become 0.56, 2.0 and 54.
                JumpSpeed = 1.0f * Speed;
                targetX = JumpSpeed * 27;
                freezCnt = 220 - (int)(10f * Speed);
                groundReset();

                // The direction must be restored before the start* helper below, because that
                // helper picks the left or right animation and the sign of hSpeed from
                // MoveDirection.
                MoveDirection = InitDirection;
                bodySS.setAnimeActive(true);
                bodySS.setColor(1, 0, 0, 0);
                // A character reset on the ground resumes walking; in any other location mode it
                // restarts as a fall.
                switch (locMode)
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        startWalking();
                        break;
                    default:
                        startFalling();
                        break;
                }
                actCnt = 0;
            }
        }
        else
        {
            // 終了中or終了済み
            taskOut();
        }
    }

    // 初期化
    public override void groundInit()
    {
        // Collision box and gravity are fixed here; the speeds are set later in
        // resetActionCharacter because they depend on Speed.
        width = 12;
        height = 22;

        gravity = 0.25f;

        nowHp = 1;
        pl = sys.getPlayer();
        // Additive color blending on the first container is started once here;
        // resetActionCharacter reapplies the same setColor values on every reset.
        bodySS = SSContainers[0];

        // 加算表示
        bodySS.setAnimeActive(true);
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1, 0, 0, 0);

        // 本体基本アニメ
        atkLId = bodySS.getAnimeIndexNo("attackL");
        atkRId = bodySS.getAnimeIndexNo("attackR");
        atkPreId = bodySS.getAnimeIndexNo("attackPreL");
        deadId = bodySS.getAnimeIndexNo("deadL");
        turnId = bodySS.getAnimeIndexNo("turnL");
        walkId = bodySS.getAnimeIndexNo("walkL");
        jumpLId = bodySS.getAnimeIndexNo("jumpL");
        jumpRId = bodySS.getAnimeIndexNo("jumpR");
        jumpPreId = bodySS.getAnimeIndexNo("jumpPreL");
        jumpEndId = bodySS.getAnimeIndexNo("jumpEndL");

        // パーツ取得
        bulletPos = bodySS.getPartsJointObject("joint");
    }

    // -----------------------------------------------------------


    // 移動開始
    private void startWalking()
    {
        // Sets state 0 (walking). The walk animation plays at walkId for left or walkId + 1 for
        // right, and hSpeed takes the matching sign.
        int fireMotion = walkId;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                hSpeed = -MoveSpeed;
                break;
            default:
                fireMotion += 1;
                hSpeed = MoveSpeed;
                break;
        }
        fz = 0;
        vSpeed = 0;
        bodySS.setAnime(fireMotion, 0, 0, Speed);
    }

    // 落下開始
    private void startFalling()
    {
        // Used when the character leaves the ground or is reset in the air. It switches to FALL
        // with all speeds zeroed and fz 0, showing the jump pose for the current facing.
        int fireMotion = 0;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                fireMotion = jumpLId;
                break;
            default:
                fireMotion = jumpRId;
                break;
        }
        locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
        fz = 0;
        vSpeed = 0;
        hSpeed = 0;
        bodySS.setAnime(fireMotion, 0, 0, Speed);
    }

    /// <summary>
    /// Stops and plays the turn animation in state 1; the direction itself flips only when that
    /// animation ends in groundFirst.
    /// </summary>
    private void startTurn()
    {
        int fireMotion = turnId;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                fireMotion += 1;
                break;
        }
        fz = 1;
        hSpeed = 0;
        bodySS.setAnime(fireMotion, 1, 0, Speed);
    }

    /// <summary>
    /// Stops and plays the attack wind-up in state 2; the bullet is fired after this animation
    /// ends.
    /// </summary>
    private void startAtack()
    {
        int fireMotion = atkPreId;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                fireMotion += 1;
                break;
        }
        fz = 2;
        hSpeed = 0;
        bodySS.setAnime(fireMotion, 1, 0, Speed);
    }

    /// <summary>
    /// Stops and plays the jump crouch in state 4. Launch speeds are applied when it ends, using
    /// the jumpMode left by the successful check.
    /// </summary>
    private void startJump()
    {
        int fireMotion = jumpPreId;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                fireMotion += 1;
                break;
        }
        vSpeed = 0;
        hSpeed = 0;
        bodySS.setAnime(fireMotion, 1, 0, Speed);
        fz = 4;
    }

    /// <summary>
    /// Entered on touching ground after a fall or jump. It stops and plays the landing animation in
    /// state 3, which then leads to attackCheck or walking.
    /// </summary>
    private void startLanding()
    {
        int fireMotion = jumpEndId;
        switch (MoveDirection) 
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                break;
            default:
                fireMotion += 1;
                break;
        }
        vSpeed = 0;
        hSpeed = 0;
        bodySS.setAnime(fireMotion, 1, 0, Speed);
        fz = 3;
    }

    /// <summary>
    /// Tests whether a jump up to a higher floor ahead is possible. It returns true and sets
    /// jumpMode 1 only when every probe passes; otherwise it returns false and leaves jumpMode
    /// unchanged.
    /// </summary>
    private bool upCheck()
    {
        Vector3 testJump = actionPosition;
        // No upward jump is allowed within 40 units of the view's top limit.
        if (actionPosition.y + 40 >= currentView.LimitTop)
        {
            return false;
        }
        RaycastHit hit;
        float amariX;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                // The landing x, targetX ahead, must stay inside the view.
                if (actionPosition.x - targetX < currentView.LimitLeft)
                {
                    return false;
                }
                // 着地点周辺を判定
                testJump.x -= 10;
                // A first probe, starting 10 units ahead, must hit nothing within 50.
                if (L2Base.L2Math.MyRayCast(ref testJump, 0 , out hit, 50, true ))
                {
                    return false;
                }

                // A second ray, raised 35 units, must hit something within targetX, or no jump is
                // made.
                testJump.y += 35;
                if (L2Base.L2Math.MyRayCast(ref testJump, 3 , out hit, targetX, true ))
                {
                    // 地点から終着点までの余りを計算
                    amariX = hit.point.x - (actionPosition.x - targetX);

                    // 余りが3以上10以下ならジャンプを開始してみる
                    if (amariX > 3 && amariX < 10)
                    {
                        // The gap between the hit and the landing x must be strictly between 3 and
                        // 10. With x = 100 and targetX = 27 the landing x is 73: a hit at 78 gives
                        // 5 and passes, while a hit at 90 gives 17 and fails. The path 43 units
                        // above the start must then be clear for the full targetX.
                        testJump.x = actionPosition.x;
                        testJump.y = actionPosition.y + 40 + 3;
                        if (L2Base.L2Math.MyRayCast(ref testJump, 3 , out hit, targetX, true ))
                        {
                            return false;
                        }

                        // The space check runs at the landing point 43 units above the start; if
                        // it fails, the method falls through to return false.
                        testJump.x -= targetX;
                        // 左上にキャラクターが居ない
                        if (checkCharacterSpace(ref testJump, this , true ))
                        {
                            jumpMode = 1;   // 上
                            return true;
                        }
                    }
                }
                break;
            default:
                // Mirror of the left-facing branch, with the x offsets reversed and another ray
                // direction code.
                if (actionPosition.x + targetX > currentView.LimitRight)
                {
                    return false;
                }

                // 着地点周辺を判定
                testJump.x += 10;
                if (L2Base.L2Math.MyRayCast(ref testJump, 0, out hit, 50, true))
                {
                    return false;
                }

                testJump.y += 35;
                if (L2Base.L2Math.MyRayCast(ref testJump, 1 , out hit, targetX, true ))
                {

                    // 地点から終着点までの余りを計算
                    amariX = (actionPosition.x + targetX) - hit.point.x;

                    if (amariX > 3 && amariX < 10)
                    {
                        testJump.x = actionPosition.x;
                        testJump.y = actionPosition.y + 40 + 3;
                        if (L2Base.L2Math.MyRayCast(ref testJump, 1 , out hit, targetX, true ))
                        {
                            return false;
                        }

                        testJump.x += targetX;
                        // 右上にキャラクターが居ない
                        if (checkCharacterSpace(ref testJump, this , true ))
                        {
                            jumpMode = 1;   // 上
                            return true;
                        }
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Tests whether a jump down ahead is possible and sets jumpMode 2 when the probes pass. Unlike
    /// upCheck, having no obstacle ahead does not block the jump.
    /// </summary>
    private bool downCheck()
    {
        Vector3 testJump = actionPosition;
        // No downward jump is allowed within 40 units of the view's bottom limit.
        if (actionPosition.y - 40 <= currentView.LimitBottom)
        {
            return false;
        }
        RaycastHit hit;
        float amariX;
        switch (MoveDirection) {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                if (actionPosition.x - targetX < currentView.LimitLeft)
                {
                    return false;
                }
                // 着地点周辺を判定
                testJump.y -= 5;
                // A ray 5 units below the start looks ahead for targetX, and a hit is accepted
                // only if it lies near the start. With x = 100 and targetX = 27 the threshold is
                // 21.6: a hit at 95 gives 22 and continues, while a hit at 90 gives 17 and
                // refuses.
                if (L2Base.L2Math.MyRayCast(ref testJump, 3 , out hit, targetX, true ))
                {
                    // 地点から終着点までの余りを計算
                    amariX = hit.point.x - (actionPosition.x - targetX);

                    // 余りが着地点までの80%以下は飛ばない
                    if (amariX < targetX * 0.8f)
                    {
                        return false;
                    }
                }

                // The path 35 units below the start must be clear over targetX, and the landing
                // point at that height, targetX ahead, must pass checkCharacterSpace.
                testJump.x = actionPosition.x;
                testJump.y = actionPosition.y - 40 + 5;
                if (L2Base.L2Math.MyRayCast(ref testJump, 3 , out hit, targetX, true ))
                {
                    return false;
                }

                testJump.x -= targetX;
                if (checkCharacterSpace(ref testJump, this , true ))
                {
                    jumpMode = 2;   // 下
                    return true;
                }
                break;
            default:
                if (actionPosition.x + targetX > currentView.LimitRight)
                {
                    return false;
                }
                
                // 着地点周辺を判定
                testJump.y -= 5;
                // Mirror of the left-facing branch for the right side.
                if (L2Base.L2Math.MyRayCast(ref testJump, 1 , out hit, targetX, true ))
                {
                    // 地点から終着点までの余りを計算
                    amariX = (actionPosition.x + targetX) - hit.point.x;

                    // 余りが着地点までの80%以下は飛ばない
                    if (amariX < targetX * 0.8f)
                    {
                        return false;
                    }
                }

                testJump.x = actionPosition.x;
                testJump.y = actionPosition.y - 40 + 5;
                if (L2Base.L2Math.MyRayCast(ref testJump, 1 , out hit, targetX, true ))
                {
                    return false;
                }

                testJump.x += targetX;
                if (checkCharacterSpace(ref testJump, this , true ))
                {
                    jumpMode = 2;   // 下
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// With downcheck false only upCheck is tried; otherwise one of the two probes is picked to go
    /// first at random.
    /// </summary>
    private bool checkJump( bool downcheck = true )
    {
        if (downcheck)
        {
            // Values 0, 3, 4, 8 and 9 try a downward jump first, and the other five try upward
            // first. Only the first probe's success is returned as true.
            switch (L2MobTask.MoveCharacterBase.getRandom(10))
            {
                case 0:
                case 3:
                case 4:
                case 8:
                case 9:
                    if (downCheck())
                    {
                        return true;
                    }
                    else if (!upCheck())
                    {
                        // When neither direction works, actCnt drops by 10, pushing it back toward
                        // jumpInterval before the next attempt.
                        actCnt -= 10;
                    }
                    break;
                default:
                    if (upCheck())
                    {
                        return true;
                    }
                    else if (!downCheck())
                    {
                        actCnt -= 10;
                    }
                    break;
            }
        }
        else
        {
            return upCheck();
        }
        return false;
    }

    /// <summary>
    /// A sighted player counts only when firing is enabled for the current level; the sight range
    /// passed is 450.
    /// </summary>
    private bool checkPlayerInRange()
    {
        if (atkModeOn)
        {
            return checkPlayerInSight(450);
        }
        return false;
    }

    /// <summary>
    /// Decides what to do about the front of the character. It returns true when it started a jump,
    /// turn or attack, and false when walking should go on.
    /// </summary>
    private bool attackCheck()
    {
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                // Left checks bit 8 of collHitFlag and the left floor edge; right checks bit 4 and
                // the right one. A blocked front takes priority over attacking, and a jump
                // replaces the turn only when actCnt is past jumpInterval and checkJump finds a
                // target.
                if ((collHitFlag & 8) != 0 || checkLeftFloorEdge(ref actionPosition, out _)) {
                    if (actCnt > jumpInterval && checkJump())
                    {
                        startJump();
                        actCnt = 0;
                    }
                    else
                    {
                        startTurn();
                    }
                    return true;
                }
                else if (checkPlayerInRange())
                {
                    startAtack();
                    return true;
                }
                break;
            default:
                if ((collHitFlag & 4) != 0 || checkRightFloorEdge( ref actionPosition, out _ ))
                {
                    if (actCnt > jumpInterval && checkJump())
                    {
                        startJump();
                        actCnt = 0;
                    }
                    else
                    {
                        startTurn();
                    }
                    return true;
                }
                else if (checkPlayerInRange())
                {
                    startAtack();
                    return true;
                }
                break;
        }
        return false;
    }

    // ツールの挿入位置を間違えない
    public override bool groundFirst()
    {

        // 画面外take outのみ
        if ((limitFlg & V_LIMIT_DOWN) == V_LIMIT_DOWN && vOver > height)
        {
            // The character is removed once it has gone past the bottom limit by more than its
            // height.
            taskOut();
            return true;
        }

        // Runs once on entering the death state. It calls taskDead, stops a grounded body or lets
        // an airborne one fall, and plays the death animation for the facing. It then advances fz
        // past DeadSTANo, so later calls return at the next check.
        if (fz == DeadSTANo)
        {
            taskDead();

            switch (locMode)
            {
                case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                    hSpeed = 0;
                    break;
                default:
                    locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
                    break;
            }
            switch (MoveDirection) {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    bodySS.setAnime(deadId, 1, 0, Speed);
                    break;
                default:
                    bodySS.setAnime(deadId + 1, 1, 0, Speed);
                    break;
            }
            fz++;
            changeEnemyDamageColor();
            return true;
        }

        if (fz > DeadSTANo)
        {
            return true;
        }

        // プレイヤーモード
        switch (locMode)
        {
            case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                switch (preLocMode)
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        switch (fz)
                        {
                            // State 0, walking. At a side view limit, hOver is added back to x; a
                            // jump is tried if actCnt has passed jumpInterval, otherwise the
                            // character turns. Away from the limit, attackCheck comes first;
                            // failing that, only an upward jump is tried once the interval has
                            // passed.
                            case 0:
                                if ((limitFlg & (V_LIMIT_LEFT | V_LIMIT_RIGHT)) != 0)
                                {
                                    actionPosition.x = actionPosition.x + hOver;
                                    if (actCnt > jumpInterval)
                                    {
                                        if (checkJump())
                                        {
                                            startJump();
                                            actCnt = 0;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        actCnt++;
                                    }
                                    startTurn();
                                }
                                else
                                {
                                    if (attackCheck())
                                    {
                                        actCnt = 0;
                                    }
                                    else if (actCnt > jumpInterval)
                                    {
                                        // While actCnt stays above jumpInterval and no upward jump
                                        // is found, actCnt is not incremented, so the check
                                        // repeats on every tick.
                                        if (checkJump(false))
                                        {
                                            startJump();
                                            actCnt = 0;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        actCnt++;
                                    }
                                }
                                break;
                            case 1:
                                // State 1: the direction flips only after the turn animation
                                // finishes, then walking restarts the other way.
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (MoveDirection) {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                                            break;
                                    }
                                    startWalking();
                                }
                                break;
                            case 2:
                                // State 2: once the wind-up ends, the firing animation, the angle
                                // and the fire point name are chosen from the facing.
                                if (bodySS.AnimeEndFlag)
                                {
                                    float degree = 0f;
                                    string firePos = "";
                                    switch (MoveDirection) {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            bodySS.setAnime(atkLId, 1, 0, Speed);
                                            degree = 180f;
                                            firePos = "fireL";
                                            break;
                                        default:
                                            bodySS.setAnime(atkRId, 1, 0, Speed);
                                            degree = 0;
                                            firePos = "fireR";
                                            break;
                                    }
                                    // The forced update runs before bulletPos is read for the
                                    // spawn position below.
                                    bodySS.forceUpdate();
                                    bodySS.resetForceUpdateFlag();
                                    // Degrees to radians: 180 becomes π for left, and 0 stays 0
                                    // for right.
                                    degree = degree / 180f * Mathf.PI;
                                    playSE(9, 1, 1);
                                    GameObject ss_bullet = Instantiate(BulletPrefab, bulletPos.transform.position, Quaternion.identity);
                                    StraitEnemyBullet t = ss_bullet.GetComponent<StraitEnemyBullet>();
                                    t.initTask(t.taskLayerNo);
                                    // The bullet receives FirePower, twice FireSpeed, FireSpeed,
                                    // the angle in radians and the fire point name. For example,
                                    // FireSpeed 1.5 passes 3 and 1.5.
                                    t.setBulletParameter(FirePower, 2f * FireSpeed, FireSpeed, degree, firePos, false);
                                    actCnt = 0;
                                    // After firing, the character waits in state 3 for the firing
                                    // animation to end.
                                    fz = 3;
                                }
                                break;
                            case 3:
                                // State 3 is shared by firing and landing. Once the animation
                                // ends, attackCheck may turn, jump or fire again; if it starts
                                // nothing, walking resumes.
                                if (bodySS.AnimeEndFlag)
                                {
                                    if (attackCheck())
                                    {
                                        actCnt = 0;
                                    }
                                    else
                                    {
                                        startWalking();
                                    }
                                }
                                break;
                            case 4:
                                // State 4: when the crouch ends, the jump leaves the ground with
                                // hSpeed ±JumpSpeed and fz back to 0. vSpeed is 5 for an upward
                                // jump and 2 for a downward one.
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (MoveDirection) {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            bodySS.setAnime(jumpLId, 1, 0, Speed);
                                            hSpeed = JumpSpeed * -1;
                                            break;
                                        default:
                                            bodySS.setAnime(jumpRId, 1, 0, Speed);
                                            hSpeed = JumpSpeed;
                                            break;
                                    }
                                    locMode = L2MobTask.MoveCharacterBase.LocationMode.JUMP;
                                    fz = 0;
                                    switch (jumpMode)
                                    {
                                        case 1:
                                            vSpeed = 5;
                                            break;
                                        case 2:
                                            vSpeed = 2;
                                            break;
                                    }
                                    jumpParticle.Play();
                                }
                                break;
                        }
                        break;
                    case L2MobTask.MoveCharacterBase.LocationMode.FALL:
                        // Touching ground after falling or jumping starts the landing sequence.
                        startLanding();
                        break;
                    default:
                        startLanding();
                        break;
                }
                break;
            case L2MobTask.MoveCharacterBase.LocationMode.FALL:
                // Walking off a ledge (ground on the last tick, falling now) switches to the
                // falling pose.
                switch (preLocMode)
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        startFalling();
                        break;
                }
                break;
            default:
                // Any other location mode, including the JUMP set in state 4, becomes FALL on the
                // next call.
                locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
                break;
        }
        return true;
    }

    // ツールの挿入位置を間違えない
    public override bool groundBack()
    {

        // 自然消滅で復活しない
        if (nowHp < 1)
        {
            // fz is only raised to deadSta, never lowered, so a death already under way is not
            // restarted.
            if (fz < deadSta)
            {
                fz = deadSta;
            }
        }

        return true;
    }

    // 解放忘れずに＆順番注意
    public override void Final()
    {
        // The container reference is cleared before the base cleanup runs.
        bodySS = null;
        base.Final();
    }
}
