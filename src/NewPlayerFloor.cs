/*
 * Resolves the player's contact with the floor below and the horizontal slide that different floor
 * types cause. hitCheckBottomEx chooses between two paths. hitCheckBottomFry handles airborne
 * frames and receives floatPosBuffer already shifted by the vertical speed. hitCheckBottom handles
 * grounded frames. Both box-cast down from above the feet and call checkFloorTag to set
 * move_normal and footCon, then snap onto a standable slope with setVAdjust or switch to SLIDE on
 * a steep one. When nothing is hit, hitCheckSnow supplies a floor in the snow environment or on
 * the ANU_ISLAND arc. landingAction consumes the fallEnergy that fallEnergyAction builds up, and
 * getIcePow turns footCon, input and slope into the horizontal speed icepow.
 */
using UnityEngine;
using L2Base;
using Charcter = L2Base.Charcter;
using L2Task;
using L2Hit;
using L2MobTask;
using L2Body;

public partial class NewPlayer : L2TaskSystemBase
{
    /// <summary>
    /// Computes and stores the horizontal slide speed icepow for this call from move_x, footCon,
    /// dashMode, move_normal and slipForceVect. On ice the speed accumulates across calls, so the
    /// stored field is part of the result.
    /// </summary>
    protected float getIcePow( float move_x )
    {
        float sp;
        float imove = icepow;

        // When pani.getSQW() is true, the step size sp is half of currentWalkSpd. The ice
        // acceleration, slope push and snow speed below all scale with it, but the ice speed cap
        // still uses the full currentWalkSpd.
        if( pani.getSQW() ){
            sp = currentWalkSpd/2.0f;
        } else {
            sp = currentWalkSpd;
        }
    
        // A dashMode of zero means the ground case, where move_x drives the slide. Any other value
        // takes the branch further down, which derives icepow from rakka.x instead.
        if( dashMode == 0 ) {
            switch( footCon )
            {
            case FOOT_CONDITION.SNOW:
                if( snowShoesOn ){
                    // On snow the speed is recomputed every call and carries nothing over. Without
                    // snow shoes it is scaled by snow_ratio, so with move_x 1, sp 4 and snow_ratio
                    // 0.5 the result is 2.
                    icepow = move_x*sp;
                } else {
                    icepow = move_x*snow_ratio*sp;
                }
                break;
            case FOOT_CONDITION.ICE:
                // Snow shoes cancel the ice slide completely and clear firstIce and slipSeFlg. A
                // later step onto ice therefore does not take the preMoveVect carry-over until
                // something sets firstIce true again.
                if( snowShoesOn ){
                    firstIce = false;
                    slipSeFlg = false;
                    icepow = 0;
                } else {
                    // On the first ice call after firstIce was set (by checkFloorTag,
                    // setSnowFootCondition or fallEnergyAction), the slide starts from the
                    // previous horizontal movement preMoveVect.x instead of from the old icepow.
                    if( firstIce ){
                        firstIce = false;
                        icepow = preMoveVect.x;

                    }
                    // Slope push toward the side the normal leans to. Both branches reduce to
                    // adding sp*cos(atan2(ny,nx))/8. For example, normal (0.6, 0.8) with sp 8 adds
                    // 0.6 each call, and normal (-0.6, 0.8) subtracts 0.6.
                    if( move_normal.x != 0 ){
                        float m = Mathf.Atan2(move_normal.y,move_normal.x);
                        if( move_normal.x < 0 ){
                            icepow += sp*Mathf.Sin(m+(Mathf.PI/2.0f))*(1.0f/8.0f);
                        } else {
                            icepow -= sp*Mathf.Sin(m-(Mathf.PI/2.0f))*(1.0f/8.0f);
                        }
                    }
                    // Input accelerates by sp*ice_ratio per call, capped at plus or minus 1.25
                    // times currentWalkSpd. With currentWalkSpd 4 the cap is 5, however long the
                    // input is held.
                    if( move_x > 0 ){
                        icepow += sp*ice_ratio;
                        if( icepow > currentWalkSpd*(5.0f/4.0f) ){
                            icepow = currentWalkSpd*(5.0f/4.0f);
                        }
                    } else if( move_x < 0 ){
                        icepow -= sp*ice_ratio;
                        if( icepow < -currentWalkSpd*(5.0f/4.0f) ){
                            icepow = -currentWalkSpd*(5.0f/4.0f);
                        }
                    } else if( icepow != 0 ){
                        if( icepow > 0 ){
                            icepow -= sp*ice_ratio;
                            if( icepow < 0.001f ){
                                icepow = 0;
                            }
                        } else {
                            icepow += sp*ice_ratio;
                            if( icepow > -0.001f ){
                                icepow = 0;
                            }
                        }
                    }
                }
                break;
                
            default:
                icepow = 0;
                break;
            }
        } else {
            // While dashing the slide follows rakka.x. The comment below states that the snow-shoe
            // case was already handled during hit checking.
            switch( footCon ) {
            case FOOT_CONDITION.SNOW:
                if( snowShoesOn ){
                    icepow = rakka.x; // hitcheckのとこで処理済み。
                } else {
                    icepow = snow_ratio*rakka.x;
                }
                break;
            case FOOT_CONDITION.ICE:
                if( firstIce ){
                    firstIce = false;
                }
                // A nonzero rakka.x replaces the ice speed outright. Otherwise the speed decays
                // geometrically by the factor (1 - ice_ratio) per call: with ice_ratio 0.1, 2.0
                // becomes 1.8, then 1.62, and is zeroed once it is within 0.001 of zero.
                if( rakka.x != 0 ){
                    icepow = rakka.x;
                } else if( icepow != 0 ){
                    icepow += -icepow*ice_ratio;
                    if( icepow < 0.001f && icepow > -0.001f ){
                        icepow = 0;
                    }
                }
                break;
                
            default:
                icepow = 0;
                break;
            }
        }
        // slipForceVect.x overrides every result above while it is nonzero. It loses 15 percent
        // per call (1.0, 0.85, 0.7225, and so on) and is zeroed once L2Math.about judges it within
        // 0.01 of zero.
        if( slipForceVect.x != 0.0f ){
            slipForceVect.x -= slipForceVect.x*0.15f;
            if( L2Math.about(slipForceVect.x , 0.0f , 0.01f) ){
                slipForceVect.x = 0.0f;
            }
            icepow = slipForceVect.x;
        }
            
        // Once the slide has stopped, a moving move_type is realigned to the facing direction.
        // Look types other than LEFT and RIGHT leave move_type unchanged.
        if( icepow == 0.0f && move_type != MOVE_MODE.STOP ){
            switch( look_type ){
            case LOOK_MODE.LEFT:
                move_type   = MOVE_MODE.LEFT;
                break;
            case LOOK_MODE.RIGHT:
                move_type   = MOVE_MODE.RIGHT;
                break;
            }
        }
        return icepow;
    }

