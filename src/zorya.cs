/*
 * Drives a ground enemy that waits, walks until it meets a wall or floor edge, fires a fan of
 * three aura bullets, and warps to a random spot that has a floor. groundFirst runs a state
 * machine on fz inside the current locMode, and most states advance only when the running clip
 * ends. groundBack sends zero hp to the death state and reacts to hits during wait or walk. The
 * start* helpers set the clip, hSpeed, fz and actCnt together; startAttack and startTurn do this
 * only on the ground. A warp passes through playerRangeActtion, selectWarpTarget and
 * setJumpTargetPos, which leave the destination in targetPos; setWarpPoint applies it once the
 * warp clip has played.
 */
using System;
using UnityEngine;
using L2Base;
using L2MobTask;

public class Zorya : GroundCharacter
{
    /// <summary>
    /// Prefab instantiated three times per attack. It needs a StraitEnemyBullet component, because
    /// that component is configured right after spawning.
    /// </summary>
    public GameObject zoryaAura;
    /// <summary>
    /// Each base/hardeset pair is combined by getLevelModValue in resetParameter into auraPower and
    /// auraSpeed.
    /// </summary>
    public int baseAuraPower;
    public int hardesetAuraPower;
    public float baseAuraSpeed;
    public float hardesetAuraSpeed;
    private SpriteStudioContainer mainSS;
    private int actCnt;
    private int waitId;
    private int walkId;
    private int turnId;
    private int deadId;
    private int warpId;
    private int warpStartId;
    private int warpEndId;
    private int attackPreId;
    private int attackLId;
    private int attackRId;
    private int attackEndId;
    /// <summary>
    /// Set to 0.45 × Speed on each successful reset. For example, Speed 2 gives 0.9, and startWalk
    /// applies it as -0.9 when facing left.
    /// </summary>
    private float walkSpd;
    private int auraPower;
    private float auraSpeed;
    /// <summary>
    /// Times the hold after firing (fz 33), separately from actCnt.
    /// </summary>
    private int count;
    /// <summary>
    /// Rounded 15 / Speed, so Speed 1 gives 15 and Speed 1.5 gives 10: faster instances hold for
    /// fewer calls.
    /// </summary>
    private int attackFreez;
    /// <summary>
    /// Written by each setJumpTargetPos attempt, including failed ones, and read by setWarpPoint.
    /// Only x and y are ever set.
    /// </summary>
    private Vector3 targetPos;

    public override void groundInit()
    {
        gravity = 0.125f;
        terminalVelocity = -4f;
        fz = 0;
        actCnt = 0;
        width = 16f;
        height = 20f;
        pl = sys.getPlayer();
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        // Only left-facing names are looked up. Every right-facing clip except attackR is reached
        // as the left index + 1, so the code relies on each right clip directly following its left
        // clip.
        waitId = mainSS.getAnimeIndexNo("waitL");
        walkId = mainSS.getAnimeIndexNo("walkL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        deadId = mainSS.getAnimeIndexNo("deadL");
        warpId = mainSS.getAnimeIndexNo("warpL");
        warpStartId = mainSS.getAnimeIndexNo("warpStartL");
        warpEndId = mainSS.getAnimeIndexNo("warpEndL");
        attackPreId = mainSS.getAnimeIndexNo("attackPreL");
        attackLId = mainSS.getAnimeIndexNo("attackL");
        attackRId = mainSS.getAnimeIndexNo("attackR");
        attackEndId = mainSS.getAnimeIndexNo("attackEndL");
        // Starting hp is 1, and a total reset in resetActionCharacter restores it to 1.
        nowHp = 1;
    }

    protected override bool resetParameter()
    {
        // Aura values are recomputed only when the base reset succeeds. A false result makes
        // resetActionCharacter remove the task.
        if (base.resetParameter())
        {
            auraSpeed = getLevelModValue(baseAuraSpeed, hardesetAuraSpeed);
            auraPower = getLevelModValue(baseAuraPower, hardesetAuraPower);
            return true;
        }
        return false;
    }

    private void startAttack()
    {
        // Off the ground this returns with fz unchanged, so a caller may leave the current state
        // running.
        if (locMode != LocationMode.GROUND)
        {
            return;
        }
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(attackPreId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(attackPreId + 1, 1, 0, Speed);
                break;
        }
        // The enemy stands still through the wind-up. fz 3 waits for this clip to end before
        // firing.
        hSpeed = 0f;
        fz = 3;
        actCnt = 0;
    }

    private void startTurn()
    {
        if (locMode != LocationMode.GROUND)
        {
            return;
        }
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
                break;
        }
        hSpeed = 0f;
        // MoveDirection flips only when fz 2 sees this clip end, so the clip chosen here still
        // follows the old facing.
        fz = 2;
        actCnt = 0;
    }

