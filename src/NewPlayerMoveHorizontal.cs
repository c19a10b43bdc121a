/*
 * Computes one call's worth of sideways movement for NewPlayer, together with the vertical part
 * that comes from walking along slopes, climbing stairs or sliding on ice, and stages the result
 * in floatPosBuffer. moveHorizontal first reads the left and right keys or a forced value, then
 * branches on sta: airborne jumps and swimming blend that input into the carried speed rakka.x,
 * ledge states pin or slide the body, stairs follow a ray-cast surface normal, and the default
 * ground branch handles dashing, ice inertia through icepow, squat walking and most animation
 * choices made through pani. After the branch, narrow-mode and environment scaling are applied,
 * and the candidate position is kept or dropped depending on the attack-stop test and the state.
 * Almost everything it touches is member state of the partial class (move_type, look_type,
 * dashMode, currentMoveSpeed, rakka, icepow, sta), so each call's results carry into the next.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using L2Base;
using L2Base.Charcter;
using L2Task;
using UnityStandardAssets.ImageEffects;

public partial class NewPlayer : L2TaskSystemBase
{
    /// <summary>
    /// When kyousei_move is nonzero it replaces keyboard input as the raw speed and bypasses the
    /// dash and usingAnimeActive checks; it is used exactly as given, so 1 or -1 acts like a key
    /// press while larger magnitudes scale the later multiplications, for example spd *=
    /// currentWalkSpd in the swim branch. The method reads sta, nowEnvType, footCon, move_normal,
    /// waterflag and the speed fields as they stand, so those should already hold this step's
    /// values.
    /// </summary>
    protected bool moveHorizontal(float kyousei_move = 0)
    {
        // bRes is never assigned after this line, so the method returns false on every path except
        // the early ladder return just below, which returns true.
        bool bRes = false;
        // While lader_move is set nothing else here runs: no input is read, forceMovePower is not
        // added, no action events are posted and floatPosBuffer is left untouched.
        if (lader_move == true)
        {
            return true;
        }
        // spd starts as the raw direction (-1, 0, +1, or kyousei_move) and the state branches turn
        // it into an x step; jump is the matching y step. Both are added to a copy of
        // floatPosBuffer near the end, so a branch that leaves spd at its raw value still moves
        // the body by that value.
        float spd;
        float jump;
        bool overwriteFlg;
        // yokohari holds the candidate position; it replaces floatPosBuffer only if the commit
        // test at the end of the method passes.
        Vector3 yokohari;
        RaycastHit hit;
        // spdRatio scales the stair and slope-walking speeds; it is 1 while HP is below 1 and
        // otherwise depends on whether pani reports squatting.
        float spdRatio;
        // With HP below 1 there is no input, so spd and jump start at 0. The state branches still
        // run, so carried motion such as rakka.x in an airborne dash or a nonzero icepow on ice
        // can still move the body.
        if (sys.getPlayerHP() < 1)
        {
            spd = 0;
            jump = 0;
            spdRatio = 1;
        }
        else
        {
            // While getSQW reports true, spdRatio drops to a tenth, so a stair or slope step
            // computed below becomes 10 percent of its standing value.
            if (pani.getSQW() == true)
            {
                spdRatio = 0.1f;
            }
            else
            {
                spdRatio = 1;
            }
            spd = jump = 0;
            // kyousei_move of exactly 0 means read the keys; any other value, positive or
            // negative, is taken directly as the input.
            if (kyousei_move == 0)
            {
                // Keys are read only when dashMode is 0 and usingAnimeActive is false; otherwise
                // spd stays 0. During a dash knifeStopFlg is cleared on every call, which keeps
                // the KNIFE wait animation in the idle branch further down eligible to be set.
                if (dashMode == 0)
                {
                    if (usingAnimeActive == false)
                    {
                        //前進
                        spd = 0;

                        // Left and right are summed, so holding both cancels to 0 and spd ends as
                        // -1, 0 or +1. Each pressed key clears knifeStopFlg.
                        if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL))
                        {
                            spd--;
                            knifeStopFlg = false;
                        }

                        //後進
                        if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL))
                        {
                            spd++;
                            knifeStopFlg = false;
                        }
                    }
                }
                else
                {
                    spd = 0;
                    knifeStopFlg = false;
                }
            }
            else
            {
                // A forced move skips the key checks entirely, so knifeStopFlg is left as it was.
                spd = kyousei_move;
            }
        }
        //移動処理用事前座標バッファに移動に伴う座標を加算する
        floatPosBuffer.x += forceMovePower.x;

        //移動速度マイナスジャンプ減速増加
        float spd2 = currentWalkSpd - currentJumpBreak;
        // spd2 is the reduced speed used when input opposes the current motion, and minSwimPower
        // is the speed below which swim input keeps accelerating. Example: currentWalkSpd 4 and
        // currentJumpBreak 1 give spd2 = 3 and minSwimPower = 1.6.
        float minSwimPower = 0.4f * currentWalkSpd;
        // Each state in sta has its own way to turn spd into a step. The branches only set spd,
        // jump, rakka.x, icepow and related state; the narrow scaling, environment factor and
        // commit that follow the switch apply to all of them.
        switch (sta)
        {
            case PLAYER_MST.JUMP:
                // reduceSwimPower is called on every JUMP call before the environment is checked,
                // so it also runs when the default airborne rules below are used.
                reduceSwimPower();  //水泳の力減少
                // Water, magma, their P_ variants and zero gravity all share the swim rules; any
                // other environment falls through to the default airborne rules.
                switch (nowEnvType)
                {
                    case ENV_MODE.WATER:
                    case ENV_MODE.MAGMA:
                    case ENV_MODE.P_WATER:
                    case ENV_MODE.P_MAGMA:
                    case ENV_MODE.ZERO_G:

                        // With no input the carried speed decays by waterflag times 1.25 percent
                        // per call; with waterflag 1, rakka.x = 4 becomes 3.95. A larger waterflag
                        // decays faster.
                        if (spd == 0)
                        {
                            rakka.x *= (1 - waterflag * 0.0125f);
                        }
                        else if (spd > 0)   //右
                        {
                            // While pushing right, the decay is only applied above minSwimPower,
                            // so a slow swimmer keeps its speed and only a faster one is pulled
                            // back toward that level.
                            if (rakka.x > minSwimPower)
                            {
                                rakka.x *= (1 - waterflag * 0.0125f);
                            }

                            // spd becomes the full currentWalkSpd when stopped or already moving
                            // right, but only a quarter of spd2 when moving left, so reversing
                            // underwater is weaker. Example with walk 4 and break 1: 4 against
                            // 0.75. In all three cases a left-facing body is turned right through
                            // pani.reversal.
                            switch (move_type)
                            {
                                case MOVE_MODE.STOP:
                                    //強制右向
                                    if ((int)look_type == (int)LOOK_MODE.LEFT)
                                    {
                                        look_type = LOOK_MODE.RIGHT;
                                        pani.reversal();
                                    }

                                    spd *= currentWalkSpd;
                                    break;
                                case MOVE_MODE.LEFT:
                                    spd *= (currentWalkSpd - currentJumpBreak) * 0.25f;
                                    //強制右向
                                    if ((int)look_type == (int)LOOK_MODE.LEFT)
                                    {
                                        look_type = LOOK_MODE.RIGHT;
                                        pani.reversal();
                                    }
                                    break;
                                case MOVE_MODE.RIGHT:
                                    spd *= currentWalkSpd;
                                    //強制右向
                                    if ((int)look_type == (int)LOOK_MODE.LEFT)
                                    {
                                        look_type = LOOK_MODE.RIGHT;
                                        pani.reversal();
                                    }
                                    break;
                            }
                        }
                        else//左速度はマイナス
                        {
                            // Mirror of the right-push case with signs reversed: decay applies
                            // only below -minSwimPower, and the quarter-spd2 scale is used when
                            // move_type is RIGHT, that is when pushing against the current motion.
                            if (rakka.x < -minSwimPower)
                            {
                                rakka.x *= (1 - waterflag * 0.0125f);
                            }

                            switch (move_type)
                            {
                                case MOVE_MODE.STOP:
                                    //強制左向
                                    if ((int)look_type == (int)LOOK_MODE.RIGHT)
                                    {
                                        look_type = LOOK_MODE.LEFT;
                                        pani.reversal();
                                    }

                                    spd *= currentWalkSpd;
                                    break;
                                case MOVE_MODE.LEFT:
                                    spd *= currentWalkSpd;
                                    //強制左向
                                    if ((int)look_type == (int)LOOK_MODE.RIGHT)
                                    {
                                        look_type = LOOK_MODE.LEFT;
                                        pani.reversal();
                                    }
                                    break;
                                case MOVE_MODE.RIGHT:
                                    spd *= (currentWalkSpd - currentJumpBreak) * 0.25f;
                                    //強制左向
                                    if ((int)look_type == (int)LOOK_MODE.RIGHT)
                                    {
                                        look_type = LOOK_MODE.LEFT;
                                        pani.reversal();
                                    }
                                    break;
                            }
                        }


                        // A jump press on this call (KEYSTATE.DOWN) adds the whole scaled spd as
                        // one stroke. Without it, input adds only a quarter, and only while the
                        // speed in that direction is under minSwimPower. Example with walk 4 from
                        // rest pushing right: rakka.x goes 0, 1, 2 and then stops growing, because
                        // 2 is not under 1.6.
                        if (sys.getL2Keys(L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN) && usingAnimeActive == false)
                        {
                            rakka.x += spd;
                        }
                        else
                        {
                            if (spd < 0)//後ろ左
                            {
                                if (rakka.x > -minSwimPower)
                                {
                                    // The quarter-speed push only starts when the current speed is
                                    // above -minSwimPower, so a swimmer already moving left faster
                                    // than that gains nothing from holding the key.
                                    rakka.x += spd * 0.25f;//ゆっくり加速
                                }
                            }
                            else if (spd > 0)//右前
                            {
                                if (rakka.x < minSwimPower)
                                {
                                    rakka.x += spd * 0.25f;//ゆっくり加速
                                }
                            }
                        }

                        //移動スピードを定める。
                        spd = rakka.x;
                        // The carried speed is clamped to plus or minus currentWalkSpd and its
                        // sign sets move_type, so move_type follows actual motion rather than
                        // input. Exactly 0 sets STOP and clears rakka.x; the next call then uses
                        // the STOP rows of the tables above.
                        if (spd < 0)
                        {
                            move_type = MOVE_MODE.LEFT;
                            if (spd < -currentWalkSpd)
                            {
                                spd = -currentWalkSpd;
                                rakka.x = spd;
                            }
                        }
                        else if (spd > 0)
                        {
                            move_type = MOVE_MODE.RIGHT;
                            if (spd > currentWalkSpd)
                            {
                                spd = currentWalkSpd;
                                rakka.x = spd;
                            }
                        }
                        else
                        {
                            move_type = MOVE_MODE.STOP;
                            spd = 0;
                            rakka.x = 0;
                        }

                        //水泳浮かぶベクトルを合成
                        spd = rakka.x + swimVect.x;
                        // swimVect.x was added only into spd, not into rakka.x, so the floating
                        // push moves the body on this call without building up in the carried
                        // speed.
                        break;

                    // Outside water, an airborne dash ignores input and keeps flying at rakka.x.
                    // The dash speed itself is not changed in this branch.
                    default:
                        if (dashMode != 0)
                        {
                            overwriteFlg = false;
                            spd = rakka.x;
                        }
                        else
                        {
                            // overwriteFlg is true only while jump_type is DOWN. It is what allows
                            // facing changes and, from a standstill, any gain in speed in the air.
                            if (jump_type == JUMP_MODE.DOWN)
                            {
                                overwriteFlg = true;
                            }
                            else
                            {
                                overwriteFlg = false;
                            }

                            // With no input, a jump that started from a standstill keeps rakka.x
                            // at 0 and a moving jump keeps its speed unchanged.
                            if (spd == 0)   //押していない
                            {
                                switch (move_type)
                                {
                                    case MOVE_MODE.STOP:
                                        //減速しない
                                        rakka.x = 0;
                                        break;
                                    case MOVE_MODE.LEFT:
                                        //減速しない
                                        break;
                                    case MOVE_MODE.RIGHT:
                                        //減速しない
                                        break;
                                }

                            }
                            else if (spd > 0)   //右
                            {
                                // Pushing right: from STOP the body gains speed only if
                                // overwriteFlg is set, adding currentWalkSpd and capping there.
                                // Moving left, it adds spd2 per call and caps at spd2, so with
                                // walk 4 and break 1 rakka.x goes -4, -1, 2, 3. Already moving
                                // right it is topped up to currentWalkSpd. Facing turns only while
                                // overwriteFlg is set and specialStageMode is not 2.
                                switch (move_type)
                                {
                                    case MOVE_MODE.STOP:
                                        //無加速

                                        if (overwriteFlg == true)
                                        {
                                            // 方向転換だけもできるモード
                                            // 足ブロック対策のため、方向転換させた
                                            if ( specialStageMode != 2 && (int)look_type == (int)LOOK_MODE.LEFT)
                                            {
                                                look_type = LOOK_MODE.RIGHT;
                                                pani.reversal();
                                            }

                                            rakka.x += currentWalkSpd;

                                            if (rakka.x > currentWalkSpd)//正の最大値
                                            {
                                                rakka.x = currentWalkSpd;
                                            }
                                        }
                                        else
                                        {
                                            spd = 0;
                                        }
                                        break;
                                    case MOVE_MODE.LEFT://before walk
                                        rakka.x += (currentWalkSpd - currentJumpBreak);

                                        // The cap is spd2, not currentWalkSpd, so a reversal in
                                        // the air ends slower than a jump that was already heading
                                        // right.
                                        if (rakka.x > spd2)//正の最大値
                                        {
                                            rakka.x = spd2;
                                        }

                                        if ( overwriteFlg == true && specialStageMode != 2 && (int)look_type == (int)LOOK_MODE.LEFT)//向きを正しくするために
                                        {
                                            //強制右向
                                            look_type = LOOK_MODE.RIGHT;
                                            pani.reversal();
                                        }

                                        break;
                                    case MOVE_MODE.RIGHT:

                                        rakka.x += currentWalkSpd;
                                        if (rakka.x > currentWalkSpd)//正の最大値
                                        {
                                            rakka.x = currentWalkSpd;
                                        }

                                        if ( overwriteFlg == true && specialStageMode != 2 && (int)look_type == (int)LOOK_MODE.LEFT)//向きを正しくするために
                                        {
                                            //強制右向
                                            look_type = LOOK_MODE.RIGHT;
                                            pani.reversal();
                                        }
                                        break;
                                }
                            }
                            else if (spd < 0)//左
                            {
                                // Pushing left mirrors the right-push rules with the signs
                                // flipped; the spd2 cap applies when move_type is RIGHT.
                                switch (move_type)
                                {
                                    case MOVE_MODE.STOP:
                                        if (overwriteFlg == true)
                                        {
                                            //方向転換だけもできるモード
                                            //足ブロック対策のため、方向転換させた

                                            if (specialStageMode != 2 && (int)look_type == (int)LOOK_MODE.RIGHT)//向きを正しくするために
                                            {
                                                //強制左向
                                                look_type = LOOK_MODE.LEFT;
                                                pani.reversal();
                                            }

                                            // From a standstill, a falling jump can go straight to
                                            // -currentWalkSpd in one call; the clamp just below
                                            // keeps it from passing that.
                                            rakka.x -= currentWalkSpd;
                                            if (rakka.x < -currentWalkSpd)
                                            {
                                                rakka.x = -currentWalkSpd;

                                            }
                                        }
                                        else
                                        {
                                            spd = 0;
                                        }
                                        break;
                                    case MOVE_MODE.LEFT:
                                        rakka.x -= currentWalkSpd;

                                        if (rakka.x < -currentWalkSpd)
                                        {
                                            rakka.x = -currentWalkSpd;

                                        }

                                        if ( overwriteFlg == true && specialStageMode != 2 && (int)look_type == (int)LOOK_MODE.RIGHT)//向きを正しくするために
                                        {
                                            //強制左向
                                            look_type = LOOK_MODE.LEFT;
                                            pani.reversal();

                                        }
                                        break;
                                    case MOVE_MODE.RIGHT:
                                        //加速なし
                                        rakka.x -= (currentWalkSpd - currentJumpBreak);

                                        if (rakka.x < -spd2)
                                        {
                                            rakka.x = -spd2;

                                        }

                                        if ( overwriteFlg == true && specialStageMode != 2 && (int)look_type == (int)LOOK_MODE.RIGHT)//向きを正しくするために
                                        {
                                            //強制左向
                                            look_type = LOOK_MODE.LEFT;
                                            pani.reversal();
                                        }
                                        break;
                                }
                            }

                            //移動スピードを定める。
                            spd = rakka.x;
                            // The airborne step is whatever rakka.x now holds, so the clamps above
                            // directly set this call's x motion.
                            break;
                        }
                        break;
                }
                break;
            // In a GLAPJUMP the direction comes from move_type, not the keys; input only picks the
            // magnitude. With no input, or pushing the same way, the speed is glap_jump_move times
            // currentWalkSpd; pushing against it uses spd2 instead. Example with glap_jump_move
            // 0.5, walk 4 and break 1, moving right while pushing left: spd = 1.5. With move_type
            // STOP, spd keeps its raw input value.
            case PLAYER_MST.GLAPJUMP:
                if (spd == 0)
                {
                    switch (move_type)
                    {
                        case MOVE_MODE.LEFT:
                            //減速しない
                            spd = -glap_jump_move * currentWalkSpd;
                            break;
                        case MOVE_MODE.RIGHT:
                            //減速しない
                            spd = +glap_jump_move * currentWalkSpd;
                            break;
                    }
                }
                else if (spd > 0)   //押している
                {
                    switch (move_type)
                    {
                        case MOVE_MODE.LEFT:
                            spd = -glap_jump_move * spd2;
                            break;
                        case MOVE_MODE.RIGHT:
                            spd *= glap_jump_move * currentWalkSpd;
                            break;
                    }
                }
                else             //押している
                {
                    switch (move_type)
                    {
                        case MOVE_MODE.LEFT:
                            spd *= glap_jump_move * currentWalkSpd;
                            break;
                        case MOVE_MODE.RIGHT:
                            spd = +glap_jump_move * spd2;
                            break;
                    }
                }
                // The result replaces rakka.x. In a water-like environment the state then switches
                // to JUMP, so the swim rules take over from the next call.
                rakka.x = spd;
                switch (nowEnvType)
                {
                    case ENV_MODE.WATER:
                    case ENV_MODE.MAGMA:
                    case ENV_MODE.P_WATER:
                    case ENV_MODE.P_MAGMA:
                    case ENV_MODE.ZERO_G:
                        sta = PLAYER_MST.JUMP;
                        break;
                }
                break;
            // Ladder states add no sideways step here and jump stays 0, so only forceMovePower,
            // already added to floatPosBuffer above, affects x.
            case PLAYER_MST.LADDER:
            case PLAYER_MST.LADDERTOP:
            case PLAYER_MST.LADDER_TOP_WAIT:
                spd = 0;
                break;
            // Pos is a copy of floatPosBuffer (Vector3 is a struct), so the ray probe below can
            // move it without touching the real position. Attacks on stairs work as in the default
            // branch: a main attack with a weapon other than KNIFE, or a sub attack that is not
            // the shield, zeroes spd, and the matching action events are posted.
            case PLAYER_MST.STAIRS:   //階段登り降り特例処理ｓ
                Vector3 Pos = floatPosBuffer;
                bool attackFlg = false;
                if (isMainAttack() == true)
                {
                    sys.addActionEvent(PLAYERACTION.main);
                    attackFlg = true;
                    if (getAttackFlag() != L2Hit.MAINWEAPON.KNIFE)
                    {
                        //攻撃中ならひとまず横移動はストップ
                        spd = 0;
                    }
                }
                // attackFlg records either kind of attack, and is read only to choose the pause
                // flags when the player is not moving on stairs.
                if (isSubAttack() == true)
                {
                    attackFlg = true;
                    if (isAttackShield() == true)
                    {
                        sys.addActionEvent(PLAYERACTION.shield);
                    }
                    else
                    {
                        //攻撃中ならひとまず横移動はストップ
                        spd = 0;
                        sys.addActionEvent(PLAYERACTION.sub);
                    }
                }
                sys.addActionEvent(PLAYERACTION.stand);
                if (spd != 0)
                {
                    // The probe starts PLAYERHEIGHT - 2 above the position and casts with the
                    // Stairs tag. Only a hit whose normal angle passes one of the two circleAbout
                    // tests, against 90+45 and 90-45 with 30 as the third argument, turns input
                    // into stair motion. If the cast misses or both tests fail, spd keeps its raw
                    // input value and jump stays 0.
                    Pos.y += PLAYERHEIGHT - 2;
                    if (L2Math.MyRayCastOnTag(ref Pos, 2, out hit, PLAYERHEIGHT,"Stairs", 8192u) == true)
                    {
                        if (L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 90 + 45, 30) || L2Math.circleAbout(L2Math.getAngle(hit.normal.x, hit.normal.y), 90 - 45, 30))
                        {
                                if (spd > 0)
                            {
                                move_type = MOVE_MODE.RIGHT;
                                look_type = LOOK_MODE.RIGHT;
                            }
                            else if (spd < 0)
                            {
                                move_type = MOVE_MODE.LEFT;
                                look_type = LOOK_MODE.LEFT;
                            }
                            else
                            {
                                move_type = MOVE_MODE.STOP;
                            }

                            // On a stair, speed follows the surface normal. Example for normal.x >
                            // 0 with normal (0.6, 0.8), currentWalkSpd 4, spdRatio 1, stair_keisuu
                            // 1 and spd 1: jump = 0.6·4·-1 = -2.4 and spd = 1·0.8·4 = 3.2. The
                            // narrowUp or narrowDown animation is chosen from the sign of normal.x
                            // together with move_type.
                            pani.puaseAnime(false, true, true, true);
                            if (hit.normal.x > 0)
                            {
                                jump = hit.normal.x * currentWalkSpd * -1 * spdRatio * stair_keisuu;
                                spd = spd * hit.normal.y * currentWalkSpd * spdRatio * stair_keisuu;
                                if (move_type == MOVE_MODE.RIGHT)
                                {
                                    pani.setAnime(PLAYERANIME.narrowDown, VECTOR_TYPE.RIGHT, 0, true, hit.normal);
                                }
                                else
                                {
                                    pani.setAnime(PLAYERANIME.narrowUp, VECTOR_TYPE.LEFT, 0, true, hit.normal);
                                }
                            }
                            else
                            {
                                // For normal.x at or below 0, jump takes normal.x without the
                                // extra -1 factor; spd uses the same formula as the other side.
                                jump = hit.normal.x * currentWalkSpd * spdRatio * stair_keisuu;
                                spd = spd * hit.normal.y * currentWalkSpd * spdRatio * stair_keisuu;
                                if (move_type == MOVE_MODE.RIGHT)
                                {
                                    pani.setAnime(PLAYERANIME.narrowUp, VECTOR_TYPE.RIGHT, 0, true, hit.normal);
                                }
                                else
                                {
                                    pani.setAnime(PLAYERANIME.narrowDown, VECTOR_TYPE.LEFT, 0, true, hit.normal);
                                }
                            }

                            // dogooOn slows stair movement by 20 percent on both axes, after the
                            // normal-based split.
                            if (dogooOn)
                            {
                                spd *= 0.8f;
                                jump *= 0.8f;
                            }
                        }
                    }
                }
                else
                {
                    // Standing still on stairs pauses the animation; during an attack different
                    // flags are passed to puaseAnime than for a plain stop.
                    if (attackFlg == true)
                    {
                        pani.puaseAnime(true, false, false, true);
                    }
                    else
                    {
                        pani.puaseAnime(true, true, true, true);
                    }
                }
                break;
            // Holding a ledge contributes no sideways step.
            case PLAYER_MST.GLAP:
            case PLAYER_MST.GLAPWAIT:
                spd = 0;
                break;
            // GLAPSLID moves floatPosBuffer directly, 2 units per call in the move_type direction,
            // and zeroes z, then probes with MyRayCast; floatPosBuffer is passed by ref, so the
            // call can adjust it. A hit latches the grab: state GLAP, narrow_mode and dashMode
            // cleared, x set from hit.point offset by playerHalf.x, and move_type and look_type
            // set opposite to the slide direction.
            case PLAYER_MST.GLAPSLID:
                if (move_type == MOVE_MODE.LEFT)
                {
                    floatPosBuffer.x -= 2;
                    floatPosBuffer.z = 0;
                    if (L2Math.MyRayCast(ref floatPosBuffer, 1, out hit, 10, true) == true)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.glap, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.NORMAL, 1);
                        sta = PLAYER_MST.GLAP;
                        narrow_mode = false;
                        dashMode = 0;
                        floatPosBuffer.x = hit.point.x - playerHalf.x;
                        floatPosBuffer.z = 0;
                        move_type = MOVE_MODE.RIGHT;
                        look_type = LOOK_MODE.RIGHT;
                    }
                    else
                    {
                        // Without a hit, a second probe from 30 units behind the slide direction
                        // decides what happens: a hit sets z to -5 and the slide continues next
                        // call, a miss calls startFalling.
                        Vector3 testPo = floatPosBuffer;
                        testPo.x += 30;
                        if (L2Math.MyRayCast(ref testPo, 3, out hit, 40, true) == true)
                        {
                            floatPosBuffer.z = -5;
                        }
                        else
                        {
                            startFalling();
                        }
                    }
                }
                else if (move_type == MOVE_MODE.RIGHT)
                {
                    // The right slide mirrors the left one: the x offset, the snap side against
                    // hit.point and the resulting facing are all reversed, and the two MyRayCast
                    // direction arguments are swapped.
                    floatPosBuffer.x += 2;
                    floatPosBuffer.z = 0;
                    if (L2Math.MyRayCast(ref floatPosBuffer, 3, out hit, 10, true) == true)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.glap, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.NORMAL, 1);
                        sta = PLAYER_MST.GLAP;
                        narrow_mode = false;
                        dashMode = 0;
                        floatPosBuffer.x = hit.point.x + playerHalf.x;
                        floatPosBuffer.z = 0;
                        move_type = MOVE_MODE.LEFT;
                        look_type = LOOK_MODE.LEFT;
                    }
                    else
                    {
                        Vector3 testPo = floatPosBuffer;
                        testPo.x -= 30;
                        if (L2Math.MyRayCast(ref testPo, 1, out hit, 40, true) == true)
                        {
                            floatPosBuffer.z = -5;
                        }
                        else
                        {
                            startFalling();
                        }
                    }
                }
                break;
            // The default branch covers walking and the other ground states. SLIP ignores input;
            // otherwise attacks stop sideways input just as on stairs, without recording
            // attackFlg.
            default:

                if (sta == PLAYER_MST.SLIP)
                {
                    // ice上ですねっているとき
                    spd = 0;
                }
                else
                {
                    //攻撃中は歩きモーションを見るような感じになって、スピードを0にするようにした。
                    if (isMainAttack() == true)
                    {
                        sys.addActionEvent(PLAYERACTION.main);
                        if (getAttackFlag() != L2Hit.MAINWEAPON.KNIFE)
                        {
                            //攻撃中ならひとまず横移動はストップ
                            spd = 0;
                        }
                    }

                    if (isSubAttack() == true)
                    {
                        if (isAttackShield() == true)
                        {
                            sys.addActionEvent(PLAYERACTION.shield);
                        }
                        else
                        {
                            //攻撃中ならひとまず横移動はストップ
                            spd = 0;
                            sys.addActionEvent(PLAYERACTION.sub);
                        }
                    }
                }

                // Releasing input resets currentMoveSpeed, so walking ramps up again each time.
                // With the +0.5 ramp below, the stopped call already leaves 0.5, so the first
                // moving call walks at 1, provided currentWalkSpd is at least 1.
                if (spd == 0)
                {
                    currentMoveSpeed = 0;
                }

                //直進時の加速以外の加速は地形に依存する形となる。
                //入力による加速でなく、地形に依存している
                float Vx;
                float Vy;
                // Dash acceleration depends on footing: ICE scales dashAccel by (1 - ice_ratio),
                // SNOW by snow_ratio unless snow shoes are on, and any other footing uses it
                // whole. Example: dashAccel 0.4 and ice_ratio 0.75 give 0.1 per call on ice. None
                // of this runs in SLIP.
                if (sta != PLAYER_MST.SLIP)
                {
                    float accelV = 0;
                    switch (footCon)
                    {
                        case FOOT_CONDITION.ICE:
                            accelV = dashAccel * (1 - ice_ratio);
                            break;
                        case FOOT_CONDITION.SNOW:
                            //SnowShoes ON
                            if (snowShoesOn == true)
                            {
                                accelV = dashAccel;
                            }
                            else
                            {
                                accelV = dashAccel * snow_ratio;
                            }
                            break;
                        default:
                            accelV = dashAccel;
                            break;
                    }

                    // dashMode 0 ramps currentMoveSpeed by 0.5 per call up to currentWalkSpd and
                    // pulls any larger value down to it; walk 2 is reached from 0 after four
                    // calls. Dash modes 1 and 2 instead push rakka.x by accelV toward +dashSpeed
                    // or -dashSpeed and clamp there, so on ice a dash takes longer to reach full
                    // speed.
                    switch (dashMode)
                    {
                        case 0://stopping
                            if (currentMoveSpeed < currentWalkSpd)
                            {
                                currentMoveSpeed += 0.5f;
                                if (currentMoveSpeed >= currentWalkSpd)
                                {
                                    currentMoveSpeed = currentWalkSpd;
                                }
                            }
                            else if (currentMoveSpeed > currentWalkSpd)
                            {
                                currentMoveSpeed = currentWalkSpd;
                            }
                            break;
                        case 1://right dash
                            if (rakka.x < dashSpeed)
                            {
                                rakka.x += accelV;
                                if (rakka.x >= dashSpeed)
                                {
                                    rakka.x = dashSpeed;
                                }
                            }
                            break;
                        case 2://left dash
                            if (rakka.x > -dashSpeed)
                            {
                                rakka.x -= accelV;
                                if (rakka.x < -dashSpeed)
                                {
                                    rakka.x = -dashSpeed;
                                }
                            }
                            break;
                    }
                }

                //Ice用移動スピード補正 //慣性とslipの向きの項目で決まる   //waterflag使用
                getIcePow(spd * waterflag);
                if (icepow != 0)
                {
                    // While dashing without snow shoes, an inertia of at least currentWalkSpd
                    // trips the player into SLIP unless the footing is SNOW. This cuts icepow to a
                    // tenth (5 becomes 0.5), clears squatting, plays slipDown toward the dash side
                    // and resets dropdownCounter. A smaller inertia plays slipRun instead. With
                    // snow shoes on, both are skipped.
                    if (dashMode != 0)
                    {
                        if (snowShoesOn == false)
                        {
                            if (Mathf.Abs(icepow) >= currentWalkSpd)
                            {
                                if (footCon != FOOT_CONDITION.SNOW)
                                {
                                    pani.setBlock(PLAYER_ANIMETION_LEVEL.NON);
                                    sta = PLAYER_MST.SLIP;
                                    icepow *= 0.1f;
                                    pani.setSQW(false);
                                    switch (dashMode)
                                    {
                                        case 1:
                                            pani.setAnime(PLAYERANIME.slipDown, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                            break;
                                        case 2:
                                            pani.setAnime(PLAYERANIME.slipDown, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                            break;
                                    }
                                    dropdownCounter = 0;  //しゃがみ転倒余韻用カウンタ
                                }
                            }
                            else if (sta != PLAYER_MST.SLIP)
                            {
                                pani.setBlock(PLAYER_ANIMETION_LEVEL.NON);
                                sys.addActionEvent(PLAYERACTION.stand);

                                /* SE */
                                seCounter++;
                                // seCounter counts slipRun calls; the sound plays when the count
                                // is one more than a multiple of 8, that is on the 1st, 9th and
                                // 17th call and so on.
                                if ((seCounter % 8) == 1)
                                {
                                    sys.getL2SystemCore().seManager.playSE(sys.getPlayer().gameObject, L2SoundManager.DEFINE.ICE_SLIP_LV2, 0.8f);
                                }
                                switch (dashMode)
                                {
                                    case 1:
                                        pani.setAnime(PLAYERANIME.slipRun, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                        break;
                                    case 2:
                                        pani.setAnime(PLAYERANIME.slipRun, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Not dashing: any nonzero slipForceVect.x discards the key input, and
                        // move_type follows the sign of icepow, so the body moves with the ice
                        // inertia rather than the keys.
                        if (slipForceVect.x != 0)
                        {
                            spd = 0;
                        }

                        if (icepow > 0)
                        {
                            move_type = MOVE_MODE.RIGHT;
                        }
                        else if (icepow < 0)
                        {
                            move_type = MOVE_MODE.LEFT;
                        }
                        else
                        {
                            move_type = MOVE_MODE.STOP;
                        }

                        // Standing with input: a dash starts when dashOn is set and dogooOn is
                        // not, setting dashMode and dashSeStart and adding icepow to rakka.x; if
                        // the body faces the other way, turn plays instead of dash. Without a
                        // dash, a wrong-way input plays turn with turn smoke, and otherwise
                        // controlWalkingAnime picks the walk animation.
                        if (pani.getSQW() == false)
                        {
                            sys.addActionEvent(PLAYERACTION.stand);
                            if (spd != 0)
                            {
                                if (spd > 0)//右
                                {
                                    if (dashOn == true && dogooOn == false)
                                    {
                                        dashMode = 1;
                                        dashSeStart = true;
                                        rakka.x += icepow;        //慣性を徐々に...
                                        if ((int)look_type != (int)LOOK_MODE.RIGHT)
                                        {
                                            look_type = LOOK_MODE.RIGHT;
                                            //NLANIME
                                            pani.setAnime(PLAYERANIME.turn, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                        }
                                        else
                                        {
                                            pani.setAnime(PLAYERANIME.dash, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                        }
                                    }
                                    else
                                    {
                                        if ((int)look_type != (int)LOOK_MODE.RIGHT)
                                        {
                                            look_type = LOOK_MODE.RIGHT;
                                            //NLANIME
                                            pani.setAnime(PLAYERANIME.turn, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                            setTurnSmoke();
                                        }
                                        else
                                        {
                                            controlWalkingAnime();
                                        }
                                    }
                                }
                                else
                                {
                                    // Left input mirrors the right-input rules with dashMode 2 and
                                    // the animation sides swapped.
                                    if (dashOn == true && dogooOn == false)
                                    {
                                        dashMode = 2;
                                        dashSeStart = true;
                                        rakka.x += icepow;        //慣性を徐々に...
                                        if ((int)look_type != (int)LOOK_MODE.LEFT)
                                        {
                                            look_type = LOOK_MODE.LEFT;
                                            pani.setAnime(PLAYERANIME.turn, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                        }
                                        else
                                        {
                                            pani.setAnime(PLAYERANIME.dash, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                        }
                                    }
                                    else
                                    {
                                        if ((int)look_type != (int)LOOK_MODE.LEFT)
                                        {
                                            look_type = LOOK_MODE.LEFT;
                                            pani.setAnime(PLAYERANIME.turn, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                            setTurnSmoke();
                                        }
                                        else
                                        {
                                            controlWalkingAnime();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Standing with no input, animations are left alone during a turn
                                // or while jumpEnd plays. An icepow within 0.05 of 0 counts as
                                // stopped and shows wait, or lookup when lookUp is set; larger
                                // values show the slip pose, with the slip sound on ICE footing.
                                // The KNIFE variants pass the LEG level and extra flags to
                                // setAnime and have no lookup case.
                                if (isTurn() == false && pani.getNowAnime() != PLAYERANIME.jumpEnd)
                                {
                                    if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                    {
                                        if (L2Math.about(icepow, 0, 0.05f) == true)
                                        {	//停止
                                            switch (look_type)
                                            {//NLAANIME
                                                case LOOK_MODE.LEFT:
                                                    pani.setAnime(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1);		//LAはナイフ
                                                    break;
                                                case LOOK_MODE.RIGHT:
                                                    pani.setAnime(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1);	//LAはナイフ
                                                    break;
                                            }
                                        }
                                        else
                                        {//滑空
                                            switch (look_type)
                                            {//NLAANIME
                                                case LOOK_MODE.LEFT:
                                                    pani.setAnime(PLAYERANIME.slip, VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1);
                                                    break;
                                                case LOOK_MODE.RIGHT:
                                                    pani.setAnime(PLAYERANIME.slip, VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1);
                                                    break;
                                            }
                                            switch (footCon)
                                            {
                                                case FOOT_CONDITION.ICE:
                                                    slipSeFunc();
                                                    break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (L2Math.about(icepow, 0, 0.05f) == true)
                                        {	//停止
                                            if (lookUp == true)
                                            {
                                                //NLAANIME
                                                switch (look_type)
                                                {
                                                    case LOOK_MODE.LEFT:
                                                        pani.setAnime(PLAYERANIME.lookup, VECTOR_TYPE.LEFT, 1, true, move_normal, true, false, false);
                                                        break;
                                                    case LOOK_MODE.RIGHT:
                                                        pani.setAnime(PLAYERANIME.lookup, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, false, false);
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                switch (look_type)
                                                {
                                                    case LOOK_MODE.LEFT:
                                                        pani.setAnime(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                                        break;
                                                    case LOOK_MODE.RIGHT:
                                                        pani.setAnime(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                                        break;
                                                }
                                            }
                                        }
                                        else
                                        {//滑空
                                            switch (look_type)
                                            {
                                                case LOOK_MODE.LEFT:
                                                    pani.setAnime(PLAYERANIME.slip, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                                    break;
                                                case LOOK_MODE.RIGHT:
                                                    pani.setAnime(PLAYERANIME.slip, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                                    break;
                                            }
                                            switch (footCon)
                                            {
                                                case FOOT_CONDITION.ICE:
                                                    slipSeFunc();
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //アイスクレパフィの反動はじめ浮いていてなんらかの行動をしているとき
                            if (L2Math.about(spd, 0, 0.01f) == false)
                            {
                                // Squatting with input: spd further than 0.01 from 0 either turns
                                // or squat-walks toward its sign, and squatWalk is not restarted
                                // while squatTurn is playing. look_type is updated after the
                                // animation call, so the wrong-way test sees the facing from
                                // before this call.
                                if (spd > 0)//右
                                {
                                    if ((int)look_type != (int)LOOK_MODE.RIGHT)
                                    {
                                        pani.setAnime(PLAYERANIME.squatTurn, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                    }
                                    else
                                    {
                                        if (pani.getNowAnime() != PLAYERANIME.squatTurn)
                                        {
                                            //NLANIME
                                            if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                            }
                                            else
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                            }
                                        }
                                    }
                                    look_type = LOOK_MODE.RIGHT;
                                }
                                else
                                {
                                    if ((int)look_type != (int)LOOK_MODE.LEFT)
                                    {
                                        pani.setAnime(PLAYERANIME.squatTurn, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                    }
                                    else
                                    {
                                        if (pani.getNowAnime() != PLAYERANIME.squatTurn)
                                        {
                                            //NLANIME
                                            if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                            }
                                            else
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                            }
                                        }
                                    }
                                    look_type = LOOK_MODE.LEFT;
                                }
                            }
                            else
                            {

                                // Squatting with no input: squatWait is set only when neither
                                // squatTurn nor squatStart is playing, so those animations are
                                // allowed to finish first.
                                sys.addActionEvent(PLAYERACTION.wait);//前のaction確認用
                                if (pani.getNowAnime() != PLAYERANIME.squatTurn && pani.getNowAnime() != PLAYERANIME.squatStart)
                                {
                                    if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                    {//手だけモーションで停止させてやる
                                        switch (look_type)
                                        {//WAIT
                                            case LOOK_MODE.LEFT:
                                                pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                                break;
                                            case LOOK_MODE.RIGHT:
                                                pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        switch (look_type)
                                        {//WAIT
                                            case LOOK_MODE.LEFT:
                                                pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                                break;
                                            case LOOK_MODE.RIGHT:
                                                pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    Vx = 0;
                    Vy = 0;

                    // The slide direction is the ground normal rotated a quarter turn: clockwise
                    // for positive icepow and counter-clockwise otherwise. On flat ground the
                    // normal (0, 1) has angle π/2, which becomes 0 (pointing +x) or π (pointing
                    // -x).
                    float radianTemp = Mathf.Atan2(move_normal.y, move_normal.x);

                    float babyMinusPower;
                    float icepowRadian;
                    float fixFactor = 0.25f;

                    // On a slope icepow gains 0.25·|sin| of an angle taken from the rotated
                    // normal: it is added when normal.x > 0 and subtracted when normal.x < 0, then
                    // clamped on that side to dashSpeed. Example: a normal at 60 degrees (x 0.5)
                    // with positive icepow gives an angle of -30 degrees, so icepow grows by 0.125
                    // per call. With normal.x exactly 0, only the clamp applies.
                    if (icepow > 0)
                    {
                        radianTemp -= (float)(Math.PI / 2);
                        if (move_normal.x > 0)
                        {
                            icepowRadian = radianTemp;
                            icepow += Mathf.Abs(fixFactor * Mathf.Sin(icepowRadian));
                            if (icepow > dashSpeed)
                            {
                                icepow = dashSpeed;
                            }
                        }
                        else if (move_normal.x < 0)
                        {
                            icepowRadian = radianTemp - (float)(Math.PI);
                            icepow -= Mathf.Abs(fixFactor * Mathf.Sin(icepowRadian));
                            if (icepow < -dashSpeed)
                            {
                                icepow = -dashSpeed;
                            }
                        }
                        else
                        {
                            if (icepow > dashSpeed)
                            {
                                icepow = dashSpeed;
                            }
                        }
                    }
                    else
                    {
                        radianTemp += (float)(Math.PI / 2);
                        if (move_normal.x > 0)
                        {
                            icepowRadian = radianTemp + (float)(Math.PI);
                            icepow += Mathf.Abs(fixFactor * Mathf.Sin(icepowRadian));
                            if (icepow > dashSpeed)
                            {
                                icepow = dashSpeed;
                            }
                        }
                        else if (move_normal.x < 0)
                        {
                            icepowRadian = radianTemp;
                            icepow -= Mathf.Abs(fixFactor * Mathf.Sin(icepowRadian));
                            if (icepow < -dashSpeed)
                            {
                                icepow = -dashSpeed;
                            }
                        }
                        else
                        {
                            if (icepow < -dashSpeed)
                            {
                                icepow = -dashSpeed;
                            }
                        }
                    }

                    // The step is the unit tangent times |icepow|, so its direction comes from the
                    // rotation chosen by icepow's sign, not from the sign itself. Example on flat
                    // ground: icepow -2 gives spd -2 and jump near 0. During a dash that is
                    // playing slipRun, the step is cut to a tenth.
                    Vx = Mathf.Cos(radianTemp);
                    Vy = Mathf.Sin(radianTemp);
                    babyMinusPower = Mathf.Abs(icepow);

                    if (dashMode != 0 && pani.getNowAnime() == PLAYERANIME.slipRun)
                    {
                        jump = Vy * babyMinusPower * 0.1f;
                        spd = Vx * babyMinusPower * 0.1f;
                    }
                    else
                    {
                        jump = Vy * babyMinusPower;
                        spd = Vx * babyMinusPower;
                    }
                }
                else
                {
                    // icepow is 0 here, so this is ordinary walking, split into a standing part
                    // and a squatting part.
                    if (pani.getSQW() == false)
                    {
                        sys.addActionEvent(PLAYERACTION.stand);
                        // With no input while standing, idle animations are chosen only outside
                        // specialStageMode 2. Not dashing and not in SLIP: wait or lookup, unless
                        // a turn or jumpEnd is playing; with KNIFE, wait is set only while
                        // knifeStopFlg is false. Dashing: dash keeps playing, currentMoveSpeed
                        // takes |rakka.x|, and spd is forced to +1 or -1 from dashMode, so the
                        // dash goes on without input.
                        if (L2Math.about(spd, 0, 0.01f) == true)
                        {
                            //ダッシュしてなくて
                            if (specialStageMode != 2)
                            {
                                if (dashMode == 0 && sta != PLAYER_MST.SLIP)
                                {
                                    //NLAANIME
                                    if (isTurn() == false && pani.getNowAnime() != PLAYERANIME.jumpEnd)
                                    {
                                        if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                        {
                                            if (knifeStopFlg == false)
                                            {
                                                switch (look_type)
                                                {
                                                    case LOOK_MODE.LEFT:
                                                        pani.setAnime(L2Base.Charcter.PLAYERANIME.wait, L2Base.Charcter.VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1);  //LAはナイフ
                                                        break;
                                                    case LOOK_MODE.RIGHT:
                                                        pani.setAnime(L2Base.Charcter.PLAYERANIME.wait, L2Base.Charcter.VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1);  //LAはナイフ
                                                        break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (lookUp == true)
                                            {
                                                switch (look_type)
                                                {
                                                    case LOOK_MODE.LEFT:
                                                        pani.setAnime(PLAYERANIME.lookup, VECTOR_TYPE.LEFT, 1, true, move_normal, true, false, false );
                                                        break;
                                                    case LOOK_MODE.RIGHT:
                                                        pani.setAnime(PLAYERANIME.lookup, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, false, false );
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                switch (look_type)
                                                {
                                                    case LOOK_MODE.LEFT:
                                                        pani.setAnime(L2Base.Charcter.PLAYERANIME.wait, L2Base.Charcter.VECTOR_TYPE.LEFT, 0, true, move_normal);
                                                        break;
                                                    case LOOK_MODE.RIGHT:
                                                        pani.setAnime(L2Base.Charcter.PLAYERANIME.wait, L2Base.Charcter.VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (sta != PLAYER_MST.SLIP)
                                {
                                    if (isTurn() == false)
                                    {
                                        switch (look_type)
                                        {
                                            case LOOK_MODE.LEFT:
                                                pani.setAnime(PLAYERANIME.dash, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                                break;
                                            case LOOK_MODE.RIGHT:
                                                pani.setAnime(PLAYERANIME.dash, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                                break;
                                        }
                                    }
                                    currentMoveSpeed = Mathf.Abs(rakka.x);

                                    switch (dashMode)
                                    {
                                        case 1:
                                            spd = 1;
                                            break;
                                        case 2:
                                            spd = -1;
                                            break;
                                    }
                                }
                            }
                        }

                        // Vx and Vy start from the absolute normal components and are rescaled
                        // before use. On flat ground, normal (0, 1), Vx ends as 0 and Vy as 1, so
                        // a right step has jump 0 and spd = currentMoveSpeed·spdRatio, for example
                        // 2 with currentMoveSpeed 2 and spdRatio 1.
                        if (spd != 0)
                        {
                            Vx = Mathf.Abs(move_normal.x);
                            Vy = Mathf.Abs(move_normal.y);

                            Vx /= Vx + Vy;
                            Vy /= Vx + Vy;

                            // Pushing right in specialStageMode 2 only sets move and look to
                            // RIGHT, with no dash start and no animation change. Otherwise, from
                            // dashMode 0 a dash may start (dashOn set, dogooOn not), a reversal
                            // from LEFT plays turn with smoke, and otherwise walk or dash
                            // animation is chosen by the dashMode that may have just changed.
                            if (spd > 0)
                            {
                                if (specialStageMode == 2)
                                {
                                    move_type = MOVE_MODE.RIGHT;
                                    look_type = LOOK_MODE.RIGHT;
                                }
                                else
                                {
                                    if (dashMode == 0)
                                    {
                                        if (dashOn == true && dogooOn == false)
                                        {
                                            dashMode = 1;
                                            dashSeStart = true;
                                        }
                                        //NLAANIME
                                        if (move_type == MOVE_MODE.LEFT)
                                        {
                                            pani.setAnime(PLAYERANIME.turn, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                            setTurnSmoke();
                                        }
                                        else
                                        {
                                            if (dashMode == 0)
                                            {
                                                controlWalkingAnime();
                                            }
                                            else
                                            {
                                                pani.setAnime(PLAYERANIME.dash, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                            }
                                        }
                                    }
                                    move_type = MOVE_MODE.RIGHT;
                                    look_type = LOOK_MODE.RIGHT;
                                }

                                // The sign of jump depends on normal.x and on direction: pushing
                                // right, jump is negative for normal.x > 0 and otherwise takes the
                                // sign of Vx·currentMoveSpeed; pushing left the two cases swap.
                                // spd carries the input direction in every case.
                                if (move_normal.x > 0)
                                {
                                    jump = Vx * currentMoveSpeed * -1 * spdRatio;
                                    spd = Vy * currentMoveSpeed * spdRatio;
                                }
                                else
                                {
                                    jump = Vx * currentMoveSpeed * spdRatio;
                                    spd = Vy * currentMoveSpeed * spdRatio;
                                }
                            }//spdsuj>0
                            else
                            {
                                // Left input mirrors the right-input rules, with dashMode 2, the
                                // turn triggered from RIGHT, and negated spd in both slope cases.
                                if (specialStageMode == 2)
                                {
                                    move_type = MOVE_MODE.LEFT;
                                    look_type = LOOK_MODE.RIGHT;
                                }
                                else
                                {
                                    if (dashMode == 0)
                                    {
                                        if (dashOn == true && dogooOn == false)
                                        {
                                            dashMode = 2;
                                            dashSeStart = true;
                                        }
                                        //NLAANIME
                                        if (move_type == MOVE_MODE.RIGHT)
                                        {
                                            pani.setAnime(PLAYERANIME.turn, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                            setTurnSmoke();
                                        }
                                        else
                                        {
                                            if (dashMode == 0)
                                            {
                                                controlWalkingAnime();
                                            }
                                            else
                                            {
                                                pani.setAnime(PLAYERANIME.dash, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                            }
                                        }
                                    }
                                    move_type = MOVE_MODE.LEFT;
                                    look_type = LOOK_MODE.LEFT;
                                }

                                if (move_normal.x > 0)
                                {
                                    jump = Vx * currentMoveSpeed * spdRatio;
                                    spd = Vy * currentMoveSpeed * -1 * spdRatio;
                                }
                                else
                                {
                                    jump = Vx * currentMoveSpeed * -1 * spdRatio;
                                    spd = Vy * currentMoveSpeed * -1 * spdRatio;
                                }
                            }
                        }
                    }
                    else
                    {
                        //ice上歩いてるとき
                        if (L2Math.about(spd, 0, 0.01f) == false)
                        {
                            // Squat walking on ice uses the same slope split as standing, but at a
                            // fixed half of currentMoveSpeed instead of spdRatio; currentMoveSpeed
                            // 2 on flat ground gives spd 1. A reversal plays squatTurn, or with
                            // KNIFE only calls pani.reversal, and squatWalk is not restarted while
                            // squatTurn plays.
                            Vx = Mathf.Abs(move_normal.x);
                            Vy = Mathf.Abs(move_normal.y);

                            Vx /= Vx + Vy;
                            Vy /= Vx + Vy;

                            if (spd > 0)
                            {
                                if (specialStageMode == 2)
                                {
                                    move_type = MOVE_MODE.RIGHT;
                                    look_type = LOOK_MODE.RIGHT;
                                }
                                else
                                {
                                    if (move_type == MOVE_MODE.LEFT)
                                    {
                                        //NLAANIME
                                        if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                        {
                                            pani.reversal();
                                        }
                                        else
                                        {
                                            pani.setAnime(PLAYERANIME.squatTurn, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                        }
                                    }
                                    else
                                    {
                                        if (pani.getNowAnime() != PLAYERANIME.squatTurn)
                                        {
    // NLAANIME
                                            if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                            }
                                            else
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, move_normal);
                                            }
                                        }
                                    }
                                    move_type = MOVE_MODE.RIGHT;
                                    look_type = LOOK_MODE.RIGHT;
                                }


                                if (move_normal.x > 0)
                                {
                                    jump = Vx * currentMoveSpeed * -1 * 0.5f;
                                    spd = Vy * currentMoveSpeed * 0.5f;
                                }
                                else
                                {
                                    jump = Vx * currentMoveSpeed * 0.5f;
                                    spd = Vy * currentMoveSpeed * 0.5f;
                                }
                            }//spdsuj>0
                            else
                            {
                                if (specialStageMode == 2)
                                {
                                    move_type = MOVE_MODE.LEFT;
                                    look_type = LOOK_MODE.RIGHT;
                                }
                                else
                                {
                                    if (move_type == MOVE_MODE.RIGHT)
                                    {
                                        //NLAANIME
                                        if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                        {
                                            pani.reversal();
                                        }
                                        else
                                        {
                                            pani.setAnime(PLAYERANIME.squatTurn, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                        }
                                    }
                                    else
                                    {
                                        if (pani.getNowAnime() != PLAYERANIME.squatTurn)
                                        {
// NLAANIME
                                            if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                            }
                                            else
                                            {
                                                pani.setAnime(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, move_normal);
                                            }
                                        }
                                    }
                                    move_type = MOVE_MODE.LEFT;
                                    look_type = LOOK_MODE.LEFT;
                                }

                                if (move_normal.x > 0)
                                {
                                    jump = Vx * currentMoveSpeed * 0.5f;
                                    spd = Vy * currentMoveSpeed * -1 * 0.5f;
                                }
                                else
                                {
                                    jump = Vx * currentMoveSpeed * -1 * 0.5f;
                                    spd = Vy * currentMoveSpeed * -1 * 0.5f;
                                }
                            }
                        }
                        else
                        {
                            // Squatting with no input follows the same squatWait rule as the
                            // inertia branch, except that the KNIFE variant passes 0 rather than 1
                            // as the third setAnime argument.
                            sys.addActionEvent(PLAYERACTION.wait);//前のaction確認用
                            if (pani.getNowAnime() != PLAYERANIME.squatTurn && pani.getNowAnime() != PLAYERANIME.squatStart)
                            {
                                if (getAttackFlag() == L2Hit.MAINWEAPON.KNIFE)
                                {//手だけモーションで停止させてやる
                                    switch (look_type)
                                    {
                                        case LOOK_MODE.LEFT:
                                            pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                            break;
                                        case LOOK_MODE.RIGHT:
                                            pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.LEG, 1); //LAはナイフ
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (look_type)
                                    {//NLAANIME
                                        case LOOK_MODE.LEFT:
                                            pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, move_normal);
                                            break;
                                        case LOOK_MODE.RIGHT:
                                            pani.setAnime(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, move_normal);
                                            break;
                                    }
                                }
                            }
                        }
                    }

                }
                break;
        }
        // When change_narrow is set and the current animation is walk, narrow or turn, the
        // animation is switched to narrow or back to walk according to narrow_mode. The side comes
        // from move_type, with anything other than LEFT treated as RIGHT. Switching to walk also
        // sets slipSeFlg and resets slipSeCounter to 0.
        if (change_narrow == true)
        {
            //NLASANIME
            if (pani.getNowAnime() == L2Base.Charcter.PLAYERANIME.walk ||
                pani.getNowAnime() == L2Base.Charcter.PLAYERANIME.narrow ||
                pani.getNowAnime() == L2Base.Charcter.PLAYERANIME.turn)
            {
                if (narrow_mode == true)
                {
                    if (move_type == MOVE_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.narrow, L2Base.Charcter.VECTOR_TYPE.LEFT, 0, true, move_normal);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.narrow, L2Base.Charcter.VECTOR_TYPE.RIGHT, 0, true, move_normal);
                    }
                }
                else
                {
                    if (move_type == MOVE_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.walk, L2Base.Charcter.VECTOR_TYPE.LEFT, 0, true, move_normal);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.walk, L2Base.Charcter.VECTOR_TYPE.RIGHT, 0, true, move_normal);
                    }

                    slipSeFlg = true;
                    slipSeCounter = 0;
                }
            }
        }

        // narrow_mode scales the final step of every state after all branches, so it also slows
        // stairs, swimming and ice motion. Example: narrow_keisuu 0.5 turns a step of 4 into 2.
        if (narrow_mode == true)
        {

            spd *= narrow_keisuu;
            jump *= narrow_keisuu;
        }

        // yokohari starts from floatPosBuffer, which already includes forceMovePower.x and, in
        // GLAPSLID, that state's direct 2-unit shift.
        yokohari = floatPosBuffer;
        // The step is scaled by waterflag. In state WALK outside water-like environments, snow
        // shoes force the factor to 1.
        float enviromentF = waterflag;
        if (sta == PLAYER_MST.WALK)
        {
            switch (nowEnvType)
            {
                case ENV_MODE.WATER:
                case ENV_MODE.MAGMA:
                case ENV_MODE.P_WATER:
                case ENV_MODE.P_MAGMA:
                case ENV_MODE.ZERO_G:
                    break;
                default:
                    if (snowShoesOn == true)
                    {
                        enviromentF = 1.0f;
                    }
                    break;
            }
        }
        // Example: spd 4 with waterflag 0.5 moves 2 units; in WALK on dry ground with snow shoes
        // the same spd moves 4.
        yokohari.x += spd * enviromentF;
        yokohari.y += jump * enviromentF;

        // The position computed this frame is kept only when one of these holds: icepow is
        // nonzero, isAttackMoveStop() is false, or the state is neither WALK nor STAIRS. Otherwise
        // floatPosBuffer keeps its earlier value and this frame's spd/jump are dropped. Only the
        // forceMovePower added at the start of the method still applies.
        if ( icepow != 0 || isAttackMoveStop() == false || (sta != PLAYER_MST.WALK && sta != PLAYER_MST.STAIRS)) {
            floatPosBuffer = yokohari;
        }

        // Facing is reported as an action event on every call that gets this far; look_type values
        // other than LEFT and RIGHT post nothing.
        if ((int)look_type == (int)LOOK_MODE.LEFT)
        {
            sys.addActionEvent(L2Base.PLAYERACTION.left);
        }
        else if (look_type == LOOK_MODE.RIGHT)
        {
            sys.addActionEvent(L2Base.PLAYERACTION.right);
        }

        return bRes;
    }
}
