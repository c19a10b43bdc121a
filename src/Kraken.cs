/*
 * Runs an amphibious enemy that walks on land, falls, dives into water, swims, turns at map limits
 * and walls, and can leap out of the water toward the player. Two kinds of state drive
 * groundFirst. envMode (air, water, water surface) sets gravity and handles diving in and climbing
 * out, and locMode selects which fz-keyed branch runs each frame. resetActionCharacter places it
 * at startPosition and picks walking, falling or swimming from the environment found there. boxCol
 * is switched off in ActionCharacterFarst and during resets, and groundFirst turns it back on only
 * at the end of its normal path, so it stays off after death or taskOut returns early.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

[AddComponentMenu("L-2Project/L2MobTask/クラーケン")]
public class Kraken : L2MobTask.GroundCharacter
{
    private L2MobTask.SpriteStudioContainer bodySS;

    /// <summary>
    /// Taken from the children in groundInit and may be absent, so every use checks it for null
    /// first.
    /// </summary>
    private UnityEngine.BoxCollider boxCol;

    private int deadId;

    /// <summary>
    /// All the single-direction ids are left-facing indices, and the right-facing variant is
    /// reached by adding one. The jump has explicit jumpLId and jumpRId instead.
    /// </summary>
    private int fallEndId;
    private int fallId;
    private int fallStartId;
    private int jumpEndId;
    private int jumpPreId;
    private int jumpLId;
    private int jumpRId;
    private int turnStartId;
    private int turnEndId;
    private int walkId;
    private int swimId;
    private int swimTurnStartId;
    private int swimTurnEndId;


    /// <summary>
    /// All three speeds are derived from Speed in resetActionCharacter.
    /// </summary>
    private float walkSpeed;
    private float swimSpeed;
    private float jumpSpeed;
    /// <summary>
    /// Desired horizontal speed while swimming. waterAction eases hSpeed toward it, while walking
    /// assigns hSpeed directly.
    /// </summary>
    private float targetSpeed;

    private float checkDist;

    // 初期化（子側でオーバーライド）
    public override void groundInit()
    {
        // envHeight is both the depth band within which the body is snapped to the water surface
        // and the height passed to getEnvMode.
        height = 28f;
        width = 18f;
        gravity = 0.25f;
        envHeight = 14f;
        envCheck = true;

        // スプライトスタジオアニメ情報を取得
        bodySS = SSContainers[0];
        // Initialises the sprite data and starts additive colour blending. Final undoes the
        // blending with destroyColorBlend.
        bodySS.initSSData();
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1f, 0f, 0f, 0f);

        deadId = bodySS.getAnimeIndexNo("deadL");

        fallEndId = bodySS.getAnimeIndexNo("fallEndL");
        fallId = bodySS.getAnimeIndexNo("fallL");
        fallStartId = bodySS.getAnimeIndexNo("fallStartL");
        jumpEndId = bodySS.getAnimeIndexNo("jumpEndL");
        jumpPreId = bodySS.getAnimeIndexNo("jumpPreL");
        jumpLId = bodySS.getAnimeIndexNo("jumpL");
        jumpRId = bodySS.getAnimeIndexNo("jumpR");

        turnStartId = bodySS.getAnimeIndexNo("turnStartL");
        turnEndId = bodySS.getAnimeIndexNo("turnEndL");
        walkId = bodySS.getAnimeIndexNo("walkL");
        swimId = bodySS.getAnimeIndexNo("swimL");
        swimTurnStartId = bodySS.getAnimeIndexNo("swimTurnStartL");
        swimTurnEndId = bodySS.getAnimeIndexNo("swimTurnEndL");

        boxCol = base.GetComponentInChildren<BoxCollider>();

        this.pl = sys.getPlayer();

        // Keeps a copy of the configured start position.
        this.backUpStartPositon = this.startPosition;
    }

    public override void Final()
    {
        // Ends the colour blending started in groundInit before dropping the reference and running
        // the base teardown.
        this.bodySS.destroyColorBlend();
        this.bodySS = null;
        base.Final();
    }

    // リセット（子側でオーバーライド）
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            // A total reset restores HP so a defeated enemy can reappear. Otherwise an enemy at 0
            // HP is removed.
            nowHp = 1;
        }

        if (0 < nowHp)
        {
            if (resetParameter())
            {
                // The collider is switched off while the enemy is repositioned and switched back
                // on once the new state is set.
                if (null != boxCol)
                {
                    boxCol.enabled = false;
                }

                // 配置場所
                this.actionPosition = startPosition;
                MoveDirection = InitDirection;
                bodySS.setAnimeActive(true);
                bodySS.setColor(1f, 0f, 0f, 0f);

                // パラメータ設定
                walkSpeed = 1f * 0.3f * Speed;

                swimSpeed = 1f * 0.4f * Speed;

                jumpSpeed = 1f * Speed;

                checkDist = this.jumpSpeed * 10f;

                // The environment at the start position decides the starting mode.
                this.envMode = this.getEnvMode(ref this.actionPosition, this.envHeight);

                //---- 地面
                int tmp_ani;
                float tmp_spd;
                switch (this.envMode)
                {
                    // In air it reuses the ground reset: it walks if already on the ground,
                    // otherwise it shows the fall animation with zero target speed.
                    case MoveCharacterBase.EnvironmentalMode.AIR:
                        this.groundReset();
                        this.gravity = 0.25f;

                        switch (locMode)
                        {
                            case MoveCharacterBase.LocationMode.GROUND:
                                tmp_ani = walkId;
                                tmp_spd = walkSpeed;
                                break;
                            default:
                                tmp_ani = fallId;
                                tmp_spd = 0f;
                                break;
                        }
                        break;
                    // Any water mode starts swimming with halved gravity. It is snapped to the
                    // surface band if close to it, and both location modes are set to AIR so
                    // groundFirst enters the swimming branch on its first frame.
                    default:
                        tmp_spd = swimSpeed;

                        // 水中
                        gravity = 0.125f;

                        float surfY;
                        if (fixWaterSurface(ref actionPosition, out surfY))
                        {
                            actionPosition.y = surfY;
                        }

                        preLocMode = locMode = MoveCharacterBase.LocationMode.AIR;

                        tmp_ani = swimId;
                        fz = 0;
                        break;
                }

                //---- 左右
                switch (this.MoveDirection)
                {
                    case MoveCharacterBase.ObjectDirection.LEFT:

                        // A left facing negates the speed. Any other facing moves the animation
                        // index to the right-facing variant and keeps the speed positive.
                        targetSpeed = -tmp_spd;

                        break;
                    default:
                        tmp_ani++;

                        targetSpeed = tmp_spd;
                        break;
                }

                //---- 静止判定なし
                if (MoveCharacterBase.LocationMode.GROUND == locMode)
                {
                    hSpeed = targetSpeed;
                }

                bodySS.setAnime(tmp_ani, 0, 0, this.Speed);

                if (null != boxCol)
                {
                    boxCol.enabled = true;
                }

            }
            else
            {
                // A failed parameter reset removes the enemy and leaves the collider off.
                taskOut();
                if (null != boxCol)
                {
                    boxCol.enabled = false;
                }
            }
        }
        else
        {
            taskOut();
            if (null != boxCol)
            {
                boxCol.enabled = false;
            }
        }
    }

    #region action function

    private void startSwim()
    {
        // Resumes swimming: it sets the swim animation and target speed for the facing and returns
        // fz to 0. hSpeed is left for waterAction to ease.
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                bodySS.setAnime(swimId, 0, 0, this.Speed);
                targetSpeed = - swimSpeed;
                break;
            default:
                bodySS.setAnime(swimId + 1, 0, 0, this.Speed);
                targetSpeed = swimSpeed;
                break;
        }
        fz = 0;
    }

    private void startDiveEnd()
    {
        // Runs on entering water from air. It plays the fall end animation once, cuts vertical
        // speed to 75% and horizontal speed to half, and switches to AIR mode with fz 100. The
        // swimming branch then waits for the animation before startSwim.
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                bodySS.setAnime(fallEndId, 1, 0, this.Speed);
                break;
            default:
                bodySS.setAnime(fallEndId + 1, 1, 0, this.Speed);
                break;
        }
        vSpeed *= 0.75f;
        hSpeed *= 0.5f;
        gravity = 0.125f;
        locMode = MoveCharacterBase.LocationMode.AIR;
        fz = 100;
    }

    private void startWalk()
    {
        // Sets the walk animation and assigns hSpeed immediately, unlike swimming, then returns fz
        // to 0.
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                bodySS.setAnime(walkId, 0, 0, this.Speed);
                targetSpeed = - walkSpeed;
                break;
            default:
                bodySS.setAnime(walkId + 1, 0, 0, this.Speed);
                targetSpeed = walkSpeed;
                break;
        }
        hSpeed = targetSpeed;
        fz = 0;
    }

    private void startFall()
    {
        // Plays the fall start animation and forces FALL. The fz value is left unchanged, and the
        // FALL branch loops the fall animation once the start animation ends.
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                bodySS.setAnime(fallStartId, 1, 0, this.Speed);
                break;
            default:
                bodySS.setAnime(fallStartId + 1, 1, 0, this.Speed);
                break;
        }
        locMode = MoveCharacterBase.LocationMode.FALL;
    }

    private void startTurn()
    {
        // Both turn variants set fz to 1 and flip the direction only when the animation ends in
        // groundFirst. On the ground it stops dead; in water it sets targetSpeed to 0, so
        // waterAction slows it gradually.
        switch (locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:

                switch (this.MoveDirection)
                {
                    case MoveCharacterBase.ObjectDirection.LEFT:
                        bodySS.setAnime(turnStartId, 1, 0, this.Speed);
                        break;
                    default:
                        bodySS.setAnime(turnStartId + 1, 1, 0, this.Speed);
                        break;
                }

                hSpeed = 0;
                break;
            default:
                switch (this.MoveDirection)
                {
                    case MoveCharacterBase.ObjectDirection.LEFT:
                        bodySS.setAnime(swimTurnStartId, 1, 0, this.Speed);
                        break;
                    default:
                        bodySS.setAnime(swimTurnStartId + 1, 1, 0, this.Speed);
                        break;
                }
                targetSpeed = 0;
                break;
        }

        fz = 1;

    }

    private bool fixWaterSurface(ref Vector3 pos, out float surfY)
    {
        // Reports whether the body lies within envHeight below envSurface.y, comparing against
        // actionPosition.y. If so, it returns the surface minus envHeight. For example, surface
        // 200, height 14 and y 190 give envDif 10 and surfY 186. A negative envDif or one of 14 or
        // more returns false with surfY 0.
        surfY = 0f;
        var envDif = envSurface.y - actionPosition.y;
        if ((0f <= envDif) && (envDif < this.envHeight))
        {
            surfY = envSurface.y - envHeight;
            return true;
        }
        return false;
    }


    // 水中移動
    private void waterAction()
    {
        // Closes 30% of the gap to targetSpeed each call. From 0 toward 0.4, hSpeed goes 0.12,
        // 0.204, 0.2628.
        hSpeed += (targetSpeed - hSpeed) * 0.3f;
        // On the surface, touching a floor makes it GROUND, which the GROUND branch then handles.
        // Otherwise it is held at the surface line and positive vSpeed is cancelled.
        if (this.envMode == L2MobTask.MoveCharacterBase.EnvironmentalMode.WATER_SURFACE)
        {
            if (0 != (COL_FLOOR & collHitFlag))
            {
                vSpeed = 0;
                this.locMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
            }
            else
            {
                float surfY;
                if (fixWaterSurface(ref actionPosition, out surfY))
                {
                    actionPosition.y = surfY;
                }
                if(0<vSpeed)
                {
                    vSpeed = 0;
                }
            }
        }
        else
        {
            // Below the surface, gravity accumulates into vSpeed up to 2. At gravity 0.125 that
            // takes 16 calls from 0.
            vSpeed += gravity;
            if (2f < vSpeed)
            {
                vSpeed = 2f;
            }
        }
    }

    #endregion

    public override bool ActionCharacterFarst()
    {
        // The collider is disabled before the base update. The end of groundFirst enables it again
        // on the normal path.
        if (null != boxCol)
        {
            boxCol.enabled = false;
        }

        var tmp_res = base.ActionCharacterFarst();
        return tmp_res;
    }

    // 行動制御（ボスでオーバーライド）
    public override bool groundFirst()
    {
        // Removes the enemy once it has passed the bottom limit by more than its height. The upper
        // limit instead pushes it back by vOver.
        if ((0 != (V_LIMIT_DOWN & limitFlg)) && vOver > this.height)
        {
            this.taskOut();

            if (null != boxCol)
            {
                boxCol.enabled = false;
            }

            return true;
        }

        if ((0 != (V_LIMIT_UP & limitFlg)))
        {
            actionPosition.y += vOver;
        }

        float tmp_fl;
        Vector3 tmp_pos;

        // Runs once on entering death, with the collider kept off: it stops on the ground or falls
        // otherwise, and plays the death animation. The fz++ below makes every later call return
        // early without re-enabling the collider.
        if (fz == DeadSTANo)
        {
            this.taskDead();

            if (null != boxCol)
            {
                boxCol.enabled = false;
            }

            switch (locMode)
            {
                case MoveCharacterBase.LocationMode.GROUND:
                    hSpeed = 0;
                    break;
                default:
                    locMode = MoveCharacterBase.LocationMode.FALL;
                    break;
            }

            switch (this.MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    bodySS.setAnime(deadId, 1, 0, this.Speed);
                    break;
                default:
                    bodySS.setAnime(deadId + 1, 1, 0, this.Speed);
                    break;
            }
            fz++;
            this.changeEnemyDamageColor();

            return true;

        }
        else if (fz > DeadSTANo)
        {
            return true;
        }

        // Environment changes are handled before location. Leaving water resumes walking if
        // checkFloor succeeds and falls otherwise, but a leap in progress (fz 4) is kept as JUMP
        // instead. Entering water or the surface from air starts the dive end.
        switch (envMode)
        {
            case MoveCharacterBase.EnvironmentalMode.AIR:
                gravity = 0.25f;
                switch (preEnvMode)
                {
                    case MoveCharacterBase.EnvironmentalMode.WATER:
                    case MoveCharacterBase.EnvironmentalMode.WATER_SURFACE:
                        // 水上
                        switch (fz)
                        {
                            case 4:
                                // 捕獲態勢はジャンプから貯められないとする
                                locMode = MoveCharacterBase.LocationMode.JUMP;
                                break;
                            default:
                                if (this.checkFloor(ref actionPosition, out tmp_fl))
                                {
                                    startWalk();
                                }
                                else
                                {
                                    startFall();
                                }
                                break;
                        }
                        break;
                }
                break;
            case MoveCharacterBase.EnvironmentalMode.WATER:
                gravity = 0.125f;
                switch (preEnvMode)
                {
                    case MoveCharacterBase.EnvironmentalMode.AIR:
                        // 着水待ち
                        startDiveEnd();
                        break;
                    case MoveCharacterBase.EnvironmentalMode.WATER_SURFACE:
                        // 水面から潜った
                        break;
                }

                break;
            case MoveCharacterBase.EnvironmentalMode.WATER_SURFACE:
                gravity = 0.125f;
                switch (preEnvMode)
                {
                    case MoveCharacterBase.EnvironmentalMode.AIR:
                        startDiveEnd();
                        break;
                    case MoveCharacterBase.EnvironmentalMode.WATER:
                        // 水中から上がる
                        break;
                }
                break;
        }

        switch (locMode)
        {
            // A GROUND frame that follows FALL or JUMP is a landing: it plays the jump end
            // animation once, stops, and sets fz 100 so walking resumes after it.
            case MoveCharacterBase.LocationMode.GROUND:
                switch (preLocMode)
                {
                    case MoveCharacterBase.LocationMode.FALL:
                    case MoveCharacterBase.LocationMode.JUMP:
                        // 着地
                        switch (this.MoveDirection)
                        {
                            case MoveCharacterBase.ObjectDirection.LEFT:
                                bodySS.setAnime(jumpEndId, 1, 0, this.Speed);
                                break;
                            default:
                                bodySS.setAnime(jumpEndId + 1, 1, 0, this.Speed);
                                break;
                        }
                        vSpeed = 0;
                        hSpeed = 0;
                        fz = 100;
                        break;
                    default:

                        switch (fz)
                        {
                            // Walking left turns on the right limit flag or a left wall, and
                            // walking right on the left limit flag or a right wall. It is pushed
                            // back by hOver before turning.
                            case 0:

                                // 端で止まらない
                                switch (this.MoveDirection)
                                {
                                    case MoveCharacterBase.ObjectDirection.LEFT:
                                        if (0 != (V_LIMIT_RIGHT & limitFlg)
                                            || 0 != (COL_LEFT_WALL & collHitFlag))
                                        {
                                            actionPosition.x += hOver;
                                            startTurn();
                                        }
                                        break;
                                    default:
                                        if (0 != (V_LIMIT_LEFT & limitFlg)
                                            || 0 != (COL_RIGHT_WALL & collHitFlag))
                                        {
                                            actionPosition.x += hOver;
                                            startTurn();
                                        }
                                        break;
                                }

                                break;
                            // Turning on land runs in two stages: when the turn start ends, the
                            // end animation is picked for the old facing and the direction flips;
                            // when that ends, walking resumes.
                            case 1:
                                // 切り替え待ち
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.LEFT:
                                            bodySS.setAnime(turnEndId, 1, 0, this.Speed);
                                            MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            bodySS.setAnime(turnEndId + 1, 1, 0, this.Speed);
                                            MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                                            break;
                                    }

                                    fz = 2;
                                }
                                break;
                            case 2:
                                if (bodySS.AnimeEndFlag)
                                {
                                    this.startWalk();
                                }
                                break;
                            case 100:
                                if (bodySS.AnimeEndFlag)
                                {
                                    this.startWalk();
                                }
                                break;
                        }
                        break;
                }
                break;
            // The first frame after leaving the ground plays the fall start animation. Later
            // frames switch to the looping fall animation whenever the current one reports it has
            // ended.
            case MoveCharacterBase.LocationMode.FALL:
                switch (preLocMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        startFall();
                        break;
                    default:
                        if (bodySS.AnimeEndFlag)
                        {
                            switch (this.MoveDirection)
                            {
                                case MoveCharacterBase.ObjectDirection.LEFT:
                                    bodySS.setAnime(fallId, 0, 0, this.Speed);
                                    break;
                                default:
                                    bodySS.setAnime(fallId + 1, 0, 0, this.Speed);
                                    break;
                            }
                        }
                        break;
                }
                break;
            // No handling for JUMP here; the mode changes only through the environment and landing
            // paths above.
            case MoveCharacterBase.LocationMode.JUMP:
                break;
            case MoveCharacterBase.LocationMode.AIR:
                switch (preLocMode)
                {
                    // Swimming runs only once the previous frame was also AIR, so the first frame
                    // after a dive or reset is skipped.
                    case MoveCharacterBase.LocationMode.AIR:
                        switch (fz)
                        {
                            // Swimming toward a limit pushes it back, stops and turns. When
                            // mapCollisionBoxCheck returns true at jumpSpeed range, it tries to
                            // leap; if any leap condition fails, it turns instead.
                            case 0:
                                // 水中行動
                                this.waterAction();
                                switch (this.MoveDirection)
                                {
                                    case MoveCharacterBase.ObjectDirection.LEFT:
                                        Vector3 pl_pos = this.pl.getPlayerPositon();
                                        if (0 != (V_LIMIT_RIGHT & limitFlg))
                                        {
                                            actionPosition.x += hOver;
                                            hSpeed = 0;
                                            startTurn();
                                        }
                                        else if(mapCollisionBoxCheck(ref actionPosition, this.jumpSpeed, 3u, out tmp_pos))
                                        {
                                            // Leap conditions: the player must be between 10 and
                                            // 50 above, and ahead in the facing direction. The
                                            // point 30 above must be AIR, and neither ray may hit.
                                            // For example, y 100 with the player at 130 gives 30,
                                            // and x 100 with a left-facing player at 60 gives a
                                            // ray length of 40.
                                            var pl_difY = pl_pos.y - actionPosition.y;
                                            if( 10f < pl_difY && pl_difY < 50f )
                                            {
                                                var pl_difX = actionPosition.x - pl_pos.x;
                                                if( 0f < pl_difX )
                                                {
                                                    Vector3 f_pos = actionPosition;
                                                    f_pos.y += 30f;
                                                    RaycastHit f_hit;
                                                    if(MoveCharacterBase.EnvironmentalMode.AIR == getEnvMode(ref f_pos, this.envHeight)
                                                            && !L2Math.MyRayCast(ref f_pos, 3, out f_hit, pl_difX, true)
                                                            && !L2Math.MyRayCast(ref actionPosition, 0, out f_hit, 40f, true))
                                                    {
                                                        fz = 3;
                                                        bodySS.setAnime(jumpPreId, 1, 0, this.Speed);
                                                        targetSpeed = 0;
                                                        // This break leaves the direction switch, so
                                                        // startTurn below is skipped when the leap is
                                                        // chosen.
                                                        break;
                                                    }
                                                }
                                            }
                                            startTurn();
                                        }
                                        break;
                                    default:
                                        Vector3 pr_pos = this.pl.getPlayerPositon();
                                        if (0 != (V_LIMIT_LEFT & limitFlg))
                                        {
                                            actionPosition.x += hOver;
                                            hSpeed = 0;
                                            startTurn();
                                        }
                                        else if(mapCollisionBoxCheck(ref actionPosition, this.jumpSpeed, 1u, out tmp_pos))
                                        {
                                            var pl_difY = pr_pos.y - actionPosition.y;
                                            if (10f < pl_difY && pl_difY < 50f)
                                            {
                                                // The mirror of the left case, with the player's x
                                                // measured to the right.
                                                var pl_difX = pr_pos.x - actionPosition.x;
                                                if (0f < pl_difX)
                                                {
                                                    Vector3 f_pos = actionPosition;
                                                    f_pos.y += 30f;
                                                    RaycastHit f_hit;
                                                    if (MoveCharacterBase.EnvironmentalMode.AIR == getEnvMode(ref f_pos, this.envHeight)
                                                            && !L2Math.MyRayCast(ref f_pos, 1, out f_hit, pl_difX, true)
                                                            && !L2Math.MyRayCast(ref actionPosition, 0, out f_hit, 40f, true))
                                                    {
                                                        fz = 3;
                                                        bodySS.setAnime(jumpPreId + 1, 1, 0, this.Speed);
                                                        targetSpeed = 0;
                                                        break;
                                                    }
                                                }
                                            }
                                            startTurn();
                                        }
                                        break;
                                }

                                break;
                            // The swimming turn mirrors the land turn, but waterAction keeps
                            // easing speed and vertical motion during both animation stages.
                            case 1:
                                this.waterAction();
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.LEFT:
                                            bodySS.setAnime(swimTurnEndId, 1, 0, this.Speed);
                                            MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            bodySS.setAnime(swimTurnEndId + 1, 1, 0, this.Speed);
                                            MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                                            break;
                                    }

                                    fz = 2;
                                }
                                break;
                            case 2:
                                this.waterAction();
                                if (bodySS.AnimeEndFlag)
                                {
                                    this.startSwim();
                                }
                                break;
                            // When the jump prepare animation ends, it launches with hSpeed set
                            // directly to jumpSpeed in the facing direction and vSpeed set to 3.
                            // The fz 4 state then stops all per-frame handling in water, and
                            // leaving water turns it into JUMP.
                            case 3:
                                this.waterAction();
                                if (bodySS.AnimeEndFlag)
                                {
                                    fz = 4;
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.LEFT:
                                            bodySS.setAnime(jumpLId, 0, 0, this.Speed);
                                            hSpeed = -this.jumpSpeed;
                                            break;
                                        default:
                                            bodySS.setAnime(jumpRId, 0, 0, this.Speed);
                                            hSpeed = this.jumpSpeed;
                                            break;
                                    }
                                    vSpeed = 3f;
                                }
                                break;
                            case 4:
                                // 誘拐して停止
                                break;
                            // After a dive end or surfacing animation, swimming resumes.
                            case 100:
                                this.waterAction();
                                if (bodySS.AnimeEndFlag)
                                {
                                    this.startSwim();
                                }
                                break;
                        }
                        break;
                }
                break;
        }

        // Re-enabled on every path that reaches the end of the frame.
        if (null != boxCol)
        {
            boxCol.enabled = true;
        }

        return true;
    }

    // 行動制御（ボスでオーバーライド）
    public override bool groundBack()
    {
        //-------------------
        // 死亡
        if (nowHp < 1 && fz < deadSta)
        {
            // Only death is handled here; unlike a turn request, it needs no other flag. fz is
            // only raised to deadSta, never lowered.
            this.fz = deadSta;
        }

        return true;
    }

}
