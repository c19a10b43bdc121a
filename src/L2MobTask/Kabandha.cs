/*
 * Drives an enemy that crawls along the surfaces around it, rotating its transform to match each
 * one, and drops into a fall when it loses contact. resetActionCharacter and groundInit set up the
 * sprite, the sizes and the animation indices. groundFirst then runs a state machine keyed on
 * preLocMode, locMode, fz and walkMode. groundBack only sets a death state or a fall flag, which
 * the next groundFirst acts on. While crawling, locMode is FLY and walkMode 0 to 3 picks the
 * surface; each frame the four ray checks snap the body to it, detect corners and start a turn
 * that startTurn spreads over turnFlames frames. A fall ends in a landing animation, two rise
 * animations, a reversal of MoveDirection and a small jump, after which crawling resumes in
 * walkMode 2.
 */
using UnityEngine;
using L2Base;

namespace L2MobTask
{
    public class Kabandha : GroundCharacter
    {
        /// <summary>
        /// Body sprite, taken from SSContainers[0] in groundInit. Every animation, colour and
        /// animation-speed change goes through it, and Final drops the reference.
        /// </summary>
        SpriteStudioContainer bodySS;

        /// <summary>
        /// Crawl speed per frame before the environment factor, set to 0.2 × Speed on reset (0.2
        /// when Speed is 1). startWalking gives it a sign from walkMode and MoveDirection.
        /// </summary>
        float MoveSpeed;

        int actCnt;
        /// <summary>
        /// Animation indices looked up by name in groundInit. Each is the first of a facing pair,
        /// and the code adds 0 or 1 to pick the facing. walkMode is the surface being crawled: 0 at
        /// angle 180, 1 at -90, 2 at 0, 3 (and any other value) at 90. It also chooses the fallT…
        /// animation set (0) or the fallS… set (any other value).
        /// </summary>
        int fallSId, fallSendId, fallSupId, fallSup2Id, fallTId, fallTendId, fallTupId, fallTup2Id, turnId, deadId,
            walkId, walkMode;
        /// <summary>
        /// Current rotation in degrees about Vector3.back, and the rotation a turn heads for.
        /// During a turn angle can leave the -180..180 range (180 + 90 = 270). startWalking then
        /// resets it to the mode's own value, here -90, which is the same rotation.
        /// </summary>
        float angle, targetAngle;

        /// <summary>
        /// targetPos is where a turn ends; addPos is the per-frame step that carries actionPosition
        /// there over turnFlames frames. For a turn in place both points are equal, so addPos is
        /// zero.
        /// </summary>
        Vector3 targetPos, addPos;

        /// <summary>
        /// Per-frame rotation step of a turn; its sign decides which overshoot test in groundFirst
        /// ends the turn.
        /// </summary>
        float addAngle;

        /// <summary>
        /// Frames a turn lasts: round(30 / Speed) at reset, so 30 at Speed 1 and 43 at Speed 0.7.
        /// </summary>
        int turnFlames;

        /// <summary>
        /// Speeds before the environment factor; the end of groundFirst scales them into vSpeed and
        /// hSpeed. Positive baseVSpd is upward, since falling subtracts gravity from it and the
        /// jump starts at +3.
        /// </summary>
        float baseVSpd, baseHSpd;

        /// <summary>
        /// Half width and half height (8 each); a surface counts as touched when a ray hit is
        /// closer than these.
        /// </summary>
        float h_w, h_h;

        /// <summary>
        /// Set by groundBack after a hit while crawling outside walkMode 2. The next groundFirst
        /// starts a fall, and both start methods clear it.
        /// </summary>
        bool fallstart;

        /// <summary>
        /// Half extents for the box cast in checkMoveSpace: 6 × 6 × 1, two units inside h_w and
        /// h_h.
        /// </summary>
        Vector3 halfBox;

        public Kabandha()
        {
        }

