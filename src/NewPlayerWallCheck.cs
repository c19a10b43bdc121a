/*
 * Resolves the player's collisions against floors, ceilings, stairs, side walls, grip walls and
 * moving platforms, and also answers queries about attack, item and display state. Most checks
 * read and correct floatPosBuffer, the working position of the player's feet, using box casts
 * sized by playerHalf and rays from L2Math. A side or ceiling check clears its hitObjects slot
 * before it casts and fills it only when it moves the player: slot 0 is the ceiling, slot 1 the
 * right wall and slot 3 the left wall. When the player stands on or grips a platform, the code
 * adds that platform's movement and z rotation since it was recorded in moveyuka, or in
 * glipPosition and glipRot. Weapon and item state is kept in attackflag, subattackflag and
 * itemuseflag, and the action checks combine these fields.
 */
using UnityEngine;
using System;
//主人公の移動管理
using L2Base;
using L2Base.Charcter;
using L2Hit;
using L2Task;

public partial class NewPlayer : L2TaskSystemBase
{
    /// <summary>
    /// Box cast from 10 units above floatPosBuffer down to floatPosBuffer itself, on layer mask 1
    /// &lt;&lt; 13. Any hit transform goes to backupMoveYuka, so the platform under the feet is
    /// picked up without moving the player.
    /// </summary>
    protected void pickupMoveBottom()
    {
        Vector3 startpos = floatPosBuffer;
        Vector3 endpos = floatPosBuffer;
        //開始
        startpos.y += 10f;
        //調査開始
        if (L2Math.MyBoxCast(ref startpos, ref endpos, ref playerHalf, out RaycastHit hit, true, 1 << 13))
        {
            backupMoveYuka(hit.transform);
        }
    }
    protected void moveCheckBottom()
    {
        Vector3 startpos = floatPosBuffer;
        Vector3 endpos = floatPosBuffer;
        //開始
        endpos.y -= 8;
        startpos.y += 10f;
        //調査開始
        if (L2Math.MyBoxCast(ref startpos, ref endpos, ref playerHalf, out RaycastHit hit, true, 1 << 13))
        {
            // In specialStageMode 1 a hit below y 0 at or past radius anuFloorR is pulled back
            // onto that circle, and platform tracing is skipped for this call. Example with
            // anuFloorR 100 and position (0, -120): backy is 120, kaku is -90 degrees, and the
            // position becomes (0, -100), apart from float rounding of the cosine.
            if (specialStageMode == 1)
            {
                if (floatPosBuffer.y < 0)
                {
                    // Distance of the feet from the world origin in the XY plane.
                    float backy = Mathf.Sqrt(floatPosBuffer.y * floatPosBuffer.y + floatPosBuffer.x * floatPosBuffer.x);
                    if (backy >= anuFloorR)
                    {
                        // Atan2 gives the angle in radians, keeping the direction so only the
                        // distance is clamped.
                        float kaku = Mathf.Atan2(floatPosBuffer.y, floatPosBuffer.x);
                        floatPosBuffer.x = anuFloorR * Mathf.Cos(kaku);
                        floatPosBuffer.y = anuFloorR * Mathf.Sin(kaku);
                        return;
                    }
                }
            }
            traceMoveCollision(ref hit);
        }
    }
    /// <summary>
    /// Acts only when the cast hit the platform stored in moveyuka. It compares the platform's live
    /// transform against the position and rotation saved in moveyuka, then carries the player along
    /// in x and y only, leaving z untouched.
    /// </summary>
    protected void traceMoveCollision(ref RaycastHit hit)
    {
        //移動床上
        if (hit.transform.Equals(moveyuka.tf))
        {
            Vector3 difference = hit.transform.position - moveyuka.position;
            // The stored rotation minus the live one, so a platform that turned from 10 to 15
            // degrees gives -5 for rotation2D.
            Vector3 differenceRot = moveyuka.rotation - hit.transform.rotation.eulerAngles;
            //移動距離0のとき動かない
            if (difference != Vector3.zero)
            {
                floatPosBuffer.x += difference.x;
                floatPosBuffer.y += difference.y;
            }
            //角度に変化がある場合、補正するような、その・・・
            if (differenceRot != Vector3.zero)
            {
                // Rotates the already shifted feet position around the platform's current position
                // by the z change, then replaces x and y with the result.
                difference = L2Math.rotation2D(hit.transform.position, floatPosBuffer, differenceRot.z);
                floatPosBuffer.x = difference.x;
                floatPosBuffer.y = difference.y;
            }
        }
    }
    /// <summary>
    /// Same tracing as traceMoveCollision, but for a gripped wall: the reference pose comes from
    /// glipPosition and glipRot rather than from moveyuka.
    /// </summary>
    protected void traceGlipCollision()
    {
        //衝突検査時に突っかかったオブジェクトが記録時のオブジェクトと違う場合、再検出してもらう
        if (hitbackup.transform != moveyuka.tf)
        {
            backupMoveYuka(hitbackup.transform);
            return;
        }

        //移動床上
        Vector3 difference = moveyuka.tf.position - glipPosition;
        Vector3 differenceRot = glipRot - moveyuka.tf.rotation.eulerAngles;
        //移動距離0のとき動かない
        if (difference != Vector3.zero)
        {
            floatPosBuffer.x += difference.x;
            floatPosBuffer.y += difference.y;
        }
        //角度に変化がある場合、補正するような、その・・・
        if (differenceRot != Vector3.zero)
        {
            difference = L2Math.rotation2D(moveyuka.tf.position, floatPosBuffer, differenceRot.z);
            floatPosBuffer.x = difference.x;
            floatPosBuffer.y = difference.y;
        }
    }
    /// <summary>
    /// The ray starts PLAYERHEIGHT - 2 above the feet and is PLAYERHEIGHT long, so it reaches 2
    /// units below them. A "Stairs" tagged hit is tried first and snaps y to it with v_adjust
    /// cleared. Otherwise any hit stores its normal in move_normal, updates v_adjust through
    /// setVAdjust and also snaps y. The return value is true only for stairs, so callers must
    /// inspect hit to know whether a plain floor was found.
    /// </summary>
    protected bool hitCheckBottomStairs(out RaycastHit hit)
    {
        bool jp = false;
        Vector3 standpos = floatPosBuffer;

        //原点修正
        standpos.y += (PLAYERHEIGHT - 2);
        if (L2Math.MyRayCastOnTag(ref standpos, 1 << 1, out hit, PLAYERHEIGHT, "Stairs", 1 << 13))
        {
            floatPosBuffer.y = hit.point.y;
            v_adjust = 0;
            jp = true;
        }
        else if (L2Math.MyRayCast(ref standpos, 1 << 1, out hit, PLAYERHEIGHT, true))
        {
            move_normal.x = hit.normal.x;
            move_normal.y = hit.normal.y;
            move_normal.z = hit.normal.z;
            setVAdjust(ref hit);
            //床の上に乗せる
            floatPosBuffer.y = (hit.point.y);
        }
        return jp;
    }
    /// <summary>
    /// Pause requests at any level leave the player unchanged.
    /// </summary>
    public override void pause(int level)
    {

    }
    /// <summary>
    /// Box cast from 10 below floatPosBuffer up to it. Only a hit above floatPosBuffer.y +
    /// playerHalf.y counts as a ceiling.
    /// </summary>
    protected bool hitCheckTop()
    {
        bool jp = false;
        RaycastHit hit;
        Vector3 standpos = floatPosBuffer;

        standpos.y -= 10;
        // Cleared first so a miss never leaves the previous ceiling object recorded.
        hitObjects[0] = null;
        if (L2Math.MyBoxCast(ref standpos, ref floatPosBuffer, ref playerHalf, out hit, true, 1 << 13))
        {
            if (hit.point.y > (floatPosBuffer.y + playerHalf.y))
            {
                // Puts the top of the box 1 unit under the ceiling. Example: hit y 100 and
                // playerHalf.y 16 give y = 100 - 32 - 1 = 67.
                floatPosBuffer.y = hit.point.y - (playerHalf.y * 2) - 1;
                hitObjects[0] = hit.transform.gameObject;
                jp = true;
            }
        }

        return jp;
    }
    /// <summary>
    /// Casts upward from pos through the default layers for PLAYERHEIGHT and returns the hit
    /// height. It returns 0 both on a miss and on a hit at y 0.
    /// </summary>
    protected float hitCheckNaname(Vector3 pos)
    {
        float nazo = 0;
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.up, out hit, PLAYERHEIGHT))
        {
            nazo = hit.point.y;
        }
        return nazo;
    }
    /// <summary>
    /// Runs the left wall check on floatPosBuffer with position fixing on. pos then aliases
    /// floatPosBuffer, so the x correction inside is seen through pos as well.
    /// </summary>
    protected bool hitCheckLeftFry(out RaycastHit hit)
    {
        bool jp = hitCheckLeft(out hit, ref floatPosBuffer);

        return jp;
    }
    protected bool hitCheckRightFry(out RaycastHit hit)
    {
        bool jp = hitCheckRight(out hit, ref floatPosBuffer);

        return jp;
    }
    /// <summary>
    /// Short ray at floatPosBuffer.y + playerHalf.y, playerHalf.x + 2 long, so it reaches 2 units
    /// past the box side. It reports a grippable wall and sets gripMode from the tag: SlideWall 1,
    /// SlideWallIce 2, any other 0. A JumpOnFloor hit returns false and leaves gripMode as it was.
    /// </summary>
    protected bool glapCheckLeft(out RaycastHit hit)
    {
        Vector3 standpos;

        //足の方は地面でチェックしているので、頭部側で検査する
        standpos.x = floatPosBuffer.x;
        standpos.y = floatPosBuffer.y + playerHalf.y;
        standpos.z = floatPosBuffer.z;
        if (L2Math.MyRayCast(ref standpos, 3, out hit, playerHalf.x + 2, true))
        {
            if (hit.transform.tag == "JumpOnFloor")
            {
                return false;
            }
            if (hit.transform.tag == "SlideWall")
            {
                gripMode = 1;
            }
            else if(hit.transform.tag =="SlideWallIce")
            {
                gripMode = 2;
            }
            else
            {
                gripMode = 0;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sweeps the player box leftward from longerpos to standpos on layer mask 1 &lt;&lt; 13 and
    /// reports a left wall. With posFix it also pushes floatPosBuffer.x out of the wall.
    /// </summary>
    protected bool hitCheckLeft(out RaycastHit hit, ref Vector3 pos, bool posFix = true)
    {
        bool jp = false;
        Vector3 standpos, longerpos, gravityY;
        Vector3 scale = playerHalf;
        standpos = longerpos = gravityY = pos;
        // If the player moved left since prePlayerPos, the sweep starts at the old x, so a fast
        // step cannot pass through a thin wall. The extra PLAYERWIDTH widens the sweep further.
        if (prePlayerPos.x > pos.x)
        {
            longerpos.x = prePlayerPos.x;
        }
        longerpos.x += PLAYERWIDTH;
        // The box is raised by 4 and made 2 shorter so the floor under the feet is not taken as a
        // wall. On a LEFT slope the lift and shrink also use v_adjust, with a floor of 2 for
        // scale.y.
        switch (slopeType)
        {
            case SLOPE_TYPE.LEFT:
                standpos.y += 4 - v_adjust;
                longerpos.y += 4 - v_adjust;
                if (scale.y > -v_adjust)
                {
                    scale.y -= (2 - v_adjust);
                }
                else
                {
                    scale.y = 2;
                }
                break;
            default:

                standpos.y += 4;
                longerpos.y += 4;
                scale.y -= 2;
                break;
        }

        hitObjects[3] = null;
        // Bridge and JumpOnFloor tags are registered with L2Math before the cast.
        L2Math.addVoidTagName("Bridge");
        L2Math.addVoidTagName("JumpOnFloor");

        if (L2Math.MyBoxCast(ref longerpos, ref standpos, ref scale, out hit, true, 1 << 13))
        {
            // A hit more than 3 units right of pos lies in the part swept back from the previous
            // position. It is ignored when it is the current platform and neither its normal nor
            // move_normal is level, so the player does not catch on a platform edge.
            if (hit.point.x - pos.x > 3)
            {
                if (!L2Math.about(L2Math.getAngle(hit.normal.x, hit.normal.y), 0, 0.01f)
                    && !L2Math.about(L2Math.getAngle(move_normal.x, move_normal.y), 0, 0.01f)
                    && moveyuka.tf == hit.transform)
                {
                    //移動床上で床なしの場合の突っかかり対策
                    return false;
                }
            }

            // Normal angle in degrees, -180 to 180. A normal facing right with an angle between
            // 0.1 and 50 is a slope the player can walk up.
            float angle = Mathf.Atan2(hit.normal.y, hit.normal.x) * Mathf.Rad2Deg;
            // In dashMode 2 such a slope sets wallFloorCheck and is not treated as a wall. The
            // exceptions are an airborne state with rakka.y > 0, or a ground state with nextjump
            // set; these fall through to normal wall handling.
            if (dashMode == 2)
            {
                if ((hit.normal.x > 0) && (angle < 50) && (angle > 0.1f))
                {


                    //座標指定あり
                    switch (sta)
                    {
                        case PLAYER_MST.JUMP:
                        case PLAYER_MST.DMG:
                        case PLAYER_MST.GLAPJUMP:
                            if (rakka.y > 0)
                            {
                                break;
                            }
                            wallFloorCheck = true;
                            return false;
                        default:
                            if (nextjump)
                            {
                                break;
                            }
                            wallFloorCheck = true;
                            return false;
                    }

                }
            }
            if (posFix)
            {
                float pos_x;
                switch (sta)
                {
                    case PLAYER_MST.JUMP:
                    case PLAYER_MST.DMG:
                    // Airborne on a climbable slope: the box is cast again 8 units higher and 8
                    // shorter, with a minimum height of 2. If that misses, the slope can be
                    // climbed and no wall is reported.
                    case PLAYER_MST.GLAPJUMP:
                        //角度が一定以上ならそこに登れるキャラパターンを活かす
                        if ((hit.normal.x > 0) && (angle < 50) && (angle > 0.1f))
                        {
                            standpos.y += 8f;
                            longerpos.y += 8f;
                            if (scale.y > 8f)
                            {
                                scale.y -= 8f;
                            }
                            else
                            {
                                scale.y = 2f;
                            }
                            if (L2Math.MyBoxCast(ref longerpos, ref standpos, ref scale, out hit, true, 1 << 13))
                            {
                                // Places the box's left side 1 unit right of the wall. Example:
                                // hit x 200 and playerHalf.x 8 give 209.
                                pos_x = hit.point.x + playerHalf.x + 1;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        //角度が低いならそのまま
                        else
                        {
                            pos_x = hit.point.x + playerHalf.x + 1;
                        }
                        break;
                    default:
                        pos_x = hit.point.x + playerHalf.x + 1;
                        break;
                }
                //止まってる状態か、右へ移動していた場合、右に移動させない
                if (pos_x > pos.x)
                {
                    floatPosBuffer.x = pos_x;
                    hitObjects[3] = hit.transform.gameObject;
                }
                else
                {
                    return false;
                }
            }
            jp = true;
        }
        return jp;
    }
    /// <summary>
    /// Mirror of glapCheckLeft for the right side, with the same tag rules for gripMode and
    /// JumpOnFloor.
    /// </summary>
    protected bool glapCheckRight(out RaycastHit hit)
    {
        Vector3 standpos;

        //足の方は地面でチェックしているので、頭部側で検査する
        standpos.x = floatPosBuffer.x;
        standpos.y = floatPosBuffer.y + playerHalf.y;
        standpos.z = floatPosBuffer.z;
        if (L2Math.MyRayCast(ref standpos, 1 << 0, out hit, playerHalf.x + 2, true))
        {
            if (hit.transform.tag == "JumpOnFloor")
            {
                return false;
            }
            if (hit.transform.tag == "SlideWall")
            {
                gripMode = 1;
            }
            else if(hit.transform.tag== "SlideWallIce")
            {
                gripMode = 2;
            }
            else
            {
                gripMode = 0;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Mirror of hitCheckLeft. The sweep runs rightward from the previous or extended left x,
    /// standpos is shifted 1 unit right, the RIGHT slope uses v_adjust, and hitObjects[1] records
    /// the wall.
    /// </summary>
    protected bool hitCheckRight(out RaycastHit hit, ref Vector3 pos, bool posFix = true)
    {
        bool jp = false;
        Vector3 standpos, longerpos, gravityY;
        Vector3 scale = playerHalf;
        standpos = longerpos = gravityY = pos;
        if (prePlayerPos.x < pos.x)
        {
            longerpos.x = prePlayerPos.x;
        }
        longerpos.x -= PLAYERWIDTH;
        standpos.x++;
        switch (slopeType)
        {
            case SLOPE_TYPE.RIGHT:
                standpos.y += 4 - v_adjust;
                longerpos.y += 4 - v_adjust;
                if (scale.y > -v_adjust)
                {
                    scale.y -= (2 - v_adjust);
                }
                else
                {
                    scale.y = 2;
                }
                break;
            default:

                standpos.y += 4;
                longerpos.y += 4;
                scale.y -= 2;
                break;
        }

        hitObjects[1] = null;
        L2Math.addVoidTagName("Bridge");
        L2Math.addVoidTagName("JumpOnFloor");

        if (L2Math.MyBoxCast(ref longerpos, ref standpos, ref scale, out hit, true, 1 << 13))
        {
            // Same platform edge guard as the left check, for hits more than 3 units left of pos.
            if (pos.x - hit.point.x > 3)
            {
                if (!L2Math.about(L2Math.getAngle(hit.normal.x, hit.normal.y), 0, 0.01f)
                    && !L2Math.about(L2Math.getAngle(move_normal.x, move_normal.y), 0, 0.01f)
                    && moveyuka.tf == hit.transform)
                {
                    //移動床上で床なしの場合の突っかかり対策
                    return false;
                }
            }

            float angle = Mathf.Atan2(hit.normal.y, hit.normal.x) * Mathf.Rad2Deg;

            // In dashMode 1, a wall normal between 130 and 179 degrees facing left is a climbable
            // slope. It follows the same rakka.y and nextjump rules as the left check.
            if (dashMode == 1)
            {
                if ((angle > 130) && (angle < 179))
                {
                    if (hit.normal.x < 0)
                    {
                        //座標指定あり
                        switch (sta)
                        {
                            case PLAYER_MST.JUMP:
                            case PLAYER_MST.DMG:
                            case PLAYER_MST.GLAPJUMP:
                                if (rakka.y > 0)
                                {
                                    break;
                                }
                                wallFloorCheck = true;
                                return false;
                            default:
                                if (nextjump)
                                {
                                    break;
                                }
                                wallFloorCheck = true;
                                return false;
                        }
                    }
                }
            }
            if (posFix)
            {
                float pos_x;
                switch (sta)
                {
                    case PLAYER_MST.JUMP:
                    case PLAYER_MST.DMG:
                    case PLAYER_MST.GLAPJUMP:
                        //角度が一定以上ならそこに登れるキャラパターンを活かす
                        if ((angle > 130) && (angle < 179))
                        {
                            if (hit.normal.x < 0)
                            {
                                standpos.y += 8f;
                                longerpos.y += 8f;
                                if (scale.y > 8f)
                                {
                                    scale.y -= 8f;
                                }
                                else
                                {
                                    scale.y = 2f;
                                }
                                if (L2Math.MyBoxCast(ref longerpos, ref standpos, ref scale, out hit, true, 1 << 13))
                                {
                                    pos_x = hit.point.x - playerHalf.x - 1f;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                pos_x = hit.point.x - playerHalf.x - 1;
                            }
                        }
                        //角度が低いならそのまま
                        else
                        {
                            pos_x = hit.point.x - playerHalf.x - 1;
                        }
                        break;
                    default:
                        pos_x = hit.point.x - playerHalf.x - 1;
                        break;
                }

                // The comparison is <=, so a correction equal to pos.x still counts as a hit here.
                // The left check uses a strict > instead.
                if (pos_x <= pos.x)
                {
                    floatPosBuffer.x = pos_x;
                    hitObjects[1] = hit.transform.gameObject;
                }
                else
                {
                    return false;
                }
            }
            jp = true;
        }

        return jp;
    }
    /// <summary>
    /// Works on transform.position, not floatPosBuffer. The ray starts PLAYERHEIGHT above and
    /// reaches 0.5 * PLAYERHEIGHT below, and the transform is snapped straight onto any hit.
    /// </summary>
    protected bool checknSabunBottom()
    {
        bool jp = false;
        RaycastHit hit;
        Vector3 pos;

        pos = transform.position;
        pos.y += PLAYERHEIGHT;
        if (Physics.Raycast(pos, Vector3.down, out hit, PLAYERHEIGHT * 1.5f))
        {
            pos = transform.position;
            pos.y = hit.point.y;
            transform.position = pos;
            jp = true;
        }
        return jp;
    }
    /// <summary>
    /// Degrees from -180 to 180. For example, (0, 1) gives 90 and (-1, 0) gives 180.
    /// </summary>
    public float getAngle(float x, float y)
    {
        float angle;
        angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;

        return angle;
    }
    /// <summary>
    /// Adds kyousei_move and forceMovePower.x to the buffered x. Always returns false.
    /// </summary>
    protected bool moveHorizontaldmg(float kyousei_move = 0)
    {
        bool jp = false;
        Vector3 pos = floatPosBuffer;

        //移動後横座標
        pos.x += kyousei_move;
        pos.x += forceMovePower.x;
        floatPosBuffer = pos;
        return jp;
    }
    /// <summary>
    /// The floor normal last stored by hitCheckBottomStairs.
    /// </summary>
    public Vector3 getNormal()
    {
        return move_normal;
    }

    /// <summary>
    /// Removes the player from sys, then from the task list, then destroys this component.
    /// </summary>
    protected void PLayerFinalize()
    {
        sys.deletePlayer();
        deletePlayer();
    }
    public void deletePlayer()
    {
        sys.delTask(this);
        destroyPlayer();
    }
    protected void destroyPlayer()
    {
        // Unity's Destroy on this removes the component only, not its GameObject, at the end of
        // the frame.
        Destroy(this);
    }

    /// <summary>
    /// Writes one animation state record into the ring buffer anierr. errlogcount wraps to 0 on
    /// reaching LOGMAX and overwrites the oldest entry, while errseri keeps rising so the entries
    /// can be ordered. Example with LOGMAX 4: after index 3 is written, the next write goes to
    /// index 0.
    /// </summary>
    protected void errloging()
    {
        //登録
        anierr[errlogcount].animERR = pani.getNowAnime();
        anierr[errlogcount].sqw = pani.getSQW();
        anierr[errlogcount].whip = pani.getWhip();
        anierr[errlogcount].look = look_type;
        anierr[errlogcount].serial = errseri;

        errseri++;

        errlogcount++;
        if (errlogcount == LOGMAX)
        {
            errlogcount = 0;
        }

    }

    protected bool isAttackShield()
    {
        switch (getSubAttackFlag())
        {
            case SUBWEAPON.SUB_SHIELD3:
            case SUBWEAPON.SUB_SHIELD2:
            case SUBWEAPON.SUB_SHIELD1:
                return true;
        }
        return false;
    }

    //次に攻撃WeaponTypeを持つことができるか否か
    public bool isNextMainAttack()
    {
        // Blocked while usingAnimeActive is set. Otherwise it needs no item use and no main
        // weapon, and any sub weapon must be a shield, so holding a shield does not stop a main
        // attack.
        if (usingAnimeActive)
        {
            return false;
        }
        if ((itemuseflag == 0) && (getAttackFlag() == MAINWEAPON.NON))
        {
            if ((getSubAttackFlag() == SUBWEAPON.NON) || isAttackShield())
            {
                return true;
            }
        }
        return false;
    }

    //次に攻撃サブWeaponTypeを持つことができるか否か
    public bool isNextSubAttack()
    {
        // Stricter than the main check: any sub weapon, shields included, blocks a new sub attack.
        if (usingAnimeActive)
        {
            return false;
        }
        if ((itemuseflag == 0) && (getAttackFlag() == MAINWEAPON.NON) && (getSubAttackFlag() == SUBWEAPON.NON))
        {
            return true;
        }
        return false;
    }

    //現在メインWeapon攻撃中か否か
    public bool isMainAttack()
    {
        if (getAttackFlag() == MAINWEAPON.NON)
        {
            return false;
        }
        return true;
    }

    //現在サブWeapon攻撃中か否か
    public bool isSubAttack()
    {
        // The shieldBreak animation counts as a sub attack even when the flag is clear. Shields
        // and NON do not count.
        if (pani.getNowAnime() == PLAYERANIME.shieldBreak)
        {
            return true;
        }
        switch (getSubAttackFlag())
        {
            case SUBWEAPON.SUB_SHIELD3:
            case SUBWEAPON.SUB_SHIELD2:
            case SUBWEAPON.SUB_SHIELD1:
            case SUBWEAPON.NON:
                return false;
        }
        return true;
    }

    //現在のプレイヤーの状態に応じて移動可能か否かを返す
    public bool isAttackMoveStop()
    {
        // Returns true when movement must stop. Movement is allowed only with no main weapon or
        // KNIFE, together with no sub weapon or a shield.
        if ((getAttackFlag() == MAINWEAPON.NON) || (getAttackFlag() == MAINWEAPON.KNIFE))
        {
            switch (getSubAttackFlag())
            {
                case SUBWEAPON.SUB_SHIELD3:
                case SUBWEAPON.SUB_SHIELD2:
                case SUBWEAPON.SUB_SHIELD1:
                case SUBWEAPON.NON:
                    return false;
            }
        }
        return true;
    }

    public MAINWEAPON getAttackFlag()
    {
        return attackflag;
    }
    public SUBWEAPON getSubAttackFlag()
    {
        return subattackflag;
    }
    public void setAttackFlag(MAINWEAPON flag = MAINWEAPON.NON)
    {
        //犬おにいさんモード
        if (dogooOn)
        {
            if (flag != MAINWEAPON.NON)
            {
                flag = MAINWEAPON.LWHIP;
            }
        }
        attackflag = flag;
    }
    public void setSubAttackFlag(SUBWEAPON flag = SUBWEAPON.NON)
    {
        // Setting the shield already held toggles it off, resetting pani's shield mode to 0 and
        // shield_on. Example: SUB_SHIELD1 twice gives NON, while SUB_SHIELD1 then SUB_SHIELD2
        // gives SUB_SHIELD2 with no reset.
        switch (subattackflag)
        {
            case SUBWEAPON.SUB_SHIELD1:
            case SUBWEAPON.SUB_SHIELD2:
            case SUBWEAPON.SUB_SHIELD3:
                if (flag == subattackflag)
                {
                    subattackflag = SUBWEAPON.NON;
                    pani.setShieldMode(0);
                    shield_on = false;
                    return;
                }
                break;
        }

        subattackflag = flag;
    }
    public void setUseItemFlag(USEITEM flag = USEITEM.NON)
    {
        itemuseflag = flag;
    }

    public USEITEM getUsingItem()
    {
        // itemuseflag is reported only while nowitemusing is set; otherwise the result is NON.
        if (nowitemusing)
        {
            return itemuseflag;
        }
        return USEITEM.NON;
    }
    public bool getUsingItemPosition(out Vector3 itemPos)
    {
        // The position is read before the check, so itemRenderObj must exist even when no item is
        // in use. itemPos is zeroed so a false result returns the zero vector.
        Vector3 getpos = itemRenderObj.transform.position;

        itemPos.x = 0;
        itemPos.y = 0;
        itemPos.z = 0;
        if (getUsingItem() == USEITEM.NON)
        {
            return false;
        }
        itemPos.x = getpos.x;
        itemPos.y = getpos.y;
        itemPos.z = getpos.z;
        return true;
    }
    public void setGetItemIcon(ItemData item)
    {
        itemRenderer.sprite = L2SystemCore.getMapIconSprite(item);
    }
    protected void traceItemSubPosition()
    {
        // Keeps the item sprite on the sub point supplied by pani.
        itemRenderObj.transform.position = pani.getSubPoint().transform.position;
    }

    public void setPopUp(ItemPopUpController.PopUpType poptype, int value)
    {
        popupController.setPopUp(poptype, value);
    }

    public bool checkCanSetActionOrder(bool groundCheck)
    {
        // Any main or sub attack blocks an action order. Shields do not count, following
        // isSubAttack.
        if (isMainAttack() || isSubAttack())
        {
            return false;
        }
        // With groundCheck set, only the WALK state is accepted.
        if (groundCheck)
        {
            switch (sta)
            {
                case PLAYER_MST.WALK:
                    break;
                default:
                    return false;
            }
        }
        return true;
    }
    public PLAYER_MST getSta()
    {
        return sta;
    }
    public void resetHideMode()
    {
        // Always shows the player again, re-enables the fog mask and the light, and clears
        // actionHide.
        pani.hide(false);
        sysMain.ScrollSystem.setFogPlayerMaskActive(true);
        playerLight.enabled = true;
        actionHide = false;
        // Only UNITY_MODE and the warp states also hide the overlay animations, restore the item
        // sprite if it was backed up, and return sta to returnSta. Other states keep sta
        // unchanged.
        switch (sta)
        {
            case PLAYER_MST.UNITY_MODE:
            case PLAYER_MST.WARP_ACTION:
            case PLAYER_MST.WARP_ACTION_FADE:
                menuAnimeObj.SetActive(false);
                pauseAnimeObj.SetActive(false);
                warpActionAnimeObj.SetActive(false);
                warpWaitAnimeObj.SetActive(false);
                if (itemRenderBackup)
                {
                    itemRenderObj.SetActive(true);
                    itemRenderBackup = false;
                }
                sta = returnSta;
                break;
        }
    }
    public Transform getMoveYukaTransform()
    {
        return moveyuka.tf;
    }
    public void resetPlayerColor()
    {
        // Arguments follow setPlayerColor's order a, r, g, b: alpha 1 with r, g and b at 0.
        pani.colorBlend(1, 0, 0, 0);
    }
    public void setPlayerColor(float a, float r, float g, float b)
    {
        pani.colorBlend(a, r, g, b);
    }
}
