/*
 * Drives an arm that enters slowly, glows, then repeatedly spins, aims at the player, dashes and
 * slows down. setParameter starts the entry (fz 0), where the arm turns toward -75° while green
 * and blue ramp up under the DEC blend. startFinalPhase (fz 1) fades that colour out, switches to
 * the ADD blend and turns on the stored attack power. After that, states 2, 3 and 4 loop: spin,
 * dash, slow down. setHelOut jumps to the dead state, which fades alpha and then calls taskDead
 * and taskOut.
 */
using UnityEngine;
using L2MobTask;

public class HelLeftHand : GroundCharacter
{
	private SpriteStudioContainer mainSS;

    private float       nowDeg;
    private float       moveRad;
    private float       moveSpd;
    private float       maxSpd;
    private int         atkPow;
    private int         waitFrame;
    private int         count;
    private Vector3     targetPos;

// -----------------------------------------------
    public HelLeftHand() {
    }

// Effect系：タイマーとかで自殺する系はいらない

 // 近接武器が当たった時の挙動

    protected override void recoverEnemyDamageColor()
    {
        return;
    }

    public void setParameter(int pow,float spd,float deg)
    {
        // Contact damage stays off until the glow in case 1 ends; the real power waits in atkPow.
        bodyAttackPower = weaponAttackPower = 0;
        atkPow = pow;
        Speed = 1.0f;
        maxSpd = spd;
        moveSpd = 0;
        // The spin time before aiming is inversely proportional to spd. spd 4 gives 90 frames and
        // spd 8 gives 45.
        waitFrame = Mathf.RoundToInt(90.0f / (spd / 4.0f));

        mainSS.setAnimeActive(true);
        mainSS.setAnime(mainSS.getAnimeIndexNo("arm"), 0, 0, 1.0f);
        fz = 0;

        zDrawOffset = -0.2f;

        vSpeed = 0;
        hSpeed = 0.0125f;

        nowDeg = deg;
        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.back);

        preLocMode = locMode = LocationMode.BACKGROUND_01;
    }

    public void startFinalPhase()
    {
        fz = 1;

        hSpeed = 0;
        vSpeed = 0;

        locMode = LocationMode.FLY;
        terminalVelocity = -6;
    }

    public void setHelOut()
    {
        fz = DeadSTANo;
        preLocMode = locMode = LocationMode.BACKGROUND_01;
        bodyAttackPower = weaponAttackPower = 0;

    }

    public override bool groundFirst()
    {
        if (fz < DeadSTANo) {
            hitWeaponId = mainSS.getNewAttackId();
        }

        switch (fz) {
            case 0:     // 出現時の動き
                // The entry turn is 0.3° per frame, stopping at -75°.
                nowDeg -= 0.3f;
                if (nowDeg < -75.0f) {
                    nowDeg = -75.0f;
                }

                // Blue is read back and raised 0.008 per frame, capped at 1, so a full ramp from 0
                // takes 125 frames.
                float a = mainSS.blue;
                a += 0.008f;
                if (a > 1.0f) {
                    a = 1.0f;
                }
                mainSS.setColor(1.0f,0,a,a);
                break;

            case 1:     // 登場時の発光状態の表示
                // This reverses the entry ramp. When blue drops below zero, the colour is cleared,
                // the blend becomes ADD, attack power is applied and movement is reset for the
                // spin state.
                a = mainSS.blue;


                a -= 0.008f;
                if (a < 0) {
                    mainSS.setColor(1.0f,0,0,0);
                    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

                    fz++;

                    bodyAttackPower = weaponAttackPower = atkPow;
                    hSpeed = 0;
                    vSpeed = 0;
                    moveSpd = 0;
                    count = 0;

                    // Moves the drawing to the front z plane for the attack stages.
                    zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
                }
                else {
                    mainSS.setColor(1.0f,0,a,a);
                }
                break;

            case 2:     // 振り回す
                count++;
                nowDeg += 12.25f;

                // Aiming starts only after waitFrame frames of spinning. count is zeroed when the
                // dash starts and is not touched in states 3 and 4, so each later spin begins
                // counting from 0.
                if (waitFrame < count) {
                    Vector3 pp = pl.getPlayerPositon();
                    // The aim point is 14 units above the player's reported position.
                    pp.y += 14;

                    // Only 360 is removed per frame, so after a long spin the angle takes several
                    // frames to come back into range before the 6° test can pass.
                    nowDeg = (nowDeg > 180.0f) ? nowDeg-360.0f : nowDeg;

                    moveRad = Mathf.Atan2(pp.y - actionPosition.y, pp.x - actionPosition.x);
                    float nrad = moveRad * Mathf.Rad2Deg;

                    float tmp = nowDeg - nrad;
                    // The difference is wrapped once into [-180, 180], so the test measures the
                    // shorter way round.
                    tmp = (tmp < -180.0f) ? tmp + 360.0f : (tmp >180.0f) ? tmp - 360.0f : tmp;

                    if (tmp < 6.0f && tmp > - 6.0f) {
                    nowDeg = nrad;
                        moveSpd = 0;
                        // The target is fixed at this moment; the dash does not follow later
                        // player movement.
                        targetPos = pp;


                        playSE(231,1.0f,1.0f);
                        count = 0;
                        fz++;
                    }
                }
                break;

            case 3:     // 加速
                // Adds 10% of maxSpd each frame, reaching full speed in 10 frames.
                moveSpd += maxSpd * 0.1f;
                if (moveSpd > maxSpd) {
                    moveSpd = maxSpd;
                }

                hSpeed = moveSpd * Mathf.Cos(moveRad);
                vSpeed = moveSpd * Mathf.Sin(moveRad);

                float fdY = targetPos.y - actionPosition.y;
                float fdX = targetPos.x - actionPosition.x;

                // The dash ends when either velocity component points away from the remaining
                // distance, meaning the arm has passed the target on that axis.
                if ((hSpeed * fdX) < 0 || (fdY * vSpeed) < 0) {
                    fz++;
                }

                break;


            case 4:     // 減速  2に戻る
                // Loses 5% of maxSpd each frame, so slowing from full speed takes 20 frames before
                // spinning resumes.
                moveSpd -= maxSpd * 0.05f;

                if (moveSpd < 0) {
                    moveSpd = 0;
                    fz = 2;
                    hSpeed = 0;
                    vSpeed = 0;
                }
                else {
                    hSpeed = moveSpd * Mathf.Cos(moveRad);
                    vSpeed = moveSpd * Mathf.Sin(moveRad);
                }
                break;



            case DeadSTANo+0:     // 最終ボス用
                float alpha = mainSS.alpha;
                // Fades alpha by 0.008 per frame; when it goes below zero, the arm is removed and
                // the rotation update at the end is skipped.
                alpha -= 0.008f;
                if (alpha < 0) {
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

                mainSS.setColor(alpha,0,g,g);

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

        // The player reference is cached for the aiming in case 2.
        pl = sys.getPlayer();

        renderCheckSkip = true;

        nowHp = 1;
		resetActionCharacter(true);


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