    private void startWait()
    {
        // Unlike startAttack and startTurn, this has no ground check; it also runs when falling
        // off a ledge and after a warp.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(waitId, 0, 0, Speed);
                break;
            default:
                mainSS.setAnime(waitId + 1, 0, 0, Speed);
                break;
        }
        hSpeed = 0f;
        fz = 0;
        actCnt = 0;
    }

    private void startWalk()
    {
        fz = 1;
        actCnt = 0;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                hSpeed = -1f * walkSpd;
                mainSS.setAnime(walkId, 0, 0, Speed);
                break;
            default:
                hSpeed = walkSpd;
                mainSS.setAnime(walkId + 1, 0, 0, Speed);
                break;
        }
    }

    public override void stopTask(bool stop)
    {
        // Particles are stopped and cleared only when pausing while myView isn't currentView.
        // Resuming, or pausing in the current view, leaves them as they are.
        if (stop && myView != currentView)
        {
            for (int i = 0; i < ptclCnt; i++)
            {
                mcParticles[i].Stop();
                mcParticles[i].Clear();
            }
        }
        base.stopTask(stop);
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            nowHp = 1;
        }
        // Without total_reset, hp at or below zero removes the task instead of restarting it.
        if (nowHp <= 0)
        {
            taskOut();
            return;
        }
        if (resetParameter())
        {
            groundReset();
            // Walk speed and the post-fire hold follow Speed and are refreshed on every successful
            // reset. The color is set back to its groundInit value.
            walkSpd = 0.45f * Speed;
            attackFreez = Mathf.RoundToInt(15f / Speed);
            mainSS.setAnimeActive(true);
            mainSS.setColor(1f, 0f, 0f, 0f);
            startWait();
        }
        else
        {
            taskOut();
        }
    }

    /// <summary>
    /// Builds one warp candidate for horizontal line xline. It returns true only if the spot has
    /// space and floor and is not almost on the current position. It rolls its own random numbers
    /// each call, so the same xline can pass once and fail the next time.
    /// </summary>
    private bool setJumpTargetPos(int xline)
    {
        targetPos.x = actionPosition.x;
        switch (xline)
        {
            case 0:
                targetPos.x -= 192f;
                if (targetPos.x < myView.LimitLeft + 16f)
                {
                    targetPos.x = myView.LimitLeft + 16f;
                }
                break;
            case 2:
                targetPos.x -= 128f;
                if (targetPos.x < myView.LimitLeft + 16f)
                {
                    targetPos.x = myView.LimitLeft + 16f;
                }
                break;
            case 1:
                targetPos.x -= 64f;
                if (targetPos.x < myView.LimitLeft + 16f)
                {
                    targetPos.x = myView.LimitLeft + 16f;
                }
                break;
            case 3:
                targetPos.x += 192f;
                if (targetPos.x > myView.LimitRight - 16f)
                {
                    targetPos.x = myView.LimitRight - 16f;
                }
                break;
            case 5:
                targetPos.x += 128f;
                if (targetPos.x > myView.LimitRight - 16f)
                {
                    targetPos.x = myView.LimitRight - 16f;
                }
                break;
            default:
                targetPos.x += 64f;
                if (targetPos.x > myView.LimitRight - 16f)
                {
                    targetPos.x = myView.LimitRight - 16f;
                }
                break;
        }
        // Rolls 2, 3, 5, 6 and 7 search above; every other roll searches below.
        bool topArea = false;
        switch (getRandom(10))
        {
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
                topArea = true;
                break;
        }
        // goalPoint decides which heights may be accepted. A roll with no matching case in the
        // chosen branch never sets findFlag, so that attempt fails.
        int goalPoint = getRandom(10);
        bool findFlag = false;
        if (topArea)
        {
            // Starts 200 above and steps down by 40 four times, e.g. from y 100: 300, 260, 220,
            // 180, 140. Beyond LimitTop the start becomes LimitTop - 48. Roll 3 may take any of
            // the five heights, 9 the lower four, 2 the lower three, 7 the lower two and 1 only
            // the lowest.
            targetPos.y = actionPosition.y + 200f;
            if (targetPos.y > myView.LimitTop)
            {
                targetPos.y = myView.LimitTop - 48f;
            }
            // Both checks take targetPos by ref and may move it, so each later 40 step is measured
            // from wherever the previous check left it.
            if (checkCharacterSpace(ref targetPos, this, true))
            {
                if (goalPoint == 3)
                {
                    findFlag = targetFloorCheck(ref targetPos);
                }
            }
            if (!findFlag)
            {
                targetPos.y -= 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 3:
                        case 9:
                            findFlag = ((goalPoint == 3) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
            if (!findFlag)
            {
                targetPos.y -= 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 3:
                        case 9:
                        case 2:
                            findFlag = ((goalPoint == 3) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
            if (!findFlag)
            {
                targetPos.y -= 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 2:
                        case 3:
                        case 7:
                        case 9:
                            findFlag = ((goalPoint == 3) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
            if (!findFlag)
            {
                targetPos.y -= 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 7:
                        case 9:
                            findFlag = ((goalPoint == 3) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
        }
        else
        {
            // Mirrors the upward search, starting 200 below and rising by 40; below LimitBottom
            // the start becomes LimitBottom + 16. Roll 5 may take any of the five heights, 8 the
            // upper four, 4 the upper three, 1 the upper two and 6 only the highest.
            targetPos.y = actionPosition.y - 200f;
            if (targetPos.y < myView.LimitBottom)
            {
                targetPos.y = myView.LimitBottom + 16f;
            }
            if (checkCharacterSpace(ref targetPos, this, true))
            {
                if (goalPoint == 5)
                {
                    findFlag = targetFloorCheck(ref targetPos);
                }
            }
            if (!findFlag)
            {
                targetPos.y += 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 5:
                        case 8:
                            findFlag = ((goalPoint == 5) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
            if (!findFlag)
            {
                targetPos.y += 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 5:
                        case 8:
                        case 4:
                            findFlag = ((goalPoint == 5) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
            if (!findFlag)
            {
                targetPos.y += 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 1:
                        case 4:
                        case 5:
                        case 8:
                            findFlag = ((goalPoint == 5) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
            if (!findFlag)
            {
                targetPos.y += 40f;
                if (checkCharacterSpace(ref targetPos, this, true))
                {
                    switch (goalPoint)
                    {
                        case 1:
                        case 4:
                        case 5:
                        case 6:
                        case 8:
                            findFlag = ((goalPoint == 5) ? targetFloorCheck(ref targetPos) : targetFloorCheck(ref targetPos));
                            break;
                    }
                }
            }
        }
        // A found spot within 10 horizontally and 40 vertically of the current position is
        // rejected. For example, from (100, 100), a spot at (95, 130) fails and one at (95, 160)
        // passes.
        if (findFlag)
        {
            float diffX = actionPosition.x - targetPos.x;
            if (Mathf.Abs(diffX) < 10f)
            {
                float diffY = actionPosition.y - targetPos.y;
                if (Mathf.Abs(diffY) < 40f)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    private bool selectWarpTarget()
    {
        // Pairs of rolls pick the first line: 1 and 3 give 0, 8 and 11 give 1, 0 and 7 give 2, 4
        // and 9 give 3, 2 and 10 give 4, and any other roll gives 5.
        int startLine = 0;
        switch (getRandom(12))
        {
            case 1:
            case 3:
                startLine = 0;
                break;
            case 8:
            case 11:
                startLine = 1;
                break;
            case 0:
            case 7:
                startLine = 2;
                break;
            case 4:
            case 9:
                startLine = 3;
                break;
            case 2:
            case 10:
                startLine = 4;
                break;
            default:
                startLine = 5;
                break;
        }
        int i;
        // The two loops try each of the six lines once in rotated order, e.g. start 4 tries 4, 5,
        // 0, 1, 2 and 3. They stop at the first accepted candidate, which stays in targetPos.
        for (i = startLine; i < 6; i++)
        {
            if (setJumpTargetPos(i))
            {
                return true;
            }
        }
        for (i = 0; i < startLine; i++)
        {
            if (setJumpTargetPos(i))
            {
                return true;
            }
        }
        return false;
    }

    private void setWarpPoint()
    {
        // Turns to face the destination before moving there; an equal x counts as left. Only x and
        // y are copied, so z is kept.
        if (actionPosition.x < targetPos.x)
        {
            MoveDirection = ObjectDirection.RIGHT;
        }
        else
        {
            MoveDirection = ObjectDirection.LEFT;
        }
        actionPosition.x = targetPos.x;
        actionPosition.y = targetPos.y;
    }

    /// <summary>
    /// Returns true only when checkPlayerInSight(240) fails. Otherwise it starts a warp or an
    /// attack and returns false, so callers skip their own transition.
    /// </summary>
    private bool playerRangeActtion()
    {
        if (checkPlayerInSight(240f))
        {
            // Positive means the player is to the right.
            float playerDistX = pl.getPlayerPositon().x - actionPosition.x;
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    // Facing left, a warp is tried when the player is less than 60 to the left or
                    // anywhere to the right. A farther player ahead, or a failed target search,
                    // leads to an attack instead. Because of short-circuiting, selectWarpTarget
                    // runs only after the distance test passes.
                    if (playerDistX > -60f && selectWarpTarget())
                    {
                        fz = 6;
                        actCnt = 0;
                        mainSS.setAnime(warpStartId, 1, 0, Speed);
                        hSpeed = 0f;
                        vSpeed = 0f;
                        // With locMode AIR, the next groundFirst calls go to warp states 6 to 8 in
                        // the default branch.
                        locMode = LocationMode.AIR;
                    }
                    else
                    {
                        startAttack();
                    }
                    break;
                default:
                    // Mirror for facing right: a player 60 or more ahead is attacked, and a nearer
                    // one, or one behind, triggers a warp if a target is found.
                    if (!(playerDistX < 60f) || !selectWarpTarget())
                    {
                        startAttack();
                        break;
                    }
                    fz = 6;
                    actCnt = 0;
                    mainSS.setAnime(warpStartId + 1, 1, 0, Speed);
                    hSpeed = 0f;
                    vSpeed = 0f;
                    locMode = LocationMode.AIR;
                    break;
            }
            return false;
        }
        return true;
    }

    public override bool groundFirst()
    {
        // Bit 4 of limitFlg, together with vOver of at least half the height (10 for height 20),
        // removes the enemy at once.
        if ((limitFlg & 4) != 0 && vOver >= height * 0.5f)
        {
            taskOut();
            return true;
        }
        // This runs once: taskDead, the death clip for the current facing, and the damage color.
        // Then fz moves past DeadSTANo, and later calls return at the next check.
        if (fz == DeadSTANo)
        {
            taskDead();
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    mainSS.setAnime(deadId, 1);
                    break;
                default:
                    mainSS.setAnime(deadId + 1, 1);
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
        switch (locMode)
        {
            case LocationMode.GROUND:
                // A landing from FALL resets to wait before any state logic runs.
                switch (preLocMode)
                {
                    case LocationMode.FALL:
                        startWait();
                        break;
                    default:
                        switch (fz)
                        {
                            case 0:
                                {
                                    actCnt++;
                                    // playerRangeActtion runs first on every call, so a player in
                                    // sight ends waiting at once. Out of sight, after 300 calls,
                                    // rolls 2 and 5 start a walk, and other rolls take 120 off
                                    // actCnt, e.g. 301 drops to 181 and the next roll comes 120
                                    // calls later.
                                    if (playerRangeActtion() && actCnt > 300)
                                    {
                                        switch (getRandom(10))
                                        {
                                            case 2:
                                            case 5:
                                                startWalk();
                                                break;
                                            default:
                                                actCnt -= 120;
                                                break;
                                        }
                                    }
                                    break;
                                }
                            case 1:
                                {
                                    actCnt++;
                                    // Out of sight, after 120 calls, any roll but 7 returns to
                                    // wait, and a 7 sets actCnt back by 60 for another roll. When
                                    // the player is in sight, the call still falls through to the
                                    // wall and edge checks below.
                                    if (playerRangeActtion() && actCnt > 120)
                                    {
                                        int rnd = getRandom(10);
                                        if (rnd != 7)
                                        {
                                            startWait();
                                        }
                                        else
                                        {
                                            actCnt -= 60;
                                        }
                                        break;
                                    }
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            {
                                                // Facing left, bit 8 of collHitFlag or limitFlg, or
                                                // a floor edge ahead, starts a turn. Facing right
                                                // uses bit 4 of collHitFlag and bit 2 of limitFlg.
                                                if ((collHitFlag & 8) != 0 || (limitFlg & 8) != 0)
                                                {
                                                    startTurn();
                                                }
                                                else if (checkLeftFloorEdge(ref actionPosition, out var _))
                                                {
                                                    startTurn();
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                if ((collHitFlag & 4) != 0 || (limitFlg & 2) != 0)
                                                {
                                                    startTurn();
                                                }
                                                else if (checkRightFloorEdge(ref actionPosition, out var _))
                                                {
                                                    startTurn();
                                                }
                                                break;
                                            }
                                    }
                                    break;
                                }
                            case 2:
                                if (mainSS.AnimeEndFlag)
                                {
                                    // The facing flips only here, after the turn clip, and then
                                    // the enemy attacks if the player is in sight and otherwise
                                    // walks the new way.
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            MoveDirection = ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            MoveDirection = ObjectDirection.LEFT;
                                            break;
                                    }
                                    if (checkPlayerInSight(240f))
                                    {
                                        startAttack();
                                    }
                                    else
                                    {
                                        startWalk();
                                    }
                                }
                                break;
                            case 3:
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            mainSS.setAnime(attackLId, 1, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(attackRId, 1, 0, Speed);
                                            break;
                                    }
                                    float baseAngle;
                                    float angleStep;
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            // The bullets step by π/6 away from the facing axis:
                                            // facing right gives 0, 30 and 60 degrees, and facing
                                            // left gives 180, 150 and 120, mirroring the fan.
                                            baseAngle = (float)Math.PI;
                                            angleStep = -(float)Math.PI / 6f;
                                            break;
                                        default:
                                            baseAngle = 0f;
                                            angleStep = (float)Math.PI / 6f;
                                            break;
                                    }
                                    for (int i = 0; i < 3; i++)
                                    {
                                        // Each bullet spawns at the enemy's position, and initTask
                                        // runs before setBulletParameter.
                                        GameObject auraObject = UnityEngine.Object.Instantiate(zoryaAura, actionPosition, Quaternion.identity);
                                        StraitEnemyBullet bullet = auraObject.GetComponent<StraitEnemyBullet>();
                                        bullet.initTask();
                                        bullet.setBulletParameter(auraPower, auraSpeed, 1f, baseAngle + angleStep * (float)i, "Aurora");
                                    }
                                    playSE(233, 1f, 1f);
                                    // State 33 holds between firing and the follow-through, timed
                                    // by count rather than actCnt.
                                    fz = 33;
                                    count = 0;
                                }
                                break;
                            case 33:
                                count++;
                                // count is checked after incrementing, so the hold lasts
                                // attackFreez + 1 calls, e.g. 16 at Speed 1.
                                if (count > attackFreez)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            mainSS.setAnime(attackLId, 1, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(attackRId, 1, 0, Speed);
                                            break;
                                    }
                                    fz = 4;
                                }
                                break;
                            case 4:
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            mainSS.setAnime(attackEndId, 1, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(attackEndId + 1, 1, 0, Speed);
                                            break;
                                    }
                                    fz = 5;
                                }
                                break;
                            case 5:
                                // playerRangeActtion is called only after the end clip finishes. A
                                // player in sight chains straight into another attack or warp
                                // instead of waiting.
                                if (mainSS.AnimeEndFlag && playerRangeActtion())
                                {
                                    startWait();
                                }
                                break;
                        }
                        break;
                }
                break;
            case LocationMode.FALL:
                switch (preLocMode)
                {
                    case LocationMode.GROUND:
                        // Walking off a ledge ends the current state and stops all motion. On
                        // landing, the GROUND branch calls startWait again.
                        startWait();
                        hSpeed = 0f;
                        vSpeed = 0f;
                        break;
                }
                break;
            default:
                switch (fz)
                {
                    case 6:
                        if (mainSS.AnimeEndFlag)
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    mainSS.setAnime(warpId, 1, 0, Speed);
                                    break;
                                default:
                                    mainSS.setAnime(warpId + 1, 1, 0, Speed);
                                    break;
                            }
                            playSE(40, 0.6f, 1.3f);
                            fz = 7;
                        }
                        break;
                    case 7:
                        if (mainSS.AnimeEndFlag)
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    mainSS.setAnime(warpEndId, 1, 0, Speed);
                                    break;
                                default:
                                    mainSS.setAnime(warpEndId + 1, 1, 0, Speed);
                                    break;
                            }
                            // The position jumps to targetPos only when the warp clip has ended,
                            // so the end clip plays at the new spot.
                            setWarpPoint();
                            fz = 8;
                        }
                        break;
                    case 8:
                        if (mainSS.AnimeEndFlag)
                        {
                            // Setting GROUND directly hands control back to the ground states.
                            locMode = LocationMode.GROUND;
                            startWait();
                        }
                        break;
                }
                break;
        }
        return true;
    }

    public override bool groundBack()
    {
        // Works only while fz is below deadSta, and hp under 1 moves fz there.
        if (fz < deadSta)
        {
            if (nowHp < 1)
            {
                fz = deadSta;
            }
            else if (sys.getSysFlag((SYSTEMFLAG)systemStopFlg) == 0 && somethingHit && totalGuard > 0 && fz < 2)
            {
                if (backHit)
                {
                    startTurn();
                }
                else
                {
                    startAttack();
                }
            }
        }
        return true;
    }
}
