// The last boss's job: a starter placed in field01 loads the last boss's scene (scene 42, "lastBoss"); The9ThChild runs
// its forms one after the other (each form's death sets the stage flag BossStart, the stage controller resizes the
// boss view and starts the next form), shows each form's HP on the boss HP bar, and the last form's death ends the fight:
// it falls and lands, the finishing item (the Beherit) gives the last blow, and LastBossFinisher jumps back to field01.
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

    // Job (the last boss, guardian 9, lastBoss): the starter loads the scene; the first form (LastBoss0) fights with the
    // boss HP bar shown; struck to death, each form sets BossStart (1, 3, 5), the stage controller answers with the next
    // stage (the boss view 640x224, 416x448, 416x224) and The9ThChild starts the next form: Boss1 (its head takes the
    // blows), Boss2, Boss3; Boss3's death takes The9ThChild to its end (1024) and hides the bar; Boss3 falls and lands
    // (BossStart 7), the Beherit used at the finishing target (BossStart 8) gives the last blow, The9ThChild's shadow
    // sets BossDead and LastBossFinisher sets BossEnd and Guardian09 and jumps back to field01.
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

        // Boss3 falls from where it died (its death mode THREWFALL gives gravity; the class lands itself at groundY, the
        // floor below), plays its landing and sets BossStart 7: the finishing-item target opens.
        side.strike = false;
        LastBoss3 b3 = boss.Boss3;
        float diedAt = b3.transform.position.y;
        int n = 0;
        for (; n < 400 && Flag(sys, 0, 30) != 7; n++) Host.Frame();
        output.WriteLine("landed after " + n + " frames, y " + diedAt + " -> " + b3.transform.position.y);
        Assert.Equal(7, Flag(sys, 0, 30));
        Assert.Equal(1026, GameHost.EnemyState(b3));                         // waits for the finishing blow
        Assert.True(b3.transform.position.y < diedAt - 40);
        GameHost.Run(new[] { "30" });
        Assert.Equal(1026, GameHost.EnemyState(b3));                         // nothing ends it but the item

        // The player uses the Beherit at the target: BossStart 8; Boss3 takes the finishing blow (1027), brightens out
        // and hands on to The9ThChild (bossFinish: 1025), whose shadow sets BossDead; LastBossFinisher then sets BossEnd
        // and Guardian09, shows the victory message and jumps back to field01.
        GameHost.Run(new[] { "item=Beherit", "V", "4" });
        Assert.Equal(8, Flag(sys, 0, 30));
        Host.Frame();
        Assert.Equal(1027, GameHost.EnemyState(b3));
        for (n = 0; n < 400 && Flag(sys, 0, 31) == 0; n++) Host.Frame();
        Assert.Equal(1, Flag(sys, 0, 31));                                   // BossDead
        Assert.True(GameHost.EnemyState(boss) >= 1025);
        Host.Frame();
        Assert.Equal(1, Flag(sys, 0, 32));                                   // BossEnd
        Assert.Equal(1, Flag(sys, 20, 9));                                   // Guardian09
        Assert.Contains("text Congratulation: ", GameHost.Report());
        for (n = 0; n < 400 && SceneManager.GetActiveScene().name != "field01"; n++) Host.Frame();
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
    }

    // Rule (the first form's fire mouth): reset as its tentacle floor rises and facing up, the mouth fires one shot per
    // shot interval up to its limit (baseMaxShots 3), then holds its fire until it turns away.
    [Fact]
    public void TheFireMouthHoldsItsFireAfterThreeShots()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        Boss1MouthFire mouth = GameHost.Place("Boss1MouthFire", new Vector3(40, 130, 0)).GetComponent<Boss1MouthFire>();
        Host.Frame();
        mouth.mouthReset();
        mouth.transform.rotation = Quaternion.AngleAxis(90f, Vector3.forward);
        Script_SpriteStudio_PartsRoot root = mouth.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
        int shots = 0;
        for (int f = 0, was = root.AnimationNo; f < 900; f++, was = root.AnimationNo)
        {
            Host.Frame();
            if (root.AnimationNo == 0 && was != 0) shots++;                   // "1attack" starts: a fireball is out
        }
        Assert.Equal(3, shots);
    }
}
