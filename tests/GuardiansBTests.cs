// The guardians Aten-Ra (field11Boss), Jormungand (field03Boss) and Anu (field12Boss): a guardian starter in field01 loads
// the guardian's boss scene, the guardian fights through its phases with its HP bar shown, dies, and its finisher sets
// BossEnd, the guardian's flag and the guardians count, and jumps back to field01.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class GuardiansBTests : GameTest
{
    readonly ITestOutputHelper output;
    public GuardiansBTests(ITestOutputHelper output) { this.output = output; }

    // Starts a new game, places the guardian's starter into field01's view and runs until its boss scene is active.
    static L2Base.L2System EnterBossScene(string guardian, string scene)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        GameHost.Run(new[] { "place=Bosses/" + guardian + "Starter@0,100" });
        Host.Frame();
        Assert.NotEqual(0, sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN));
        for (int f = 0; f < 300 && SceneManager.GetActiveScene().name != scene; f++) Host.Frame();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        for (int f = 0; f < 5; f++) Host.Frame();
        return sys;
    }

    // The player's side strikes the guardian every `every` frames until BossDead (0-30) is set; returns the states passed.
    System.Collections.Generic.List<int> StrikeToDeath(L2Base.L2System sys, L2MobTask.GroundCharacter boss, int frames, int every, int damage = 1, Func<Rect> area = null)
    {
        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        side.damage = damage;
        string report = "";
        for (int f = 0; f < 20 && !report.Contains("boss HP bar: shown"); f++) { Host.Frame(); report = GameHost.Report(); }
        Assert.Contains("boss HP bar: shown", report);
        var states = new System.Collections.Generic.List<int> { GameHost.EnemyState(boss) };
        int n = 0;
        for (; n < frames && Flag(sys, 0, 31) == 0; n++)
        {
            side.area = area != null ? area() : new Rect(boss.transform.position.x - 60, boss.transform.position.y - 60, 120, 120);
            side.strike = n % every == 0 && boss != null && boss.NowHitPoint > 0;
            Host.Frame();
            if (boss == null) continue;
            int now = GameHost.EnemyState(boss);
            if (now != states[states.Count - 1]) { states.Add(now); output.WriteLine(n + ": state " + now + ", HP " + boss.NowHitPoint); }
        }
        output.WriteLine("dead after " + n + " frames");
        UnityEngine.Object.Destroy(side.gameObject);
        return states;
    }

    void FinisherJumpsBack(L2Base.L2System sys, int guardian)
    {
        Assert.Equal(1, Flag(sys, 0, 31));                                  // BossDead, from the guardian's shadow
        int f = 0;
        for (; f < 1500 && Flag(sys, 0, 32) == 0; f++) Host.Frame();            // after the finisher's fanfare
        Assert.Equal(1, Flag(sys, 0, 32));                                  // BossEnd
        Assert.Equal(1, Flag(sys, 20, guardian));                           // Guardian0N
        Assert.Equal(1, Flag(sys, 0, 21));                                  // guardians beaten
        Assert.Contains("text Congratulation: ", GameHost.Report());
        for (f = 0; f < 2000 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) != 0; f++) Host.Frame();
        for (f = 0; f < 60 && SceneManager.GetActiveScene().name != "field01"; f++) Host.Frame();
        Host.Frame();                                                        // the new scene places the player
        output.WriteLine(GameHost.Report());
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, sys.getPlayer().transform.position.x, 1);          // at the anchor "Start"
    }

    // Job (Aten-Ra, guardian 3): the starter loads field11Boss; Aten-Ra comes down onto its view's floor with its six
    // arms and their birds and its two charge effects, its HP gauge shows the boss HP bar; struck, it passes its HP
    // stages (each fifth of its HP ends in the damage reaction, state 9) to death, whose shadow sets BossDead; the
    // finisher sets BossEnd, Guardian03 and the count, and jumps back to field01.
    [Fact]
    public void AtenLaStarterLoadsField11BossAtenLaDiesThroughItsStagesAndTheFinisherJumpsBack()
    {
        L2Base.L2System sys = EnterBossScene("AtenLa", "field11Boss");
        AtenLa boss = UnityEngine.Object.FindObjectOfType<AtenLa>();
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<AtenArm>().Length);
        for (int f = 0; f < 700 && GameHost.EnemyState(boss) == 0; f++) Host.Frame();   // it comes down onto the floor
        Assert.Equal(1, GameHost.EnemyState(boss));
        var states = StrikeToDeath(sys, boss, 3000, 150, 2);
        output.WriteLine(string.Join(",", states));
        Assert.Equal(4, states.FindAll(s => s == 9).Count);                 // four of its five HP stages end in the reaction
        Assert.Equal(4, states.FindAll(s => s == 1).Count - 1);             // and each time it fights again
        FinisherJumpsBack(sys, 3);
    }

    // Job (Anu, guardian 5): the starter loads field12Boss; the scroll controller lays out its tube of frames and puts the
    // player on the tube's floor; Anu plays its entry, comes in along the tube (100, 102) and floats (0); struck to
    // death, its shadow sets BossDead; the finisher sets BossEnd, Guardian05 and the count, and jumps back to field01.
    [Fact]
    public void AnuStarterLoadsField12BossAnuComesInAlongTheTubeDiesAndTheFinisherJumpsBack()
    {
        L2Base.L2System sys = EnterBossScene("Anu", "field12Boss");
        Anu boss = UnityEngine.Object.FindObjectOfType<Anu>();
        var entry = new System.Collections.Generic.List<int> { GameHost.EnemyState(boss) };
        for (int f = 0; f < 600 && GameHost.EnemyState(boss) != 0; f++)
        {
            Host.Frame();
            if (GameHost.EnemyState(boss) != entry[entry.Count - 1]) entry.Add(GameHost.EnemyState(boss));
        }
        output.WriteLine(GameHost.Report());
        Assert.Equal(new[] { 101, 100, 102, 0 }, entry.GetRange(entry.Count - 4, 4));   // entry anime, along the tube, in, float
        Assert.InRange(sys.getPlayer().transform.position.y, -243f, -200f);            // on the tube's floor
        var states = StrikeToDeath(sys, boss, 3000, 100, 2);
        output.WriteLine(string.Join(",", states));
        Assert.Contains(1027, states);                                      // the final effect, then out
        FinisherJumpsBack(sys, 5);
    }
}
