// The guardians' jobs: a guardian starter in a field loads the guardian's boss scene, the guardian fights through its
// forms with its HP bar shown, dies, and its finisher sets BossDead's follow-ups and jumps back to the field.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class BossesTests : GameTest
{
    readonly ITestOutputHelper output;
    public BossesTests(ITestOutputHelper output) { this.output = output; }

    // Job (one guardian end to end, Echidna): the starter placed in field01's view starts the guardian fight
    // (ONGURDIAN), plays its white-out and loads field13Boss asynchronously; there Echidna's HP gauge shows the boss HP
    // bar; the player's side strikes it through its forms (each threshold hit changes its form, state 3) to death
    // (1024..1028), whose shadow sets BossDead; the finisher then sets BossEnd, Guardian07 and the guardians count,
    // shows the victory message and jumps back to field01 at the anchor "Start".
    [Fact]
    public void AGuardianStarterLoadsTheBossSceneTheGuardianDiesAndTheFinisherJumpsBack()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        GameHost.Run(new[] { "place=Bosses/EchidnaStarter@0,100" });
        Host.Frame();
        Assert.NotEqual(0, sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN));
        int f = 0;
        for (; f < 300 && SceneManager.GetActiveScene().name != "field13Boss"; f++) Host.Frame();
        Assert.Equal("field13Boss", SceneManager.GetActiveScene().name);

        Echidna boss = Object.FindObjectOfType<Echidna>();
        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        string report = "";
        for (f = 0; f < 10 && !report.Contains("boss HP bar: shown"); f++) { Host.Frame(); report = GameHost.Report(); }
        Assert.Contains("boss HP bar: shown", report);
        int forms = 0, state = GameHost.EnemyState(boss);
        for (f = 0; f < 600 && Flag(sys, 0, 31) == 0; f++)
        {
            side.area = new Rect(boss.transform.position.x - 40, boss.transform.position.y - 40, 80, 80);
            side.strike = f % 30 == 0 && boss.NowHitPoint > 0;
            Host.Frame();
            int now = GameHost.EnemyState(boss);
            if (now == 3 && state != 3) forms++;
            if (now != state) output.WriteLine(f + ": state " + now + ", HP " + boss.NowHitPoint);
            state = now;
        }
        output.WriteLine("dead after " + f + " frames, " + forms + " form changes");
        Assert.Equal(1, Flag(sys, 0, 31));                                  // BossDead, from the guardian's death
        Assert.True(forms >= 1);
        Host.Frame();
        Host.Frame();
        Assert.Equal(1, Flag(sys, 0, 32));                                  // BossEnd
        Assert.Equal(1, Flag(sys, 20, 7));                                  // Guardian07
        Assert.Equal(1, Flag(sys, 0, 21));                                  // guardians beaten
        Assert.Contains("text Congratulation: ", GameHost.Report());
        Assert.DoesNotContain("boss HP bar", GameHost.Report());            // the gauge's flags (BossDead 0) no longer hold
        for (f = 0; f < 1500 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) != 0; f++) Host.Frame();
        for (f = 0; f < 60 && SceneManager.GetActiveScene().name != "field01"; f++) Host.Frame();
        report = GameHost.Report();
        output.WriteLine(report);
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, sys.getPlayer().transform.position.x, 1);          // at the anchor "Start"
    }
}
