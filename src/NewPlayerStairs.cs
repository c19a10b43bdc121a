/*
 * Handles the player's contact with colliders tagged "Stairs" and "Ladder", the walking and slide
 * animation with its sound, the decay of swimming momentum and the turn particles. Each stair and
 * ladder test probes with L2Math raycasts from copies of floatPosBuffer, so a probe never shifts
 * the player until a result is written back on purpose. checkstairssub gates checkStairsmain,
 * which uses checkStairs to step onto stairs and snap to them. isStairsUD and moveStairs then work
 * on the stairs found from near head height. checkLadder and checkLadderFry snap the player onto a
 * ladder and set ladderTarget, lader_move, slipSeFlg and preLadderPosition for later movement
 * code.
 */
using UnityEngine;
using L2Base;
using L2Base.Charcter;
using L2Hit;

public partial class NewPlayer : L2Task.L2TaskSystemBase
{
    /// <summary>
    /// Decides whether the stairs reported by checkstairsstart have a slope the player may enter in
    /// the asked direction. It returns true only when a second ray hits a "Stairs" collider whose
    /// normal angle from getAngle lies within 30 of 135 or of 45. Which angle it expects, which ray
    /// direction code it uses and which sideways offset it applies depend on three things: the sign
    /// of f, whether the first hit's normal.x is about 1, and up versus down.
    /// </summary>
    protected bool checkstairssub(MOVE_MODE ud)
    {
        Vector3 svp, svp2;
        RaycastHit hit;
        float f;
        bool ret = false;

        // Every ray starts from this copy of the position, pushed 5 along z, so floatPosBuffer
        // itself stays untouched here.
        svp2 = svp = floatPosBuffer;
        svp.z += 5;
        if (ud == MOVE_MODE.UP)
        {
            svp.y += 1;
            svp2.y += PLAYERHEIGHT;
            // A zero result means no stairs were found, and ret stays false; only the sign of f
            // and hit.normal are used afterwards.
            f = checkstairsstart(out hit);
            if (f != 0)
            {
                if (f < 0)
                {
                    // A normal.x within 0.01 of 1 picks the branch that shifts the start left by
                    // PLAYERLADDESERCHRWIDTH and casts with direction code 1 over that width plus
                    // 1, expecting about 135 degrees.
                    if (L2Math.about(hit.normal.x, 1, 0.01f))
                    {
                        svp.x -= PLAYERLADDESERCHRWIDTH;
                        if (L2Math.MyRayCastOnTag(ref svp, 1, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 135.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                    else
                    {
                        // Here the start is not shifted sideways; the ray uses direction code 3
                        // and expects an angle within 30 of 45, for example 60 passes and 80
                        // fails.
                        if (L2Math.MyRayCastOnTag(ref svp, 3, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 45.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                }
                else
                {
                    if (L2Math.about(hit.normal.x, 1, 0.01f))
                    {
                        if (L2Math.MyRayCastOnTag(ref svp, 1, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 135.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                    else
                    {
                        // This branch mirrors the f < 0 case: the positive-f side with a normal.x
                        // that is not about 1 moves the start right before the direction-3 cast.
                        svp.x += PLAYERLADDESERCHRWIDTH;
                        if (L2Math.MyRayCastOnTag(ref svp, 3, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 45.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Going down, the probe starts 1 below the position, and the pairs of offset,
            // direction and angle are swapped against the up case. For example, with f < 0 and
            // normal.x about 1, the start moves right by 1 and the ray expects 45 instead of 135.
            svp.y -= 1;
            svp2.y -= PLAYERHEIGHT;
            f = checkstairsstart(out hit);
            if (f != 0)
            {
                if (f < 0)
                {
                    if (L2Math.about(hit.normal.x, 1, 0.01f))
                    {
                        svp.x += 1;
                        if (L2Math.MyRayCastOnTag(ref svp, 3, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 45.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                    else
                    {
                        svp.x -= PLAYERLADDESERCHRWIDTH;
                        if (L2Math.MyRayCastOnTag(ref svp, 1, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 135.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                }
                else
                {
                    if (L2Math.about(hit.normal.x, 1, 0.01f))
                    {
                        svp.x += PLAYERLADDESERCHRWIDTH;
                        if (L2Math.MyRayCastOnTag(ref svp, 3, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 45.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                    else
                    {
                        svp.x -= 1;
                        if (L2Math.MyRayCastOnTag(ref svp, 1, out hit, PLAYERLADDESERCHRWIDTH + 1.0f, "Stairs", 8192u))
                        {
                            if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 135.0f, 30.0f))
                            {
                                ret = true;
                            }
                        }
                    }
                }
            }

        }
        // If the first ray misses, or the angle falls outside the tolerance, the result stays
        // false.
        return ret;
    }

    /// <summary>
    /// Steps the player onto stairs and reports true once the player has been snapped onto them. It
    /// first requires checkstairssub and the matching held key, then moves the player by
    /// checkStairs' value. It then snaps x and y to the stairs only when a fresh checkStairs on the
    /// same side gives a different value than before the move. moveHorizontal and lader_move are
    /// applied even when no snap follows and false is returned.
    /// </summary>
    protected bool checkStairsmain(MOVE_MODE ud)
    {
        RaycastHit hit, hit2;
        bool ret = false;
        Vector3 svpsub;
        float conerPoint, f;

        if (ud == MOVE_MODE.UP)
        {
            if (checkstairssub(ud))
            {
                // The left side is tried first; the right side is probed only when the left check
                // returns 0, so stairs on both sides resolve to the left.
                f = checkStairs(LOOK_MODE.LEFT, out hit2);
                if (f != 0)
                {
                    if (sys.getL2Keys(L2KEYS.up, KEYSTATE.NORMAL))
                    {
                        slipSeFlg = false;
                        // The move uses the value returned by checkStairs, and the re-check below
                        // runs from the position after this move.
                        moveHorizontal(f);
                        lader_move = true;
                        svpsub = floatPosBuffer;
                        svpsub.y += PLAYERHEIGHT / 2;
                        // A changed checkStairs result after the move is taken as having crossed
                        // onto the stairs; an unchanged result leaves the position as
                        // moveHorizontal set it.
                        if (f != checkStairs(LOOK_MODE.LEFT, out hit))
                        {
                            // conerPoint is -1 for a negative normal.x and 1 otherwise, so the new
                            // x lands one unit to that side of hit2's point.
                            conerPoint = (hit2.normal.x < 0) ? (-1) : (1);
                            svpsub = floatPosBuffer;
                            svpsub.x = hit2.point.x + conerPoint;
                            svpsub.y += PLAYERHEIGHT;
                            // Starting one player height up, this direction-2 cast over
                            // PLAYERHEIGHT supplies the y that replaces the current height.
                            L2Math.MyRayCastOnTag(ref svpsub, 2, out hit, PLAYERHEIGHT, "Stairs", 8192u);
                            svpsub.y = hit.point.y;
                            floatPosBuffer = svpsub;
                            ret = true;
                        }
                    }
                }
                else
                {
                    // Same sequence as the left side, using LOOK_MODE.RIGHT for both the probe and
                    // the re-check.
                    f = checkStairs(LOOK_MODE.RIGHT, out hit2);
                    if (f != 0)
                    {
                        if (sys.getL2Keys(L2KEYS.up, KEYSTATE.NORMAL))
                        {
                            slipSeFlg = false;
                            moveHorizontal(f);
                            lader_move = true;
                            svpsub = floatPosBuffer;
                            svpsub.y += PLAYERHEIGHT / 2;
                            if (f != checkStairs(LOOK_MODE.RIGHT, out hit))
                            {
                                conerPoint = (hit2.normal.x < 0) ? (-1) : (1);
                                svpsub = floatPosBuffer;
                                svpsub.x = hit2.point.x + conerPoint;
                                svpsub.y += PLAYERHEIGHT;
                                L2Math.MyRayCastOnTag(ref svpsub, 2, out hit, PLAYERHEIGHT, "Stairs", 8192u);
                                svpsub.y = hit.point.y;
                                floatPosBuffer = svpsub;
                                ret = true;
                            }
                        }
                    }

                }
            }
        }
        else if (ud == MOVE_MODE.DOWN)
        {
            if (checkstairssub(ud))
            {
                f = checkStairs(LOOK_MODE.LEFT, out hit2);
                if (f != 0)
                {
                    // The down case needs the down key and otherwise repeats the up sequence,
                    // except at the snap.
                    if (sys.getL2Keys(L2KEYS.down, KEYSTATE.NORMAL))
                    {
                        slipSeFlg = false;
                        moveHorizontal(f);
                        lader_move = true;
                        svpsub = floatPosBuffer;
                        svpsub.y += PLAYERHEIGHT / 2;
                        if (f != checkStairs(LOOK_MODE.LEFT, out hit))
                        {
                            conerPoint = (hit2.normal.x < 0) ? (-1) : (1);
                            svpsub = floatPosBuffer;
                            svpsub.x = hit2.point.x + conerPoint;
                            // Unlike the up case, the snap ray starts at the current height with
                            // no PLAYERHEIGHT lift.
                            L2Math.MyRayCastOnTag(ref svpsub, 2, out hit, PLAYERHEIGHT, "Stairs", 8192u);
                            svpsub.y = hit.point.y;
                            floatPosBuffer = svpsub;
                            ret = true;
                        }
                    }
                }
                else
                {
                    f = checkStairs(LOOK_MODE.RIGHT, out hit2);
                    if (f != 0)
                    {
                        if (sys.getL2Keys(L2KEYS.down, KEYSTATE.NORMAL))
                        {
                            slipSeFlg = false;
                            moveHorizontal(f);
                            lader_move = true;
                            svpsub = floatPosBuffer;
                            svpsub.y += PLAYERHEIGHT / 2;
                            if (f != checkStairs(LOOK_MODE.RIGHT, out hit))
                            {
                                conerPoint = (hit2.normal.x < 0) ? (-1) : (1);
                                svpsub = floatPosBuffer;
                                svpsub.x = hit2.point.x + conerPoint;
                                L2Math.MyRayCastOnTag(ref svpsub, 2, out hit, PLAYERHEIGHT, "Stairs", 8192u);
                                svpsub.y = hit.point.y;
                                floatPosBuffer = svpsub;
                                ret = true;
                            }
                        }
                    }
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Returns 1 or -1 for which way moving in direction lr goes along the stairs at the player,
    /// and 0 when no "Stairs" collider is hit. Only lr == -1 is special; every other value, 0
    /// included, takes the second branch. Example: lr = -1 and normal.x = 0.7 give 1, while lr = 1
    /// with the same normal gives -1.
    /// </summary>
    public int isStairsUD(int lr)
    {
        RaycastHit hit;
        Vector3 svp = floatPosBuffer;
        int ret = 0;

        // The probe starts 2 below head height and casts with direction code 2 over PLAYERHEIGHT;
        // moveStairs uses the same probe, so the two methods agree on the stairs.
        svp.y += PLAYERHEIGHT - 2;
        if (L2Math.MyRayCastOnTag(ref svp, 2, out hit, PLAYERHEIGHT, "Stairs", 8192u))
        {
            if (lr == -1)
            {
                if (hit.normal.x > 0)
                {
                    ret = 1;
                }
                else
                {
                    ret = -1;
                }
            }
            else
            {
                if (hit.normal.x > 0)
                {
                    ret = -1;
                }
                else
                {
                    ret = 1;
                }

            }
        }
        return ret;
    }
    /// <summary>
    /// Turns the held key into a horizontal move while on stairs, and does nothing at all when the
    /// probe finds no stairs.
    /// </summary>
    protected void moveStairs()
    {
        RaycastHit hit;
        Vector3 svp = floatPosBuffer;
        
        svp.y += PLAYERHEIGHT - 2;

        if (L2Math.MyRayCastOnTag(ref svp, 2, out hit, PLAYERHEIGHT, "Stairs", 8192u))
        {
            // Keys are checked in the order up, down, left, right, so up wins when several are
            // held. Up and down choose a side from the sign of normal.x, which matches isStairsUD.
            // For example, with normal.x > 0 up moves -1, and isStairsUD(-1) returns 1 for that
            // normal.
            if (sys.getL2Keys(L2KEYS.up, KEYSTATE.NORMAL))
            {
                if (hit.normal.x > 0)
                {
                    moveHorizontal(-1);
                }
                else
                {
                    moveHorizontal(1);
                }
            }
            else if (sys.getL2Keys(L2KEYS.down, KEYSTATE.NORMAL))
            {

                if (hit.normal.x > 0)
                {
                    moveHorizontal(1);
                }
                else
                {
                    moveHorizontal(-1);
                }
            }
            else if (sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL))
            {
                moveHorizontal(-1);
            }
            else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL))
            {
                moveHorizontal(1);

            }
            else
            {
                // With no direction key held, moveHorizontal(0) is still called.
                moveHorizontal(0);
            }
        }
    }

    /// <summary>
    /// Tries to attach the player to a "Ladder" collider and returns true on success. On success it
    /// zeroes forceMovePower.y and rakka.y and records preLadderPosition from ladderTarget. Every
    /// false return clears ladderTarget, except in the DROPDOWN state, which returns at once and
    /// leaves it as it was.
    /// </summary>
    protected bool checkLadder(MOVE_MODE ud
        )
    {
        RaycastHit hitRay;
        RaycastHit hit2;
        bool ret = false;
        Vector3 svpsub;
        if (sta == PLAYER_MST.DROPDOWN)
        {
            return false;
        }
        if (ud == MOVE_MODE.UP)
        {
            // The left probe starts at mid-height, PLAYERLADDERWIDTH to the left, and reaches
            // PLAYERLADDESERCHRWIDTH with direction code 3 against all layers.
            svpsub = floatPosBuffer;
            svpsub.y += PLAYERHEIGHT / 2;
            svpsub.x -= PLAYERLADDERWIDTH;
			if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hit2, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff))
            {
				// A ladder on this side without the up key gives false, and the right and centre
				// probes are not tried.
				if (sys.getL2Keys (L2KEYS.up, KEYSTATE.NORMAL)) {
					slipSeFlg = false;
					moveHorizontal (-1);
					lader_move = true;
					svpsub = floatPosBuffer;
					svpsub.y += PLAYERHEIGHT / 2;
					svpsub.x -= PLAYERLADDERWIDTH;
					// After moveHorizontal(-1), the same probe is cast again. Only when it now
					// misses is the player snapped, so one call can move the player without
					// attaching.
					if (!L2Math.MyRayCastOnTag (ref svpsub, 3, out hitRay, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff)) {
						svpsub = floatPosBuffer;
						// The snap puts x at PLAYERLADDERWIDTH past the first hit point, while y
						// stays unchanged.
						svpsub.x = hit2.point.x + PLAYERLADDERWIDTH;
						floatPosBuffer = svpsub;
						ret = true;
                        ladderTarget = hit2.transform;
					}
                }
            }
            else
            {
                // The right probe starts PLAYERLADDESERCHRWIDTH to the right, not
                // PLAYERLADDERWIDTH, yet it snaps with the same hit-plus-PLAYERLADDERWIDTH formula
                // as the left side.
                svpsub = floatPosBuffer;
                svpsub.y += PLAYERHEIGHT / 2;
                svpsub.x += PLAYERLADDESERCHRWIDTH;
				if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hit2, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff))
                {
					if (sys.getL2Keys (L2KEYS.up, KEYSTATE.NORMAL)) {
						slipSeFlg = false;
						moveHorizontal (1);
						lader_move = true;
						svpsub = floatPosBuffer;
						svpsub.y += PLAYERHEIGHT / 2;
						svpsub.x += PLAYERLADDESERCHRWIDTH;
						if (!L2Math.MyRayCastOnTag (ref svpsub, 3, out hitRay, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff)) {
							svpsub = floatPosBuffer;
							svpsub.x = hit2.point.x + PLAYERLADDERWIDTH;
							floatPosBuffer = svpsub;
                            ladderTarget = hit2.transform;
                            ret = true;
						}
					}
				}  
                else
                {
                    // The centre probe reaches PLAYERLADDERWIDTH + 0.5 and snaps at once, with no
                    // key check and no moveHorizontal.
                    svpsub = floatPosBuffer;
                    svpsub.y += PLAYERHEIGHT / 2;
                    if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hitRay, PLAYERLADDERWIDTH + 0.5f, "Ladder", 0xffffffff))
                    {
                        svpsub = floatPosBuffer;
                        svpsub.x = hitRay.point.x + PLAYERLADDERWIDTH;
                        floatPosBuffer = svpsub;
                        ladderTarget = hitRay.transform;
                        ret = true;
                    }
                }
            }
        }
        else if (ud == MOVE_MODE.DOWN)
        {
            // A box of playerHalf is swept from just above the player's half height, pulled 8 back
            // on z, to PLAYERHEIGHT + 1 lower, on layer mask 8192u. If the first hit is tagged
            // "LadderBlock", going down the ladder is refused.
            svpsub = floatPosBuffer;
            svpsub.y +=1+ playerHalf.y;
            svpsub.z -= 8;
            Vector3 svpsube = svpsub;
            svpsube.y -= PLAYERHEIGHT+1;
            if (L2Math.MyBoxCast(ref svpsub,ref svpsube, ref playerHalf,out hit2,true, 8192u))
            {
                if(hit2.transform.tag == "LadderBlock")
                {
                    ladderTarget = null;
                    
                    // This early return bypasses the shared tail, which is why ladderTarget is
                    // cleared right here.
                    return false;
                }
            }

            // Down probes start 15 below the position, and unlike the up branch they act without
            // checking the down key.
            svpsub = floatPosBuffer;
            svpsub.y -= 15.0f;
            svpsub.x -= PLAYERLADDERWIDTH;

            if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hit2, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff))
            {
				slipSeFlg = false;
				moveHorizontal (-1);
				lader_move = true;
				svpsub = floatPosBuffer;
				svpsub.y -= 15.0f;
				svpsub.x -= PLAYERLADDERWIDTH;
				if (!L2Math.MyRayCastOnTag (ref svpsub, 3, out hitRay, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff)) {
					svpsub = floatPosBuffer;
					svpsub.x = hit2.point.x + PLAYERLADDERWIDTH;
					floatPosBuffer = svpsub;
                    // floatPosBuffer already holds the snapped x before this test, so a miss keeps
                    // the x change but returns false.
                    svpsub.y -= PLAYERHEIGHT;
                    // The upward ray covers the span from one player height below up to the
                    // position. With PLAYERHEIGHT 32 and y 100, for instance, it runs from 68 to
                    // 100, and a hit at 90 sets y to 90 - 32 - 1 = 57.
                    if(Physics.Raycast(svpsub, Vector3.up,out hitRay, PLAYERHEIGHT))
                    {
                        svpsub.y = hitRay.point.y - PLAYERHEIGHT - 1.0f;
                        floatPosBuffer = svpsub;
                        ret = true;
                        ladderTarget = hit2.transform;
                    }
                  
				}
            }
            else
            {
                // This is the mirror of the left probe, offset right by PLAYERLADDESERCHRWIDTH and
                // calling moveHorizontal(1).
                svpsub = floatPosBuffer;
                svpsub.y -= 15.0f;
                svpsub.x += PLAYERLADDESERCHRWIDTH;
				if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hit2, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff))
                {
					slipSeFlg = false;
					moveHorizontal (1);
					lader_move = true;
					svpsub = floatPosBuffer;
					svpsub.y -= 15.0f;
					svpsub.x += PLAYERLADDESERCHRWIDTH;
					if (!L2Math.MyRayCastOnTag (ref svpsub, 3, out hitRay, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff)) {
						svpsub = floatPosBuffer;
						svpsub.x = hit2.point.x + PLAYERLADDERWIDTH;
						floatPosBuffer = svpsub;
                        svpsub.y -= PLAYERHEIGHT;
                        if (Physics.Raycast(svpsub, Vector3.up, out hitRay, PLAYERHEIGHT))
                        {
                            svpsub.y = hitRay.point.y - PLAYERHEIGHT - 1.0f;
                            floatPosBuffer = svpsub;
                            ladderTarget = hit2.transform;
                            ret = true;
                        }
					}
				}
                else
                {
                    svpsub = floatPosBuffer;
                    svpsub.y -= 15.0f;
                    // The centre probe below the feet snaps x and sets ladderTarget before the
                    // upward ray. If that ray misses, ret stays false and the tail clears
                    // ladderTarget again.
                    if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hitRay, PLAYERLADDERWIDTH + 0.5f, "Ladder", 0xffffffff))
                    {
                        svpsub = floatPosBuffer;
                        svpsub.x = hitRay.point.x + PLAYERLADDERWIDTH;
                        floatPosBuffer = svpsub;
						ladderTarget = hitRay.transform;
                        svpsub.y -= PLAYERHEIGHT;
                        if (Physics.Raycast(svpsub, Vector3.up, out hit2, PLAYERHEIGHT))
                        {
                            svpsub.y = hit2.point.y - PLAYERHEIGHT - 1.0f;
                            floatPosBuffer = svpsub;
                            ret = true;
                        }
                    }
                }
            }

        }
        // ladderTarget is set on every path that makes ret true, so reading its position here
        // depends on each success branch assigning it.
        if (ret )
        {
            forceMovePower.y = 0;
            rakka.y = 0;
            preLadderPosition = ladderTarget.position;
        }
        else
        {
            ladderTarget = null;
        }
        return ret;
    }
	/// <summary>
	/// The same left, right and centre ladder search as the up case of checkLadder, but with no key
	/// check, no moveHorizontal and no re-cast. The first probe that hits snaps x and attaches at
	/// once. It returns false in the DROPDOWN state without touching ladderTarget, and otherwise
	/// clears it on a miss.
	/// </summary>
	protected bool checkLadderFry(
		)
	{
		RaycastHit hitRay;
		RaycastHit hit2;
		bool ret = false;
		Vector3 svpsub;
		if (sta == PLAYER_MST.DROPDOWN)
		{
			return false;
		}
		svpsub = floatPosBuffer;
		svpsub.y += PLAYERHEIGHT / 2;
		svpsub.x -= PLAYERLADDERWIDTH;
		// The order is fixed: left first, then right, then centre. The first hit decides
		// ladderTarget even if another probe would also hit.
		if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hit2, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff))
		{
				svpsub = floatPosBuffer;
				svpsub.x = hit2.point.x + PLAYERLADDERWIDTH;
				floatPosBuffer = svpsub;
                ret = true;
                ladderTarget = hit2.transform;
        }
		else
		{
			svpsub = floatPosBuffer;
			svpsub.y += PLAYERHEIGHT / 2;
			svpsub.x += PLAYERLADDESERCHRWIDTH;
			if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hit2, PLAYERLADDESERCHRWIDTH, "Ladder", 0xffffffff))
			{
				svpsub = floatPosBuffer;
				svpsub.x = hit2.point.x + PLAYERLADDERWIDTH;
				floatPosBuffer = svpsub;
                ladderTarget = hit2.transform;
                ret = true;
			}
            else
            {
                svpsub = floatPosBuffer;
                svpsub.y += PLAYERHEIGHT / 2;
                if (L2Math.MyRayCastOnTag(ref svpsub, 3, out hitRay, PLAYERLADDERWIDTH+0.5f, "Ladder", 0xffffffff))
                {
                    svpsub = floatPosBuffer;
                    svpsub.x = hitRay.point.x + PLAYERLADDERWIDTH;
                    floatPosBuffer = svpsub;
					ladderTarget = hitRay.transform;
                    ret = true;
                }
            }
		}
		// On success, the vertical speed held in rakka and forceMovePower is dropped so the player
		// does not keep falling or rising on the ladder.
		if (ret )
		{
            rakka.y = 0;
            forceMovePower.y = 0;
            preLadderPosition = ladderTarget.position;
        }
        else
        {
            ladderTarget = null;
        }
		return ret;
	}

    /// <summary>
    /// Picks the leg animation for walking while not turning: a slide run when the move direction
    /// is opposite to the facing direction, otherwise a narrow or normal walk. With the knife
    /// weapon, the animation goes to the LEG level with the extra arguments. Without it, the
    /// animation runs only when no push object is present; while pushing, this method sets no
    /// animation.
    /// </summary>
    protected void controlWalkingAnime()
    {
        VECTOR_TYPE s;
        bool slipflag = false;
        // seCounter is reset whenever the player is not moving against the facing direction, so a
        // new slide always starts its count at zero.
        switch (look_type)
        {
            case LOOK_MODE.LEFT:
                s = VECTOR_TYPE.LEFT;
                if (move_type == MOVE_MODE.RIGHT)
                {
                    slipflag = true;
                }
                else
                {
                    seCounter = 0;
                }
                break;
            case LOOK_MODE.RIGHT:
                s = VECTOR_TYPE.RIGHT;
                if (move_type == MOVE_MODE.LEFT)
                {
                    slipflag = true;
                }
                else
                {
                    seCounter = 0;
                }
                break;
            default:
                s = VECTOR_TYPE.non;
                seCounter = 0;

                break;
        }

        if (!isTurn())
        {
            if (getAttackFlag() == MAINWEAPON.KNIFE)
            {
                if (slipflag)
                {
                    slipSeFlg = true;
                    slipSeCounter = 0;
                    seCounter++;
                    pani.setAnime(PLAYERANIME.slipRun, s, 0, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
                    // After the increment, the slide sound 227 plays when seCounter is 1, 9, 17
                    // and so on: on the first slide call and then every eighth.
                    if (seCounter % 8 == 1)
                    {
                        sys.getL2SystemCore().seManager.playSE(sys.getPlayer().gameObject, 227, 0.8f);
                    }
                }
                else
                {
                    if (narrow_mode)
                    {
                        pani.setAnime(PLAYERANIME.narrow, s, 0, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
                    }
                    else
                    {
                        pani.setAnime(PLAYERANIME.walk, s, 0, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
                    }
                    slipSeFlg = true;
                    slipSeCounter = 0;

                }
            }
            else
            {
                if (sys.getPlayerPushObject() == null)
                {
                    if (slipflag)
                    {
                        seCounter++;
                        pani.setAnime(PLAYERANIME.slipRun, s, 0, true, move_normal);
                        slipSeFlg = true;
                        slipSeCounter = 0;
                        if (seCounter % 8 == 1)
                        {
                            sys.getL2SystemCore().seManager.playSE(sys.getPlayer().gameObject, 227, 0.8f);
                        }
                    }
                    else
                    {
                        if (narrow_mode)
                        {
                            pani.setAnime(PLAYERANIME.narrow, s, 0, true, move_normal);
                        }
                        else
                        {
                            pani.setAnime(PLAYERANIME.walk, s, 0, true, move_normal);
                        }
                        slipSeFlg = true;
                        slipSeCounter = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves each nonzero swimVect axis toward zero by one step of getReducedSwimPower. Any result
    /// within 0.01 of zero is stored as exactly 0. With currentJumpBreak 10 in WATER, for example,
    /// the step is 0.2, so an x of 0.15 would cross zero and is clamped to 0.
    /// </summary>
    protected void reduceSwimPower()
    {
        float f;
        f = swimVect.x;
        if (f != 0)
        {
            f = getReducedSwimPower(f);
            if (L2Math.about(f, 0, 0.01f))
            {
                swimVect.x = 0;
            }
            else
            {
                swimVect.x = f;
            }
        }
        f = swimVect.y;
        if (f != 0)
        {
            f = getReducedSwimPower(f);
            if (L2Math.about(f, 0, 0.01f))
            {
                swimVect.y = 0;
            }
            else
            {
                swimVect.y = f;
            }
        }
    }
    /// <summary>
    /// Returns swimPow moved toward zero by a fraction of currentJumpBreak: 0.02 in either water,
    /// 0.05 in either magma and 0.005 in ZERO_G. The step is clamped so the sign never flips, and a
    /// zero input comes back as zero.
    /// </summary>
    private float getReducedSwimPower(float swimPow)
    {
        float reducevalue;
        switch (nowEnvType)
        {
            case ENV_MODE.WATER:
            case ENV_MODE.P_WATER:
				reducevalue = currentJumpBreak * 0.02f;
                break;
            case ENV_MODE.MAGMA:
            case ENV_MODE.P_MAGMA:
				reducevalue = currentJumpBreak * 0.05f;
                break;
            case ENV_MODE.ZERO_G:
				reducevalue = currentJumpBreak * 0.005f;
                break;
            default:
                // Outside these environments the result is 0, so reduceSwimPower zeroes any
                // swimming momentum at once.
                return 0;

        }
        if (swimPow < 0)
        {
            swimPow += reducevalue;
            if (swimPow > 0)
            {
                swimPow = 0;
            }
        }
        else if (swimPow > 0)
        {
            swimPow -= reducevalue;
            if (swimPow < 0)
            {
                swimPow = 0;
            }
        }

        return swimPow;
    }
    /// <summary>
    /// Starts the turn effect chosen by environment and footing: dust smoke or snow with a randomly
    /// pitched sound 171. ICE footing, other foot conditions and the other environments produce
    /// nothing.
    /// </summary>
    protected void setTurnSmoke()
    {
        switch (nowEnvType)
        {
            case ENV_MODE.NORMAL:
            case ENV_MODE.ZERO_G:
                switch (footCon)
                {
                    case FOOT_CONDITION.ICE:
                        break;
                    case FOOT_CONDITION.NORMAL:
                        ptcl_smoke.gameObject.SetActive(true);
                        ptcl_smoke.transform.localRotation = qtrn_smoke;
                        ptcl_smoke.Play();
                        break;
                    case FOOT_CONDITION.SNOW:
                        ptcl_snow.gameObject.SetActive(true);
                        ptcl_snow.transform.localRotation = qtrn_snow;
                        ptcl_snow.Play();
                        sysMain.seManager.playSERandomPitch(base.gameObject, 171, 0.7f, 0.8f, 1.2f);
                        break;
                }
                break;
            // In the SNOW environment the snow effect plays whatever footCon is.
            case ENV_MODE.SNOW:
                ptcl_snow.gameObject.SetActive(true);
                ptcl_snow.transform.localRotation = qtrn_snow;
                ptcl_snow.Play();
                sysMain.seManager.playSERandomPitch(base.gameObject, 171, 0.7f, 0.8f, 1.2f);
                break;
        }
    }
}