        /// <summary>
        /// A total reset revives the enemy with 1 HP; a reset that finds nowHp at 0 or below
        /// removes the task with taskOut. When resetParameter succeeds, MoveSpeed and turnFlames
        /// are recomputed from Speed, and the crawler restarts in walkMode 2. It crawls if locMode
        /// is GROUND and otherwise falls.
        /// </summary>
        public override void resetActionCharacter(bool total_reset)
        {
            if (total_reset)
            {
                nowHp = 1;
            }
            if (nowHp > 0)
            {
                if (resetParameter())
                {
                    MoveSpeed = 0.2f * Speed;
                    turnFlames = (int)Mathf.Round(30 / Speed);
                    groundReset();
                    MoveDirection = InitDirection;
                    bodySS.setAnimeActive(true);
                    // Restores the colour groundInit set after it enabled additive blending.
                    bodySS.setColor(1, 0, 0, 0);
                    // walkMode must be set before startWalking or startFalling, which read it to
                    // pick speed, angle and animation.
                    walkMode = 2;
                    switch (locMode)
                    {
                        case LocationMode.GROUND:
                            startWalking();
                            break;
                        default:
                            startFalling();
                            break;
                    }
                    actCnt = 0;
                }
                else
                {
                    // resetParameter returned false, so the task removes itself instead of
                    // restarting.
                    taskOut();
                }

            }
            else
            {
                taskOut();
            }
        }

        /// <summary>
        /// Setup for a 16 × 16 body with half sizes of 8, gravity 0.25, one hit point, the player
        /// reference and additive colour blending on the body sprite. The animation indices fetched
        /// here must exist before any start method runs, because those methods only add 0 or 1 to
        /// them.
        /// </summary>
        public override void groundInit()
        {
            envCheck = true;
            width = 16;
            height = 16;
            h_w = 8;
            h_h = 8;
            
            // halfBox stays 2 units under h_w and h_h; its z extent of 1 is the box depth along
            // the z-axis cast in checkMoveSpace.
            halfBox.x = h_w - 2;
            halfBox.y = h_h - 2;
            halfBox.z = 1;

            setCenterHeightMode(1);
            gravity = 0.25f;
            base.nowHp = 1;

            resetParameter();
            pl = sys.getPlayer();
            bodySS = SSContainers[0];
            bodySS.setAnimeActive(true);

            bodySS.startColorBlend();
            bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            bodySS.setColor(1, 0, 0, 0);

            fallSId = bodySS.getAnimeIndexNo("fallSL");
            fallSendId = bodySS.getAnimeIndexNo("fallSendL");
            fallSupId = bodySS.getAnimeIndexNo("fallSupL");
            fallSup2Id = bodySS.getAnimeIndexNo("fallSup2L");
            fallTId = bodySS.getAnimeIndexNo("fallTL");
            fallTendId = bodySS.getAnimeIndexNo("fallTendL");
            fallTupId = bodySS.getAnimeIndexNo("fallTupL");
            fallTup2Id = bodySS.getAnimeIndexNo("fallTup2L");
            deadId = bodySS.getAnimeIndexNo("deadL");
            turnId = bodySS.getAnimeIndexNo("turnL");
            walkId = bodySS.getAnimeIndexNo("walkL");

            backUpStartPositon = startPosition;
        }

        /// <summary>
        /// Sets the signed crawl speed, body angle and walk animation for walkMode and
        /// MoveDirection. It then sets FLY with fz 0, so the next groundFirst takes the crawl
        /// branch. Example with MoveSpeed 0.2: walkMode 2 facing RIGHT gives baseHSpd -0.2 and
        /// angle 0, and walkMode 1 facing RIGHT gives baseVSpd -0.2 and angle -90. Any other facing
        /// flips the sign and uses walkId + 1.
        /// </summary>
        void startWalking()
        {
            int startId = walkId;

            fallstart = false;

            switch (walkMode)
            {
                case 0:
                    baseVSpd = 0;
                    if (MoveDirection == ObjectDirection.RIGHT)
                    {
                        baseHSpd = MoveSpeed;
                    }
                    else
                    {
                        startId++;
                        baseHSpd = -MoveSpeed;
                    }

                    angle = 180;
                    break;
                case 1:
                    baseHSpd = 0;
                    if (MoveDirection == ObjectDirection.RIGHT)
                    {
                        baseVSpd = -MoveSpeed;
                    }
                    else
                    {
                        startId++;
                        baseVSpd = MoveSpeed;
                    }
                    angle = -90;
                    break;
                case 2:
                    baseVSpd = 0;
                    if (MoveDirection == ObjectDirection.RIGHT)
                    {
                        baseHSpd = -MoveSpeed;
                    }
                    else
                    {
                        startId++;
                        baseHSpd = MoveSpeed;
                    }
                    angle = 0;


                    break;
                default:
                    baseHSpd = 0;
                    if (MoveDirection == ObjectDirection.RIGHT)
                    {
                        baseVSpd = MoveSpeed;
                    }
                    else
                    {
                        startId++;
                        baseVSpd = -MoveSpeed;
                    }
                    angle = 90;
                    break;
            }

            // fz 0 is the crawl sub-state of the FLY branch; fz 1 is a turn in progress, so this
            // also ends any turn.
            fz = 0;
            locMode = LocationMode.FLY;

            // Rotation is set straight from angle, replacing whatever partial rotation a turn
            // left.
            transform.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
            bodySS.setAnime(startId, 0, 0, Speed);

        }

