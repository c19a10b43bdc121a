/*
 * Controls an additive-blend root sprite whose phases are set from outside. It starts hidden (fz
 * 0). startPhase2 resets it, shows animation 0 and sets fz 1, which only holds. finishRoot plays a
 * sound and moves to fz 2, where alpha falls by 0.016 per frame (about 63 frames from 1.0) before
 * the sprite is hidden. setDamageColor turns it full red while keeping its current alpha.
 */
using L2MobTask;

public class HelRoot : GroundCharacter
{
	private SpriteStudioContainer mainSS;

// ------------------------------------
    public HelRoot() {
    }

    public void setDamageColor()
    {
        mainSS.setColor(mainSS.alpha,1,0,0);
    }

    public void startPhase2(float spd)
    {
        // Calls the base groundReset before the placement mode is set and the animation is
        // started.
        groundReset();
        preLocMode = locMode = LocationMode.EFFECT;

        mainSS.setAnimeActive(true);
        // Plays animation index 0 directly, with the speed passed in, instead of looking it up by
        // name.
        mainSS.setAnime(0,0, 0, spd);

        fz = 1;
    }

    public void finishRoot()
    {
        playSE(83,0.7f,1.5f);
        fz = 2;
    }

// ------------------------------------
    public override bool groundBack()
    {
        return true;
    }

    public override bool groundFirst()
    {

        switch (fz) {
            case 0:

                break;

            case 1:
                break;

            case 2:
                float a = mainSS.alpha;
                a -= 0.016f;

                if (a < 0) {
                    mainSS.setAnimeActive(false);
                    fz++;
                }
                else {
                    // Writes the reduced alpha back while keeping the current red, green and blue,
                    // so a damage colour survives the fade.
                    mainSS.setColor(a,mainSS.red,mainSS.green,mainSS.blue);
                }

                break;

                default:
                    break;
        }


      return true;
    }


    public override void groundInit()
    {
		mainSS = SSContainers[0];
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1.0f,0,0,0);

		mainSS.setAnimeActive(false);

        renderCheckSkip = true;
        resetActionCharacter(true);
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // Only a total reset acts: it clears the colour, hides the sprite and returns to fz 0. A
        // partial reset leaves it unchanged.
        if (total_reset) {
            resetParameter();
            fz = 0;

            mainSS.setColor(1.0f,0,0,0);
            mainSS.setAnimeActive(false);

            preLocMode = locMode = LocationMode.EFFECT;
            zDrawOffset = -0.5f;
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
