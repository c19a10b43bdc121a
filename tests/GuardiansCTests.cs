// The last guardians' jobs (Hel, Surtr) and the last boss: a starter placed in field01 loads the boss scene, the boss
// fights through its forms with its HP bar shown, dies, and its finisher sets the flags and jumps back or ends.
using System.Collections.Generic;
using System.Linq;
using L2MobTask;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class GuardiansCTests : GameTest
{
    readonly ITestOutputHelper output;
    public GuardiansCTests(ITestOutputHelper output) { this.output = output; }

    // A new game in field01, the starter placed in the player's view; returns once the boss scene is active.
    static L2Base.L2System EnterBossScene(string starter, string scene)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        GameHost.Run(new[] { "place=Bosses/" + starter + "@0,100" });
        Host.Frame();
        Assert.NotEqual(0, sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN));
        for (int f = 0; f < 300 && SceneManager.GetActiveScene().name != scene; f++) Host.Frame();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        return sys;
    }

    static void ShowsTheBossBar()
    {
        string report = "";
        for (int f = 0; f < 10 && !report.Contains("boss HP bar: shown"); f++) { Host.Frame(); report = GameHost.Report(); }
        Assert.Contains("boss HP bar: shown", report);
    }

    // The player's side strikes `boss` every 30 frames while it has HP, until `done`; returns the states it went
    // through in order.
    List<int> Strike(GroundCharacter boss, System.Func<bool> done, int frames)
    {
        EnemiesTests.PlayerSide side = Object.FindObjectOfType<EnemiesTests.PlayerSide>() ?? new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        List<int> states = new List<int> { GameHost.EnemyState(boss) };
        int f = 0;
        for (; f < frames && !done(); f++)
        {
            if (boss != null)
            {
                side.area = new Rect(boss.transform.position.x - 40, boss.transform.position.y - 40, 80, 80);
                side.strike = f % 30 == 0 && boss.NowHitPoint > 0;
            }
            Host.Frame();
            if (boss == null) continue;
            if (f % 30 == 0) output.WriteLine(f + ": at " + boss.transform.position + ", HP " + boss.NowHitPoint);
            int now = GameHost.EnemyState(boss);
            if (now != states[states.Count - 1])
            {
                states.Add(now);
                output.WriteLine(f + ": state " + now + ", HP " + boss.NowHitPoint);
            }
        }
        side.strike = false;
        output.WriteLine("after " + f + " frames");
        return states;
    }

    // Job (Hel, guardian 8, field14Boss): the starter loads field14Boss; Hel shows her own boss HP bar (the HP above her
    // last form's share), rises into her second form as the stage's floors start scrolling, catches her spear for the
    // third, falls into her last form (the bar shows the rest), dies; her shadow sets BossDead and the finisher sets
    // BossEnd, Guardian08 and the guardians count and jumps back to field01.
    [Fact]
    public void HelFightsThroughHerFormsDiesAndTheFinisherJumpsBack()
    {
        L2Base.L2System sys = EnterBossScene("HelStarter", "field14Boss");
        Hel hel = Object.FindObjectOfType<Hel>();
        ShowsTheBossBar();
        List<int> states = Strike(hel, () => Flag(sys, 0, 31) != 0, 3000);
        Assert.Equal(1, Flag(sys, 0, 31));
        Assert.Contains(1, states);
        Assert.Contains(5, states);
        Assert.Contains(10, states);                                     // the last form
        Host.Frame();
        Host.Frame();
        Assert.Equal(1, Flag(sys, 0, 32));
        Assert.Equal(1, Flag(sys, 20, 8));
        for (int f = 0; f < 1500 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) != 0; f++) Host.Frame();
        for (int f = 0; f < 60 && SceneManager.GetActiveScene().name != "field01"; f++) Host.Frame();
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
    }

    // Job (Surtr, guardian 6, field04Boss): the starter loads field04Boss; Surtr rises from below the view, his HP
    // gauge shows the boss HP bar, he attacks with his arms, drool and punches, turns mad below his mad share, dies;
    // his shadow sets BossDead and the finisher sets BossEnd, Guardian06 and the guardians count and jumps back.
    [Fact]
    public void SurtrFightsDiesAndTheFinisherJumpsBack()
    {
        L2Base.L2System sys = EnterBossScene("SurtrStarter", "field04Boss");
        Surtr surtr = Object.FindObjectOfType<Surtr>();
        ShowsTheBossBar();
        for (int f = 0; f < 400 && GameHost.EnemyState(surtr) == 0; f++) Host.Frame();   // rises from below the view
        Assert.Equal(160f, surtr.transform.position.y, 1);
        List<int> states = Strike(surtr, () => Flag(sys, 0, 31) != 0, 3000);
        Assert.Equal(1, Flag(sys, 0, 31));
        Assert.Contains(3, states);                                         // the arms' slam
        Assert.Contains(2, states.Skip(states.IndexOf(3)));                 // back to choosing after it
        Assert.Contains(1024, states);
        Host.Frame();
        Host.Frame();
        Assert.Equal(1, Flag(sys, 0, 32));
        Assert.Equal(1, Flag(sys, 20, 6));
        for (int f = 0; f < 1500 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) != 0; f++) Host.Frame();
        for (int f = 0; f < 60 && SceneManager.GetActiveScene().name != "field01"; f++) Host.Frame();
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
    }

    // The last boss's saw (Boss3Saw), thrown as LastBoss3 throws it (with no shadow task: a thrown saw is not woken by
    // a view): set up facing left, it leaps up and to the left.
    [Fact]
    public void ASawThrownToTheLeftLeapsToTheLeft()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        Boss3Saw saw = Object.Instantiate(Resources.Load<GameObject>("Enemies/Boss3Saw"), new Vector3(100, 150, 0), Quaternion.identity).GetComponent<Boss3Saw>();
        saw.shdowtask = null;
        saw.initTask();
        saw.setSawParameter(MoveCharacterBase.ObjectDirection.LEFT, 4, 1.0f, false);
        for (int f = 0; f < 10; f++) Host.Frame();
        Assert.True(saw.transform.position.x < 95f, "x " + saw.transform.position.x);
        Assert.True(saw.transform.position.y > 155f, "y " + saw.transform.position.y);
    }
}