        /// <summary>
        /// Stops all motion, straightens the body to angle 0 and switches to FALL, whose
        /// groundFirst branch then adds gravity. walkMode is left unchanged: 0 picks the fallT
        /// animation and any other value the fallS one. The same walkMode test later picks the
        /// landing and rise animations.
        /// </summary>
        void startFalling()
        {
            fallstart = false;
            int startId;
            switch (walkMode)
            {
                case 1:
                case 2:
                case 3:
                    startId = fallSId;
                    break;
                default:
                    startId = fallTId;
                    break;
            }

            if (MoveDirection != ObjectDirection.RIGHT)
            {
                startId++;
            }

            angle = 0;
            transform.localRotation = Quaternion.AngleAxis(0, Vector3.back);

            locMode = LocationMode.FALL;

            fz = 0;

            // Both the actual and the base speeds are zeroed, so the fall starts from rest
            // whatever the crawl direction was.
            vSpeed = baseVSpd = 0;
            hSpeed = baseHSpd = 0;
            bodySS.setAnime(startId, 0, 0, Speed);
        }

        /// <summary>
        /// Called from the crawl branch once a corner and its target are known. If the box at
        /// targetPos is clear, it freezes movement, plays the turn animation and splits the change
        /// in angle and position over turnFlames frames; otherwise the crawler falls.
        /// </summary>
        void startTurn()
        {
            // checkMoveSpace offsets the box by baseHSpd and baseVSpd, which still hold the old
            // mode's speeds here because they are zeroed only after this test.
            if (checkMoveSpace(ref targetPos))
            {

                int animeId = turnId;
                if (MoveDirection != ObjectDirection.RIGHT)
                {
                    animeId++;
                }
                fz = 1;
                // Chained assignments: vSpeed and baseHSpd both become 0, and so do hSpeed and
                // baseVSpd. During the turn only addPos moves the body.
                vSpeed = baseHSpd = 0;
                hSpeed = baseVSpd = 0;
                bodySS.setAnime(animeId, 0, 0, Speed);

                // Example with 30 frames: angle 0 to targetAngle 90 gives addAngle 3. A move from
                // (100, 50) to (96, 40) gives addPos (-4/30, -10/30) per frame.
                addAngle = (targetAngle - angle) / turnFlames;
                addPos.z = 0;
                addPos.x = (targetPos.x - actionPosition.x) / turnFlames;
                addPos.y = (targetPos.y - actionPosition.y) / turnFlames;

            }
            else
            {
                startFalling();
            }
        }

