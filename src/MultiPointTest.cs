/*
 * Cycles one sprite container through a fixed loop of clips, timed by a counter and the fz state:
 * move, then a two-part dead sequence, then wait, then move again. groundInit looks up the three
 * clip indices once, and resetActionCharacter restarts the loop at the move clip. groundBack and
 * Final do nothing.
 */
using L2MobTask;
using UnityEngine;

public class MultiPointTest : GroundCharacter
{
    private int deadid;
    private int moveid;
    private int waitid;
    private int actCount;

    public override void groundInit()
    {
        SSContainers[0].startColorBlend();
        deadid = SSContainers[0].getAnimeIndexNo("dead");
        moveid = SSContainers[0].getAnimeIndexNo("move");
        waitid = SSContainers[0].getAnimeIndexNo("wait");
        resetActionCharacter(true);
    }

    public override void resetActionCharacter(bool total_reset)
    {
        SSContainers[0].setAnimeActive(true);
        SSContainers[0].setAnime(moveid, 0);
        actCount = 0;
        fz = 0;
    }

    public override bool groundFirst()
    {
        // actCount rises on every call, but only state 0 reads it: the move clip runs for 200
        // calls, and the state changes on the 201st.
        actCount++;
        switch (fz)
        {
            case 0:
                if (actCount > 200)
                {
                    actCount = 0;
                    fz = 1;
                    SSContainers[0].setCompletionAnime(deadid, 0, 30);
                }
                break;
            case 1:
                if (SSContainers[0].AnimeEndFlag)
                {
                    actCount = 0;
                    fz = 2;
                    SSContainers[0].setAnime(deadid, 1);
                }
                break;
            case 2:
                if (SSContainers[0].AnimeEndFlag)
                {
                    actCount = 0;
                    fz = 3;
                    SSContainers[0].setCompletionAnime(waitid, 0, 10);
                }
                break;
            // Reached only from state 3. Setting fz back to 0 and replaying the move clip closes
            // the loop.
            default:
                if (SSContainers[0].AnimeEndFlag)
                {
                    actCount = 0;
                    fz = 0;
                    SSContainers[0].setAnime(moveid, 0);
                }
                break;
        }
        return true;
    }

    public override bool groundBack()
    {
        return true;
    }

    public override void Final()
    {
    }
}
