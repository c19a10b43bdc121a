// The last boss's job: a starter placed in field01 loads the last boss's scene (scene 42, "lastBoss"); The9ThChild runs
// its forms one after the other (each form's death sets the stage flag BossStart, the stage controller resizes the
// boss view and starts the next form), shows each form's HP on the boss HP bar, and the last form's death ends the fight.
using System.Collections.Generic;
using L2MobTask;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class LastBossTests : GameTest
{
    readonly ITestOutputHelper output;
    public LastBossTests(ITestOutputHelper output) { this.output = output; }

    static short Flag(L2Base.L2System sys, int sheet, int no)
    {
        short v = 0;
        sys.getFlag(sheet, no, ref v);
        return v;
    }

    // Job (the last boss, guardian 9, lastBoss): the starter loads the scene; the first form (LastBoss0) fights with the
    // boss HP bar shown; struck to death, each form sets BossStart (1, 3, 5), the stage controller answers with the next
    // stage (the boss view 640x224, 416x448, 416x224) and The9ThChild starts the next form: Boss1 (its head takes the
    // blows), Boss2, Boss3; Boss3's death takes The9ThChild to its end (1024) and hides the bar.
    [Fact]
    public void TheFormsFollowOneAnotherAndTheLastOnesDeathEndsTheFight()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300", "place=Bosses/LastBossStarter@0,100" });
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        for (int f = 0; f < 300 && SceneManager.GetActiveScene().name != "lastBoss"; f++) Host.Frame();
        Assert.Equal("lastBoss", SceneManager.GetActiveScene().name);
        The9ThChild boss = null;
        for (int f = 0; f < 10 && (boss = Object.FindObjectOfType<The9ThChild>()) == null; f++) Host.Frame();
        for (int f = 0; f < 10 && GameHost.EnemyState(boss) != 1; f++) Host.Frame();
        Assert.Contains("boss HP bar: shown", GameHost.Report());

        GroundCharacter[] forms = { boss.Boss0, boss.Boss1.GetComponentInChildren<Boss1Head>(), boss.Boss2, boss.Boss3 };
        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        BossViewProperty2 view = boss.stCon.bossView;
        List<string> steps = new List<string>();
        for (int f = 0; f < 3000 && GameHost.EnemyState(boss) < 1024; f++)
        {
            int state = GameHost.EnemyState(boss);
            GroundCharacter target = state % 2 == 1 && state < 8 ? forms[state / 2] : null;   // the form that fights
            if (target != null) side.area = new Rect(target.transform.position.x - 40, target.transform.position.y - 40, 80, 80);
            side.strike = target != null && f % 30 == 0 && target.NowHitPoint > 0;
            Host.Frame();
            string now = GameHost.EnemyState(boss) + " " + Flag(sys, 0, 30) + " " + view.ViewWidth + "x" + view.ViewHeight;
            if (steps.Count == 0 || steps[steps.Count - 1] != now) { steps.Add(now); output.WriteLine(f + ": state, BossStart, view " + now); }
        }
        Assert.Equal(new[] { "1 0 416x224",                                     // Boss0 fights
                             "1 1 416x224", "2 1 416x224", "3 2 640x224",      // Boss0 dies; the second stage; Boss1
                             "3 3 640x224", "4 3 640x224", "5 4 416x448",      // Boss1's head dies; the third stage; Boss2
                             "5 5 416x448", "6 5 416x448", "7 6 416x224",      // Boss2 dies; the final stage; Boss3
                             "1024 6 416x224" }, steps);                       // Boss3 dies: the fight's end
        Assert.True(GameHost.EnemyState(boss.Boss3) >= 1024);
        Assert.DoesNotContain("boss HP bar: shown", GameHost.Report());
    }
}
