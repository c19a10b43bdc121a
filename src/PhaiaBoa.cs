/*
 * Runs a dash-and-bob enemy part tied to a Phaia parent, which supplies its position, hit points
 * and permission to dash. groundFirst drives a state machine in fz: wait (1), dash wind-up (2),
 * dash until past a horizontal limit (3), brake (4), then turn around and wait for a trigger (5).
 * virticalAction runs alongside it, bobbing between two vertical limits and settling to a stop
 * whenever a dash starts. Hits only deal damage while a soul is held; that damage is passed to the
 * soul, and groundBack then flags a dash request to the parent. groundInit must run before
 * startPhaia, because it sets up mainSS and the animation ids, and setParent must also come first,
 * because startPhaia reads parent.NowHitPoint.
 */
using System;
using UnityEngine;

public class PhaiaBoa : L2MobTask.GroundCharacter
{
    private L2MobTask.SpriteStudioContainer mainSS;
    private Phaia parent;
    private PhaiaSoul soul;
    /// <summary>
    /// Left-facing ids are looked up by name; each right-facing variant is taken as the next index
    /// (waitId + 1, deadId + 1). For a dash id, + 1 is the brake animation and + 2 the wind-up.
    /// </summary>
    private int dashLId, dashRId, waitId, deadId;
    private int dashPow;
    private int bodyPow;
    private bool hasSoul;
    private float dashSpeed;
    private float limitTop, limitBottom;
    private float limitLeft, limitRight;
    private float maxVSpd;
    /// <summary>
    /// Vertical sub-state: 0 accelerates vSpeed upward, 1 downward, 2 brakes to zero, and 3 or 4
    /// holds until the dash ends.
    /// </summary>
    private int vSta;
    /// <summary>
    /// Set by groundBack after damage; in fz 5 it requests a dash from the parent whatever the
    /// player's position.
    /// </summary>
    private bool posOrFlg;
    /// <summary>
    /// Chosen when a dash is granted: true for damage-triggered dashes, so the held soul is
    /// released when the dash launches.
    /// </summary>
    private bool soulRelease;
    private L2MobTask.SpriteStudioContainer rootSS;

    public PhaiaBoa()
    {

    }

    private void initMainSS()
    {
        // Lazy so that groundInit runs it only once; the color is reset to 1,0,0,0 and animation
        // stays off until startPhaia.
        if (mainSS == null)
        {
            mainSS = SSContainers[0];
            mainSS.initSSData();
            mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            mainSS.setColor(1, 0, 0, 0);
            mainSS.setAnimeActive(false);
        }
    }

    public void setParent(Phaia p, L2MobTask.SpriteStudioContainer phaiaSS)
    {
        parent=p;
        rootSS = phaiaSS;
        // If mainSS does not exist yet, groundInit applies rootSS later instead.
        if (mainSS != null)
        {
            mainSS.setTargetRoot(phaiaSS);
        }
    }

    public void boaStopTask(bool stop)
    {
        base.stopTask(stop);
    }

    public void boaHideSpriteStudio()
    {
        base.hideSpriteStudio();
    }

    /// <summary>
    /// Left empty so generic stop calls do not affect this part; boaStopTask is the only path to
    /// the base behavior.
    /// </summary>
    public override void stopTask(bool stop)
    {

    }

    /// <summary>
    /// Left empty like stopTask; boaHideSpriteStudio reaches the base version.
    /// </summary>
    public override void hideSpriteStudio()
    {

    }

    public void startPhaia(int body,int dash,float spd,float dashSpd)
    {
        // Both the live body attack power and a stored copy get the body value.
        bodyAttackPower = bodyPow = body;
        dashPow = dash;
        Speed = spd;
        dashSpeed = dashSpd;
        // Copies the parent's current hit points, so this part lives and dies with the parent's
        // value rather than the 1 set in groundInit.
        nowHp = parent.NowHitPoint;
        hasSoul = false;
        fz = 1;
        traceBoaPosition();
        mainSS.setAnimeActive(true);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(waitId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(waitId + 1, 1, 0, Speed);
                break;
        }
        // Example: Speed 1 gives maxVSpd 2.25, and vertical limits inset by 67.5 from the view
        // edges, which leaves room to reverse at 0.064 * maxVSpd per frame.
        maxVSpd = 2.25f * Speed;
        limitTop = myView.LimitTop-maxVSpd*30;
        limitBottom = myView.LimitBottom+maxVSpd*30;
        // Horizontal limits are inset by 25 frames of dash travel, so braking starts before the
        // view edge.
        limitLeft = myView.LimitLeft+dashSpeed*25;
        limitRight = myView.LimitRight-dashSpeed*25;
        // Starts by moving downward.
        vSta = 1;
    }

