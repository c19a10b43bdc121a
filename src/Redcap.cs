/*
 * Drives an enemy that patrols along a floor or, when flipped at start, along a ceiling, attacking
 * the player with a short hop and leaping to other levels. On each call ActionCharacterFarst
 * applies the current speeds and clamps the result against view limits, walls, floor and roof. It
 * records what it touched in collHitFlag and limitFlg and may flag crushing through pressDeath. It
 * then calls groundFirst, which reads those flags to advance the state machine kept in fz and set
 * the speeds used on the next call. groundBack turns hits into death or a forced turn, groundInit
 * caches the sprite container and animation ids, and resetActionCharacter places the enemy on its
 * start surface.
 */
using UnityEngine;

public class Redcap : L2MobTask.GroundCharacter
{
    /// <summary>
    /// Sprite container taken from SSContainers[0] in groundInit; every animation and colour call
    /// goes through it, and Final releases its colour blend before dropping it.
    /// </summary>
    private L2MobTask.SpriteStudioContainer mainSS;
    /// <summary>
    /// True when the enemy walks on a ceiling; it is set from the flip argument in
    /// resetStartPosition and reverses the ray offsets, the sign of gravity and the jump targets
    /// throughout groundFirst and resetActionCharacter.
    /// </summary>
    protected bool roofWalk;
    /// <summary>
    /// For dead, turn, sword and walk only the left animation id is stored, and the right-facing
    /// one is played as id + 1, so in the sprite data each right animation must come directly after
    /// its left one; the jump ids are looked up one by one.
    /// </summary>
    private int deadId;
    private int turnId;
    private int walkId;
    private int swordId;
    private int fallId;
    private int jumpLId;
    private int jumpRId;
    private int jumpPreLId;
    private int jumpPreRId;
    private int jumpEndLId;
    private int jumpEndRId;
    /// <summary>
    /// Both values go to getLevelModValue in resetParameter, whose result becomes
    /// weaponAttackPower.
    /// </summary>
    public int baseSwordPower = 1;
    public int hardestSwordPower = -1;
    /// <summary>
    /// Set by groundBack on a hit from behind; groundFirst acts on it only in state 0 and clears it
    /// at the end of every full pass, so a request that arrives in any other state is dropped
    /// rather than queued.
    /// </summary>
    protected bool forceTurn;
    /// <summary>
    /// Target height for a leap, set in state 3 as the start height plus or minus a fixed distance;
    /// states 4 and 5 end once the position crosses it.
    /// </summary>
    protected float baseY;
    /// <summary>
    /// Per-call horizontal step while walking or leaping, set to 0.25 * Speed in
    /// resetActionCharacter; groundFirst also uses it as the look-ahead distance for its wall and
    /// edge checks.
    /// </summary>
    protected float walkSpeed;

	public Redcap()
		: base()
	{

	}

    /// <summary>
    /// The flip argument selects ceiling walking and is stored before the base reset is called.
    /// </summary>
    public override void resetStartPosition(bool flip)
    {
        roofWalk = flip;
        base.resetStartPosition(flip);
    }

    /// <summary>
    /// Acts only while fz is below deadSta and something hit: with HP below 1 it moves fz to
    /// deadSta, otherwise a hit from behind sets forceTurn for groundFirst to consume.
    /// </summary>
    public override bool groundBack()
    {
        if(fz < deadSta && somethingHit)
        {
            if (nowHp < 1)
            {
                fz = deadSta;
            }
            else if(backHit)
            {
                forceTurn = true;
            }
        }

        return true;
    }