    /// <summary>
    /// Box-casts from 10 units above floatPosBuffer down to floatPosBuffer and copies the hit
    /// normal into move_normal, or zeroes it when nothing is hit. getPlayerNormal exposes the
    /// result.
    /// </summary>
    protected void setMoveNorma()
    {
        Vector3 up, down;
        up = down = floatPosBuffer;
        up.y += 10.0f;

        bool ret;
        RaycastHit xhit;

        ret = L2Math.MyBoxCastPlayerNormal( up , down , playerHalf , out xhit , true);
        if( ret ){
            move_normal.x = xhit.normal.x;
            move_normal.y = xhit.normal.y;
            move_normal.z = xhit.normal.z;
        } else {
            move_normal.x = 0;
            move_normal.y = 0;
            move_normal.z = 0;
        }
    }

    public Vector3 getPlayerNormal()
    {
        return move_normal;
    }

    /// <summary>
    /// Floor test for frames with vertical motion, run after floatPosBuffer.y has already been
    /// moved. It returns true only on an actual landing. Rising through floors, bouncing off, and
    /// the slide cases return false.
    /// </summary>
    protected bool hitCheckBottomFry( out RaycastHit hit )
    {
        bool ret = false;
        Vector3 up,down;
        up = down = floatPosBuffer;
        // The cast starts from the higher of the previous and current feet position, plus 10. A
        // fall larger than the box height therefore still sweeps through any floor crossed between
        // frames.
        if( prePlayerPos.y > floatPosBuffer.y )
        {
            up.y = prePlayerPos.y;
        }
        up.y     += 10.0f;
        if( wallFloorCheck ){
            up.y += PLAYERHEIGHT;
        }
        v_adjust = 0.0f;
        L2Math.addVoidTagName("Bridge");
        
        // The floor slot is cleared before the cast. Every path that does not land leaves it null,
        // apart from paths that set it before returning.
        hitObjects[(int)OBJECTINDEX.FLOOR] = null;

        if( L2Math.MyBoxCast( ref up , ref down , ref playerHalf , out hit ,  true ))
        {
            // For a moving platform other than the one stored in moveyuka, backupMoveYuka is given
            // its transform. The stored platform itself is rejected only while sta is DOWN.
            MoveObjectTester mv = hit.transform.gameObject.GetComponent<MoveObjectTester>();
            if( mv != null ){
                if( hit.transform.Equals(moveyuka.tf) ){ // foot of yuka で同じ奴に乗れないのはそこに引っかかっている。
                    if( sta == PLAYER_MST.DOWN ){
                        return false; // falldown状態で同じものに着地はしない。
                    }
                } else {
                    backupMoveYuka( hit.transform );
                }
            }
            // While rising, JumpOnFloor is always passed through. A moving platform counts only if
            // it rises at least as fast as the player, and any other floor counts only if its
            // contact point is at least 8.5 above the feet.
            if( rakka.y > 0.0f )
            {
                if( hit.transform.tag == "JumpOnFloor" ){
                    return false ; // すり抜けの床。
                }
                if( mv != null ){
                    if( mv.getMoveVect().y < rakka.y ){
                        return false; // 移動床の場合は特別扱い。
                    }
                } else {
                    float hit_high = hit.point.y - floatPosBuffer.y;
                    if( hit_high < 8.5f ){ 
                        return false;
                    }
                }
            } else {
                // While falling, a JumpOnFloor contact more than 5 above the feet still counts
                // when the fall speed exceeds 5. For example, rakka.y -6 lands and rakka.y -3
                // passes through.
                if( hit.transform.tag == "JumpOnFloor" ){
                    float hit_high = hit.point.y - floatPosBuffer.y;
                    if( hit_high > 5.0f ) { // めり込んだ状態だから空間は0.0fに近い。
                        if( rakka.y > -5.0f ){ // 落下速度が5.0以上はめり込んでいてもあたり判定があることにする。
                            return false;
                        }
                    }
                }
            }

            if( mv != null ){
                jumpScrlOn = mv.jumpScrollOn;
            } else {
                jumpScrlOn = false;
            }

            checkFloorTag( ref up , ref hit );
             
            // The branch is chosen by how L2Math.circleAbout judges the angle of move_normal,
            // which checkFloorTag has just set, against 90 degrees with a range of 50. A rejected
            // angle starts a slide in the else branch.
            if(L2Math.circleAbout( L2Math.getAngle( move_normal.x , move_normal.y ) , 90.0f , 50.0f )){ // 50度以下の斜面は立てない。
                setVAdjust(ref hit );
                
                // nextFloorY is where the feet would rest. If that is more than 3 below the feet,
                // this frame is not a landing. For example, a floor resting at 10 with feet at 14
                // gives -4, so the player keeps falling.
                float nextFloorY = hit.point.y+v_adjust;
                if( nextFloorY - floatPosBuffer.y < -3.0f ) // 落下速度がかなりの物の場合は貫通して判定。
                {
                    v_adjust = 0;
                    ret = false;
                } else {

                    // forcePow is the upward push from maxForce and forceAccl. It is zero when
                    // dogooOn is set and halved when anchorOn is set. Only a positive value can
                    // make the player bounce off the floor instead of landing.
                    float forcePow = 0.0f;

                    if(!dogooOn){
                        if(anchorOn){
                            forcePow = maxForce.y*forceAccl.y*0.5f;
                        } else {
                            forcePow = maxForce.y*forceAccl.y;
                        }
                    }
                    if( forcePow > 0.0f ){
                        switch( nowEnvType ){
                        case ENV_MODE.WATER:
                        case ENV_MODE.MAGMA:
                        case ENV_MODE.P_WATER:
                        case ENV_MODE.P_MAGMA:
                            if( anchorOn ){
                                ret = true;
                                landingAction();
                            } else if( forcePow > 0.25f*waterflag ){
                                rakka.y = 0;
                                ret = false; // この瞬間は地上と反発する。
                            }
                            break;
                        default:
                            if( forcePow > 0.25f ){
                                rakka.y = 0;
                                ret = false; // この瞬間は地上と反発する。
                            } else {
                                ret = true;
                                hitObjects[(int)OBJECTINDEX.FLOOR] = hit.transform.gameObject;

                                // Touching the floor the slide started from, within 15 frames of
                                // the slide start, pushes the feet up but returns false before
                                // landingAction. move_normal also keeps its slope value, because
                                // the reset at the end of the method is skipped.
                                if( sta == PLAYER_MST.SLIDE && hit.transform.Equals(slideStartFloor.tf) && slideCounter < 15 ){
                                    if( floatPosBuffer.y < nextFloorY ){
                                        floatPosBuffer.y = nextFloorY; // めり込んだら下に着ける前に押し戻す。
                                    }
                                    return false; // 斜面に着陸した直後は同じ斜面に着陸し続ける可能性がある。
                                }
                                
                                landingAction();
                            }
                            break;
                        }
                        // Whether landing or bouncing, feet that sank below the resting height are
                        // lifted onto it, so the next cast does not start inside the floor.
                        if( floatPosBuffer.y < nextFloorY ){
                            floatPosBuffer.y = nextFloorY; // めり込んだら下に着ける前に押し戻す。
                        }
                    } else {
                        // With no upward push this is a normal landing. The feet are set to
                        // nextFloorY after landingAction, even when they were above it, unless the
                        // same slide-start guard returns early.
                        hitObjects[(int)OBJECTINDEX.FLOOR] = hit.transform.gameObject;
                        ret = true;
                        if( sta == PLAYER_MST.SLIDE && hit.transform.Equals(slideStartFloor.tf) && slideCounter < 15 ){
                            floatPosBuffer.y = nextFloorY; // めり込んだら下に着ける前に押し戻す。
                            return false; // 斜面に着陸した直後は同じ斜面に着陸し続ける可能性がある。
                        }
                        
                        landingAction();
                        floatPosBuffer.y = nextFloorY; // めり込んだら下に着ける前に押し戻す。
                    }
                }
            } else {
                // On a slope too steep to stand on, a non-rising player is still snapped to its
                // surface, except during SLIDE, where the slide code owns the position.
                if( rakka.y <= 0.0f ){
                    setVAdjust(ref hit );
                    if( sta != PLAYER_MST.SLIDE ){
                        floatPosBuffer.y = hit.point.y + v_adjust;
                    }
                }
                if( sta != PLAYER_MST.SLIDE ){// slide中は一旦保留。
                    // While in JUMP, the rise is measured relative to a moving floor. For example,
                    // a jump at 3 on a platform rising at 1 still leaves 2, so no slide starts.
                    if( sta == PLAYER_MST.JUMP ){ // ジャンプ上昇中。
                        float up_vect = rakka.y;
                        if( mv != null ){
                            up_vect -= mv.getMoveVect().y;
                        }
                        if( up_vect > 0.0f ){
                            return false; // 移動床がジャンプより高速で上昇していた時。
                        }
                    }
    
                    // Starting a slide resets slideCounter and records the start floor for the
                    // landing guard above. It also cancels the dash and plays the footstep
                    // together with a slip or slide sound that depends on footCon.
                    slideCounter = 0; // 地上への接地時は常に0とする。
                    setSlideStartFloor(hit.transform); // slide開始位置の床を記録。
                    sta = PLAYER_MST.SLIDE;
                    dashMode = 0;
                    switch( footCon  ){
                    case FOOT_CONDITION.ICE:
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.SLIPSE ,0.7f,1.1f);
                        break;
                    case FOOT_CONDITION.NORMAL:
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.SLIDE ,0.7f,0.9f);
                        break;
                    case FOOT_CONDITION.SNOW:
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.SLIDE ,0.7f,0.9f);
                        break;
                    }
                    setSlideAnimation();
                }
                // Returning here skips the zeroing of move_normal, so the steep normal from
                // checkFloorTag stays available to the slide.
                return false; // slide開始判定ではこれ以上の処理はしない。
            }
        } else {
            // With no floor hit at all, snow environments and the ANU_ISLAND arc may still provide
            // footing.
            ret = hitCheckSnow();
        }
        // Every path that falls through to here without standing clears move_normal, so code
        // reading getPlayerNormal sees no slope while airborne.
        if( !ret ){
            move_normal.x = 0.0f;
            move_normal.y = 0.0f;
            move_normal.z = 0.0f;
        }
        return ret;
    }

    /// <summary>
    /// Floor test for frames without vertical motion. It keeps the player attached to the ground,
    /// snapping onto standable slopes and starting a slide on steep ones. It returns true only when
    /// the player is standing.
    /// </summary>
    protected bool hitCheckBottom( out RaycastHit hit )
    {
        bool ret = false;
        float abGap = 0.0f;

        Vector3 up,down;
        // Unlike the airborne cast, this one also reaches 10 below the feet, so a downward step or
        // slope of up to that depth keeps the player grounded instead of starting a fall.
        up = down = floatPosBuffer;
        up.y     += 10.0f;
        down.y   -= 10.0f;
        if( wallFloorCheck ){
            up.y += PLAYERHEIGHT;
        }
        v_adjust = 0.0f;

        hitObjects[(int)OBJECTINDEX.FLOOR] = null;
        jumpScrlOn = false;

        if( L2Math.MyBoxCast( ref up , ref down , ref playerHalf , out hit ,  true ))
        {
           

            float hitdist = up.y - hit.point.y;

            checkFloorTag( ref up , ref hit );

            MoveObjectTester mv = hit.transform.gameObject.GetComponent<MoveObjectTester>();
            if( mv != null ){
                jumpScrlOn = mv.jumpScrollOn;
            } else {
                jumpScrlOn = false;
            }
            // Any floor contact on this path discards the accumulated fallEnergy, so a later
            // landingAction does not treat walking off a ledge as part of a long fall.
            fallEnergy = 0.0f;
            abGap = L2Math.getAngle( move_normal.x , move_normal.y );
            if(L2Math.circleAbout( abGap , 90.0f , 50.0f )){ // 50度以下の斜面は立てない。
                setVAdjust(ref hit );

                // The feet are placed exactly on the surface plus the slope correction from
                // setVAdjust, both up and down.
                floatPosBuffer.y = hit.point.y + v_adjust;
                // On ANU_ISLAND, any point below y=0 is kept inside a circle of radius anuFloorR
                // around the origin. For example, (0,-120) with a radius of 100 is moved to
                // (0,-100), and the floor object is cleared when the clamp applies.
                if( specialStageMode == SPECIALSTAGEMODE.ANU_ISLAND )
                {
                    if( floatPosBuffer.y < 0.0f ){
                        float len = Mathf.Sqrt( floatPosBuffer.y*floatPosBuffer.y + floatPosBuffer.x*floatPosBuffer.x );
                        if( len >= anuFloorR ){
                            float angle = Mathf.Atan2( floatPosBuffer.y , floatPosBuffer.x );
                            floatPosBuffer.x = anuFloorR*Mathf.Cos( angle );
                            floatPosBuffer.y = anuFloorR*Mathf.Sin( angle );
                            hitObjects[(int)OBJECTINDEX.FLOOR] = null;
                        } else {
                            hitObjects[(int)OBJECTINDEX.FLOOR] = hit.transform.gameObject;
                        }
                    } else {
                        hitObjects[(int)OBJECTINDEX.FLOOR] = hit.transform.gameObject;
                    }
                } else {
                    hitObjects[(int)OBJECTINDEX.FLOOR] = hit.transform.gameObject;
                }
                ret = true;
            }
            else 
            {
                // Same slide start as the airborne path, except that setVAdjust and checkFloorTag
                // run again afterward even while already in SLIDE. v_adjust and footCon therefore
                // keep updating during the slide.
                if( sta != PLAYER_MST.SLIDE ){// slide中は一旦保留。
                    if( sta == PLAYER_MST.JUMP ){ // ジャンプ上昇中。
                        float up_vect = rakka.y;
                        if( mv != null ){
                            up_vect -= mv.getMoveVect().y;
                        }
                        if( up_vect > 0.0f ){
                            return false; // 移動床がジャンプより高速で上昇していた時。
                        }
                    }
                    
                    slideCounter = 0; // 地上への接地時は常に0とする。
                    setSlideStartFloor(hit.transform); // slide開始位置の床を記録。
                    sta = PLAYER_MST.SLIDE;
                    dashMode = 0;
                    
                    switch( footCon  ){
                    case FOOT_CONDITION.ICE:
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.SLIPSE ,0.7f,1.1f);
                        break;
                    case FOOT_CONDITION.NORMAL:
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.SLIDE ,0.7f,0.9f);
                        break;
                    case FOOT_CONDITION.SNOW:
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                        sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.SLIDE ,0.7f,0.9f);
                        break;
                    }
                    setSlideAnimation();
                }
                setVAdjust(ref hit );
                checkFloorTag( ref up , ref hit);

                return false; // slide中は移動時の当たり判定の影響を受けない。
            }
        } else {
            // The arc clamp also applies when the cast misses, and the floor object is then
            // cleared regardless of the position.
            if( specialStageMode == SPECIALSTAGEMODE.ANU_ISLAND )
            {
                if( floatPosBuffer.y < 0.0f ){
                    float len = Mathf.Sqrt( floatPosBuffer.y*floatPosBuffer.y + floatPosBuffer.x*floatPosBuffer.x );
                    if( len >= anuFloorR ){
                        float angle = Mathf.Atan2( floatPosBuffer.y , floatPosBuffer.x );
                        floatPosBuffer.x = anuFloorR*Mathf.Cos( angle );
                        floatPosBuffer.y = anuFloorR*Mathf.Sin( angle );
                    }
                }
                hitObjects[(int)OBJECTINDEX.FLOOR] = null;
            }
            ret = hitCheckSnow();
        }
        if( !ret ){
            move_normal.x = 0.0f;
            move_normal.y = 0.0f;
            move_normal.z = 0.0f;
        }
        return ret;
    }
    /// <summary>
    /// Records the transform together with a snapshot of its position and Euler rotation at slide
    /// start. hitCheckBottomFry compares against slideStartFloor.tf.
    /// </summary>
    private void setSlideStartFloor( Transform transform )
    {
        slideStartFloor.tf = transform;
        slideStartFloor.position = transform.position;
        slideStartFloor.rotation = transform.rotation.eulerAngles;
    }
    /// <summary>
    /// Applies the vertical motion before testing, then picks the airborne or grounded floor test.
    /// For example, rakka.y -4 with waterflag 0.5 and no force moves the feet down 2 before
    /// hitCheckBottomFry runs.
    /// </summary>
    protected bool hitCheckBottomEx( out RaycastHit hit )
    {
        bool res = false;
        if( rakka.y != 0.0f || forceMovePower.y != 0.0f ){
            floatPosBuffer.y += rakka.y*waterflag + forceMovePower.y;
            res = hitCheckBottomFry( out hit );
        } else {
            res = hitCheckBottom( out hit );
        }
        return res;
    }

    /// <summary>
    /// Besides selecting snow footing, this rearms firstIce and slipSeFlg and resets slipSeCounter,
    /// so a following step onto ice starts with the preMoveVect carry-over.
    /// </summary>
    protected void setSnowFootCondition()
    {
        narrow_mode = false;
        firstIce = true;
        slipSeFlg = true;
        slipSeCounter = 0;
        footCon = FOOT_CONDITION.SNOW;
    }

    /// <summary>
    /// Stores the mode and calls deleteSubOverride before adjusting speeds. ANU_ISLAND only turns
    /// bike mode off and leaves the speeds as they are.
    /// </summary>
    public void setSpecialStageMode( byte md )
    {
        specialStageMode = md;
        deleteSubOverride();
        switch( specialStageMode ){
        case SPECIALSTAGEMODE.ANU_ISLAND:
            pani.setBikeMode(false);
            break;
        case SPECIALSTAGEMODE.PUMPKINRIDE:
            look_type = LOOK_MODE.RIGHT;
            // PUMPKINRIDE forces the right-facing wait action and the base speeds, ignoring the
            // costume-based scaling that setBaseSpeed applies in the default case.
            setActionOder( PLAYERACTIONODER.wait );
            currentWalkSpd = WALKSPEEDBASE;
            currentJumpBreak = JUMP_MOVE_BREAK_BASE;
            pani.setBikeMode(true);
            break;
        default:
            setBaseSpeed();
            pani.setBikeMode(false);
            break;
        }
    }

    /// <summary>
    /// Costume id 1 runs at three quarters of the base walk and jump-break speeds. For example, a
    /// base of 8 becomes 6, and every other id uses the base values.
    /// </summary>
    protected void setBaseSpeed()
    {
        switch( nowCosId ){
        case 1:
            currentWalkSpd = WALKSPEEDBASE*3.0f/4.0f;
            currentJumpBreak = JUMP_MOVE_BREAK_BASE*3.0f/4.0f;
            break;
        default:
            currentWalkSpd = WALKSPEEDBASE;
            currentJumpBreak = JUMP_MOVE_BREAK_BASE;
            break;
        }
    }

    public byte getSpecialStageMode()
    {
        return specialStageMode;
    }

    /// <summary>
    /// Fallback floor used when the box cast finds nothing. It returns true only when it places the
    /// player on footing this call.
    /// </summary>
    protected bool hitCheckSnow()
    {
        switch( specialStageMode ){
        case SPECIALSTAGEMODE.ANU_ISLAND:
            // The arc floor exists only below y=0. Above it, the method returns false.
            if( floatPosBuffer.y < 0.0f ){
                float r = anuFloorR;
                // hight is the arc's y directly along the angle toward the player. In the WALK
                // state, the player always snaps to it; otherwise only after sinking
                // below it.
                float sita = Mathf.Atan2( floatPosBuffer.y , floatPosBuffer.x );
                float hight = r * Mathf.Sin( sita );
                if( sta == PLAYER_MST.WALK ){ // goal着地演出中。
                    floatPosBuffer.y = hight;
                    return true;
                }
                else if( hight > floatPosBuffer.y ){
                    floatPosBuffer.y = hight;
                    sta = PLAYER_MST.WALK;
                    return true;
                }
            }
            break;
        default:
            // In the snow environment the player sinks instead of landing. The fall speed is
            // braked each call, but only once fallEnergy has been drained below 0.001 by
            // fallEnergyAction.
            if( nowEnvType == ENV_MODE.SNOW ) {
                if( rakka.y < 0.0f ){
                    if( fallEnergy < 0.001f ){
                        rakka.y += gravity * JUURYOKU_KEI*10.0f; // がちゃツルBOXのように低高度で上に行くものはJUURYOKU_KEIの影響を受けにくい。
                        // When the braking carries rakka.y past zero, motion stops and snowFloorY
                        // records the depth reached. The frames before that return false, so the
                        // player keeps sinking.
                        if( rakka.y > 0.0f ){
                            rakka.y = 0.0f;
                            rakka.x = 0.0f;
                            
                            setSnowFootCondition();
                            
                            snowFloorY = floatPosBuffer.y;
                            move_normal.x = 0.0f;
                            move_normal.y = 1.0f;
                            move_normal.z = 0.0f;
                            if( sta != PLAYER_MST.SLIP ){
                                sta = PLAYER_MST.WALK;
                                if( dashMode != 0 ){
                                    recoverShield();
                                    dashMode = 0;
                                }
                            }
                            return true;
                        }
                    }
                } else if( rakka.y == 0.0f ){
                    
                    // Standing still in snow pins the feet to snowFloorY. The height is recorded
                    // only on the first call after the environment changed to snow, and later
                    // calls hold the player at that height.
                    setSnowFootCondition(); 
                    
                    move_normal.x = 0.0f;
                    move_normal.y = 1.0f;
                    move_normal.z = 0.0f;
                        
                    if( preEnvType != ENV_MODE.SNOW ){
                        snowFloorY = floatPosBuffer.y;
                    } else {
                        floatPosBuffer.y = snowFloorY;
                    }
                    if( sta != PLAYER_MST.SLIP ){
                        sta = PLAYER_MST.WALK;
                    }
                    
                    return true;
                }
            } 
            break;
        }
        
        return false;
    }

    /// <summary>
    /// Updates fallEnergy for landingAction's checks, which compare it against 8.0 and -2.5. Each
    /// call also rearms the ice carry-over and slip sound flags.
    /// </summary>
    protected void fallEnergyAction()
    {
        firstIce = true;
        slipSeFlg = true;
        slipSeCounter = 0;

        switch( nowEnvType ){
        case ENV_MODE.SNOW:
            // In snow a positive fallEnergy is drained by five times the gravity step per call and
            // may end slightly below zero. hitCheckSnow begins braking the sink only once it is
            // below 0.001.
            if( fallEnergy > 0.0f ){
                fallEnergy -= gravity * JUURYOKU_KEI*5.0f; // 雪。
            }
            break;
        case ENV_MODE.WATER:
        case ENV_MODE.MAGMA:
        case ENV_MODE.P_WATER:
        case ENV_MODE.P_MAGMA:
        case ENV_MODE.ZERO_G:
            fallEnergy = 0.0f;
            break;
        default:
            // Any net upward motion (rakka.y plus forceMovePower.y) resets fallEnergy. Otherwise
            // it grows by gravity*JUURYOKU_KEI*waterflag per call. If that step were 0.5, 17 calls
            // would reach 8.5 and pass the DROPDOWN threshold.
            if( rakka.y + forceMovePower.y> 0.0f ){
                fallEnergy = 0.0f;
            } else {
                fallEnergy += gravity * JUURYOKU_KEI*waterflag;
            }
            break;
        }
    }

    /// <summary>
    /// Sets v_adjust, the offset added to the box-cast hit height so the feet sit on a slope at the
    /// player's x, and classifies slopeType. A nearly flat normal needs no offset.
    /// </summary>
    protected void setVAdjust( ref RaycastHit baseHit )
    {
        if( move_normal.x < 0.01f && move_normal.x > -0.01f ){
            v_adjust = 0.0f;
            slopeType = SLOPE_TYPE.NONE;
            return;
        }

        RaycastHit hit;
        Vector3 pos;
        pos.x = floatPosBuffer.x;
        float angle;
        float hensa;

        pos.y = baseHit.point.y;
        pos.z = baseHit.point.z;

        // Turning the normal's angle by 90 degrees gives the slope direction. With an upward
        // normal, sin of the result is always negative, so the first estimate equals minus the
        // horizontal gap times the size of the unit normal's x component.
        angle = Mathf.Atan2( move_normal.y , move_normal.x );
        if( move_normal.x > 0.0f ){
            slopeType = SLOPE_TYPE.LEFT;
            angle -= Mathf.PI*0.5f;
        } else {
            slopeType = SLOPE_TYPE.RIGHT;
            angle += Mathf.PI*0.5f;
        }

        // hensa is the absolute x distance between the box contact and the player. For example, a
        // gap of 5 with normal (0.6, 0.8) gives a v_adjust of -3.
        hensa = (baseHit.point.x>floatPosBuffer.x) ? (baseHit.point.x-floatPosBuffer.x) : (floatPosBuffer.x-baseHit.point.x);

        v_adjust = hensa*Mathf.Sin(angle);

        float baseY = pos.y;
        // A ray from 6 above the contact height, at the player's x, measures the surface directly
        // under the player along hitCheckDir. The larger of the measured and the estimated offset
        // is kept.
        pos.y += 6.0f;
        if( L2Math.MyRayCast( ref pos  , hitCheckDir , out hit , 16.0f , true )){
            float vadj = hit.point.y - baseY;
            if( vadj > v_adjust ){
                v_adjust = vadj;
            }
        }
    }

    /// <summary>
    /// Clears vertical and horizontal fall motion, then picks the landing state, effects and
    /// sounds. Except for PUMPKINRIDE, it finishes by clearing rakka.x unless a dash is active.
    /// </summary>
    protected void landingAction()
    {
        // fallEnergy is copied before being zeroed, because the landing strength is judged from
        // the value it had at touchdown.
        float backUpFallEnergy = fallEnergy;

        forceMovePower.x = 0.0f;
        if( forceMovePower.y < 0.0f ){
            forceMovePower.y = 0.0f;
        }
        rakka.y = 0.0f;
        fallEnergy = 0.0f;

        if( specialStageMode == SPECIALSTAGEMODE.PUMPKINRIDE ){
            sta = PLAYER_MST.WALK;
            jump_anime = JUMP_ANIME.END;
            sysMain.seManager.playSE(gameObject , L2SoundManager.DEFINE.LANDING_BIKE );
            return;
        }

        // Landing while damaged during a dash ends the dash and calls recoverShield.
        if( sta == PLAYER_MST.DMG && dashMode != 0 ){
            recoverShield();
            dashMode = 0;
        }

        switch( nowEnvType ){
        case ENV_MODE.MAGMA:
        case ENV_MODE.P_MAGMA:
            // In magma or water the landing state is entered only with an anchor, with dogooOn, or
            // when the force is not pushing up. Otherwise sta is left unchanged, even though the
            // fall motion above was already cleared.
            if( anchorOn || dogooOn || forceMovePower.y <= 0.0f ){// Magmaの時だけ。
                jump_anime = JUMP_ANIME.END;
                sta = PLAYER_MST.WALK;
                sysMain.seManager.playSE(gameObject , L2SoundManager.DEFINE.FOOT ,0.8f,0.6f);
            }
            break;
        case ENV_MODE.WATER:
        case ENV_MODE.P_WATER:
            if( anchorOn || dogooOn || forceMovePower.y <= 0.0f ){
                jump_anime = JUMP_ANIME.END;
                sta = PLAYER_MST.WALK;
                sysMain.seManager.playSE(gameObject , L2SoundManager.DEFINE.FOOT ,0.8f,0.8f);
            }
            break;
        case ENV_MODE.ZERO_G:
            jump_anime = JUMP_ANIME.END;
            sta = PLAYER_MST.WALK;
            sysMain.seManager.playSE(gameObject , L2SoundManager.DEFINE.FOOT ,0.7f,1.2f);
            break;
        default:
            // A fall with more than 8.0 of fallEnergy becomes DROPDOWN. It shows the impact
            // particles (none on ice) and cancels the main weapon, the item and any sub weapon
            // that is not a shield.
            if( backUpFallEnergy > 8.0f ){
                sta = PLAYER_MST.DROPDOWN;
                switch( footCon  ){
                case FOOT_CONDITION.ICE:
                    break;
                case FOOT_CONDITION.SNOW:
                    ptcl_snow.gameObject.SetActive(true);
                    ptcl_snow.transform.localRotation = qtrn_snow;
                    ptcl_snow.Play();
                    sysMain.seManager.playSERandomPitch(gameObject , L2SoundManager.DEFINE.FOOT_SNOW_H ,0.7f,0.8f,1.2f);
                    break;
                default:
                    ptcl_down.gameObject.SetActive(true);
                    ptcl_down.transform.localRotation = qtrn_down;
                    ptcl_down.Play();
                    break;
                }
                dashMode = 0;
                dropdownCounter = 0;
                setAttackFlag(MAINWEAPON.NON);
                switch( subattackflag ){
                case SUBWEAPON.SUB_SHIELD1:
                case SUBWEAPON.SUB_SHIELD2:
                case SUBWEAPON.SUB_SHIELD3:
                    break;
                default:
                    setSubAttackFlag(SUBWEAPON.NON);
                    break;
                }
                setUseItemFlag(USEITEM.NON);
            } else if( backUpFallEnergy < -2.5f ){
                switch( footCon  ){
                case FOOT_CONDITION.ICE:
                    break;
                case FOOT_CONDITION.SNOW:
                    ptcl_snow.gameObject.SetActive(true);
                    ptcl_snow.transform.localRotation = qtrn_snow;
                    ptcl_snow.Play();
                    sysMain.seManager.playSERandomPitch(gameObject , L2SoundManager.DEFINE.FOOT_SNOW_H ,0.7f,0.8f,1.2f);
                    break;
                default:
                    ptcl_smoke.gameObject.SetActive(true);
                    ptcl_smoke.transform.localRotation = qtrn_smoke;
                    ptcl_smoke.Play();
                    break;
                }
                sta = PLAYER_MST.WALK;
            } else {
                switch( footCon  ){
                case FOOT_CONDITION.ICE:
                    break;
                case FOOT_CONDITION.SNOW:
                    ptcl_snow.gameObject.SetActive(true);
                    ptcl_snow.transform.localRotation = qtrn_snow;
                    ptcl_snow.Play();
                    sysMain.seManager.playSERandomPitch(gameObject , L2SoundManager.DEFINE.FOOT_SNOW_H ,0.7f,0.8f,1.2f);
                    break;
                default:
                    ptcl_smoke.gameObject.SetActive(true);
                    ptcl_smoke.transform.localRotation = qtrn_smoke;
                    ptcl_smoke.Play();
                    break;
                }
                sta = PLAYER_MST.WALK;
            }
            // Sound and animation follow the state chosen above. DROPDOWN plays the falldown
            // animation facing left unless the player looks right.
            switch( sta ){
            case PLAYER_MST.WALK:
                switch( footCon  ){
                case FOOT_CONDITION.ICE:
                    sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                    break;
                case FOOT_CONDITION.NORMAL:
                    sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                    break;
                case FOOT_CONDITION.SNOW:
                    sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.FOOT );
                    break;
                }
                jump_anime = JUMP_ANIME.END;
                break;
            case PLAYER_MST.DROPDOWN:
                switch( footCon  ){
                case FOOT_CONDITION.ICE:
                    sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.LANDING );
                    break;
                case FOOT_CONDITION.SNOW:
                    sysMain.seManager.playSERandomPitch(gameObject , L2SoundManager.DEFINE.FOOT_SNOW_H , 1.0f,0.5f,0.7f);
                    break;
                default:
                    sysMain.seManager.playSE( gameObject , L2SoundManager.DEFINE.LANDING );
                    break;
                }
                jump_anime = JUMP_ANIME.NON;
                switch( look_type ){
                case LOOK_MODE.LEFT:
                    pani.setAnime( Charcter.PLAYERANIME.jumpFalldown ,Charcter.VECTOR_TYPE.LEFT ,1,true,move_normal,true,true,true, Charcter.PLAYER_ANIMETION_LEVEL.JUMPTURN,1.0f);
                    break;
                case LOOK_MODE.RIGHT:
                    pani.setAnime( Charcter.PLAYERANIME.jumpFalldown ,Charcter.VECTOR_TYPE.RIGHT ,1,true,move_normal,true,true,true,Charcter.PLAYER_ANIMETION_LEVEL.JUMPTURN,1.0f);
                    break;
                default:
                    pani.setAnime( Charcter.PLAYERANIME.jumpFalldown ,Charcter.VECTOR_TYPE.LEFT ,1,true,move_normal,true,true,true, Charcter.PLAYER_ANIMETION_LEVEL.JUMPTURN,1.0f);
                    break;
                }
                break;
            }
            break;
        }

        if( dashMode == 0 ){
            rakka.x = 0.0f;
        } 
    }
    /// <summary>
    /// Classifies the floor under checkPos with a ray cast and returns 0 for normal, 1 for Bridge,
    /// 2 for snow and 3 for ice. It also chooses move_normal from the ray or box hit, notifies a
    /// GroundCharacter, and updates footCon and the narrow flags.
    /// </summary>
    protected int checkFloorTag( ref Vector3 checkPos , ref RaycastHit boxhit )
    {
        RaycastHit hit;
        int ret = 0;
        float len;
        GameObject floorObj = null;

        if( sta == PLAYER_MST.SLIDE ){
            len = 40.0f; // 斜面を通過した直後は判定を大きくしないと坂の床を判定できない。
        } else {
            len = 12.0f;
        }
        // When the ray hits, centerCheckPosition records the point directly below, and the floor
        // tag is read from the ray's object. A miss falls back to the box hit's tag.
        if( L2Math.MyRayCast( ref checkPos  , hitCheckDir , out hit , len , true ))
        {
            centerCheckPosition = hit.point;
            

            // In the snow environment every floor counts as snow, whatever its tag.
            if( nowEnvType == ENV_MODE.SNOW ) {
                ret = 2 ; // 雪として扱う。
            } else if( hit.transform.tag == "Bridge" ){
                ret = 1;
            } else if( hit.transform.tag == "SnowFloor" ){
                ret = 2 ;
            } else if( hit.transform.tag == "IceFloor" ){
                ret = 3 ;
            }
        
            // A nearly vertical ray normal cannot describe a slope, so the box normal is used. A
            // sloped ray normal is used only when the box normal's angle passes the same
            // standable-slope test as the callers.
            if( hit.normal.x < 0.01f && hit.normal.x > -0.01f ) {
                move_normal.x = boxhit.normal.x;
                move_normal.y = boxhit.normal.y;
                move_normal.z = boxhit.normal.z;
                floorObj = boxhit.transform.gameObject;
            } else if( L2Math.circleAbout( L2Math.getAngle( boxhit.normal.x , boxhit.normal.y ) , 90.0f , 50.0f ) ){
                move_normal.x = hit.normal.x;
                move_normal.y = hit.normal.y;
                move_normal.z = hit.normal.z;
                floorObj = hit.transform.gameObject;
            } else { // 床の角度が斜めすぎる場合は無視する。
                move_normal.x = boxhit.normal.x;
                move_normal.y = boxhit.normal.y;
                move_normal.z = boxhit.normal.z;
                floorObj = boxhit.transform.gameObject;
            }

        } else {
            centerCheckPosition.z = -5000.0f; // 地面なしを知らせるためにZ-5000のベクトルを入れる。
            

            if( nowEnvType == ENV_MODE.SNOW ) {
                ret = 2 ; // 雪として扱う。
            } else if( boxhit.transform.tag == "Bridge" ){
                ret = 1;
            } else if( boxhit.transform.tag == "SnowFloor" ){
                ret = 2 ;
            } else if( boxhit.transform.tag == "IceFloor" ){
                ret = 3 ;
            }

            // During SLIDE a missed ray leaves move_normal untouched, so the slope normal the
            // slide started with survives.
            if( sta != PLAYER_MST.SLIDE ){
                move_normal.x = boxhit.normal.x;
                move_normal.y = boxhit.normal.y;
                move_normal.z = boxhit.normal.z;
            }
            floorObj = boxhit.transform.gameObject;
        }
        if( floorObj != null ){
            GroundCharacter g = floorObj.GetComponent<GroundCharacter>();
            if( g != (GroundCharacter)null ){
                g.onPlayer();
            }
        }
            
        // change_narrow is true exactly when the bridge status differs from narrow_mode before
        // this update. In other words, it marks a step onto or off a bridge.
        if( ret == 1 ){ // bridge
            if( narrow_mode ){
                change_narrow = false;
            } else {
                change_narrow = true;
            }
        } else {
            if( !narrow_mode ){
                change_narrow = false;
            } else {
                change_narrow = true;
            }
        }

        // Cases 0 and 1 differ only in narrow_mode, and both rearm firstIce for the next ice
        // contact. The slip sound flags are rearmed only outside SLIDE.
        switch( ret )
        {
        case 0:
            narrow_mode = false;
            firstIce = true;
            footCon = FOOT_CONDITION.NORMAL;

            if( sta != PLAYER_MST.SLIDE ){ // slide終了は判定無い。
                slipSeFlg = true;
                slipSeCounter = 0;
            }
            break;
            
        case 1:
            footCon = FOOT_CONDITION.NORMAL;
            firstIce = true;
            narrow_mode = true;

            if( sta != PLAYER_MST.SLIDE ){ // slide終了は判定無い。
                slipSeFlg = true;
                slipSeCounter = 0;
            }
            break;
            
        case 2:
            if( footCon != FOOT_CONDITION.SNOW ){
                // The snow footstep plays only on the change into snow footing, not on every frame
                // spent on it.
                sysMain.seManager.playSERandomPitch(gameObject , L2SoundManager.DEFINE.FOOT_SNOW_H ,0.7f,0.8f,1.2f);
            }
            setSnowFootCondition();
            break;
            
        // Ice leaves firstIce as it was. Only the first ice frame after another floor type
        // therefore takes the preMoveVect carry-over in getIcePow.
        case 3:
            narrow_mode = false;
            footCon = FOOT_CONDITION.ICE;
            break;
        }
        
        return ret;
    }
    
}
