using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Slopes and slides: Resources/Stairs/Hill placed into field01 at x 60 on the floor (y 100): a turned box rising at 30
// degrees to its crest (x 164, y 160), then a turned box falling at 60 degrees to the floor at x 199.
// Stairs: Resources/Stairs/Stair placed at x 60 on the floor: a stairwell mesh (tag Stairs, layer 13) whose 45-degree
// flight rises from its foot (x 60, y 100) to its top (x 100, y 140), with a face at eye height 5 in from the foot
// (normal +x) and one 6 in from the top (normal -x); the landing floor runs on from the top to x 160.
public class StairsTests : GameTest
{
    static NewPlayer NewGameAtHill(params string[] keys) => NewGameWith("Stairs/Hill", keys);

    static NewPlayer NewGameWith(string prefab, string[] keys)
    {
        GameHost.Boot();
        List<string> script = new List<string> { "600", "Z", "300", "place=" + prefab + "@60,100" };
        script.AddRange(keys);
        GameHost.Run(script);
        return UnityEngine.Object.FindObjectOfType<L2Base.L2System>().getPlayer();
    }

    static NewPlayer NewGameAtStair(params string[] keys) => NewGameWith("Stairs/Stair", keys);

    static void AssertOnTheFlight(NewPlayer player)
    {
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.STAIRS, player.getSta());
        Assert.InRange(p.x, 61f, 99f);
        Assert.InRange(p.y - 100f - (p.x - 60f), -1.5f, 1.5f);
    }

    // Job (climb stairs): walking up to the foot and holding Up, the player steps onto the flight, climbs it and
    // walks off onto the landing.
    [Fact]
    public void HoldingUpAtTheFootThePlayerClimbsTheStairsOntoTheLanding()
    {
        NewPlayer player = NewGameAtStair("Right:18", "Up:10");
        AssertOnTheFlight(player);
        Assert.Contains("player animation: narrowUpR", GameHost.Report());
        GameHost.Run(new[] { "Up:70" });
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(140f, p.y, 1);
        Assert.InRange(p.x, 100f, 104f);
    }

    // Job (go down stairs): at the top, Down takes the player onto the flight and down it to the floor at its foot;
    // further along the landing Down doesn't find the stairs.
    [Fact]
    public void HoldingDownAtTheTopThePlayerGoesDownTheStairs()
    {
        NewPlayer player = NewGameAtStair("Right:18", "Up:80", "Right:5", "Down:10");
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(140f, p.y, 1);
        Assert.InRange(p.x, 106f, 120f);
        GameHost.Run(new[] { "Left:4", "Down:10" });
        AssertOnTheFlight(player);
        Assert.Contains("player animation: narrowDownL", GameHost.Report());
        GameHost.Run(new[] { "Down:80" });
        p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, p.y, 1);
        Assert.InRange(p.x, 57f, 61f);
    }

    // Rule: Up enters the stairs only near the foot: not from farther along the floor, nor from under the flight,
    // where the eye-height probe meets the flight itself rather than the foot's face.
    [Fact]
    public void UpAwayFromTheFootDoesntEnterTheStairs()
    {
        NewPlayer player = NewGameAtStair("Right:16", "Up:10");
        Vector3 p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, p.y, 1);
        Assert.InRange(p.x, 45f, 54f);
        GameHost.Run(new[] { "Right:8", "Up:10" });
        p = player.transform.position;
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, p.y, 1);
        Assert.InRange(p.x, 67f, 74f);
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