        /// <summary>
        /// Casts in direction 2 up to height + 8 (24). It reports contact when the hit lies within
        /// h_h (8) below actionPosition, or within h_h + 8 (16) with fit. Without fit, contact
        /// snaps y to hit.y + h_h; with fit, the x/y offset from moveFloorFix is added instead.
        /// Contact sets bit 32 of collHitFlag, which the crawl branch tests to detect losing this
        /// surface. Example: y 100 with a hit at 90 is 10 away, which counts as contact only with
        /// fit.
        /// </summary>
        bool checkKabandhaFloor(bool fit = false)
        {

            RaycastHit hit;
            if (L2Math.MyRayCast(ref actionPosition, 2, out hit, height + 8, true))
            {
                float dist;
                dist = actionPosition.y - hit.point.y;
                float fDist;
                if (fit)
                {
                    fDist = h_h + 8;
                    // With fit, lastRayHit takes the hit before the distance test, so it changes
                    // even when no contact is reported.
                    lastRayHit = hit;
                }
                else
                {
                    fDist = h_h;
                }
                if (dist < fDist)
                {
                    if (fit)
                    {
                        lastRayHit = hit;
                        Vector3 hitTemp;
                        // lastRayHit is updated before moveFloorFix and backUpLastHit run, and
                        // only the x and y of the returned offset are applied.
                        moveFloorFix(ref actionPosition, out hitTemp);
                        backUpLastHit();
                        actionPosition.x += hitTemp.x;
                        actionPosition.y += hitTemp.y;

                    }
                    else
                    {
                        actionPosition.y = hit.point.y + h_h;
                    }
                    collHitFlag |= 32;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of checkKabandhaFloor for direction 0: the distance is hit.y - actionPosition.y.
        /// Contact without fit snaps y to hit.y - h_h and sets bit 16.
        /// </summary>
        bool checkKabandhaRoof(bool fit = false)
        {

            RaycastHit hit;
            if (L2Math.MyRayCast(ref actionPosition, 0, out hit, height + 8, true))
            {
                float dist;
                dist = hit.point.y - actionPosition.y;
                float fDist;
                if (fit)
                {
                    fDist = h_h + 8;
                    lastRayHit = hit;
                }
                else
                {
                    fDist = h_h;
                }
                if (dist < fDist)
                {


                    if (fit)
                    {
                        lastRayHit = hit;
                        Vector3 hitTemp;
                        moveFloorFix(ref actionPosition, out hitTemp);
                        backUpLastHit();
                        actionPosition.x += hitTemp.x;
                        actionPosition.y += hitTemp.y;


                    }
                    else
                    {
                        actionPosition.y = hit.point.y - h_h;
                    }
                    collHitFlag |= 16;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Horizontal check in direction 1 with range width + 8 and thresholds h_w or h_w + 8. The
        /// distance is hit.x - actionPosition.x, and contact without fit snaps x to hit.x - h_w.
        /// Bit 4 is set whether or not fit is used.
        /// </summary>
        bool checkKabandhaRight(bool fit = false)
        {
            RaycastHit hit;
            if (L2Math.MyRayCast(ref actionPosition, 1, out hit, width + 8, true))
            {

                float dist;
                dist = hit.point.x - actionPosition.x;
                float fDist;
                if (fit)
                {
                    fDist = h_w + 8;
                    lastRayHit = hit;
                }
                else
                {
                    fDist = h_w;
                }
                if (dist < fDist)
                {


                    collHitFlag |= 4;
                    if (fit)
                    {
                        lastRayHit = hit;
                        Vector3 hitTemp;
                        moveFloorFix(ref actionPosition, out hitTemp);
                        backUpLastHit();
                        actionPosition.x += hitTemp.x;
                        actionPosition.y += hitTemp.y;
                    }
                    else
                    {
                        actionPosition.x = hit.point.x - h_w;
                    }


                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Direction 3 counterpart: the distance is actionPosition.x - hit.x, contact without fit
        /// snaps x to hit.x + h_w, and bit 8 is set.
        /// </summary>
        bool checkKabandhaLeft(bool fit = false)
        {

            RaycastHit hit;
            if (L2Math.MyRayCast(ref actionPosition, 3, out hit, width + 8, true))
            {

                float dist;
                dist = actionPosition.x - hit.point.x;
                float fDist;
                if (fit)
                {
                    fDist = h_w + 8;
                    lastRayHit = hit;
                }
                else
                {
                    fDist = h_w;
                }
                if (dist < fDist)
                {


                    if (fit)
                    {
                        lastRayHit = hit;
                        Vector3 hitTemp;
                        moveFloorFix(ref actionPosition, out hitTemp);
                        backUpLastHit();
                        actionPosition.x += hitTemp.x;
                        actionPosition.y += hitTemp.y;
                    }
                    else
                    {
                        actionPosition.x = hit.point.x + h_w;
                    }
                    collHitFlag |= 8;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Box-casts through the point one frame of base speed ahead of checkPos, lowered by
        /// halfBox.y, passing 8192u to MyBoxCast. It returns true only when the cast hits nothing.
        /// Example: checkPos (100, 50, 0) with baseHSpd -0.2 and baseVSpd 0 gives near (99.8, 44,
        /// 20) and far (99.8, 44, -100). Callers treat false as the signal to fall.
        /// </summary>
        bool checkMoveSpace(ref Vector3 checkPos)
        {
            RaycastHit hit;
            Vector3 near, far;

            near = checkPos;
            near.y -= halfBox.y;
            near.y += baseVSpd;
            near.x += baseHSpd;

            far = near;
            near.z += 20;
            far.z -= 100;

            if (L2Math.MyBoxCast(ref near, ref far, ref halfBox, out hit, true, 8192u))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Per-frame logic in a fixed order: limit flags first, then pending falls and death, then
        /// the branch for preLocMode, and last the environment factor that turns the base speeds
        /// into vSpeed and hSpeed. An early return skips that last step. After startFalling or a
        /// finished turn, vSpeed and hSpeed are then zero: startFalling zeroes them, and startTurn
        /// zeroed them when the turn began.
        /// </summary>
        public override bool groundFirst()
        {
            // Bit 4 of limitFlg with vOver greater than the body height removes the task outright.
            if ((limitFlg & 4) == 4)
            {
                if (vOver > height)
                {
                    taskOut();
                    return true;
                }
            }

            // Once fz is past DeadSTANo, nothing else runs, not even the speed update.
            if (fz > DeadSTANo)
            {
                return true;
            }

            // Bit 1 with positive baseVSpd: a jump is pushed back by vOver and continues, while
            // any other mode drops into a fall.
            if ((limitFlg & 1) == 1 && baseVSpd > 0)
            {
                switch (locMode)
                {
                    case LocationMode.JUMP:
                        actionPosition.y += vOver;
                        break;
                    default:
                        startFalling();
                        return true;
                }
            }

            // Bits 8 and 2 both shift x by hOver and start a fall.
            if ((limitFlg & 8) == 8)
            {
                actionPosition.x += hOver;
                startFalling();
                return true;
            }

            if ((limitFlg & 2) == 2)
            {
                actionPosition.x += hOver;
                startFalling();
                return true;
            }
            // fallstart comes from the previous groundBack. Unlike the limit cases this does not
            // return, so the preLocMode branch below still runs this frame.
            if (fallstart)
            {
                startFalling();
            }
            else if (fz == deadSta)
            {
                // fz reaches deadSta through groundBack; the increment keeps this test from
                // matching again, so kabandhaDead starts once.
                fz++;
                kabandhaDead();
                return true;
            }

            // The branch follows preLocMode. Where locMode differs inside a branch, as with FALL
            // and then GROUND, the code handles that change of mode.
            switch (preLocMode)
            {
                case LocationMode.FLY:

                    Vector3 check;
                    RaycastHit hit;

                    bool turnFlag = false;

                    // Cleared so that the bits tested below come only from this frame's checks.
                    collHitFlag = 0;

                    switch (fz)
                    {
                        // Crawling. Each walkMode and facing follows one pattern. If the first
                        // side check finds contact, the crawler turns in place onto that side.
                        // Otherwise the box cast must be clear or it falls. The surface it rides
                        // is then re-fitted, and if that contact is missing, a short ray from past
                        // the edge looks for the other face of the corner to turn around. If no
                        // face is found, it falls.
                        case 0:
          
                            switch (walkMode)
                            {
                                case 0:
                                    if (MoveDirection == ObjectDirection.RIGHT)
                                    {
                                        if (checkKabandhaLeft())
                                        {
                                            // Turn in place: targetPos stays at actionPosition, so
                                            // only the angle changes, from 180 to 90 into walkMode
                                            // 3.
                                            targetAngle = angle - 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 3;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                            checkKabandhaRight();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        // Fits against the roof (bit 16) with the wider reach. The
                                        // floor check snaps only when the floor is already within
                                        // h_h.
                                        checkKabandhaRoof(true);
                                        checkKabandhaFloor();
                                        if ((collHitFlag & 16) != 16)
                                        {
                                            check = actionPosition;
                                            check.y += h_h + 1;
                                            // The ray starts h_h + 1 above and reaches h_w + 2
                                            // (10). A hit puts the target h_w short of that face
                                            // and turns 180 + 90 = 270, which startWalking resets
                                            // to -90 for walkMode 1.
                                            if (L2Math.MyRayCast(ref check, 1, out hit, h_w + 2, true))
                                            {
                                                check.x = hit.point.x - h_w;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 1;
                                                targetAngle = angle + 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {

                                        // Mirror of the RIGHT case with the right and left checks
                                        // swapped and the turn angles negated.
                                        if (checkKabandhaRight())
                                        {
                                            targetAngle = angle + 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 1;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                            checkKabandhaLeft();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        checkKabandhaRoof(true);
                                        checkKabandhaFloor();
                                        if ((collHitFlag & 16) != 16)
                                        {

                                            check = actionPosition;
                                            check.y += h_h + 1;
                                            if (L2Math.MyRayCast(ref check, 3, out hit, h_w + 2, true))
                                            {
                                                check.x = hit.point.x + h_w;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 3;
                                                targetAngle = angle - 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }

                                    }
                                    break;

                                // Mode 1 (angle -90) rides the surface tested by
                                // checkKabandhaRight through fit bit 4, and uses the floor and
                                // roof checks as its first tests.
                                case 1:
                                    if (MoveDirection == ObjectDirection.RIGHT)
                                    {
                                        if (checkKabandhaFloor())
                                        {
                                            // Floor contact: turn in place from -90 to 0 into
                                            // walkMode 2.
                                            targetAngle = angle + 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 2;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                            checkKabandhaRoof();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        checkKabandhaRight(true);
                                        checkKabandhaLeft();

                                        if ((collHitFlag & 4) != 4)
                                        {
                                            check = actionPosition;
                                            check.x += h_w + 1;
                                            // Ray in direction 0 from h_w + 1 to the right; a hit
                                            // within h_h + 2 puts the target h_h below it. The
                                            // turn goes from -90 to -180, which startWalking
                                            // resets to 180 for walkMode 0.
                                            if (L2Math.MyRayCast(ref check, 0, out hit, h_h + 2, true))
                                            {
                                                check.y = hit.point.y - h_h;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 0;
                                                targetAngle = angle - 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Roof contact for the other facing: turn in place from
                                        // -90 to -180 into walkMode 0.
                                        if (checkKabandhaRoof())
                                        {
                                            targetAngle = angle - 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 0;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                            checkKabandhaFloor();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        checkKabandhaRight(true);
                                        checkKabandhaLeft();
                                        if ((collHitFlag & 4) != 4)
                                        {
                                            check = actionPosition;
                                            check.x += h_w + 1;
                                            if (L2Math.MyRayCast(ref check, 2, out hit, h_h + 2, true))
                                            {
                                                check.y = hit.point.y + h_h;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 2;
                                                targetAngle = angle + 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }

                                    }
                                    break;
                                // Mode 2 (angle 0) rides the surface below through fit bit 32;
                                // reset and the post-landing jump both use this mode. Its target
                                // angles are written as constants because angle is 0 here.
                                case 2:
                                    if (MoveDirection == ObjectDirection.RIGHT)
                                    {
                                        if (checkKabandhaLeft())
                                        {
                                            targetAngle = 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 3;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                            
                                            checkKabandhaRight();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        checkKabandhaFloor(true);
                                        checkKabandhaRoof();
                                        if ((collHitFlag & 32) != 32)
                                        {
                                            // The floor is lost, so a ray starting h_h + 2 below
                                            // looks in direction 1 for the face under the edge.
                                            // Example: at (100, 50) the check point is (100, 40);
                                            // a hit at x 104 makes targetPos (96, 40), and the
                                            // turn goes to walkMode 1 at -90.
                                            check = actionPosition;
                                            check.y -= h_h + 2;
                                            if (L2Math.MyRayCast(ref check, 1, out hit, h_w + 2, true))
                                            {
                                                check.x = hit.point.x - h_w;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 1;
                                                targetAngle = -90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {

                                        if (checkKabandhaRight())
                                        {
                                            targetAngle = -90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 1;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                             
                                            checkKabandhaLeft();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        checkKabandhaFloor(true);
                                        checkKabandhaRoof();
                                        if ((collHitFlag & 32) != 32)
                                        {
                                            check = actionPosition;
                                            check.y -= h_h + 2;
                                            // Same search as above in direction 3; a hit at x 96
                                            // from (100, 40) would make targetPos (104, 40) and
                                            // turn to walkMode 3 at 90.
                                            if (L2Math.MyRayCast(ref check, 3, out hit, h_w + 2, true))
                                            {
                                                check.x = hit.point.x + h_w;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 3;
                                                targetAngle = 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }

                                    }
                                    break;
                                // Mode 3 (angle 90) rides the surface tested by checkKabandhaLeft
                                // through fit bit 8; any walkMode outside 0 to 2 also lands here.
                                default:
                                    if (MoveDirection == ObjectDirection.RIGHT)
                                    {
                                        if (checkKabandhaFloor())
                                        {
                                            // 90 - 90 = 0: turn in place into walkMode 2.
                                            targetAngle = angle - 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 2;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                            checkKabandhaRoof();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }

                                        checkKabandhaLeft(true);
                                        checkKabandhaRight();

                                        if ((collHitFlag & 8) != 8)
                                        {
                                            check = actionPosition;
                                            check.x -= h_w + 1;
                                            // Ray in direction 0 from h_w + 1 to the left; a hit
                                            // turns 90 + 90 = 180 into walkMode 0, with the target
                                            // h_h below the hit.
                                            if (L2Math.MyRayCast(ref check, 0, out hit, h_h + 2, true))
                                            {
                                                check.y = hit.point.y - h_h;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 0;
                                                targetAngle = angle + 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (checkKabandhaRoof())
                                        {

                                            targetAngle = angle + 90;
                                            targetPos = actionPosition;
                                            turnFlag = true;
                                            walkMode = 0;
                                        }
                                        else if (checkMoveSpace(ref actionPosition))
                                        {
                                            checkKabandhaFloor();
                                        }
                                        else
                                        {
                                            startFalling();
                                            return true;
                                        }
                                        checkKabandhaFloor();
                                        checkKabandhaLeft(true);
                                        checkKabandhaRight();


                                        if ((collHitFlag & 8) != 8)
                                        {
                                            check = actionPosition;
                                            check.x -= h_w + 1;
                                            // Downward ray from the left of the body; a hit puts
                                            // the target h_h above it and turns 90 - 90 = 0 into
                                            // walkMode 2.
                                            if (L2Math.MyRayCast(ref check, 2, out hit, h_h + 2, true))
                                            {
                                                check.y = hit.point.y + h_h;
                                                targetPos = check;
                                                turnFlag = true;
                                                walkMode = 2;
                                                targetAngle = angle - 90;
                                            }
                                            else
                                            {
                                                startFalling();
                                                return true;
                                            }
                                        }

                                    }
                                    break;
                            }

                            // pressDeath is tested only here, after the surface checks, and wins
                            // over a turn found this frame.
                            if (pressDeath)
                            {
                                kabandhaDead();
                            }
                            else if (turnFlag)
                            {
                                startTurn();
                            }

                            break;
                        // Turn in progress: step the position and angle each frame, and finish
                        // when angle passes targetAngle. The finish snaps exactly to targetPos and
                        // targetAngle, so float error in the steps does not carry into the walk.
                        // Example: from 0 to 90 in steps of 3, the turn ends on the first step
                        // whose running sum exceeds 90.
                        case 1:
                            actionPosition.x += addPos.x;
                            actionPosition.y += addPos.y;
                            if (addAngle < 0)
                            {
                                angle += addAngle;
                                if (angle < targetAngle)
                                {
                                    angle = targetAngle;
                                    actionPosition = targetPos;
                                    startWalking();
                                    return true;
                                }
                            }
                            else
                            {
                                angle += addAngle;
                                if (angle > targetAngle)
                                {
                                    angle = targetAngle;
                                    actionPosition = targetPos;
                                    startWalking();
                                    return true;
                                }
                            }
                            transform.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
                            break;
                    }

                    break;
                // Jump from the landing sequence: gravity lowers baseVSpd each frame, down to
                // terminalVelocity. From 3 with gravity 0.25, the upward speed reaches zero after
                // 12 frames. On landing, crawling resumes in the walkMode set before the jump.
                case LocationMode.JUMP:

                    switch (locMode)
                    {
                        case LocationMode.JUMP:
                            baseVSpd -= gravity;
                            if (baseVSpd < terminalVelocity)
                            {
                                baseVSpd = terminalVelocity;
                            }
                            break;
                        case LocationMode.GROUND:
                            fz = 0;
                            baseVSpd = 0;
                            startWalking();
                            break;
                    }
                    break;
                // Landing sequence after a fall. fz 0 waits for the landing animation that the
                // FALL branch started, then plays the first rise animation. fz 1 waits for that,
                // reverses MoveDirection, plays the second rise animation and launches a
                // straight-up jump. Here facing RIGHT adds 1 to the base index, whereas the start
                // methods add 1 for the other facing.
                case LocationMode.GROUND:
                    switch (locMode)
                    {
                        case LocationMode.GROUND:
                            switch (fz)
                            {
                                case 0:
                                    if (bodySS.AnimeEndFlag)
                                    {
                                        int animeTemp = 0;
                                        if (MoveDirection == ObjectDirection.RIGHT)
                                        {
                                            animeTemp++;
                                        }
                                        switch (walkMode)
                                        {
                                            case 0:
                                                animeTemp += fallTupId;
                                                break;
                                            default:
                                                animeTemp += fallSupId;
                                                break;
                                        }
                                        bodySS.setAnime(animeTemp, 1, 0, Speed);
                                        fz = 1;
                                    }
                                    break;
                                case 1:
                                    if (bodySS.AnimeEndFlag)
                                    {
                                        int animeTemp = 0;
                                        if (MoveDirection == ObjectDirection.RIGHT)
                                        {
                                            animeTemp++;
                                            // The +1 comes from the facing before it is reversed.
                                            MoveDirection = ObjectDirection.LEFT;
                                        }
                                        else
                                        {
                                            MoveDirection = ObjectDirection.RIGHT;
                                        }
                                        switch (walkMode)
                                        {
                                            case 0:
                                                animeTemp += fallTup2Id;
                                                break;
                                            default:
                                                animeTemp += fallSup2Id;
                                                break;
                                        }
                                        bodySS.setAnime(animeTemp, 1, 0, Speed);
                                        fz = 0;
                                        locMode = LocationMode.JUMP;

                                        gravity = 0.25f;
                                        baseHSpd = 0;
                                        // Launch values for the JUMP branch: 3 up, no horizontal
                                        // speed, and gravity restored to the groundInit value.
                                        baseVSpd = 3;
                                        // walkMode changes only after the rise animation was
                                        // chosen, so that animation still follows the walkMode the
                                        // fall began in.
                                        walkMode = 2;
                                    }
                                    break;
                            }
                            
                            break;
                        default:
                            break;
                    }
                    break;
                // Falling speeds up downward by gravity until it reaches terminalVelocity. On
                // reaching GROUND, the landing animation is chosen by the same walkMode test as
                // the fall animation, and fz returns to 0 for the first phase of the landing
                // sequence.
                case LocationMode.FALL:
                    switch (locMode)
                    {
                        case LocationMode.GROUND:
                            int temp = 0;
                            if (MoveDirection == ObjectDirection.RIGHT)
                            {
                                temp++;
                            }
                            switch (walkMode)
                            {
                                case 0:
                                    temp += fallTendId;
                                    break;
                                default:
                                    temp += fallSendId;
                                    break;
                            }
                            baseVSpd = 0;
                            bodySS.setAnime(temp, 1, 0, Speed);
                            fz = 0;
                            break;
                        default:
                            baseVSpd -= gravity;
                            if (baseVSpd < terminalVelocity)
                            {
                                baseVSpd = terminalVelocity;
                            }
                            break;
                    }


                    break;
                default:
                    break;
            }

            // Environment factor: 0.6 in MAGMA, 0.7 in WATER, otherwise 1. Speed is overwritten
            // with it and the animation speed follows. MoveSpeed and turnFlames, derived from
            // Speed on reset, are not recomputed here. Example: baseHSpd -0.2 in WATER gives
            // hSpeed -0.14.
            float envRate = 1;

            switch (envMode)

            {
                case EnvironmentalMode.MAGMA:
                    envRate = 0.6f;
                    break;
                case EnvironmentalMode.WATER:
                    envRate = 0.7f;
                    break;
            }

            if (Speed != envRate)
            {
                Speed = envRate;
                bodySS.changeAnimeSpeed(Speed);
            }

            vSpeed = baseVSpd * envRate;
            hSpeed = baseHSpd * envRate;

            return true;
        }

        /// <summary>
        /// Calls taskDead, then sets motion for the death: a grounded body loses its horizontal
        /// speed and any other body switches to FALL. Outside GROUND, baseHSpd is left as it was,
        /// so a body killed while crawling sideways keeps that drift while falling. The death
        /// animation is deadId, or deadId + 1 when not facing RIGHT.
        /// </summary>
        void kabandhaDead()
        {
            taskDead();
            switch (locMode)
            {
                case LocationMode.GROUND:
                    baseHSpd = 0;
                    break;
                default:
                    locMode = LocationMode.FALL;
                    break;
            }

            if (MoveDirection == ObjectDirection.RIGHT)
            {
                bodySS.setAnime(deadId, 1, 0, Speed);
            }
            else
            {
                bodySS.setAnime(deadId + 1, 1, 0, Speed);
            }
        }

        /// <summary>
        /// Only sets state for the next groundFirst: nowHp below 1 moves fz to deadSta, and a hit
        /// while crawling in any mode but 2 sets fallstart. Nothing changes once fz has reached
        /// deadSta.
        /// </summary>
        public override bool groundBack()
        {
            if (fz < deadSta)
            {

                if (nowHp < 1)
                {
                    fz = deadSta;
                }
                else if (somethingHit && locMode == LocationMode.FLY && walkMode != 2)
                {
                    fallstart = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Drops the sprite container reference, then runs the base cleanup.
        /// </summary>
        public override void Final()
        {
            bodySS = null;

            base.Final();
        }
    }
}
