// The guardian Jormungand (field03Boss): a guardian starter in field01 loads the boss scene; the stage controller waits
// until the player uses the P Key, then the bike ride starts and the stage scrolls; Jormungand fights with its HP bar
// shown, dies, its wrecked bike runs out and the finisher sets BossEnd, Guardian04 and the guardians count, raises the
// final wall that ends the ride, and jumps back to field01.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class GuardianJormungandTests : GameTest
{
    readonly ITestOutputHelper output;
    public GuardianJormungandTests(ITestOutputHelper output) { this.output = output; }

    // Job (Jormungand, guardian 4): the starter loads field03Boss; the stage waits (state 100, no scroll) until the
    // player uses the P Key; then the bike rides (state 2), the stage scrolls left and the background scroller carries
    // its tiles; Jormungand fights with its HP bar shown; struck to death (1024..), its wrecked bike runs out and its
    // shadow sets BossDead; the finisher sets BossEnd, Guardian04 and the count, its final wall stops the bike's end
    // charge (3 -> 4), the player falls out and the game jumps back to field01.
    [Fact]
    public void JormungandStarterLoadsField03BossThePKeyStartsTheRideJormungandDiesAndTheFinisherJumpsBack()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300", "item=P Key", "place=Bosses/JormungandStarter@0,100" });
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        for (int f = 0; f < 300 && SceneManager.GetActiveScene().name != "field03Boss"; f++) Host.Frame();
        Assert.Equal("field03Boss", SceneManager.GetActiveScene().name);
        GameHost.Run(new[] { "60" });
        JormungandStageController stage = Object.FindObjectOfType<JormungandStageController>();
        Jormungand boss = Object.FindObjectOfType<Jormungand>();
        JormungandBGScript tile = Object.FindObjectOfType<JormungandBGScript>();
        float tileX = tile.transform.position.x;
        string report = GameHost.Report();
        Assert.Contains("boss HP bar: shown, HP 10", report);
        Assert.Contains("bike ride: bike state 0, x 0, stage scroll 0", report);   // waits for the P Key

        GameHost.Run(new[] { "V", "30" });                                  // the player uses the P Key
        output.WriteLine(GameHost.Report());
        Assert.Equal(2, GameHost.EnemyState(stage.bike));                   // riding
        Assert.True(stage._ScrollPosition < 0);
        Assert.True(tile.transform.position.x < tileX);                     // the background scrolls along

        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        side.damage = 2;
        var states = new List<int> { GameHost.EnemyState(boss) };
        int n = 0;
        for (; n < 2000 && Flag(sys, 0, 31) == 0; n++)
        {
            side.area = new Rect(boss.transform.position.x - 60, boss.transform.position.y - 60, 120, 120);
            side.strike = n % 60 == 0 && boss.NowHitPoint > 0;
            Host.Frame();
            if (boss != null && GameHost.EnemyState(boss) != states[states.Count - 1]) states.Add(GameHost.EnemyState(boss));
        }
        Object.Destroy(side.gameObject);
        output.WriteLine("dead after " + n + " frames: " + string.Join(",", states));
        Assert.Equal(new[] { 1024, 1025, 1026, 1027, 1028, 1029 }, states.GetRange(states.Count - 6, 6));
        Assert.Equal(1, Flag(sys, 0, 31));                                  // BossDead, from the guardian's shadow

        int f2 = 0;
        for (; f2 < 1500 && Flag(sys, 0, 32) == 0; f2++) Host.Frame();     // after the finisher's fanfare
        Assert.Equal(1, Flag(sys, 0, 32));                                  // BossEnd
        Assert.Equal(1, Flag(sys, 20, 4));                                  // Guardian04
        Assert.Equal(1, Flag(sys, 0, 21));                                  // guardians beaten
        Assert.Contains("text Congratulation: ", GameHost.Report());
        Assert.Equal(3, GameHost.EnemyState(stage.bike));                   // the end charge
        for (f2 = 0; f2 < 600 && GameHost.EnemyState(stage.bike) == 3; f2++) Host.Frame();
        Assert.True(stage.lastWall.activeSelf);
        Assert.Equal(4, GameHost.EnemyState(stage.bike));                   // stopped by the final wall
        for (f2 = 0; f2 < 600 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) != 0; f2++) Host.Frame();
        for (f2 = 0; f2 < 60 && SceneManager.GetActiveScene().name != "field01"; f2++) Host.Frame();
        Host.Frame();                                                        // the new scene places the player
        output.WriteLine(GameHost.Report());
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, sys.getPlayer().transform.position.x, 1);          // at the anchor "Start"
    }
}
