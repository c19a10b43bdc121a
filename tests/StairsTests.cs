using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Slopes and slides: Resources/Stairs/Hill placed into field01 at x 60 on the floor (y 100): a turned box rising at 30
// degrees to its crest (x 164, y 160), then a turned box falling at 60 degrees to the floor at x 199.
public class StairsTests : GameTest
{
    static NewPlayer NewGameAtHill(params string[] keys)
    {
        GameHost.Boot();
        List<string> script = new List<string> { "600", "Z", "300", "place=Stairs/Hill@60,100" };
        script.AddRange(keys);
        GameHost.Run(script);
        return UnityEngine.Object.FindObjectOfType<L2Base.L2System>().getPlayer();
    }

    // Job (stand on a slope): walking right, the player climbs the 30-degree slope, his feet on its face.
    [Fact]
    public void WalkingRightThePlayerClimbsTheGentleSlope()
    {
        NewPlayer player = NewGameAtHill("Right:50", "1");
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.InRange(p.x, 100f, 160f);
        Assert.InRange(p.y - (100f + (p.x - 60f) * (float)Math.Tan(Math.PI / 6)), -1.5f, 1.5f);
    }

    // Job (slide): past the crest the 60-degree face is too steep to stand on: the player slides down it with no key
    // held and walks again on the floor beyond its foot.
    [Fact]
    public void PastTheCrestThePlayerSlidesDownTheSteepFace()
    {
        NewPlayer player = NewGameAtHill("Right:62", "5");
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.SLIDE, player.getSta());
        Assert.Contains("player animation: slideR", GameHost.Report());
        Assert.InRange(p.y - (160f - (p.x - 164f) * (float)Math.Tan(Math.PI / 3)), -1.5f, 1.5f);
        GameHost.Run(new[] { "30" });
        p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, p.y, 1);
        Assert.True(p.x > 199f, "x " + p.x);
    }

    // Rule: the steep face can't be walked up from its foot either; walking left into it the player is slid back onto
    // the floor.
    [Fact]
    public void TheSteepFaceCantBeWalkedUp()
    {
        NewPlayer player = NewGameAtHill("Right:62", "30", "Left:80", "60");
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, p.y, 1);
        Assert.True(p.x > 199f, "x " + p.x);
    }
}
