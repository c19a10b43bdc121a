/*
 * Plays a one-shot beam: a wind-up animation, then the beam animation, then it hides the sprite
 * and waits for its particle systems to empty. groundInit must run first, because it caches the
 * sprite container and both animation indices. setBeamParameter then starts the sequence, and
 * groundFirst advances fz once per frame. resetActionCharacter only raises deleteFlag, so from the
 * next frame on groundFirst returns false at once.
 */
using L2MobTask;

public class HelBeam : GroundCharacter
{    
    private bool        deleteFlag;

    private SpriteStudioContainer mainSS;
    int preId;
    int beamId;

    public HelBeam() {
    }

    // アクティブ時に呼ぶセットアップ
    public void setBeamParameter(int pow,float spd)
    {
        preLocMode = locMode = LocationMode.EFFECT;
        bodyAttackPower = weaponAttackPower = pow;

        Speed = spd;
        mainSS.setAnimeActive(true);
        mainSS.setAnime(preId, 1, 0, Speed);

        // fz 0 only waits; setting 1 here starts the wind-up stage.
        fz = 1;

        playSE(233, 1.0f,0.5f);
    }



    public override bool groundBack()
    {
        
        return true;
    }

    public override bool groundFirst()
    {
        // Checked before the switch, so a reset ends the sequence whatever stage it is in.
        if (deleteFlag) {return false;}

        switch (fz) {
            case 0:     // 待機
                break;

            case 1:
                    // AnimeEndFlag gates each change of stage. The beam animation and its two
                    // sounds start on the frame the wind-up ends.
                    if (mainSS.AnimeEndFlag) {
                        mainSS.setAnime(beamId, 1, 0, Speed);
                        playSE(127,1.0f,1.2f);
                        playSE(73,1.0f,0.7f);
                        fz++;
                    }
                break;

            case 2:
                    if (mainSS.AnimeEndFlag) {
                        mainSS.setAnimeActive(false);
                        fz++;
                    }
                break;



            // Reached at fz 3 and above. It stops every particle system still playing and sums
            // their remaining particles. It keeps returning true until that sum is zero. For
            // example, systems holding 3 and 0 particles keep the beam alive another frame.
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

        // Only cases 0 to 2 get here, because the draining stage returns early without updating
        // the sprite.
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
        // These indices are looked up once here, and setBeamParameter relies on them.
        preId = mainSS.getAnimeIndexNo("laserPre");
        beamId = mainSS.getAnimeIndexNo("laser");

        renderCheckSkip = true;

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
