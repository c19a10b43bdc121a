/*
 * Launches a slash projectile that plays an intro, then flies along a fixed angle. setParameter
 * sets power, animation speed, travel speed and angle, rotates the sprite to match and starts the
 * intro. When the intro ends, groundFirst starts the looping animation and the movement. Once the
 * projectile is 150 units past the view edge it is heading toward, the sprite is hidden and
 * groundFirst waits for the particles to drain. resetActionCharacter is empty, so a reset does not
 * cut the flight short.
 */
using UnityEngine;
using L2MobTask;

public class HelSlashEffect : GroundCharacter
{
	private SpriteStudioContainer mainSS;

    private float       moveRad;
    private float       moveSpd;

// -----------------------------------------------
    public HelSlashEffect() {
    }

    // ※飛び道具系のパラメータは標準装備でOK

    

    public void setParameter(int pow,float animeSpd,float spd,float rad)
    {
        bodyAttackPower = weaponAttackPower = pow;
        Speed = animeSpd;
        moveSpd = spd;

        preLocMode = locMode = LocationMode.EFFECT;

        hSpeed = 0;
        // Movement is held at zero until the intro animation ends.
        vSpeed = 0;

        moveRad = rad;

        mainSS.setAnimeActive(true);
        mainSS.setAnime(mainSS.getAnimeIndexNo("effectStart"), 1, 0, Speed);
        // The angle is given in radians and converted to degrees for the sprite rotation.
        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(moveRad * Mathf.Rad2Deg, Vector3.forward);
        
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

        playSE(222,1.0f,1.0f);
    }

    public override bool groundFirst()
    {
        switch (fz) {
            case 0:     // 出現時の動き
                if (mainSS.AnimeEndFlag) {
                    fz++;
                    mainSS.setAnime(mainSS.getAnimeIndexNo("effect"), 0, 0, Speed);
                    hSpeed = moveSpd * Mathf.Cos(moveRad);
                    vSpeed = moveSpd * Mathf.Sin(moveRad);
                }
                break;

            case 1:     // 画面外に行ったら終了
                // Only the edge the projectile is heading toward is checked on each axis; an axis
                // with zero speed never ends it. For example, with hSpeed -3, it ends once x <
                // LimitLeft - 150.
                if (hSpeed < 0) {
                    if (actionPosition.x < myView.LimitLeft - 150) {
                        mainSS.setAnimeActive(false);
                        fz++;
                    }
                }
                else if (hSpeed > 0) {
                    if (actionPosition.x > myView.LimitRight + 150) {
                        mainSS.setAnimeActive(false);
                        fz++;
                    }

                }

                // Both axes can trigger in the same frame when leaving past a corner, pushing fz
                // to 3; that still falls into default.
                if (vSpeed < 0) {
                    if (actionPosition.y < myView.LimitBottom - 150) {
                        mainSS.setAnimeActive(false);
                        fz++;
                    }
                }
                else if (vSpeed > 0) {
                    if (actionPosition.y > myView.LimitTop + 150) {
                        mainSS.setAnimeActive(false);
                        fz++;
                    }
                }


                break;


            // Stops the particle systems and returns false once they hold no particles; until then
            // it keeps returning true.
            default:
                int cnt = 0;
                for(int i=0;i<ptclCnt;i++) {
                    if (mcParticles[i].isPlaying) {mcParticles[i].Stop(true);}
                    cnt += mcParticles[i].particleCount;
                }

                if (cnt < 1) {
                    return false;
                }


                break;
        }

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

        gravity = 0.125f;

		mainSS = SSContainers[0];
        mainSS.initSSData();

		mainSS.setAnimeActive(false);

        resetParameter();

        nowHp = 1;

        renderCheckSkip = true;
    }

    public override void resetActionCharacter(bool total_reset)
    {

        return;
    }


    

	public override void Final()
	{

        mainSS = null;
        base.Final();
	}
}
