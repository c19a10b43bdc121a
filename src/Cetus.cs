/*
 * Runs a swimming enemy that waits, swims between two horizontal bounds inside a vertical band,
 * brakes and turns at each end, and in hard mode can leap out of the water to fire aimed bullets
 * at the player. groundInit measures the water surface and floor once, and resetActionCharacter
 * measures the side bounds and derives all speeds and frame counts from Speed. groundFirst runs
 * each frame as a state machine on fz, with the start* helpers entering phases. Motion is a
 * heading swimRad and speed nowSpeed, converted to hSpeed and vSpeed; envMode is sampled first and
 * copied to preEnvMode last, so their difference marks entering or leaving water.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Cetus : GroundCharacter
{
    /// <summary>
    /// Each bullet stat pairs a base value with a hardest value; resetParameter passes each pair to
    /// getLevelModValue to get bltPow, bltSpd and maxBullets.
    /// </summary>
    public int baseBulletPower = 2;
    public int hardestBulletPower = -1;
    public float baseBulletSpeed = 2f;
    public float hardestBulletSpeed = -1f;
    public int baseBulletCount = 6;
    public int hardestBulletCount = -1;

    [Space]
    public int hardModeDifficulty;

    [Space]
    public GameObject bulletObject;

    private SpriteStudioContainer mainSS;
    /// <summary>
    /// Frame counter reused per phase: wait frames in state 0, then hover frames between shots in
    /// state 5, zeroed when a leap starts.
    /// </summary>
    private int actCnt;
    /// <summary>
    /// Counts departures in a repeating cycle: values 0 to 2 wait actWait frames before swimming, 3
    /// to 5 swim at once, and any larger value resets to 0 for one idle frame.
    /// </summary>
    private int actSta;
    private int walkId;
    private int turnId;
    private int jumpPreLId;
    private int jumpPreRId;
    private int jumpLId;
    private int jumpRId;
    private int jumpEndLId;
    private int jumpEndRId;
    private float swimSpeed;
    private float swimAccell;
    private float swimBrake;
    /// <summary>
    /// Per-frame heading change during the turn in state 2, set by startTurn.
    /// </summary>
    private float swimRad;
    private float addRad;
    private float nowSpeed;
    /// <summary>
    /// Horizontal swim bounds from resetActionCharacter; centerX is their midpoint and decides
    /// where a leap may start.
    /// </summary>
    private float leftX;
    private float rightX;
    private float centerX;
    /// <summary>
    /// topY, 30 below surfaceY, is the highest a swim may go and bottomY the lowest; waterY is 20
    /// below the midpoint of surface and floor, and the player must be above it to trigger a leap.
    /// </summary>
    private float surfaceY;
    private float topY;
    private float bottomY;
    private float waterY;
    private int brakeFrame;
    private int accelFrame;
    /// <summary>
    /// Distance covered while braking from swimSpeed to zero; a turn starts when an edge is this
    /// close.
    /// </summary>
    private float checkDistance;
    private int actWait;
    private int atkCount;
    /// <summary>
    /// Set by startSwim in hard mode and cleared at the first top-speed check, so each swim gets
    /// one chance to start a leap.
    /// </summary>
    private bool attackActive;
    private bool hardMode;
    private int bltPow;
    private float bltSpd;
    private int maxBullets;
    private GameObject shotJoint;

    public override void groundInit()
    {
        gravity = 0.25f;
        fz = 0;
        actCnt = 0;

        width = 50f;
        height = 40f;
        setCenterHeightMode(1);
        
        // All animation runs on the first container; for walk and turn only the left id is stored
        // and the right-facing one is taken as the next index.
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        
        walkId = mainSS.getAnimeIndexNo("walkL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        jumpPreLId = mainSS.getAnimeIndexNo("xjumpLpre");
        jumpLId = mainSS.getAnimeIndexNo("xjumpL");
        jumpEndLId = mainSS.getAnimeIndexNo("xjumpLend");
        jumpPreRId = mainSS.getAnimeIndexNo("xjumpRpre");
        jumpRId = mainSS.getAnimeIndexNo("xjumpR");
        jumpEndRId = mainSS.getAnimeIndexNo("xjumpRend");

        // Bullets spawn at this joint's world position.
        shotJoint = mainSS.getPartsJointObject("joint");

        Vector3 wet;
        EnvironmentSetter es;
        // surfaceY is the water surface at the spawn point, or 112 below the view's top limit when
        // isWater reports no water there.
        if (sys.isWater(ref actionPosition, 0f, out wet, out es) != 0)
        {
            surfaceY = wet.y;
        }
        else
        {
            surfaceY = myView.LimitTop - 112f;
        }
        topY = surfaceY - 30f;

        RaycastHit hitInfo;
        // bottomY is 40 above the cast hit, or 40 above the view's bottom limit when nothing is
        // hit within 400.
        if (L2Math.MyRayCast(ref actionPosition, 2, out hitInfo, 400f, true))
        {
            bottomY = hitInfo.point.y + 40f;
        }
        else
        {
            bottomY = myView.LimitBottom + 40f;
        }
        // Example: surfaceY 0 and bottomY -200 give waterY = (0 - 200) * 0.5 - 20 = -120.
        waterY = (surfaceY + bottomY) * 0.5f - 20f;

        pl = sys.getPlayer();

        renderCheckSkip = true;
    }

    protected override bool resetParameter()
    {
        // Bullet stats are only computed when the base reset succeeds; a false result makes
        // resetActionCharacter call taskOut.
        if (base.resetParameter())
        {
            bltPow = getLevelModValue(baseBulletPower, hardestBulletPower);
            bltSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
            maxBullets = getLevelModValue(baseBulletCount, hardestBulletCount);

            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // A total reset revives the enemy with 1 HP; otherwise one with nowHp 0 or less is removed
        // through taskOut.
        if (total_reset)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                MoveDirection = InitDirection;
                RaycastHit hitInfo;
                // leftX and rightX are the cast hit points moved 55 toward the spawn side, or the
                // view limits moved 30 inward when a cast finds nothing within 2000.
                if (L2Math.MyRayCast(ref actionPosition, 3, out hitInfo, 2000f, true))
                {
                    leftX = hitInfo.point.x + 55f;
                }
                else
                {
                    leftX = myView.LimitLeft + 30f;
                }
                if (L2Math.MyRayCast(ref actionPosition, 1, out hitInfo, 2000f, true))
                {
                    rightX = hitInfo.point.x - 55f;
                }
                else
                {
                    rightX = myView.LimitRight - 30f;
                }
                centerX = (rightX + leftX) * 0.5f;
                preLocMode = locMode = LocationMode.CUSTOM_FRONT;
                actCnt = 0;
                // Frame counts scale with 1/Speed and speeds with Speed, so the path stays roughly
                // the same at any Speed; at Speed 1: brakeFrame 30, accelFrame 60, actWait 40,
                // swimSpeed 2.25, swimAccell 0.0375, swimBrake 0.075.
                brakeFrame = Mathf.RoundToInt(30f / Speed);
                accelFrame = Mathf.RoundToInt(60f / Speed);
                actWait = Mathf.RoundToInt(40f / Speed);
                swimSpeed = 2.25f * Speed;
                swimAccell = swimSpeed / (float)accelFrame;
                swimBrake = swimSpeed / (float)brakeFrame;
                // The braking distance is an arithmetic series; at Speed 1 it is 2.25*30 -
                // 0.5*0.075*30*29 = 67.5 - 32.625 = 34.875, so a turn begun this far out stops
                // near leftX or rightX.
                checkDistance = swimSpeed * brakeFrame + 0.5f * (-swimBrake) * brakeFrame * (brakeFrame - 1);
                actSta = 0;
                hardMode = (nowGameLevel >= hardModeDifficulty);
                startWait();
                mainSS.setAnimeActive(true);
            }
            else
            {
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }

    /// <summary>
    /// Enters idle state 0 with the walk animation for the facing side, all motion stopped and
    /// actCnt restarted for the wait.
    /// </summary>
    private void startWait()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(walkId, 0, 0, Speed);
                break;
            default:
                mainSS.setAnime(walkId + 1, 0, 0, Speed);
                break;
        }
        hSpeed = 0f;
        vSpeed = 0f;
        actCnt = 0;
        fz = 0;
    }
    
    /// <summary>
    /// If the player is ahead in the facing direction the heading points straight at them;
    /// otherwise it points at the bound on the facing side at the player's height, so a swim never
    /// goes backwards. Example: facing left at (100, -50) with the player at (300, 0), the aim is
    /// (leftX, 0).
    /// </summary>
    private void startSwim()
    {
        Vector3 target = pl.getPlayerPositon();
        Vector3 v;
        v.z = actionPosition.z;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                if (target.x < actionPosition.x)
                {
                    swimRad = Mathf.Atan2((target.y - actionPosition.y), (target.x - actionPosition.x));
                }
                else
                {
                    v.x = leftX;
                    v.y = target.y;
                    swimRad = Mathf.Atan2((v.y - actionPosition.y), (v.x - actionPosition.x));
                }
                break;
            default:
                if (target.x > actionPosition.x)
                {
                    swimRad = Mathf.Atan2((target.y - actionPosition.y), (target.x - actionPosition.x));
                }
                else
                {
                    v.x = rightX;
                    v.y = target.y;
                    swimRad = Mathf.Atan2((v.y - actionPosition.y), (v.x - actionPosition.x));
                }
                break;
        }

        // Speed starts at zero and builds up in state 1; hard mode arms one leap check and clears
        // the shot count.
        hSpeed = 0f;
        vSpeed = 0f;
        nowSpeed = 0f;
        fz = 1;
        if (hardMode)
        { 
            attackActive = true; 
            atkCount = 0; 
        }
    }

    /// <summary>
    /// Plays the turn animation and sets addRad so that over brakeFrame frames the heading rotates
    /// to the opposite side: toward 0 (right) when facing left, toward -π (left) when facing right.
    /// </summary>
    private void startTurn()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, 1, 0, Speed);
                // A heading above π/2 aims at 2π instead of 0 so it keeps increasing; at Speed 1
                // from π, addRad = (2π - π)/30 = π/30, reaching 2π, which points right, after 30
                // frames.
                if (swimRad > 1.5707964f)
                {
                    addRad = (6.2831855f - swimRad) / (float)brakeFrame;
                }
                else
                {
                    addRad = -swimRad / (float)brakeFrame;
                }
                break;
            default:
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
                // Either branch rotates toward -π; from 0.3 over 30 frames that is (-π - 0.3)/30 ≈
                // -0.1147 per frame.
                if (swimRad > 0f)
                {
                    addRad = (-3.1415927f - swimRad) / (float)brakeFrame;
                }
                else
                {
                    addRad = (-3.1415927f - swimRad) / (float)brakeFrame;
                }
                break;
        }
        fz = 2;
    }

    /// <summary>
    /// Plays the splash at the enemy's x on the surfaceY line, 1.5 lower in z; does nothing when
    /// waterParticle is null.
    /// </summary>
    private void setWaterParticle()
    {
        if (waterParticle != null)
        {
            Vector3 p;
            p.x = actionPosition.x;
            p.y = surfaceY;
            p.z = actionPosition.z - 1.5f;
            waterParticle.gameObject.transform.position = p;
            waterParticle.Play();
        }
    }

    /// <summary>
    /// On the frame the enemy passes into air, speed drops to a quarter and a splash plays; while
    /// in water the heading turns 3 degrees (π/60) per frame toward steep upward, stopping at 110
    /// degrees facing left or 70 facing right.
    /// </summary>
    private void preJumpMove()
    {
        if (preEnvMode != envMode && envMode == EnvironmentalMode.AIR)
        {
            nowSpeed *= 0.25f;
            setWaterParticle();
        }
        else
        {
            switch (envMode)
            {
                case EnvironmentalMode.WATER_SURFACE:
                case EnvironmentalMode.WATER:
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            swimRad -= 0.05235988f;
                            // A decreasing left heading passes through straight left and stops at
                            // 110 degrees once it enters (0, 110); e.g. 1.95 - 0.0524 = 1.898 is
                            // set to 1.9199.
                            if (swimRad > 0f && swimRad < 1.9198622f)
                            {
                                swimRad = 1.9198622f;
                            }
                            break;
                        default:
                            swimRad += 0.05235988f;
                            if (swimRad > 0f && swimRad > 1.2217305f)
                            {
                                swimRad = 1.2217305f;
                            }
                            break;
                    }
                    // Wraps into the range -π to π so the bound checks above keep working on the
                    // next frame.
                    swimRad = ((swimRad < -3.1415927f) ? (swimRad + 6.2831855f) : ((swimRad > 3.1415927f) ? (swimRad - 6.2831855f) : swimRad));
                    break;
            }
        }
        hSpeed = nowSpeed * Mathf.Cos(swimRad);
        vSpeed = nowSpeed * Mathf.Sin(swimRad);
    }

    /// <summary>
    /// In water it keeps steering upward; in air vSpeed falls by 0.125 per frame but is held at 0,
    /// so the enemy rises, then hangs at its peak with hSpeed unchanged, and state 5 fires only
    /// while hanging.
    /// </summary>
    private void jumpMove()
    {
        switch (envMode)
        {
            case EnvironmentalMode.WATER:
            case EnvironmentalMode.WATER_SURFACE:
                preJumpMove();
                break;
            default:
                vSpeed -= 0.125f;
                if (vSpeed < 0f)
                {
                    vSpeed = 0f;
                }
                if (envMode != preEnvMode)
                {
                    setWaterParticle();
                }
                break;
        }
    }

    private void jumpEndMove()
    {
        // On a change of envMode not coming from WATER_SURFACE, velocity is cut to 75% and turned
        // back into heading and speed; e.g. (-1, -4) becomes (-0.75, -3), nowSpeed ≈ 3.092,
        // swimRad ≈ -1.816.
        if (envMode != preEnvMode && !(preEnvMode == EnvironmentalMode.WATER_SURFACE))
        {
            setWaterParticle();
            hSpeed *= 0.75f;
            vSpeed *= 0.75f;
            swimRad = Mathf.Atan2(vSpeed, hSpeed);
            nowSpeed = Mathf.Sqrt(vSpeed * vSpeed + hSpeed * hSpeed);
        }
        switch (envMode)
        {
            case EnvironmentalMode.AIR:
                // In air it falls by 0.125 per frame, with vSpeed held at terminalVelocity at
                // most.
                vSpeed -= 0.125f;
                if (vSpeed < terminalVelocity)
                {
                    vSpeed = terminalVelocity;
                }
                break;
            default:
                // In water the heading turns 1.5 degrees per frame, down when facing left and up
                // when facing right, which pulls a dive back toward level travel in the facing
                // direction.
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        swimRad -= 0.02617994f;
                        break;
                    default:
                        swimRad += 0.02617994f;
                        break;
                }
                swimRad = ((swimRad < -3.1415927f) ? (swimRad + 6.2831855f) : ((swimRad > 3.1415927f) ? (swimRad - 6.2831855f) : swimRad));
                hSpeed = nowSpeed * Mathf.Cos(swimRad);
                vSpeed = nowSpeed * Mathf.Sin(swimRad);
                break;
        }
    }

    public override bool groundFirst()
    {
        // fz equal to DeadSTANo runs the death step once and advances; any larger fz skips all
        // movement.
        switch (fz)
        {
            case DeadSTANo:
                taskDeadNoFlag();
                changeEnemyDamageColor();
                fz++;
                return true;
            default:
                if (fz > DeadSTANo)
                {
                    return true;
                }
                break;
        }
        bool attackShot = false;

        // Sampled before the state switch so every phase and the transition checks see this
        // frame's water or air state.
        envMode = getEnvMode(ref actionPosition, 20f);
        switch (fz)
        {
            case 0:
                // Trace: departures at actSta 0, 1, 2 each wait actWait frames, 3, 4, 5 leave at
                // once, then 6 resets to 0 without swimming.
                switch (actSta)
                {
                    case 3:
                    case 4:
                    case 5:
                        actSta++;
                        startSwim();
                        break;
                    case 0:
                    case 1:
                    case 2:
                        actCnt++;
                        if (actCnt > actWait)
                        {
                            actSta++;
                            startSwim();
                        }
                        break;
                    default:
                        actSta = 0;
                        break;
                }
                break;
            // States 3 and 4 chain the leap animations, each started when the previous one ends,
            // while preJumpMove keeps steering upward.
            case 3:
                preJumpMove();
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(jumpPreLId, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(jumpPreRId, 1, 0, Speed);
                            break;
                    }
                    fz = 4;
                }
                break;
            case 4:
                preJumpMove();
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(jumpLId, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(jumpRId, 1, 0, Speed);
                            break;
                    }
                    fz = 5;
                }
                break;
            case 5:
                // Shots still due keep the rise going; once atkCount reaches maxBullets the fall
                // starts. With maxBullets 0 or less this happens at once, and a leap still in
                // water goes straight to state 6.
                if (atkCount < maxBullets)
                {
                    jumpMove();
                }
                else
                {
                    jumpEndMove();
                }
                switch (envMode)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        // Back in water after the last shot, the landing animation is queued and
                        // state 6 waits for it.
                        if (atkCount >= maxBullets)
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    mainSS.setCompletionAnime(jumpEndLId, 0, 5, Speed);
                                    break;
                                default:
                                    mainSS.setCompletionAnime(jumpEndRId, 0, 5, Speed);
                                    break;
                            }
                            fz = 6;
                        }
                        break;
                    default:
                        if (mainSS.AnimeEndFlag)
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    mainSS.setAnime(jumpLId, 1, 0, Speed);
                                    break;
                                default:
                                    mainSS.setAnime(jumpRId, 1, 0, Speed);
                                    break;
                            }
                        }
                        if (preEnvMode != envMode && envMode == EnvironmentalMode.AIR)
                        {
                            setWaterParticle();
                        }
                        // Shots come only while hanging at vSpeed 0; with actCnt zeroed at the
                        // leap start they fall on hover frames 7, 14, 21 and on, so maxBullets 6
                        // ends at frame 42.
                        if (vSpeed == 0f && atkCount < maxBullets)
                        {
                            actCnt++;
                            if (actCnt % 7 == 0)
                            {
                                attackShot = true;
                            }
                        }
                        break;
                }
                break;
            case 6:
                // States 6 and 7 play the landing animations in turn while jumpEndMove keeps
                // steering.
                jumpEndMove();
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(jumpEndLId, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(jumpEndRId, 1, 0, Speed);
                            break;
                    }
                    fz = 7;
                }
                break;
            case 7:
                jumpEndMove();
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(walkId, 0, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(walkId + 1, 0, 0, Speed);
                            break;
                    }
                    // Swimming resumes from the current velocity; attackActive is already false,
                    // so no second leap comes in this swim.
                    swimRad = Mathf.Atan2(vSpeed, hSpeed);
                    fz = 1;
                }
                break;
            case 1:
                nowSpeed += swimAccell;
                // The clamp leaves nowSpeed exactly at swimSpeed, so this branch runs again every
                // later frame, but attackActive is cleared at the first check, so the leap
                // decision is made once.
                if (nowSpeed > swimSpeed)
                {
                    nowSpeed = swimSpeed;
                    if (attackActive)
                    {
                        Vector3 targetPosition = pl.getPlayerPositon();
                        // A leap needs the player above waterY, the enemy still in the half it
                        // swims away from, and the player ahead of it.
                        if (targetPosition.y > waterY)
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    if (actionPosition.x > centerX && targetPosition.x < actionPosition.x)
                                    {
                                        mainSS.setCompletionAnime(jumpPreLId, 0, 5, Speed);
                                    }
                                    else
                                    {
                                        attackActive = false;
                                    }
                                    break;
                                default:
                                    if (actionPosition.x < centerX && targetPosition.x > actionPosition.x)
                                    {
                                        mainSS.setCompletionAnime(jumpPreRId, 0, 5, Speed);
                                    }
                                    else
                                    {
                                        attackActive = false;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            attackActive = false;
                        }
                        if (attackActive)
                        {
                            // The break leaves the fz switch, skipping this frame's bound clamp
                            // and turn check.
                            attackActive = false;
                            atkCount = 0;
                            actCnt = 0;
                            fz = 3;
                            break;
                        }
                    }
                }

                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        // Position is clamped to the band directly; a heading still pushing out of
                        // it is bent 3 degrees per frame back toward level, and the wrap keeps it
                        // between -π and π.
                        if (actionPosition.y < bottomY)
                        {
                            actionPosition.y = bottomY;
                            if (vSpeed < 0f)
                            {
                                swimRad -= 0.05235988f;
                                if (swimRad < -3.1415927f)
                                {
                                    swimRad += 6.2831855f;
                                }
                            }
                        }
                        else if (actionPosition.y > topY)
                        {
                            actionPosition.y = topY;
                            if (vSpeed > 0f)
                            {
                                swimRad += 0.05235988f;
                                if (swimRad > 3.1415927f)
                                {
                                    swimRad -= 6.2831855f;
                                }
                            }
                        }
                        hSpeed = nowSpeed * Mathf.Cos(swimRad);
                        vSpeed = nowSpeed * Mathf.Sin(swimRad);
                        // The turn starts once the remaining distance is under checkDistance.
                        if (actionPosition.x - leftX < checkDistance)
                        {
                            startTurn();
                        }
                        break;
                    default:
                        // Mirror of the left case: the bend direction is reversed so it still
                        // turns toward level.
                        if (actionPosition.y < bottomY)
                        {
                            actionPosition.y = bottomY;
                            if (vSpeed < 0f)
                            {
                                swimRad += 0.05235988f;
                                if (swimRad > 3.1415927f)
                                {
                                    swimRad -= 6.2831855f;
                                }
                            }
                        }
                        else if (actionPosition.y > topY)
                        {
                            actionPosition.y = topY;
                            if (vSpeed > 0f)
                            {
                                swimRad -= 0.05235988f;
                                if (swimRad < -3.1415927f)
                                {
                                    swimRad += 6.2831855f;
                                }
                            }
                        }
                        hSpeed = nowSpeed * Mathf.Cos(swimRad);
                        vSpeed = nowSpeed * Mathf.Sin(swimRad);
                        if (rightX - actionPosition.x < checkDistance)
                        {
                            startTurn();
                        }
                        break;
                }
                break;
            case 2:
                // The band clamp still applies during the turn, while speed falls by swimBrake
                // toward zero.
                if (actionPosition.y < bottomY)
                {
                    actionPosition.y = bottomY;
                }
                else if (actionPosition.y > topY)
                {
                    actionPosition.y = topY;
                }
                // The turn ends with the animation, not with brakeFrame; direction flips and the
                // enemy waits again.
                if (mainSS.AnimeEndFlag)
                {
                    hSpeed = 0f;
                    vSpeed = 0f;
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            MoveDirection = ObjectDirection.RIGHT;
                            break;
                        default:
                            MoveDirection = ObjectDirection.LEFT;
                            break;
                    }
                    startWait();
                }
                else
                {
                    nowSpeed -= swimBrake;
                    if (nowSpeed < 0f)
                    {
                        nowSpeed = 0f;
                    }
                    if (swimRad != 0f)
                    {
                        swimRad += addRad;
                    }
                    hSpeed = nowSpeed * Mathf.Cos(swimRad);
                    vSpeed = nowSpeed * Mathf.Sin(swimRad);
                }
                break;
        }

        // Called before the shot block, which then reads shotJoint's position.
        mainSS.forceUpdate();

        if (attackShot)
        {
            Vector3 target = pl.getPlayerPositon();
            Vector3 myPosition = shotJoint.transform.position;
            StraitEnemyBullet bullet = Instantiate(bulletObject, myPosition, Quaternion.identity).GetComponent<StraitEnemyBullet>();
            bullet.initTask();
            // Aims 10 above the player's position; the result is an angle in radians.
            float deg = Mathf.Atan2(target.y + 10f - myPosition.y, target.x - myPosition.x);
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    // Facing left, any angle inside ±120 degrees is pushed to ±120 by sign,
                    // keeping shots within 60 degrees of straight left; a player level and
                    // directly behind (0) gives -120.
                    if (!(deg > 2.0943952f || deg < -2.0943952f))
                    {
                        if (deg > 0f)
                        {
                            deg = 2.0943952f;
                        }
                        else
                        {
                            deg = -2.0943952f;
                        }
                    }
                    break;
                default:
                    // Facing right, the angle is clamped to ±60 degrees around straight right.
                    if (deg > 1.0471976f)
                    {
                        deg = 1.0471976f;
                    }
                    else if (deg < -1.0471976f)
                    {
                        deg = -1.0471976f;
                    }
                    break;
            }
            bullet.setBulletParameter(bltPow, bltSpd, 1f, deg, "bomb", true);
            playSE(52, 0.9f, 1.15f);
            // Each shot counts toward maxBullets, which ends the hover in state 5.
            atkCount++;
        }
        // Saved last so the next frame can detect water or air transitions.
        preEnvMode = envMode;

        return true;
    }

    /// <summary>
    /// Moves into the death state deadSta when somethingHit is set and nowHp is below 1, unless fz
    /// is already at or past it.
    /// </summary>
    public override bool groundBack()
    {
        if (somethingHit && nowHp < 1 && fz < deadSta)
        {
            fz = deadSta;
        }
        return true;
    }
}