    /// <summary>
    /// Enters state 0: vertical speed zero and horizontal speed of walkSpeed toward MoveDirection,
    /// with walkId for left and walkId + 1 for right. AIR is the only mode in which
    /// ActionCharacterFarst runs the wall and floor checks that walking depends on. If
    /// MoveDirection is neither left nor right, the animation and hSpeed are left as they were.
    /// </summary>
    private void startWalking()
    {
        vSpeed = 0.0f;
        locMode = LocationMode.AIR;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(walkId, 0, 0, Speed);
                hSpeed = -walkSpeed;
                break;
            case ObjectDirection.RIGHT:
                mainSS.setAnime(walkId + 1, 0, 0, Speed);
                hSpeed = walkSpeed;
                break;
        }
        fz = 0;
    }

    /// <summary>
    /// Stops all motion and enters state 7; groundFirst then applies gravity each call until the
    /// floor (or roof, for ceiling walkers) is touched and restarts walking once vSpeed is back to
    /// 0.
    /// </summary>
    private void startFalling()
    {
        vSpeed = 0.0f;
        hSpeed = 0.0f;
        locMode = LocationMode.AIR;
        fz = 7;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(jumpLId, 0, 0, Speed);
                break;
            case ObjectDirection.RIGHT:
                mainSS.setAnime(jumpRId, 0, 0, Speed);
                break;
        }
    }

    /// <summary>
    /// Freezes the enemy and plays the turn animation for the current direction; state 1 waits for
    /// AnimeEndFlag before flipping MoveDirection, and forceTurn is cleared here so one request
    /// causes one turn.
    /// </summary>
    private void startTurn()
    {
        vSpeed = 0.0f;
        hSpeed = 0.0f;
        locMode = LocationMode.AIR;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, 1, 0, Speed);
                break;
            case ObjectDirection.RIGHT:
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
                break;
        }
        forceTurn = false;
        fz = 1;
    }
    
    public override bool ActionCharacterFarst()
    {
        float tempOver;
        bool tempFlag;
        Vector3 tempVect = Vector3.zero;

        Vector3 vect;
        float nowVSpeed;
        float nowHSpeed;
        float underDown;

        // When bit 2 or bit 4 of eventActiveFlg is set the whole update is skipped, including the
        // position write-back and the draw update at the end.
        if ((eventActiveFlg & 6) != 0)
        {
            return true;
        }

        // Cleared on every call; only the crush tests below can set it again, and groundFirst
        // reads it in state 0.
        pressDeath = false;

        // The recorded weight target becomes the one read on this call, and its slot in
        // playerWeight is zeroed before anything can add to it.
        readWeightTarget = recordWeightTarget;
        playerWeight[(int)recordWeightTarget] = 0;

        hitStopAction();

        // vect is a working copy in collision space: the edge width shift and the centre height
        // offset are applied here and removed again before the write-back to actionPosition, so
        // the collision routines see the offset point while actionPosition keeps the base point.
        vect = actionPosition;
        if (edgeWidthMode)
        {

            tempVect.x = edgeWidthValue;
            vect.x += edgeWidthValue;

        }
        switch (centerHeightMode)
        {
            case L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER:
                vect.y += centerHeightValue;
                tempVect.y = centerHeightValue;
                break;
        }

        //---移動
        if (!hitstopFlg)
        {
            vect.x += hSpeed;
            vect.y += vSpeed;

            nowHSpeed = hSpeed;
            nowVSpeed = vSpeed;
        }
        else
        {
            // During hit stop the position is not advanced and the speeds passed to the collision
            // checks are zero, but the checks below still run so the contact flags stay current.
            nowHSpeed = 0;
            nowVSpeed = 0;
        }

        // Contact and limit flags are rebuilt from zero on each call. collHitFlag uses bit 4 for a
        // right wall, 8 for a left wall, 16 for a roof and 32 for a floor; limitFlg uses 1 for the
        // top, 2 for the right, 4 for the bottom and 8 for the left limit.
        collHitFlag = 0;
        limitFlg = 0;
        hOver = 0.0f;
        vOver = 0.0f;

        // Half the width is used for the horizontal limit tests, then the variable is reused as
        // the full height for the top test.
        underDown = width / 2;

        // Limits come from myView when viewTaskFlag is set, otherwise from currentView, and are
        // skipped when neither applies. Each test assigns limitFlg rather than adding a bit, so it
        // ends with the last limit crossed in the order right, left, top, bottom. hOver is the
        // signed correction back inside: with LimitRight 100, x 98 and half width 4, the right
        // edge is 102 and hOver is -2.
        if (viewTaskFlag)
        {
            if (vect.x + underDown > myView.LimitRight)
            {
                limitFlg = 2;
                hOver = myView.LimitRight - (vect.x + underDown);
            }
            if (vect.x - underDown < myView.LimitLeft)
            {
                limitFlg = 8;
                hOver = myView.LimitLeft - (vect.x - underDown);
            }

            underDown = height;

            if (vect.y + underDown > myView.LimitTop)
            {
                limitFlg = 1; 
                vOver = myView.LimitTop - (vect.y + underDown);
            }
            // The bottom test compares the base point itself, not an edge; with LimitBottom 0 and
            // y -12, vOver is 12, a positive distance below the limit that groundFirst compares
            // with height.
            if (vect.y < myView.LimitBottom)
            {
                limitFlg = 4; 
                vOver = myView.LimitBottom - vect.y;
            }
        }
        else if(currentView != null)
        {

            if (vect.x + underDown > currentView.LimitRight)
            {
                limitFlg = 2;
                hOver = currentView.LimitRight - (vect.x + underDown);
            }
            if (vect.x - underDown < currentView.LimitLeft)
            {
                limitFlg = 8;
                hOver = currentView.LimitLeft - (vect.x - underDown);
            }

            underDown = height;

            if (vect.y + underDown > currentView.LimitTop)
            {
                limitFlg = 1;
                vOver = currentView.LimitTop - (vect.y + underDown);
            }
            if (vect.y < currentView.LimitBottom)
            {
                limitFlg = 4;
                vOver = currentView.LimitBottom - vect.y;
            }
        }

        MoveObjectTester wallA = null;
        MoveObjectTester wallB = null;
        GameObject wallGameObjectA = null;
        GameObject wallGameObjectB = null;
        // Wall checks run only when the previous mode was AIR. A right wall reports a negative
        // correction and a left wall a positive one; both vect and nowHSpeed are corrected so the
        // next check and the floor pass work from the pushed-back motion, and the hit objects are
        // kept for the crush test.
        switch (preLocMode)
        {
            case LocationMode.AIR:
                if (checkRightWall(ref vect, nowHSpeed, out tempOver, false) && tempOver < 0.0f)
                {
                    collHitFlag |= 4;
                    vect.x += tempOver;
                    nowHSpeed += tempOver;
                    wallGameObjectA = lastRayHit.transform.gameObject;
                }
                if (checkLeftWall(ref vect, nowHSpeed, out tempOver, false) && tempOver > 0.0f)
                {
                    collHitFlag |= 8;
                    vect.x += tempOver;
                    nowHSpeed += tempOver;
                    wallGameObjectB = lastRayHit.transform.gameObject;
                }
                break;
        }

        // When both walls touch, colSpeed is the right wall's x speed minus the left wall's; a
        // negative value means they are closing, for example right -1 and left 0.5 give -1.5 and
        // set pressDeath. A wall without MoveObjectTester counts as speed 0.
        if ((collHitFlag & 12) == 12)
        {
            float colSpeed = 0.0f;

            wallA = wallGameObjectA.GetComponent<MoveObjectTester>();
            wallB = wallGameObjectB.GetComponent<MoveObjectTester>();

            if (wallA != null)
            {
                colSpeed = wallA.getMoveVect().x;
            }
            if (wallB != null)
            {
                colSpeed -= wallB.getMoveVect().x;
            }

            if (colSpeed < 0)
            {
                pressDeath = true;
			}
		}

		// The references are reset before the floor and roof pass reuses them.
		wallA = null;
        wallB = null;

        switch (preLocMode)
        {
            case LocationMode.AIR:
                if (checkFloorGR(ref vect, nowVSpeed, out tempOver))
                {
                    // A correction of at least maxYFix neither snaps vect onto the floor nor sets
                    // bit 32; it only raises tempVect by the correction and repeats the wall
                    // checks from there with the last argument true, still pushing vect sideways.
                    if (tempOver >= maxYFix)
                    {
                        tempVect = vect;
                        tempVect.y += tempOver;
                        nowVSpeed += tempOver;
                        wallGameObjectA = lastRayHit.transform.gameObject;

                        if (checkRightWall(ref tempVect, nowHSpeed, out tempOver, true) && tempOver < 0.0f)
                        {
                            collHitFlag |= 4;
                            nowHSpeed += tempOver;
                            vect.x += tempOver;
                        }

                        if (checkLeftWall(ref tempVect, nowHSpeed, out tempOver, true) && tempOver > 0.0f)
                        {
                            collHitFlag |= 8;
                            vect.x += tempOver;
                            nowHSpeed += tempOver;
                        }
                    }
                    else
                    {
                        wallGameObjectA = lastRayHit.transform.gameObject;

                        //---下方移動判定
                        if (vSpeed > 0.0f)
                        {
                            if (wallA != null)
                            {
                                float dSpeed = vSpeed - wallA.getMoveVect().y;
                                if (dSpeed < 0.0f)
                                {
                                    collHitFlag |= 32;
                                    vect.y += tempOver;
                                    nowVSpeed += tempOver;
                                }
                            }
                        }
                        else
                        {
                            // Moving down or standing still, the body snaps onto the floor when
                            // the correction is above -0.01, which covers any upward push below
                            // maxYFix and a tiny gap below; a correction of 0.5 raises the body by
                            // 0.5, while -0.5 leaves it unsupported this call.
                            if (tempOver > -0.01f)
                            {
                                collHitFlag |= 32;
                                vect.y += tempOver;
                                nowVSpeed += tempOver;
                            }
                        }
                    }
                }
                break;
        }

        // The roof check is skipped in EXFALL, THREWFALL and FLY, so a leap in FLY passes through
        // ceilings as well as floors. Otherwise it needs roofCheckActive and a correction under
        // 0.01, and it snaps only in JUMP, FALL or AIR when the floor has not already snapped, so
        // the floor wins when the body is pinched.
        switch (preLocMode)
        {
            case LocationMode.EXFALL:
            case LocationMode.THREWFALL:
            case LocationMode.FLY:
                break;
            default:
                if (roofCheckActive && checkRoof(ref vect, nowVSpeed, out tempOver) && tempOver < 0.01f)
                {
                    collHitFlag |= 16;
                    wallGameObjectB = lastRayHit.transform.gameObject;
                    switch (locMode)
                    {
                        case LocationMode.JUMP:
                        case LocationMode.FALL:
                        case LocationMode.AIR:
                            if ((collHitFlag & 32) == 0)
                            {
                                vect.y += tempOver;
                                nowVSpeed += tempOver;
                            }
                            break;
                    }
                }
                break;
        }

        // With both floor and roof touching, colSpeed is the roof's y speed minus the floor's; a
        // roof moving at -1 over a still floor gives -1 and sets pressDeath, while surfaces moving
        // together give 0.
        if ((collHitFlag & 48) == 48)
        {
            float colSpeed = 0.0f;

            wallA = wallGameObjectA.GetComponent<MoveObjectTester>();
            wallB = wallGameObjectB.GetComponent<MoveObjectTester>();

            if (wallB != null)
            {
                colSpeed = wallB.getMoveVect().y;
            }
            if (wallA != null)
            {
                colSpeed -= wallA.getMoveVect().y;
            }

            if (colSpeed < 0)
            {
                pressDeath = true;
            }
        }

        if (envCheck)
        {
            // The environment is sampled at the offset collision point, before the offsets are
            // removed.
            envMode = getEnvMode(ref vect, envHeight);
        }

        if (edgeWidthMode)
        {

            vect.x -= edgeWidthValue;

        }
        switch (centerHeightMode)
        {
            case L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER:
                vect.y -= centerHeightValue;
                break;
        }
        actionPosition = vect;

        // Hit stop ends the call after the write-back, so neither the state machine nor the draw
        // position update runs.
        if (hitstopFlg)
        {
            return true;
        }

        if (eventActiveFlg != 0)
        {
            // Bit 2 already returned at the top, so only bit 8 can match this mask here. Outside
            // the view the enemy is removed; inside it the speeds ease one eighth of the way per
            // call toward hSpeed 0 and vSpeed -1, so vSpeed 3 becomes 2.5 and hSpeed 2 becomes
            // 1.75.
            if ((eventActiveFlg & 10) != 0)
            {
                preLocMode = locMode;
                if (limitFlg != 0)
                {
                    taskOut();
                }
                else
                {
                    if (vSpeed != 0.0f)
                    {
                        vSpeed += (-1.0f - vSpeed) * 0.125f;
                    }
                    if (hSpeed != 0.0f)
                    {
                        hSpeed += (0.0f - hSpeed) * 0.125f;
                    }
                    enemyDownColorChange();
                }
            }
            // In the event branch the draw position is snapped to pixels and pushed by
            // zDrawOffset, and groundFirst is not called.
            tempVect = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
            tempVect.z += zDrawOffset;
            transform.position = tempVect;
            return true;
        }

        if (groundFirst())
        {
            // preLocMode is updated only after groundFirst, so a mode it chooses, such as FLY at
            // the start of a leap, changes the collision checks from the next call on.
            preLocMode = locMode;
            if (envCheck)
            {
                // Effects fire on environment changes: entering water from anything but water or
                // its surface splashes, reaching the surface from deep water plays the surface
                // effect, and leaving water for air splashes again.
                switch (envMode)
                {
                    case EnvironmentalMode.WATER:
                        switch (preEnvMode)
                        {
                            case EnvironmentalMode.WATER:
                            case EnvironmentalMode.WATER_SURFACE:
                                break;
                            default:
                                waterSplashEfx();
                                break;
                        }
                        break;
                    case EnvironmentalMode.WATER_SURFACE:
                        switch (preEnvMode)
                        {
                            case EnvironmentalMode.WATER:
                                waterSurfaceEfx();
                                break;
                            case EnvironmentalMode.WATER_SURFACE:
                                break;
                            default:
                                waterSplashEfx();
                                break;
                        }
                        break;
                    case EnvironmentalMode.AIR:
                        switch (preEnvMode)
                        {
                            case EnvironmentalMode.WATER:
                            case EnvironmentalMode.WATER_SURFACE:
                                waterSplashEfx();
                                break;
                            case EnvironmentalMode.SNOW:
                            case EnvironmentalMode.SNOW_SURFACE:
                                break;
                        }
                        break;
                    case EnvironmentalMode.SNOW:
                        break;
                }
            }
            // The environment and position are stored for comparison on the next call.
            preEnvMode = envMode;
            preActionPosition = actionPosition;

            return true;
        }

        return false;
    }

    public override bool groundFirst()
    {
        // A bottom crossing removes the enemy once it is more than its height below the limit:
        // with height 10, vOver 11 removes it and vOver 9 does not. For ceiling walkers the top
        // crossing is the mirror case, using the negative vOver that test produces.
        if ((limitFlg & 4) == 4)
        {
            if(vOver > height)
            {
                taskOut();
                forceTurn = false;
                return true;
            }
        }
        else if (roofWalk && (limitFlg & 1) == 1)
        {
            if (vOver < -height)
            {
                taskOut();
                forceTurn = false;
                return true;
            }
        }
        
        //---死亡処理
        switch (fz)
        {
            case DeadSTANo:
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setAnime(deadId, 1, 0, Speed);
                        break;
                    case ObjectDirection.RIGHT:
                        mainSS.setAnime(deadId + 1, 1, 0, Speed);
                        break;
                }
                fz++;
                forceTurn = false;
                taskDead();
                return true;
            default:
                if (fz > DeadSTANo)
                {
                    return true;
                }
                break;
        }

        // The horizontal limit correction is added straight to actionPosition, which
        // ActionCharacterFarst has already written, so the enemy is back inside on this call.
        if ((limitFlg & 10) != 0)
        {
            actionPosition.x += hOver;
        }

        // States in fz: 0 walking, 1 turning, 2 sword hop, 3 leap wind-up, 4 and 5 leap in FLY, 6
        // leap landing, 7 falling; only the AIR and FLY modes advance them.
        switch (preLocMode)
        {
            case LocationMode.AIR:

                // Turns are collected in turnFlag and applied after the direction branch, unless
                // pressDeath takes precedence.
                bool turnFlag = false;

                switch (fz) {
                    case 0:
                        if (forceTurn)
                        {
                            startTurn();
                        }
                        else
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:

                                    // Reaching the left limit requests a turn, but the scan below
                                    // still runs and may start a fall or set up an attack before
                                    // the turn is applied.
                                    if ((limitFlg & 8) != 0)
                                    {
                                        turnFlag = true;
                                    }

                                    RaycastHit tempHit;
                                    Vector3 wVect;
                                    wVect = actionPosition;

                                    if (roofWalk)
                                    {

                                        // Without roof contact the enemy re-attaches to the
                                        // ceiling by casting from 5 units below with reach 10 and
                                        // snapping to the hit; with nothing above it falls. Each
                                        // break here leaves the direction switch, so the
                                        // pressDeath and turn checks still run.
                                        if ((collHitFlag & 16) == 0)
                                        {
                                            wVect.y -= 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 0, out tempHit, 10.0f, true))
                                            {
                                                actionPosition.y = tempHit.point.y;
                                                wVect.y = tempHit.point.y;
                                            }
                                            else
                                            {
                                                startFalling();
                                                break;
                                            }
                                        }

                                        // The ray start moves one walkSpeed step ahead; a left
                                        // wall hit turns at once, and otherwise the ceiling ahead
                                        // is probed the same way.
                                        wVect.x -= walkSpeed;
                                        Vector3 playerPos = pl.getPlayerPositon();

                                        //---飛び出し判定
                                        if ((collHitFlag & 8) != 0)
                                        {
                                            turnFlag = true;

                                            break;
                                        }
                                        else
                                        {
                                            wVect.y -= 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 0, out tempHit, 10.0f, true))
                                            {
                                                // With surface ahead and the player within 60 in
                                                // sight and below the probe point, the sword hop
                                                // starts with vSpeed -2, away from the ceiling;
                                                // state 2 pulls it back up.
                                                if (checkPlayerInSight(60.0f) && playerPos.y < wVect.y)
                                                {
                                                    vSpeed = -2.0f;
                                                    mainSS.setAnime(swordId, 0, 0, Speed);
                                                    fz = 2;
                                                }
                                                else
                                                {
                                                    // dX is positive when the player is ahead to the
                                                    // left, and dY is negative when the player is below.
                                                    // Enemy at y 100 and player 30 to the left at y 40
                                                    // gives dX 30 and dY -60, which starts the wind-up
                                                    // if the enemy is more than 50 under the top limit;
                                                    // a player 4 to 40 above needs 50 of room over the
                                                    // bottom limit instead.
                                                    float dY = playerPos.y - actionPosition.y;
                                                    float dX = actionPosition.x - playerPos.x;

                                                    if (dX > 0.0f && dX < 80.0f)
                                                    {
                                                        if (dY < -38.0f && dY > -83.0f)
                                                        {
                                                            if (actionPosition.y < (currentView.LimitTop - 50.0f))
                                                            {

                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreLId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                        else if (dY > 4.0f && dY < 40.0f)
                                                        {
                                                            if (actionPosition.y > (currentView.LimitBottom + 50.0f))
                                                            {

                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreLId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                    }
                                                }

                                                break;
                                            }
                                        }

                                        // No ceiling one step ahead means an edge, so the enemy
                                        // turns rather than walking off.
                                        turnFlag = true;
                                    }
                                    else
                                    {
                                        Vector3 playerPos = pl.getPlayerPositon();

                                        // Floor walkers re-attach by casting from 5 units above
                                        // with direction argument 2, mirroring the ceiling case.
                                        if ((collHitFlag & 32) == 0)
                                        {
                                            wVect.y += 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 2, out tempHit, 10.0f, true))
                                            {
                                                actionPosition.y = tempHit.point.y;
                                                wVect.y = tempHit.point.y;
                                            }
                                            else
                                            {
                                                startFalling();
                                                break;
                                            }
                                        }

                                        //前
                                        wVect.x -= walkSpeed;

                                        //---飛び出し判定
                                        if ((collHitFlag & 8) != 0)
                                        {
                                            turnFlag = true;
                                            break;
                                        }
                                        else
                                        {
                                            wVect.y += 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 2, out tempHit, 10.0f, true))
                                            {
                                                // On the floor the hop has no height test and starts
                                                // upward with vSpeed 2.
                                                if (checkPlayerInSight(60.0f))
                                                {
                                                    vSpeed = 2.0f;

                                                    mainSS.setAnime(swordId, 0, 0, Speed);
                                                    fz = 2;
                                                }
                                                else
                                                {
                                                    // A player 4 to 43 below leads, through state 3, to
                                                    // a short drop through the floor; a player 40 to 80
                                                    // above leads to a 42 unit leap up, each needing 50
                                                    // units of room to the view limit on that side.
                                                    float dY = playerPos.y - actionPosition.y;
                                                    float dX = actionPosition.x - playerPos.x;

                                                    if (dX > 0.0f && dX < 80.0f)
                                                    {
                                                        if (dY < -4.0f && dY > -43.0f)
                                                        {
                                                            if (actionPosition.y > (currentView.LimitBottom + 50.0f))
                                                            {
                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreLId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                        else if (dY > 40.0f && dY < 80.0f)
                                                        {
                                                            if (actionPosition.y < (currentView.LimitTop - 50.0f))
                                                            {
                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreLId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                    }
                                                }

                                                break;
                                            }
                                        }

                                        turnFlag = true;
                                    }
                                    break;
                                case ObjectDirection.RIGHT:

                                    // The right branch mirrors the left with the right limit and
                                    // wall bits, dX measured the other way, the sword and wind-up
                                    // ids + 1 or R, and a sight range of 80; its near band starts
                                    // at 0 rather than at 4.
                                    if ((limitFlg & 2) != 0)
                                    {
                                        turnFlag = true;
                                    }

                                    wVect = actionPosition;

                                    if (roofWalk)
                                    {

                                        Vector3 playerPos = pl.getPlayerPositon();

                                        if ((collHitFlag & 16) == 0)
                                        {
                                            wVect.y -= 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 0, out tempHit, 10.0f, true))
                                            {
                                                actionPosition.y = tempHit.point.y;
                                                wVect.y = tempHit.point.y;
                                            }
                                            else
                                            {
                                                startFalling();
                                                break;
                                            }
                                        }

                                        wVect.x += walkSpeed;

                                        if ((collHitFlag & 4) != 0)
                                        {
                                            turnFlag = true;
                                            break;
                                        }
                                        else
                                        {
                                            wVect.y -= 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 0, out tempHit, 10.0f, true))
                                            {
                                                if (checkPlayerInSight(80.0f))
                                                {
                                                    vSpeed = -2.0f;
                                                    mainSS.setAnime(swordId + 1, 0, 0, Speed);
                                                    fz = 2;
                                                }
                                                else
                                                {
                                                    float dY = playerPos.y - actionPosition.y;
                                                    float dX = playerPos.x - actionPosition.x;

                                                    if (dX > 0.0f && dX < 80.0f)
                                                    {
                                                        if (dY < -38.0f && dY > -83.0f)
                                                        {
                                                            if (actionPosition.y < (currentView.LimitTop - 50.0f))
                                                            {
                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreRId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                        else if (dY > 0.0f && dY < 40.0f)
                                                        {
                                                            if (actionPosition.y > (currentView.LimitBottom + 50.0f))
                                                            {
                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreRId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                    }
                                                }

                                                break;
                                            }
                                        }

                                        turnFlag = true;
                                    }
                                    else
                                    {
                                        Vector3 playerPos = pl.getPlayerPositon();

                                        if ((collHitFlag & 32) == 0)
                                        {
                                            wVect.y += 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 2, out tempHit, 10.0f, true))
                                            {
                                                actionPosition.y = tempHit.point.y;
                                                wVect.y = tempHit.point.y;
                                            }
                                            else
                                            {
                                                startFalling();
                                                break;
                                            }
                                        }

                                        wVect.x += walkSpeed;

                                        if ((collHitFlag & 4) != 0)
                                        {
                                            turnFlag = true;
                                            break;
                                        }
                                        else
                                        {
                                            wVect.y += 5;

                                            if (L2Base.L2Math.MyRayCast(ref wVect, 2, out tempHit, 10.0f, true))
                                            {
                                                if (checkPlayerInSight(80.0f))
                                                {
                                                    vSpeed = 2.0f;
                                                    mainSS.setAnime(swordId + 1, 0, 0, Speed);
                                                    fz = 2;
                                                }
                                                else
                                                {
                                                    float dY = playerPos.y - actionPosition.y;
                                                    float dX = playerPos.x - actionPosition.x;

                                                    if (dX > 0.0f && dX < 80.0f)
                                                    {
                                                        if (dY < 0.0f && dY > -43.0f)
                                                        {
                                                            if (actionPosition.y > (currentView.LimitBottom + 50.0f))
                                                            {
                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreRId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                        else if (dY > 40.0f && dY < 80.0f)
                                                        {
                                                            if (actionPosition.y < (currentView.LimitTop - 50.0f))
                                                            {
                                                                fz = 3;
                                                                mainSS.setAnime(jumpPreRId, 1, 0, Speed);
                                                                hSpeed = 0.0f;
                                                                vSpeed = 0.0f;
                                                            }
                                                        }
                                                    }
                                                }

                                                break;
                                            }
                                        }

                                        turnFlag = true;
                                    }
                                    break;
                            }

                            // Crushing turns into death and wins over any pending turn.
                            if (pressDeath)
                            {
                                fz = deadSta;
                            }
                            else if (turnFlag)
                            {
                                startTurn();
                            }
                        }
                        break;
                    case 1:
                        // The direction flips only once the turn animation ends, then walking
                        // restarts the other way.
                        if (mainSS.AnimeEndFlag)
                        {
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    MoveDirection = ObjectDirection.RIGHT;
                                    break;
                                case ObjectDirection.RIGHT:
                                    MoveDirection = ObjectDirection.LEFT;
                                    break;
                            }
                            startWalking();
                        }
                        break;
                    case 2:
                        // The hop rises and returns under gravity: on the floor vSpeed 2 falls by
                        // 0.125 per call, reaching 0 after 16 calls, and walking resumes once it
                        // is falling with floor contact; speed is capped at 6 either way, and the
                        // ceiling case uses the opposite signs.
                        if (roofWalk)
                        {
                            if (vSpeed > 0.0f && ((collHitFlag & 16) != 0))
                            {
                                vSpeed = 0.0f;
                                startWalking();
                            }
                            else
                            {
                                vSpeed += gravity;
                                if (vSpeed > -terminalVelocity)
                                {
                                    vSpeed = -terminalVelocity;
                                }
                            }
                        }
                        else
                        {
                            if (vSpeed < 0.0f && ((collHitFlag & 32) != 0))
                            {
                                vSpeed = 0.0f;
                                startWalking();
                            }
                            else
                            {
                                vSpeed -= gravity;
                                if (vSpeed < terminalVelocity)
                                {
                                    vSpeed = terminalVelocity;
                                }
                            }
                        }
                        break;
                    case 3:
                        // When the wind-up ends, the leap aims at baseY: 42 units toward the
                        // player when leaving the surface's open side, and 10 units through the
                        // surface itself with a small opening speed of 1 the other way, so 3.5 or
                        // -3.5 is used only for the long leap.
                        if (mainSS.AnimeEndFlag)
                        {
                            baseY = actionPosition.y;
                            if (pl.getPlayerPositon().y > actionPosition.y)
                            {
                                if (roofWalk)
                                {
                                    fz = 5;
                                    vSpeed = -1.0f;
                                    baseY += 10.0f;
                                }
                                else
                                {
                                    fz = 4;
                                    baseY += 42.0f;
                                    vSpeed = 3.5f;
                                }
                            }
                            else if (roofWalk)
                            {
                                fz = 4;
                                baseY -= 42.0f;
                                vSpeed = -3.5f;
                            }
                            else
                            {
                                fz = 5;
                                baseY -= 10.0f;
                                vSpeed = 1.0f;
                            }
                            // While leaping the sprite is drawn at the scroll system's front z,
                            // and the leap moves at walkSpeed in the facing direction.
                            zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
                            locMode = LocationMode.FLY;
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:
                                    mainSS.setAnime(jumpLId, 1, 0, Speed);
                                    hSpeed = -walkSpeed;
                                    break;
                                case ObjectDirection.RIGHT:
                                    mainSS.setAnime(jumpRId, 1, 0, Speed);
                                    hSpeed = walkSpeed;
                                    break;
                            }
                        }
                        break;
                    case 6:
                    case 7:
                        // States 6 and 7 share falling under gravity until the floor (or roof for
                        // ceiling walkers) is touched, which zeroes both speeds.
                        if (roofWalk)
                        {
                            if ((collHitFlag & 16) != 0)
                            {
                                vSpeed = 0.0f;
                                hSpeed = 0.0f;
                            }
                            else
                            {
                                vSpeed += gravity;
                                if (vSpeed > -terminalVelocity)
                                {
                                    vSpeed = -terminalVelocity;
                                }
                            }
                        }
                        else
                        {
                            if ((collHitFlag & 32) != 0)
                            {
                                vSpeed = 0.0f;
                                hSpeed = 0.0f;
                            }
                            else
                            {
                                vSpeed -= gravity;
                                if (vSpeed < terminalVelocity)
                                {
                                    vSpeed = terminalVelocity;
                                }
                            }
                        }
                        // State 6 lasts until the landing animation ends; walking resumes only in
                        // state 7 with vSpeed exactly 0, which a contact produces.
                        if (mainSS.AnimeEndFlag)
                        {
                            fz = 7;
                        }
                        if (fz == 7 && vSpeed == 0.0f)
                        {
                            startWalking();
                        }
                        break;
                }
                break;
            case LocationMode.FLY:
                // In FLY there are no floor, wall or roof checks; states 4 and 5 end when the
                // height crosses baseY. For a floor leap up from 3.5, the rise is about 47 units
                // before stopping, so the 42 mark is crossed on the way up.
                if(roofWalk)
                {
                    vSpeed += gravity;
                    if (vSpeed > -terminalVelocity)
                    {
                        vSpeed = -terminalVelocity;
                    }
                    switch (fz)
                    {
                        case 4:
                            if(actionPosition.y < baseY)
                            {
                                fz = 6;
                            }
                            break;
                        case 5:
                            if (actionPosition.y > baseY)
                            {
                                fz = 6;
                            }
                            break;
                    }

                }
                else
                {
                    vSpeed -= gravity;
                    if (vSpeed < terminalVelocity)
                    {
                        vSpeed = terminalVelocity;
                    }
                    switch (fz)
                    {
                        case 4:
                            if (actionPosition.y > baseY)
                            {
                                fz = 6;
                            }
                            break;
                        case 5:
                            if(actionPosition.y < baseY)
                            {
                                fz = 6;
                            }
                            break;
                    }
                }
                // On reaching baseY the landing animation plays, the mode returns to AIR so
                // collision resumes from the next call, and the draw offset is cleared.
                if(fz == 6)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(jumpEndLId, 1, 0, Speed);
                            break;
                        case ObjectDirection.RIGHT:
                            mainSS.setAnime(jumpEndRId, 1, 0, Speed);
                            break;
                    }
                    locMode = LocationMode.AIR;
                    zDrawOffset = 0.0f;
                }
                break;
        }

        // Any turn request not consumed on this pass is discarded here.
        forceTurn = false;

        return true;
    }

    public override void groundInit()
    {
        // Gravity 0.125 per call and terminal velocity -6 are written with floor signs; the
        // ceiling code negates them. width feeds the horizontal limit tests as a half width,
        // height the top test and the removal distance.
        gravity = 0.125f;
        terminalVelocity = -6.0f;
        width = 8;
        height = 10;
        ObjectVFlip = false;

        // The additive colour blend and initial colour set here match the values
        // resetActionCharacter restores on each reset.
        mainSS = SSContainers[0];
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);

        jumpLId = mainSS.getAnimeIndexNo("jumpL");
        jumpRId = mainSS.getAnimeIndexNo("jumpR");
        jumpPreLId = mainSS.getAnimeIndexNo("jumpLPre");
        jumpPreRId = mainSS.getAnimeIndexNo("jumpRPre");
        jumpEndLId = mainSS.getAnimeIndexNo("jumpLEnd");
        jumpEndRId = mainSS.getAnimeIndexNo("jumpREnd");
        deadId = mainSS.getAnimeIndexNo("deadL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        swordId = mainSS.getAnimeIndexNo("swordL");
        walkId = mainSS.getAnimeIndexNo("walkL");

        // The animation stays inactive until resetActionCharacter switches it on.
        mainSS.setAnimeActive(false);

        pl = sys.getPlayer();

        // With 1 HP, groundBack sends the enemy to its death state once HP drops below 1.
        nowHp = 1;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            // Attack power is recomputed only when the base reset succeeds.
            weaponAttackPower = getLevelModValue(baseSwordPower, hardestSwordPower);
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // Only a total reset restores HP; otherwise an enemy already at 0 HP is removed with
        // taskOut instead of respawning.
        if(total_reset)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                fz = 0;
                mainSS.setAnimeActive(true);
                mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);

                // For example Speed 2 gives a walking step of 0.5 per call.
                walkSpeed = 0.25f * Speed;

                Vector3 wVect;
                float landingHeight;

                if (roofWalk)
                {
                    wVect = startPosition;
                    switch (centerHeightMode)
                    {
                        case L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER:
                            wVect.y += centerHeightValue;
                            break;
                    }

                    locMode = LocationMode.AIR;
                    preLocMode = locMode;
                    hSpeed = 0;
                    vSpeed = 0;

                    switch (centerHeightMode)
                    {
                        case L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER:
                            wVect.y -= centerHeightValue;
                            break;
                    }
                    // MoveDirection must be set before startWalking or startFalling, which pick
                    // their animation and speed from it. A ceiling found above the start point
                    // snaps the enemy to it and starts walking; otherwise it starts falling toward
                    // the ceiling under reversed gravity.
                    MoveDirection = InitDirection;
                    if (checkRoof(ref wVect, 0, out landingHeight))
                    {
                        wVect.y += landingHeight;
                        startWalking();
                    }
                    else
                    {
                        startFalling();
                    }

                    // The position is written after the start call, which does not read it.
                    actionPosition = wVect;
                }
                else
                {
                    wVect = startPosition;
                    switch (centerHeightMode)
                    {
                        case L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER:
                            wVect.y += centerHeightValue;
                            break;
                    }

                    locMode = LocationMode.AIR;
                    preLocMode = locMode;
                    hSpeed = 0;
                    vSpeed = 0;

                    switch (centerHeightMode)
                    {
                        case L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER:
                            wVect.y -= centerHeightValue;
                            break;
                    }
                    // Floor walkers snap to a floor found from the start point and walk, or fall
                    // when none is found.
                    MoveDirection = InitDirection;
                    if (checkFloor(ref wVect, 0, out landingHeight))
                    {
                        wVect.y += landingHeight;
                        startWalking();
                    }
                    else
                    {
                        startFalling();
                    }

                    actionPosition = wVect;
                }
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
    /// The colour blend is released through mainSS before the reference is cleared, and the base
    /// cleanup runs last.
    /// </summary>
    public override void Final()
    {
        //---SSの処分
        mainSS.destroyColorBlend();
        mainSS = null;
        //--親処分
        base.Final();
    }
}
