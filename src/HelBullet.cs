/*
 * Moves a bullet along a straight line while swinging it sideways on a sine wave. basePos is the
 * point on the line, and actionPosition is that point plus a perpendicular offset of snakeLength
 * times the sine of a running phase. setBeamParameter picks normal mode (fixed swing of 4) or hard
 * mode (swing starting at 2 and widening each frame up to 60). Once the line point leaves the
 * view, fz 3 keeps moving until the drawn position also leaves. Then the sprite is hidden and
 * groundFirst waits for the particles to drain.
 */
using System;
using UnityEngine;
using L2MobTask;

public class HelBullet : GroundCharacter
{
    private bool        deleteFlag;

    private SpriteStudioContainer mainSS;
    private Vector3     basePos;
    private float       baseHSpd;
    private float       baseVSpd;

    private float       snakeRad;
    private float       snakeH;
    private float       snakeV;
    private float       snakeLength;
    private bool        hardMode;

    public HelBullet() {
    }

    // アクティブ時に呼ぶセットアップ
    public void setBeamParameter(int pow, float spd, float moveRad, bool hard)
    {
        resetParameter();
        preLocMode = locMode = LocationMode.EFFECT;

        // ダメージ関連修整
        bodyAttackPower = weaponAttackPower = pow;

        Speed = 1.0f;
        mainSS.setAnimeActive(true);
        mainSS.setAnime(mainSS.getAnimeIndexNo("bullet"), 1, 0, Speed);

        // リセット
        hardMode = hard;

        float s = spd;

        // Per-frame step of the line point; spd is the distance covered each frame along moveRad.
        baseHSpd = s * Mathf.Cos(moveRad);
        baseVSpd = s * Mathf.Sin(moveRad);

        // nrad is the heading turned by a quarter turn, then wrapped into (-π, π]. For example,
        // moveRad 3π/4 gives 5π/4, which wraps to -3π/4.
        float nrad = moveRad + (float)Math.PI / 2.0f;

        if (nrad > (float)Math.PI) {
            nrad -= (float)Math.PI * 2.0f;
        }

        // The line starts where the bullet currently stands, so the caller must place it before
        // this call.
        basePos = actionPosition;

        snakeH = Mathf.Cos(nrad);
        snakeV = Mathf.Sin(nrad);

        // Zero built-in speeds, because setSnakePosition writes the position directly every frame.
        hSpeed = 0;
        vSpeed = 0;

        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

        if (hardMode) {
            snakeLength = 2.0f;
            fz = 2;
        }
        else {
            snakeLength = 4.0f;
            fz = 1;
        }

        snakeRad = 0;


    }

    public override bool groundBack()
    {
        return true;
    }

    private void setSnakePosition()
    {
        // The phase advances π/22.5 per frame, so one full sideways swing takes 45 frames. The
        // wrap keeps it in (-π, π].
        snakeRad += (float)Math.PI / 22.5f;

        if (snakeRad > (float)Math.PI) {
            snakeRad -= (float)Math.PI * 2.0f;
        }

        float s = Mathf.Sin(snakeRad);

        // For example, with snakeLength 4 and a sine of 1, the bullet sits 4 units off the line
        // along the perpendicular.
        actionPosition.x = basePos.x + snakeH * snakeLength * s;
        actionPosition.y = basePos.y + snakeV * snakeLength * s;

        return;
    }

    public override bool groundFirst()
    {
        
        if (deleteFlag) {return false;}

        switch (fz) {
            case 0:     // 待機
                break;

            case 1:
                basePos.x += baseHSpd;
                basePos.y += baseVSpd;

                setSnakePosition();

                // Tests the line point rather than the drawn position, so the switch to fz 3
                // happens when the centre of the wave leaves the view.
                if (!myView.isInView(basePos.x,basePos.y)){
                    fz = 3;
                }

                break;

            case 2:
                basePos.x += baseHSpd;
                basePos.y += baseVSpd;

                // Hard mode widens the swing by 0.25 per frame, so from 2 it reaches the cap of 60
                // after 232 frames.
                snakeLength += 0.25f;
                if (snakeLength > 60.0f){
                    snakeLength = 60.0f;
                }

                setSnakePosition();

                if (!myView.isInView(basePos.x,basePos.y)){
                    fz = 3;
                }

                break;

            case 3:
                basePos.x += baseHSpd;
                basePos.y += baseVSpd;

                setSnakePosition();

                // Here the drawn position is tested, so a crest that is still visible keeps the
                // sprite shown.
                if (!myView.isInView(actionPosition.x,actionPosition.y)){
                    mainSS.setAnimeActive(false);
                    fz = 4;
                }

                break;


            // fz 4 and above stop the particle systems and return false once they hold no
            // particles.
            default:

                int cnt = 0;
                for(int i=0;i<ptclCnt;i++) {
                    if (mcParticles[i].isPlaying) {mcParticles[i].Stop(true);}
                    cnt += mcParticles[i].particleCount;
                }

                if (cnt < 1) {
                    return false;
                }

                return true;
        }

        mainSS.forceUpdate();




        return true;
    }

    public override void groundInit()
    {
        deleteFlag = false;

        nowHp = 1;

        mainSS = SSContainers[0];
        mainSS.initSSData();

		mainSS.setAnimeActive(false);

        // fz 0 does nothing until setBeamParameter moves it to 1 or 2.
        fz = 0;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        deleteFlag = true;
        return;
    }

    public override void Final()
    {
        mainSS = null;
        base.Final();
	}




}
