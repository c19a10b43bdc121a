/*
 * Fades out a remains sprite drawn with the DEC colour blend. Each frame alpha drops by 0.008 and
 * green and blue rise by 0.016, both read back from the container. When alpha goes below zero, the
 * animation stops and groundFirst returns false once the particle systems hold no particles.
 * groundInit ends by calling resetActionCharacter(true), which starts the "ware" animation or
 * takes the task out if resetParameter fails.
 */
using L2MobTask;

public class HelDead : GroundCharacter
{
	private SpriteStudioContainer mainSS;

// -----------------------------------------------
    public HelDead() {
    }

    public override bool groundFirst()
    {

        // The fade state lives in the container. Starting from alpha 1.0, it drops below zero
        // after about 125 frames.
        float a = mainSS.alpha;
        a -= 0.008f;

        if (a < 0.0f) {
            mainSS.setAnimeActive(false);

            int cnt = 0;
            // Particles are only counted here, not stopped, so they run out on their own.
            for(int i=0;i<ptclCnt;i++) {
            cnt += mcParticles[i].particleCount;
            }

            if (cnt < 1) {
                return false;
            }

            return true;
        }

        float g = mainSS.green;

        g += 0.016f;
        // Red stays 0 while green and blue share g, under the DEC blend set in groundInit.
        mainSS.setColor(a,0,g,g);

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
        terminalVelocity = -1.0f;

        mainSS = SSContainers[0];
        mainSS.initSSData();

        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        mainSS.setColor(1.0f,0,0,0);
        mainSS.setAnimeActive(true);

        nowHp = 1;

        // The full reset runs as part of init, so the sprite starts animating without any outside
        // call.
        resetActionCharacter(true);
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset) {
            nowHp = 1;
        }
        
        if (nowHp > 0) {
            if (resetParameter()) {
            mainSS.setAnimeActive(true);
            mainSS.setAnime(mainSS.getAnimeIndexNo("ware"), 0, 0, 1.0f);
            fz = 0;

            hSpeed = 0.0f;  // ザコ系は横移動しない化（基本的に）
            vSpeed = 0.0f;  // ザコ系は縦移動しない化（基本的に）
            // Background placement with a small negative draw offset, kept until the fade ends.
            preLocMode = locMode = LocationMode.BACKGROUND_01;               // わきまえる奴と浮いてる奴でモード分け・・・※自分が入れてる値と比較して処理するので注意
            zDrawOffset = -0.1f;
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
