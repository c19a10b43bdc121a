/*
 * A boss that crosses the view from wall to wall, changing height on each crossing and firing
 * lasers while it travels. groundFirst runs a state machine in fz. In state 0 it moves and eases
 * toward targetY. A wall contact switches to state 1, where it pauses for freezFrame frames.
 * startWalk then plays a turn and picks the next height. Cases 1024 to 1026 play a death flash and
 * fade. The wall and roof probes treat a downward-moving object as ice: setIceHit breaks it, and
 * ActionCharacterBack turns that into 40 damage.
 */
using L2Base;
using L2MobTask;
public class Tezcatlipoca : L2MobTask.GroundCharacter
{
    /// <summary>
    /// resetParameter derives beamPow from this and hardestBeamPower through getLevelModValue, and
    /// resetActionCharacter hands beamPow to both lasers.
    /// </summary>
    public int baseBeamPower = 16;
    public int hardestBeamPower = -1;
    int beamPow;
    /// <summary>
    /// Source values for freezFrame, the number of frames the boss stays pressed against a wall in
    /// state 1 before it turns.
    /// </summary>
    public int baseFreezFrame = 20;
    public int hardestFreezFrame = -1;
    int freezFrame;
    /// <summary>
    /// hardMode is on when the current game level has reached this value, and then both lasers fire
    /// on every crossing instead of one.
    /// </summary>
    public int hardModeDifficulty;
    SpriteStudioContainer mainSS;
    int deadId;
    int walkId;
    int turnId;
    int pushId;
    int count = 0;
    bool hardMode;
    float moveSpd = 0f;
    float vSpd;
    /// <summary>
    /// Position in the repeating 0, 1, 2, 3 height cycle, which startWalk maps onto floorY entries.
    /// </summary>
    int floorPos;
    UnityEngine.GameObject beamJoint1 = null;
    UnityEngine.GameObject beamJoint2 = null;
    LaserBaseScript frontLaser = null;
    LaserBaseScript backLaser = null;
    /// <summary>
    /// Set by setIceHit during a collision probe, turned into damage by ActionCharacterBack, and
    /// cleared again in groundBack.
    /// </summary>
    bool iceHit = false;
    /// <summary>
    /// Captured when the ice is detected: x is midway between the boss and the ice, y is the boss's
    /// top, and z is the boss's depth.
    /// </summary>
    UnityEngine.Vector3 icehitPos;
    public TezcacliptField iceField;
    /// <summary>
    /// Three target heights built in groundInit. floorY[2] is 50 above the view's bottom limit and
    /// each earlier entry adds 80, so a bottom limit of 0 gives {210, 130, 50}.
    /// </summary>
    float[] floorY = null;
    float targetY = 0f;
    /// <summary>
    /// True only while the boss travels at full speed toward a wall, and only then does a wall
    /// contact stop it. startWalk clears it so the turn phase cannot trigger another push.
    /// </summary>
    bool wallHitOn = false;
    public UnityEngine.GameObject laserSEPrefab = null;
    EnvSEPlayer laserSe;
    public Tezcatlipoca()
    {
    }
    /// <summary>
    /// Starts the turn away from the wall just hit and chooses the next height. fz returns to 0,
    /// where the turn end re-arms speed and lasers.
    /// </summary>
    void startWalk()
    {
        // The turn animation matches the side that was hit, and right-facing variants are the left
        // id plus one.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
                break;
        }
        // Steps the cycle 0→1→2→3→0, so the heights visited are floorY[0], [1], [2], [1] and then
        // back to [0].
        floorPos = floorPos > 2 ? 0 : floorPos + 1;
        switch (floorPos)
        {
            case 0:
                targetY = floorY[0];
                break;
            case 1:
            case 3:
                targetY = floorY[1];
                break;
            default:
                targetY = floorY[2];
                break;
        }
        // Sets off toward the new height at full vertical speed, and groundFirst slows it near the
        // target.
        if (actionPosition.y < targetY)
        {
            vSpeed = vSpd;
        }
        else
        {
            vSpeed = -vSpd;
        }
        // Horizontal speed and lasers are restored only when the turn animation ends in state 0.
        wallHitOn = false;
        fz = 0;
    }
    /// <summary>
    /// Records an ice strike found by a collision probe: it breaks the ice object found among the
    /// hit's parents and stores the effect position. The damage is applied later in
    /// ActionCharacterBack.
    /// </summary>
    void setIceHit()
    {
        iceHit = true;
        TezcatlipocaIce ti = lastRayHit.transform.gameObject.GetComponentInParent<TezcatlipocaIce>();
        ti.iceBreak();
        icehitPos.z = actionPosition.z;
        icehitPos.x = (actionPosition.x + ti.getActionPosition().x) * 0.5f;
        icehitPos.y = actionPosition.y + height;
    }
    /// <summary>
    /// A roof hit on an object whose MoveObjectTester reports a downward move vector is recorded as
    /// an ice hit and reported as no roof, so the ice does not stop the boss. Other results pass
    /// through unchanged.
    /// </summary>
    protected override bool checkRoof(ref UnityEngine.Vector3 basePos, float distance, out float result)
    {
        if (base.checkRoof(ref basePos, distance, out result))
        {
            MoveObjectTester mot = lastRayHit.transform.gameObject.GetComponent<MoveObjectTester>();
            if (mot != null)
            {
                if (mot.getMoveVect().y < 0f)
                {
                    setIceHit();
                    return false;
                }
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Replaces the base probe with a thin box cast that sweeps left from just inside the body,
    /// reaching the move distance plus one unit past the left edge. result is the hit x minus the
    /// left edge x.
    /// </summary>
    protected override bool checkLeftWall(ref UnityEngine.Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {
        result = 0f;
        UnityEngine.Vector3 bpos = basePos;
        float hw = width * 0.5f;
        float wPos = bpos.x - hw;
        hw += System.Math.Abs(distance);
        UnityEngine.Vector3 tpos;
        UnityEngine.Vector3 rectSize;
        rectSize.x = 0.1f;
        rectSize.z = 1f;
        rectSize.y = height * 0.5f;
        // With groundCheck on a body taller than 15, the box sits 14 units up and its half-height
        // shrinks by 7. With height 20 that is a box around y+14 with rectSize.y 3.
        if (groundCheck)
        {
            if (height > 15f)
            {
                bpos.y += 14f;
                rectSize.y -= 7f;
            }
            else
            {
                // For shorter bodies the band is centered 0.5 below mid height, with rectSize.y
                // 0.5.
                bpos.y += height * 0.5f - 0.5f;
                rectSize.y = 0.5f;
            }
        }
        else
        {
            // Without groundCheck the box is centered 0.5 below mid height, and for bodies taller
            // than 4 its half-height is reduced by 2.
            bpos.y += height * 0.5f - 0.5f;
            if (height > 4f)
            {
                rectSize.y -= 2f;
            }
        }
        bpos.x -= distance;
        // hw is half the width plus |distance|, so the cast ends hw + 1 beyond the offset point
        // and starts 0.5 on the inner side of it.
        tpos.x = bpos.x - hw - 1f;
        tpos.y = bpos.y;
        tpos.z = bpos.z;
        bpos.x += 0.5f;
        // A hit on a downward-moving object becomes an ice hit and is reported as no wall, before
        // result is ever set.
        if (L2Math.MyBoxCast(ref bpos, ref tpos, ref rectSize,
            out lastRayHit, true, 0x2000u))
        {
            MoveObjectTester mot = lastRayHit.transform.gameObject.GetComponent<MoveObjectTester>();
            if (mot != null)
            {
                if (mot.getMoveVect().y < 0f)
                {
                    setIceHit();
                    return false;
                }
            }
            // Signed distance from the body's left edge to the point that was hit.
            result = lastRayHit.point.x - wPos;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Mirror of checkLeftWall: the box is cast rightward from 0.5 left of the offset point, and
    /// result is measured from the right edge.
    /// </summary>
    protected override bool checkRightWall(ref UnityEngine.Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {
        result = 0f;
        UnityEngine.Vector3 bpos = basePos;
        float hw = width * 0.5f;
        float wPos = bpos.x + hw;
        hw += System.Math.Abs(distance);
        UnityEngine.Vector3 tpos;
        UnityEngine.Vector3 rectSize;
        rectSize.x = 0.1f;
        rectSize.z = 1f;
        rectSize.y = height * 0.5f;
        if (groundCheck)
        {
            if (height > 15f)
            {
                bpos.y += 14f;
                rectSize.y -= 7f;
            }
            else
            {
                bpos.y += height * 0.5f - 0.5f;
                rectSize.y = 0.5f;
            }
        }
        else
        {
            bpos.y += height * 0.5f - 0.5f;
            if (height > 4f)
            {
                rectSize.y -= 2f;
            }
        }
        bpos.x -= distance;
        tpos.x = bpos.x + hw + 1f;
        tpos.y = bpos.y;
        tpos.z = bpos.z;
        bpos.x -= 0.5f;
        if (L2Math.MyBoxCast(ref bpos, ref tpos, ref rectSize,
            out lastRayHit, true, 0x2000u))
        {
            MoveObjectTester mot = lastRayHit.transform.gameObject.GetComponent<MoveObjectTester>();
            if (mot != null)
            {
                if (mot.getMoveVect().y < 0f)
                {
                    setIceHit();
                    return false;
                }
            }
            result = lastRayHit.point.x - wPos;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Per-frame state update. After the state runs, the animation is forced to update and any
    /// laser start chosen this frame is carried out.
    /// </summary>
    public override bool groundFirst()
    {
        // Set in state 0 only on the frame a turn ends: 1 when now heading right, 2 when heading
        // left, and 0 means no laser change.
        byte laserOnMode = 0;
        switch (fz)
        {
            case 0:
                // The turn ends here: this flips MoveDirection, starts the walk animation at full
                // speed toward the far wall, and re-arms the wall check.
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            MoveDirection = ObjectDirection.RIGHT;
                            mainSS.setAnime(walkId + 1, 0, 0, Speed);
                            laserOnMode = 1;
                            wallHitOn = true;
                            hSpeed = moveSpd;
                            break;
                        default:
                            MoveDirection = ObjectDirection.LEFT;
                            mainSS.setAnime(walkId, 0, 0, Speed);
                            laserOnMode = 2;
                            wallHitOn = true;
                            hSpeed = -moveSpd;
                            break;
                    }
                }
                // This local height shadows the field. It is the remaining distance to targetY,
                // positive when the target lies above.
                float height = targetY - actionPosition.y;
                // Within 10 units of the target the vertical speed eases by a quarter of vSpd per
                // frame, but never below that quarter, and an overshoot snaps to targetY and
                // stops. With vSpd 4 a descent goes -4, -3, -2, -1 and stays at -1 until the
                // target is passed.
                float accelY = 0.25f * vSpd;
                if (vSpeed < 0f)
                {
                    if (height > -10f)
                    {
                        if (height > 0f)
                        {
                            vSpeed = 0f;
                            actionPosition.y = targetY;
                        }
                        else
                        {
                            vSpeed += accelY;
                            if (vSpeed > -accelY)
                            {
                                vSpeed = -accelY;
                            }
                        }
                    }
                }
                else
                {
                    if (height < 10f)
                    {
                        if (height < 0f)
                        {
                            vSpeed = 0f;
                            actionPosition.y = targetY;
                        }
                        else
                        {
                            vSpeed -= accelY;
                            if (vSpeed < accelY)
                            {
                                vSpeed = accelY;
                            }
                        }
                    }
                }
                // A wall counts only while wallHitOn is set and only on the side of travel: bit 8
                // is tested when moving left, bit 4 when moving right.
                if (wallHitOn)
                {
                    if (hSpeed < 0f)
                    {
                        if ((collHitFlag & 8) != 0)
                        {
                            // On impact it shakes the screen and the ice field, stops both lasers
                            // and the loop sound, and holds the push pose in state 1.
                            setScreenShakeOrder(-5f, 0f, 0.7f);
                            playSE(159, 1f, 1f);
                            MoveDirection = ObjectDirection.LEFT;
                            mainSS.setAnime(pushId, 0, 0, Speed);
                            fz = 1;
                            hSpeed = 0f;
                            vSpeed = 0f;
                            count = 0;
                            iceField.shakeField();
                            frontLaser.shotStop();
                            backLaser.shotStop();
                            laserSe.removeLoop();
                        }
                    }
                    else
                    {
                        if ((collHitFlag & 4) != 0)
                        {
                            setScreenShakeOrder(5f, 0f, 0.7f);
                            playSE(159, 1f, 1f);
                            MoveDirection = ObjectDirection.RIGHT;
                            mainSS.setAnime(pushId + 1, 0, 0, Speed);
                            fz = 1;
                            count = 0;
                            hSpeed = 0f;
                            vSpeed = 0f;
                            iceField.shakeField();
                            frontLaser.shotStop();
                            backLaser.shotStop();
                            laserSe.removeLoop();
                        }
                    }
                }
                else
                {
                    // During the turn, MoveDirection still names the wall side, so the boss
                    // accelerates away from it by 3.5% of moveSpd per frame, up to moveSpd. With
                    // moveSpd 3 that is 0.105 per frame, capped after about 29 frames.
                    switch (MoveDirection)
                    {
                        case ObjectDirection.RIGHT:
                            hSpeed -= moveSpd * 0.035f;
                            if (hSpeed < -moveSpd)
                            {
                                hSpeed = -moveSpd;
                            }
                            break;
                        default:
                            hSpeed += moveSpd * 0.035f;
                            if (hSpeed > moveSpd)
                            {
                                hSpeed = moveSpd;
                            }
                            break;
                    }
                }
                break;
            case 1:
                // With freezFrame 20, startWalk runs on the 21st frame, when count reaches 21.
                count++;
                if (count > freezFrame)
                {
                    startWalk();
                }
                break;
            // First death step: it flashes the damage color, plays the death animation as a
            // completion animation, stops moving and silences the lasers and their sound.
            case 1024:
                changeEnemyDamageColor();
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setCompletionAnime(deadId, 0, 20, 1f);
                        break;
                    default:
                        mainSS.setCompletionAnime(deadId + 1, 0, 20, 1f);
                        break;
                }
                hSpeed = 0f;
                vSpeed = 0f;
                frontLaser.shotStop();
                backLaser.shotStop();
                laserSe.removeLoop();
                fz++;
                break;
            case 1025:
                recoverEnemyDamageColor();
                // Once that animation ends, it clears the tint and holds the death pose.
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setColor(1f, 0f, 0f, 0f);
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(deadId, 1, 0, 1f);
                            break;
                        default:
                            mainSS.setAnime(deadId + 1, 1, 0, 1f);
                            break;
                    }
                    fz++;
                }
                break;
            case 1026:
                // Alpha drops 0.016 per frame while the added color rises 0.02 per frame up to 1.
                // Starting from alpha 1, the task ends on about the 63rd frame, the first time
                // alpha falls below 0.
                float alp = mainSS.alpha;
                alp -= 0.016f;
                if (alp < 0f)
                {
                    taskDead();
                    taskOut();
                }
                else
                {
                    float dred = mainSS.red;
                    dred += 0.02f;
                    if (dred > 1f)
                    {
                        dred = 1f;
                    }
                    mainSS.setColor(alp, dred, dred, dred);
                }
                break;
        }
        // Runs after every state, so animation changes made this frame are applied before any
        // laser is started.
        mainSS.forceUpdate();
        // Heading right starts the front laser, heading left the back laser, and hard mode starts
        // both. The loop sound is stopped, its loop re-enabled and played from the start on each
        // crossing.
        switch (laserOnMode)
        {
            case 1:
                frontLaser.shotStart();
                if (hardMode)
                {
                    backLaser.shotStart();
                }
                laserSe.stop(false);
                laserSe.recoverLoop();
                laserSe.play(0, 0);
                break;
            case 2:
                backLaser.shotStart();
                if (hardMode)
                {
                    frontLaser.shotStart();
                }
                laserSe.stop(false);
                laserSe.recoverLoop();
                laserSe.play(0, 0);
                break;
        }
        return true;
    }
    /// <summary>
    /// Applies this frame's hits. Ice strikes deal damage here, while entries in the hit list only
    /// spawn hit, crush or guard effects and set backHit when struck from behind.
    /// </summary>
    public override bool ActionCharacterBack()
    {
        // While any of bits 0x0E of eventActiveFlg is set, hits are ignored and groundBack is
        // skipped, so a pending iceHit stays set.
        if ((eventActiveFlg & 0x0E) != 0)
        {
            return true;
        }
        // Color changes are suppressed while the system stop flag is set.
        bool cecFlag = true;
        if (sys.checkSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
        {
            cecFlag = false;
        }
        backHit = false;
        // Two weight counters alternate each frame, and the one now selected restarts from 0.
        recordWeightTarget ^= 1;
        weightCount[recordWeightTarget] = 0;
        if (nowHp > 0)
        {
            if (pressDeath)
            {
                pressDeathEffect();
                return groundBack();
            }
            else
            {
                UnityEngine.GameObject dmgEffect;
                if (iceHit)
                {
                    iceHit = false;
                    // Each ice strike costs 40 of the 120 hit points set at reset, so the third
                    // strike drops them to 0. Both lasers stop on impact.
                    nowHp -= 40;
                    frontLaser.shotStop();
                    backLaser.shotStop();
                    if (nowHp < 1)
                    {
                        nowHp = 0;
                        dmgEffect = CrushEffect;
                    }
                    else
                    {
                        if (cecFlag)
                        {
                            changeEnemyDamageColor();
                        }
                        setHitStop(HitStopFrames);
                        dmgEffect = HitEffect;
                    }
                    UnityEngine.Vector3 pos;
                    pos.x = icehitPos.x;
                    pos.y = icehitPos.y;
                    pos.z = actionPosition.z - 0.1f;
                    if (zDrawOffset != 0f)
                    {
                        pos.z += zDrawOffset;
                    }
                    // The effect faces the side the ice was on, and backHit is set when that side
                    // is behind the current facing.
                    UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(dmgEffect, pos, UnityEngine.Quaternion.identity);
                    AbstractEffectBase aeb = go.GetComponent<AbstractEffectBase>();
                    if (aeb != null)
                    {
                        if (pos.x > actionPosition.x)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                backHit = true;
                            }
                            aeb.setEffectParameter(ObjectDirection.RIGHT, unstoppable);
                        }
                        else
                        {
                            if (MoveDirection == ObjectDirection.RIGHT)
                            {
                                backHit = true;
                            }
                            aeb.setEffectParameter(ObjectDirection.LEFT, unstoppable);
                        }
                    }
                }
                else
                {
                    recoverEnemyDamageColor();
                }
                // Only the first DAMAGE entry once hit points are at 0 gets the crush effect, and
                // later entries in the same frame use the normal hit effect.
                bool flag = true;
                for (int i = 0; i < hitResCount; i++)
                {
                    switch (hitElmList[i])
                    {
                        case HitResponseType.DAMAGE:
                            if (nowHp < 1)
                            {
                                if (flag)
                                {
                                    dmgEffect = CrushEffect;
                                    flag = false;
                                }
                                else
                                {
                                    dmgEffect = HitEffect;
                                }
                            }
                            else
                            {
                                dmgEffect = HitEffect;
                            }
                            break;
                        case HitResponseType.EL_GUARD:
                            dmgEffect = GuardEffect;
                            if (cecFlag)
                            {
                                changeEnemyNoDamageColor();
                            }
                            break;
                        case HitResponseType.GUARD:
                            dmgEffect = GuardEffect;
                            break;
                        default:
                            dmgEffect = null;
                            break;
                    }
                    if (dmgEffect != null)
                    {
                        UnityEngine.Vector2 hitPos;
                        getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect, out hitPos);
                        UnityEngine.Vector3 pos;
                        pos.x = hitPos.x;
                        pos.y = hitPos.y;
                        pos.z = actionPosition.z - 0.1f;
                        if (zDrawOffset != 0f)
                        {
                            pos.z += zDrawOffset;
                        }
                        UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(dmgEffect, pos, UnityEngine.Quaternion.identity);
                        AbstractEffectBase aeb = go.GetComponent<AbstractEffectBase>();
                        if (aeb != null)
                        {
                            // Direction is judged from the effect position against the center of
                            // the boss's own hit rectangle.
                            if (pos.x > hitresList[i].Myrect.center.x)
                            {
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    backHit = true;
                                }
                                aeb.setEffectParameter(ObjectDirection.RIGHT, unstoppable);
                            }
                            else
                            {
                                if (MoveDirection == ObjectDirection.RIGHT)
                                {
                                    backHit = true;
                                }
                                aeb.setEffectParameter(ObjectDirection.LEFT, unstoppable);
                            }
                        }
                    }
                }
            }
        }
        return groundBack();
    }
    /// <summary>
    /// Clears the ice flag and, once hit points are gone, moves any state below deadSta to deadSta.
    /// States already at or past deadSta are left alone.
    /// </summary>
    public override bool groundBack()
    {
        iceHit = false;
        if ((fz < deadSta) && (nowHp < 1))
        {
            fz = deadSta;
        }
        return true;
    }
    /// <summary>
    /// One-time setup: the 40 by 20 body, an additive blend with zero added color, an inactive
    /// animation until reset, the laser joints and animation ids, the lasers, floor heights and the
    /// sound player. nowHp is set to 1 so the first reset treats the boss as alive.
    /// </summary>
    public override void groundInit()
    {
        width = 40f;
        height = 20f;
        gravity = 0.125f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        mainSS.setAnimeActive(false);
        beamJoint1 = mainSS.getPartsJointObject("joint1");
        beamJoint2 = mainSS.getPartsJointObject("joint2");
        walkId = mainSS.getAnimeIndexNo("walkL");
        deadId = mainSS.getAnimeIndexNo("deadL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        pushId = mainSS.getAnimeIndexNo("pushL");
        // The first LaserBaseScript among the children becomes the front laser and the second the
        // back laser, so two must exist.
        LaserBaseScript[] lbs = gameObject.GetComponentsInChildren<LaserBaseScript>();
        frontLaser = lbs[0];
        backLaser = lbs[1];
        floorY = new float[] { 0, 0, myView.LimitBottom + 50f };
        floorY[1] = floorY[2] + 80f;
        floorY[0] = floorY[1] + 80f;
        // The laser sound player is instantiated from laserSEPrefab as a child of the boss.
        laserSe = UnityEngine.GameObject.Instantiate(laserSEPrefab, gameObject.transform).GetComponent<EnvSEPlayer>();
        laserSe.forceInit();
        nowHp = 1;
    }
    /// <summary>
    /// Recomputes beam power and pause length from the level after the base reset succeeds. A false
    /// result makes resetActionCharacter call taskOut.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            beamPow = getLevelModValue(baseBeamPower, hardestBeamPower);
            freezFrame = getLevelModValue(baseFreezFrame, hardestFreezFrame);
            return true;
        }
        return false;
    }
    /// <summary>
    /// A total reset revives the boss, while a dead boss on a partial reset, or a failed
    /// resetParameter, leaves through taskOut.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            nowHp = 1;
        }
        laserSe.stop(false);
        if (nowHp > 0)
        {
            if (resetParameter())
            {
                maxHp = 120;
                nowHp = 120;
                fz = 0;
                hSpeed = 0f;
                vSpeed = 0f;
                mainSS.setColor(1f, 0f, 0f, 0f);
                mainSS.setAnimeActive(true);
                // Starts in JUMP location mode.
                preLocMode = locMode = LocationMode.JUMP;
                mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                mainSS.setColor(1f, 0f, 0f, 0f);
                moveSpd = 3f * Speed;
                // It enters from just outside the side it faces away from: facing left, it starts
                // 10 past the right limit and moves left. At Speed 1, moveSpd is 3 and vSpd is 4.
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        actionPosition.x = myView.LimitRight + 10f;
                        hSpeed = -moveSpd;
                        mainSS.setAnime(walkId, 0, 0, Speed);
                        break;
                    default:
                        actionPosition.x = myView.LimitLeft - 10f;
                        hSpeed = moveSpd;
                        mainSS.setAnime(walkId + 1, 0, 0, Speed);
                        break;
                }
                // Begins 40 above the top limit and descends at vSpd toward floorY[0], the first
                // height of the cycle.
                actionPosition.y = myView.LimitTop + 40f;
                vSpd = 4f * Speed;
                vSpeed = -vSpd;
                floorPos = 0;
                targetY = floorY[0];
                iceField.resetIceField();
                // Hard mode applies once the current level has reached hardModeDifficulty.
                hardMode = hardModeDifficulty <= nowGameLevel;
                frontLaser.setLaserParameter(12f, beamPow, true, beamJoint1);
                backLaser.setLaserParameter(12f, beamPow, true, beamJoint2);
                // Armed from the start, so the first wall reached triggers the push, and no laser
                // fires until the first turn completes.
                wallHitOn = true;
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
    /// Stops the laser sound, drops references and releases the color blend before the base
    /// cleanup.
    /// </summary>
    public override void Final()
    {
        laserSe.stop(true);
        laserSe = null;
        mainSS.destroyColorBlend();
        mainSS = null;
        beamJoint1 = null;
        beamJoint2 = null;
        base.Final();
    }
}
