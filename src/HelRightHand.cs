/*
 * Drives a spear that enters slowly, glows, then spins while homing on the player. setParameter
 * starts the entry (fz 0), turning toward 75° while the colour ramps up under the DEC blend.
 * startFinalPhase (fz 1) fades the colour out, then switches to ADD, applies attack power, moves
 * the drawing to the front and aims at a point above the player. In state 2 it spins, speeds up
 * and turns its heading toward the player a little each frame. setHelOut switches to a fading dead
 * state that ends in taskDead and taskOut.
 */
using UnityEngine;
using L2MobTask;

public class HelRightHand : GroundCharacter
{
	private SpriteStudioContainer mainSS;

    private float       nowDeg;
    private float       moveRad;
    private float       moveSpd;
    private float       maxSpd;


    private int         atkPow;
// -----------------------------------------------
    public HelRightHand() {
    }

// Effect系：タイマーとかで自殺する系はいらない

 // 近接武器が当たった時の挙動


    protected override void recoverEnemyDamageColor()
    {
        return;
    }

    public void setParameter(int pow,float spd,float deg)
    {
        bodyAttackPower = weaponAttackPower = 0;
        atkPow = pow;
        // Speed and maxSpd both take spd; state 2 ramps moveSpd from 0 up to it.
        Speed = spd;
        maxSpd = spd;
        moveSpd = 0f;

        mainSS.setAnimeActive(true);
        mainSS.setAnime(mainSS.getAnimeIndexNo("spear"), 0, 0, 1.0f);
        fz = 0;

        zDrawOffset = -0.2f;

        vSpeed = 0;
        // Drifts the opposite way from the left hand during entry.
        hSpeed = -0.0125f;

        nowDeg = deg;

        preLocMode = locMode = LocationMode.BACKGROUND_01;
    }

    public void startFinalPhase()
    {
        fz = 1;

        hSpeed = 0;
        vSpeed = 0;

        locMode = LocationMode.FLY;
    }

    public void setHelOut()
    {
        weaponAttackPower = bodyAttackPower = 0;

        fz = DeadSTANo;
        preLocMode = locMode = LocationMode.BACKGROUND_01;

    }


    public override bool groundFirst()
    {
        if (fz < DeadSTANo) {
            hitWeaponId = mainSS.getNewAttackId();
        }


        switch (fz) {
            case 0:     // 出現時の動き
                nowDeg += 0.3f;
                if (nowDeg > 75.0f) {
                    nowDeg = 75.0f;
                }
            
                float a = mainSS.blue;
                a += 0.008f;
                if (a > 1.0f) {
                    a = 1.0f;
                }
                mainSS.setColor(1.0f,0,a,a);
                break;

            case 1:     // 登場時の発光状態の表示
                a = mainSS.blue;


                a -= 0.008f;
                if (a < 0) {
                    mainSS.setColor(1.0f,0,0,0);
                    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

                    fz++;

                    // Attack power, flying mode and front drawing switch on together at the end of
                    // the glow.
                    bodyAttackPower = weaponAttackPower = atkPow;
                    locMode = LocationMode.FLY;
                    zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

                    Vector3 playerPos = pl.getPlayerPositon();
                    playerPos.y += 15;

                    // The first heading points at 15 units above the player, so the homing in
                    // state 2 starts already aimed.
                    moveRad = Mathf.Atan2(playerPos.y - actionPosition.y, playerPos.x - actionPosition.x);
                }
                else {
                    mainSS.setColor(1.0f,0,a,a);
                }
                break;

            case 2:     // 通常動作
                nowDeg += 16.0f;

                // Wraps the spin angle; the sound plays on each wrap, which is about every 22.5
                // frames at 16° per frame.
                if (nowDeg > 180.0f) {
                    nowDeg -= 360.0f;
                    playSE(221,1.0f,1.0f);
                }

                if (moveSpd < maxSpd) {
                    // Adds 2.5% of maxSpd per frame, so it reaches full speed in about 40 frames.
                    // The last step may overshoot until the else branch clamps it.
                    moveSpd += maxSpd * 0.025f;
                }
                else {
                    moveSpd = maxSpd;
                }

                Vector3 pp = pl.getPlayerPositon();
                pp.y += 15;

                float tRad = Mathf.Atan2(pp.y - actionPosition.y, pp.x - actionPosition.x);

                float fd = tRad - moveRad;

                // Wraps the turn into [-π, π] so the spear turns the shorter way. For example,
                // tRad 3.0 and moveRad -3.0 give 6.0, which becomes about -0.28, a turn in the
                // negative direction.
                fd = (fd > Mathf.PI) ? fd - (Mathf.PI*2.0f) : (fd < -Mathf.PI) ? fd + (Mathf.PI * 2.0f) : fd;

                // Turns at most 0.01 radian per frame and snaps to the target angle once within
                // that step, rewrapping moveRad after each step.
                if (fd < 0) {
                    if (fd > -0.01f) {
                        moveRad = tRad;
                    }
                    else {
                        moveRad -= 0.01f;
                        moveRad = (moveRad < -Mathf.PI) ? moveRad + (Mathf.PI*2.0f) : moveRad;
                    }
                }
                else if (fd > 0) {
                    if (fd < 0.01f) {
                        moveRad = tRad;
                    }
                    else {
                        moveRad += 0.01f;
                        moveRad = (moveRad > Mathf.PI) ? moveRad - (Mathf.PI*2.0f) : moveRad;
                    }
                }

                // The velocity always follows the current heading at the current speed.
                hSpeed = moveSpd * Mathf.Cos(moveRad);
                vSpeed = moveSpd * Mathf.Sin(moveRad);

                break;



            case DeadSTANo+0:     // 死亡時用
                nowDeg += 16.0f;

                if (nowDeg > 180.0f) {
                    nowDeg -= 360.0f;
                }
                a = mainSS.alpha;
                // Fades alpha by 0.008 per frame while still spinning; below zero, the spear is
                // removed.
                a -= 0.008f;
                if (a < 0) {
                    taskDead();
                    taskOut();
                    mainSS.setAnimeActive(false);
                    fz++;
                    return true;
                }

                nowDeg = Mathf.Atan2(vSpeed,hSpeed);

                float g = mainSS.blue;

                g += 0.016f;
                if (g > 1.0f) {
                    g = 1.0f;
                }

                mainSS.setColor(a,0,g,g);

                break;



            default:

                break;
        }

        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.forward);


      return true;
    }

    public override bool groundBack()
    {


        return true;
    }




    


    public override void groundInit()
    {
        width = 10.0f;
        height = 10.0f;

        gravity = 0.015f;
        terminalVelocity = -1.0f;

		mainSS = SSContainers[0];
        mainSS.initSSData();

        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        mainSS.setColor(1.0f,0,0,0);

		mainSS.setAnimeActive(false);

        // The player reference is cached for the homing in states 1 and 2.
        pl = sys.getPlayer();

        setCenterHeightMode(1);

        nowHp = 1;
		resetActionCharacter(true);
        renderCheckSkip = true;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset) {
            nowHp = 1;
        }
        
        if (nowHp > 0) {
            if (resetParameter()) {

            moveSpd = 2.0f * Speed;

            }
            else {
                taskOut();
            }
        }
        else {
            taskOut();
        }

        return;
    }


    

	public override void Final()
	{

        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
	}



}
