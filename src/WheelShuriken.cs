/*
 * Drives a spinning projectile. SubWeaponInit sets its speed, attack, durability and spin step
 * from the level and facing. subWeaponFirst moves it through phase fz (0 moving, 1 fading, 2
 * ending) while turning the sprite by gb degrees per call. subWeaponBack spends durability nowHp
 * against what was hit, and the wall-check overrides narrow which surfaces count as walls by the
 * angle of the hit normal.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class WheelShuriken : SubWeaponBase
{
    /// <summary>
    /// Per-level settings applied in SubWeaponInit: level 0 uses the lv1 pair, and every other
    /// level uses the lv2 pair.
    /// </summary>
    public float lv1Speed = 0f;
    public float lv2Speed = 0f;

    public int lv1Attack = 0;
    public int lv2Attack = 0;

    public override bool subWeaponBack()
    {
        // nowHp acts as durability. Each ordinary target hit subtracts that target's NowHitPoint
        // as read here, while a hit on an object with a BarrierGenerator counts totalHit down
        // instead and costs nothing.
        if (somethingHit == true)
        {
            if (totalHit > 0)
            {
                for (int i = 0; i < hitResCount; i++)
                {
                    if (hitElmList[i] == HitResponseType.HIT)
                    {
                        if (hitresList[i].go.GetComponent<BarrierGenerator>() == null)
                        {
                            L2MobTask.GroundCharacter gc = hitresList[i].go.GetComponent<L2MobTask.GroundCharacter>();
                            if (gc != null)
                            {
                                nowHp -= gc.NowHitPoint;
                            }
                        }
                        else
                        {
                            totalHit -= 1;
                        }
                    }
                    // Scanning stops once barrier hits have used up totalHit.
                    if (totalHit == 0)
                    {
                        break;
                    }
                }
                // Example: lv1Attack 3 gives nowHp 6. A target with NowHitPoint 4 leaves 2, and a
                // second such target brings it to -2, which ends the weapon.
                if (nowHp < 1)
                {
                    setFinisehdFlag();
                }
            }
            else if (totalShield > 0)
            {
                // With no counted target hits, shield contact alone ends the weapon.
                setFinisehdFlag();
            }
        }

        return true;
    }

    protected override bool checkLeftWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {
        bool btmp = false;

        // atan2 gives the hit normal's angle in radians, from -π to π. Only angles below 0.6981317
        // count as a wall, so a surface whose normal tilts further upward is rejected. result
        // keeps whatever the base check set.
        if (base.checkLeftWall(ref basePos, distance, out result, groundCheck))
        {
            float dir = Mathf.Atan2(lastRayHit.normal.y, lastRayHit.normal.x);
            if (dir < 0.6981317f)    
            {
                btmp = true;
            }
        }

        return btmp;
    }
    protected override bool checkRightWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {
        bool btmp = false;

        // Mirror of checkLeftWall: only normal angles above 2.443461 count, which drops surfaces
        // whose normal tilts further upward.
        if (base.checkRightWall(ref basePos, distance, out result, groundCheck))
        {
            float dir = Mathf.Atan2(lastRayHit.normal.y, lastRayHit.normal.x);
            if (dir > 2.443461f)
            {
                btmp = true;
            }
        }

        return btmp;
    }


    public override bool subWeaponFirst()
    {
        bool result = true;

        // Keep only the roof bit from the hit flags carried over from the previous frame, then
        // clear them so it is merged once.
        collHitFlag |= (byte)(preHitFlg & COL_ROOF);
        preHitFlg = 0;

        // actionPosition is saved here and written back at the end, so any change the ref calls
        // below make to it is undone.
        Vector3 tmpVe3 = actionPosition;

        // While an event is active nothing else runs, although the roof bit above has already been
        // merged.
        if (eventActiveFlg != 0)
        {
            return true;
        }
        // Bit 16 cancels positive vertical speed; if bit 32 is also set, the weapon ends.
        if ((collHitFlag & 16) != 0)
        {
            if (vSpeed > 0)
            {
                vSpeed = 0;
            }
            if ((collHitFlag & 32) != 0)
            {
                setFinisehdFlag();
            }
        }

        // In snow the weapon plays sound 171 and ends at once.
        if (envMode == MoveCharacterBase.EnvironmentalMode.SNOW)
        {
            playSE(171, 0.6f, 1.3f);
            setFinisehdFlag();
            return true;
        }

        
        // fz is the phase: 0 moving, 1 fading after a wall, 2 ending at once.
        switch (fz)
        {
            case 0:
                // Leaving the ground clears vertical speed, and staying on it passes the position
                // to the room's checkFloorSwitch. Arriving on ground clears it and plays sound 79.
                if (preLocMode == MoveCharacterBase.LocationMode.GROUND)
                {
                    if (locMode == MoveCharacterBase.LocationMode.FALL)
                    {
                        vSpeed = 0;
                    }
                    else
                    {
                        myView.Room.checkFloorSwitch(ref actionPosition);
                    }
                }
                else if (locMode == MoveCharacterBase.LocationMode.GROUND)
                {
                    vSpeed = 0;
                    L2SystemCore core = getL2Core();
                    core.seManager.releaseGameObjectFromPlayer(core.seManager.playSE(gameObject, 79));
                }

                {
                    L2SystemCore l2c = getL2Core();
                    RaycastHit hit;
                    switch (MoveDirection)
                    {
                        // Facing left, bit 8 with a cast in direction 3 measures the gap ahead
                        // (actionPosition.x minus hit x). Within 0.55 × width (1.1 for width 2),
                        // the weapon bounces back at a fifth of its speed, drops gravity to 0.025,
                        // plays sound 104 and starts fading. Example: hSpeed -3 becomes 0.6.
                        case ObjectDirection.LEFT:
                            if ((collHitFlag & 8) != 0)
                            {
                                L2Math.addVoidTagName("BarrierWall");
                                if (L2Math.MyRayCast(ref actionPosition, 3, out hit, 10f, true))
                                {
                                    float tmpf = actionPosition.x - hit.point.x;
                                    if (tmpf < (width * 0.55f))
                                    {
                                        hSpeed *= -0.2f;
                                        gravity = 0.025f;
                                        fz = 1;

                                        l2c.seManager.releaseGameObjectFromPlayer(l2c.seManager.playSE(gameObject, 104));
                                    }
                                }
                            }
                            else if ((collHitFlag & 4) != 0)
                            {
                                // Contact on the other side (bit 4) only starts the fade, without
                                // the bounce or sound.
                                L2Math.addVoidTagName("BarrierWall");
                                if (L2Math.MyRayCast(ref actionPosition, 1, out hit, 10f, true))
                                {
                                    float tmpf = hit.point.x - actionPosition.x;
                                    if (tmpf < (width * 0.55f))
                                    {
                                        gravity = 0.025f;
                                        fz = 1;
                                    }
                                }

                            }

                            break;
                        default:
                            // Mirror for every other direction: bit 4 is the front check with the
                            // bounce. The rear check through bit 8 uses 0.5 × width (1.0 for width
                            // 2) and includes equality.
                            if ((collHitFlag & 4) != 0)
                            {
                                L2Math.addVoidTagName("BarrierWall");
                                if (L2Math.MyRayCast(ref actionPosition, 1, out hit, 10f, true))
                                {
                                    float tmpf = hit.point.x - actionPosition.x;
                                    if (tmpf < (width * 0.55f))
                                    {
                                        hSpeed *= -0.2f;
                                        gravity = 0.025f;
                                        fz = 1;
                                        l2c.seManager.releaseGameObjectFromPlayer(l2c.seManager.playSE(gameObject, 104));
                                    }
                                }
                            }
                            else if ((collHitFlag & 8) != 0)
                            {
                                L2Math.addVoidTagName("BarrierWall");
                                if (L2Math.MyRayCast(ref actionPosition, 3, out hit, 10f, true))
                                {
                                    float tmpf = actionPosition.x - hit.point.x;
                                    if (tmpf <= (width * 0.5f))
                                    {
                                        gravity = 0.025f;
                                        fz = 1;
                                    }
                                }
                            }

                            break;
                    }
                }
                
                break;
            case 1:
                // Each call lowers alpha by 0.2 and zeroes weaponAttackPower, so a fading weapon
                // deals no damage. At zero or below, it ends.
                float tmpa = mainSS.alpha;

                tmpa -= 0.2f;

                weaponAttackPower = 0;

                if (tmpa > 0.0f)
                {
                    mainSS.setColor(tmpa, 0, 0, 0);
                }
                else
                {
                    setFinisehdFlag();
                }

                break;
            case 2:
                setFinisehdFlag();
                break;
        }

        // Spins gb degrees per call, backwards when facing left, with one wrap. Example: 358 + 6 =
        // 364 becomes 4, and 2 - 6 = -4 becomes 356.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                ga -= gb;
                ga = ga < 0 ? ga + 360 : ga;
                break;
            default:
                ga += gb;
                ga = ga > 360 ? ga - 360 : ga;
                break;
        }
        mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(ga, Vector3.back);
        actionPosition = tmpVe3;
        mainSS.forceUpdate();

        return result;
    }
    public override void weaponRotate(float rotateRad)
    {
        // 57.29578 converts radians to degrees, rounded to a whole number; for example, 1.5708 rad
        // adds 90. The single wrap keeps ga within 0–360 for turns of up to a full circle.
        ga += Mathf.RoundToInt(rotateRad * 57.29578f);
        ga = ga < 0 ? ga + 360 : ga > 360 ? ga - 360 : ga;

        base.weaponRotate(rotateRad);
    }

    public override void SubWeaponInit(ref Vector3 jointPos, int subLevel)
    {
        width = 2f;
        height = 6f;

        actionPosition.x = jointPos.x;
        actionPosition.y = jointPos.y;
        actionPosition.z = jointPos.z;

        envCheck = true;

        vSpeed = 0.5f;
        hSpeed = 0;

        gravity = 0.25f;
        ga = 0;

        // Both location modes start as FALL, so the first ground contact in subWeaponFirst takes
        // the arriving-on-ground branch.
        locMode = preLocMode = MoveCharacterBase.LocationMode.FALL;

        // Level 0 gets durability of twice the attack and a 6-degree spin step. Any other level
        // gets four times the attack and 8 degrees; for example, lv2Attack 5 gives nowHp 20.
        switch (subLevel)
        {
            case 0:
                hSpeed = lv1Speed;
                weaponAttackPower = bodyAttackPower = lv1Attack;
                nowHp = weaponAttackPower * 2;
                gb = 6;
                break;
            default:
                hSpeed = lv2Speed;
                weaponAttackPower = bodyAttackPower = lv2Attack;
                nowHp = weaponAttackPower * 4;
                gb = 8;
                break;
        }

        // Facing left negates the horizontal speed and selects the left-facing animation.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                hSpeed = -1f * hSpeed;
                mainSS.setAnime(mainSS.getAnimeIndexNo("r_shurikenL"), 0, 0, 1.0f);
                break;
            default:
                mainSS.setAnime(mainSS.getAnimeIndexNo("r_shurikenR"), 0, 0, 1.0f);
                break;
        }
        metalWeapon = true;
        initPosCheck();
        // Begins in the moving phase.
        fz = 0;
        mainSS.setAnimeActive(true);
    }
}