    public void traceBoaPosition()
    {
        actionPosition = parent.getActionPosition();
    }

    public void catchSoul(PhaiaSoul sl)
    {
        soul = sl;
        hasSoul = true;
    }

    private void releaseSoul()
    {
        if (hasSoul)
        {
            soul.shotSoulToPhaia();
            hasSoul = false;
            soul = null;
        }
    }

    /// <summary>
    /// Ends with fz 1025, which no case in groundFirst handles, so the 1024 case calls this only
    /// once.
    /// </summary>
    public void phaiaOutCallBack()
    {
        fz = 1025;
        nowHp = 0;
        taskDeadNoFlag();
        changeEnemyDamageColor();
        setCrushEffect();
        playSE(135);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(deadId, 1, 0, 1.0f);
                break;
            default:
                mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
                break;
        }
    }

    public bool callBoaDashAction()
    {
        // A dash can start only from waiting (1) or after a turn (5); while a dash is in progress
        // this returns false and changes nothing.
        switch (fz)
        {
            case 1:
            case 5:
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setAnime(dashLId + 2, 1, 0, Speed);
                        break;
                    default:
                        mainSS.setAnime(dashRId + 2, 1, 0, Speed);
                        break;
                }
                // Switches the vertical motion to braking so the dash runs level.
                vSta = 2;
                fz = 2;
                return true;
            default:
                break;
        }
        return false;
    }

    private void virticalAction()
    {
        // Called once per frame from fz 2 to 5. With Speed 1, each step in states 0 and 1 is
        // 0.144, so going from -2.25 to 2.25 takes about 31 frames.
        switch (vSta)
        {
            case 0:
                if (vSpeed < maxVSpd)
                {
                    vSpeed += maxVSpd * 0.064f;
                    if (vSpeed > maxVSpd)
                    {
                        vSpeed = maxVSpd;
                    }
                }
                // Once above limitTop, switch to accelerating downward; the speed overshoots the
                // limit while it reverses.
                if (actionPosition.y > limitTop)
                {
                    vSta = 1;
                }
                break;
            case 1:
                if (vSpeed > -maxVSpd)
                {
                    vSpeed -= maxVSpd * 0.064f;
                    if (vSpeed < -maxVSpd)
                    {
                        vSpeed = -maxVSpd;
                    }
                }
                if (actionPosition.y < limitBottom)
                {
                    vSta = 0;
                }
                break;
            // Brakes toward zero at 0.045 * maxVSpd per frame. If the speed crosses zero from
            // below, it goes to state 4; from above, to state 3. After the dash, fz 4 subtracts 3,
            // so the bobbing resumes in state 1 or 0 respectively.
            case 2:
                if (vSpeed < 0)
                {
                    vSpeed += maxVSpd * 0.045f;
                    if (vSpeed > 0)
                    {
                        vSpeed = 0;
                        vSta = 4;
                    }
                }
                else if (vSpeed > 0)
                {
                    vSpeed -= maxVSpd * 0.045f;
                    if (vSpeed < 0)
                    {
                        vSpeed = 0;
                        vSta = 3;
                    }
                }
                else
                {
                    // If the speed lands exactly on zero, the frame's direction of travel decides
                    // instead: moving down gives 4, otherwise 3.
                    if (preActionPosition.y > actionPosition.y)
                    {
                        vSta = 4;
                    }
                    else
                    {
                        vSta = 3;
                    }
                }
                break;
            case 3:
                break;
            case 4:
                break;
            default:
                break;
        }
    }

    public override bool groundFirst()
    {
        switch (fz)
        {
            case 0:
                taskOut();
                break;
            // Loops the wait animation in the current facing each time it finishes.
            case 1:
                if(mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(waitId, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(waitId + 1, 1, 0, Speed);
                            break;
                    }
                }
                break;
            case 2:
                virticalAction();
                // The dash launches only after the wind-up animation ends; horizontal speed is
                // signed by facing.
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            mainSS.setAnime(dashLId, 1, 0, Speed);
                            hSpeed = -dashSpeed;
                            break;
                        default:
                            mainSS.setAnime(dashRId, 1, 0, Speed);
                            hSpeed = dashSpeed;
                            break;
                    }
                    playSE(199, 1, 1.4f);
                    // Only dashes triggered by damage release the soul; dashes triggered by player
                    // proximity keep it.
                    if (hasSoul && soulRelease)
                    {
                        releaseSoul();
                    }
                    fz = 3;
                }
                break;
            case 3:
                virticalAction();
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        // Braking starts once the position passes the inset limit on the side
                        // being dashed toward.
                        if (actionPosition.x < limitLeft)
                        {
                            fz++;
                            mainSS.setAnime(dashLId + 1, 1, 0, Speed);
                        }
                        break;
                    default:
                        if (actionPosition.x > limitRight)
                        {
                            fz++;
                            mainSS.setAnime(dashRId + 1, 1, 0, Speed);
                        }
                        break;
                }
                break;
            case 4:
                virticalAction();
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        // Bleeds off 4.5% of dashSpeed per frame and clamps at zero, so full speed
                        // stops in about 22 frames.
                        hSpeed += dashSpeed * 0.045f;
                        if (hSpeed > 0)
                        {
                            hSpeed = 0;
                        }
                        break;
                    default:
                        hSpeed -= dashSpeed * 0.045f;
                        if (hSpeed < 0)
                        {
                            hSpeed = 0;
                        }
                        break;
                }
                // The brake animation's end, not the speed reaching zero, ends the dash: both
                // speeds are zeroed, facing flips and the wait animation starts.
                if (mainSS.AnimeEndFlag)
                {
                    hSpeed = 0;
                    vSpeed = 0;
                    vSta -= 3;
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            MoveDirection = ObjectDirection.RIGHT;
                            mainSS.setAnime(waitId + 1, 0, 0, Speed);
                            break;
                        default:
                            MoveDirection = ObjectDirection.LEFT;
                            mainSS.setAnime(waitId, 0, 0, Speed);
                            break;
                    }
                    fz = 5;
                }
                break;
            case 5:
                virticalAction();
                // Damage takes priority over the player check. posOrFlg stays set until the parent
                // grants a dash.
                if (posOrFlg)
                {
                    if (parent.callDashAction())
                    {
                        posOrFlg = false;
                        soulRelease = true;
                        callBoaDashAction();
                    }
                }
                else
                {
                    Vector3 plp = pl.getPlayerPositon();
                    // Vertical window with a 10 offset. Example: player at (150, 40) and boa at
                    // (100, 45) gives y = 5 and x = 50, both inside, so a dash is requested.
                    float y = plp.y + 10 - actionPosition.y;
                    if (y > -30 && y < 30)
                    {
                        float x = plp.x - actionPosition.x;
                        if (x > -100 && x < 100)
                        {
                            if (parent.callDashAction())
                            {
                                posOrFlg = false;
                                soulRelease = false;
                                callBoaDashAction();
                            }
                        }
                    }
                }
                break;
            // Runs this part's out sequence first, then the parent's.
            case 1024:
                phaiaOutCallBack();
                parent.phaiaOutCallBack();
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Records each hit in hitresList and hitElmList at hitResCount for ActionCharacterBack to
    /// process. Only a DEFENDER hit while a soul is held adds to totalDmg; without a soul, the same
    /// hit counts as a guard.
    /// </summary>
    public override bool MoveCharacterHitCallBack(ref L2Hit.HITRET data)
    {
        switch (data.tac)
        {
            case L2Hit.L2HITTACTICS.ATTAKER:
                if ((data.element & L2Hit.HITELEMENT.SUB_WEAPON) != 0)
                {
                    totalShield++;
                    hitElmList[hitResCount] = HitResponseType.SHIELD;
                }
                else
                {
                    totalHit++;
                    hitElmList[hitResCount] = HitResponseType.HIT;
                }
                break;
            case L2Hit.L2HITTACTICS.DEFENDER:
                if (hasSoul)
                {
                    totalDmg += data.dmg;
                    hitElmList[hitResCount] = HitResponseType.DAMAGE;
                }
                else
                {
                    totalGuard += data.dmg;
                    hitElmList[hitResCount] = HitResponseType.GUARD;
                }
                break;
            case L2Hit.L2HITTACTICS.SHIELDING:
                hitElmList[hitResCount] = HitResponseType.GUARD;
                totalGuard += data.dmg;
                break;
            default:
                break;
        }
        hitresList[hitResCount] = data;
        hitResCount++;
        somethingHit = true;
        return true;
    }

    public override bool ActionCharacterBack()
    {
        bool isEffect = true;
        // Returns early while any of the masked event flags are set; it then skips effects and
        // groundBack, so posOrFlg is not set.
        if ((eventActiveFlg & 14) != 0)
        {
            return true;
        }
        // During the system stop, damage still counts, but the damage color change is skipped.
        if (sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg)!=0)
        {
            isEffect = false;
        }
        backHit = false;
        // Alternates between the two weightCount slots and clears the one now in use.
        recordWeightTarget ^= 1;
        weightCount[recordWeightTarget] = 0;
        if (nowHp > 0)
        {
            if (totalDmg > 0)
            {
                // Damage is forwarded to the held soul.
                if (hasSoul)
                {
                    soul.damageCallBack(totalDmg);
                }
                if (isEffect)
                {
                    changeEnemyDamageColor();
                }
                setHitStop(HitStopFrames);
            }
            else
            {
                recoverEnemyDamageColor();
            }
            {
                AbstractEffectBase fc;
                GameObject fo;
                Vector3 v3;
                Vector2 v;
                GameObject ehit;
                // Spawns one effect for each DAMAGE or GUARD entry; HIT and SHIELD entries produce
                // none.
                for (int i = 0; i < hitResCount; i++)
                {
                    switch (hitElmList[i])
                    {
                        case HitResponseType.DAMAGE:
                            ehit = HitEffect;
                            break;
                        case HitResponseType.GUARD:
                            ehit = GuardEffect;
                            break;
                        default:
                            ehit = null;
                            break;
                    }
                    if (ehit != null)
                    {
                        getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect, out v);
                        v3.x = v.x;
                        v3.y = v.y;
                        // Places the effect just in front of the boa, then shifts it by
                        // zDrawOffset onto the front scroll plane.
                        v3.z = actionPosition.z - 0.1f;
                        if (zDrawOffset != 0)
                        {
                            v3.z += zDrawOffset;
                        }
                        fo = (GameObject)UnityEngine.Object.Instantiate(ehit, v3, Quaternion.identity);
                        fc = fo.GetComponent<AbstractEffectBase>();
                        if (fc != null)
                        {
                            // The effect faces away from the side of the rect the hit landed on.
                            // backHit is set when that side is behind the current facing.
                            if (v3.x > hitresList[i].Myrect.center.x)
                            {
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    backHit = true;
                                }
                                fc.setEffectParameter(ObjectDirection.RIGHT, unstoppable, 0,0);
                            }
                            else
                            {
                                if (MoveDirection == ObjectDirection.RIGHT)
                                {
                                    backHit = true;
                                }
                                fc.setEffectParameter(ObjectDirection.LEFT, unstoppable, 0,0);
                            }
                        }
                    }
                }
            }
        }
        return groundBack();
    }

    public override bool groundBack()
    {
        // Damage taken before the dead state makes the next fz 5 frame request a dash.
        if ((fz < deadSta)&&(totalDmg>0))
        {
            posOrFlg = true;
        }
        return true;
    }

    public override void groundInit()
    {
        width=36;
        height=36;
        gravity = 0.125f;
        setCenterHeightMode(1);
        hasSoul = false;
        soulRelease=false;
        initMainSS();
        if (rootSS != null)
        {
            mainSS.setTargetRoot(rootSS);
        }
        // The "L" names give the base ids; the code uses their right-facing variants at the
        // following index.
        deadId = mainSS.getAnimeIndexNo("deadL");
        waitId = mainSS.getAnimeIndexNo("waitL");
        dashLId = mainSS.getAnimeIndexNo("dashL");
        dashRId = mainSS.getAnimeIndexNo("dashR");
        this.preLocMode = this.locMode = LocationMode.PHAIABOA;
        // Offset from this part's depth to the scroll system's front plane. Example:
        // frontZPosition -5 and z 0 give -5, so effects are placed at z -5.1.
        zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
        pl = sys.getPlayer();
        // A positive placeholder, so the nowHp > 0 branch in ActionCharacterBack runs before
        // startPhaia copies the parent's value.
        nowHp = 1;
    }
    public override void resetActionCharacter(bool total_reset)
    {

    }

    public void setBoaOut()
    {
        // fz 0 makes the next groundFirst call taskOut. The speeds and color are reset to the same
        // state initMainSS uses.
        fz = 0;
        hSpeed = 0;
        vSpeed = 0;
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);
    }

    public override void Final()
    {
        // The color blend is released before mainSS is dropped and the base is finalized.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
