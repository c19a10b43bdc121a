// The guardians Fafnir, Vritra and Kujyata: each one's starter placed in field01 loads its boss scene, the guardian
// fights with its HP bar shown, dies (its shadow sets BossDead) and its finisher sets BossEnd and its guardian flag and
// jumps back to field01.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class GuardiansATests : GameTest
{
    readonly ITestOutputHelper output;
    public GuardiansATests(ITestOutputHelper output) { this.output = output; }

    // Starts a new game, places the guardian's starter in field01 and waits for its boss scene with the HP bar shown.
    static L2Base.L2System Enter(string guardian, string scene, params string[] before)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        GameHost.Run(before);
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        GameHost.Run(new[] { "place=Bosses/" + guardian + "Starter@0,100" });
        Host.Frame();
        Assert.NotEqual(0, sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN));
        for (int f = 0; f < 300 && SceneManager.GetActiveScene().name != scene; f++) Host.Frame();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        string report = "";
        for (int f = 0; f < 30 && !report.Contains("boss HP bar: shown"); f++) { Host.Frame(); report = GameHost.Report(); }
        Assert.Contains("boss HP bar: shown", report);
        return sys;
    }

    // The finisher's part after BossDead: BossEnd, the guardian's flag, the count, the message, then back in field01.
    void Finish(L2Base.L2System sys, int guardian)
    {
        for (int f = 0; f < 600 && Flag(sys, 0, 32) == 0; f++) Host.Frame();
        Assert.Equal(1, Flag(sys, 0, 32));                                  // BossEnd
        Assert.Equal(1, Flag(sys, 20, guardian));                           // GuardianNN
        Assert.Equal(1, Flag(sys, 0, 21));                                  // guardians beaten
        Assert.Contains("text Congratulation: ", GameHost.Report());
        for (int f = 0; f < 3000 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) != 0; f++) Host.Frame();
        for (int f = 0; f < 60 && SceneManager.GetActiveScene().name != "field01"; f++) Host.Frame();
        output.WriteLine(GameHost.Report());
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
    }

    // Strikes the target (the guardian or the part that takes its hits) every 30 frames until BossDead is set.
    int Fight(L2Base.L2System sys, EnemiesTests.PlayerSide side, Func<Component> target, Func<bool> alive, int frames)
    {
        int f = 0;
        for (; f < frames && Flag(sys, 0, 31) == 0; f++)
        {
            Component t = target();
            if (t != null) side.area = new Rect(t.transform.position.x - 40, t.transform.position.y - 40, 80, 80);
            side.strike = t != null && f % 30 == 0 && alive();
            Host.Frame();
            if (f % 60 == 0) output.WriteLine(f + ": " + (t == null ? "-" : t.name + " state " + GameHost.EnemyState((L2MobTask.MoveCharacterBase)t)) + ", landed " + side.landed.Count);
        }
        output.WriteLine("BossDead after " + f + " frames");
        return f;
    }

    // Job (Fafnir, guardian 0): field00Boss; Fafnir walks its passes with its HP bar shown, dies under the strikes,
    // and its finisher jumps back.
    [Fact]
    public void FafnirFightsDiesAndItsFinisherJumpsBack()
    {
        L2Base.L2System sys = Enter("Fafnir", "field00Boss");
        Fafnir boss = UnityEngine.Object.FindObjectOfType<Fafnir>();
        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        Fight(sys, side, () => boss, () => boss.NowHitPoint > 0, 1200);
        Assert.Equal(1, Flag(sys, 0, 31));
        Finish(sys, 0);
    }

    // Job (Vritra, guardian 1): field10Boss; the bridge scrolls under Vritra's walk (VritraScrollController hands the
    // step to the floor and background pieces), Vritra dies under the strikes, and its finisher jumps back.
    [Fact]
    public void VritraFightsOnTheScrollingBridgeDiesAndItsFinisherJumpsBack()
    {
        L2Base.L2System sys = Enter("Vritra", "field10Boss");
        Vritra boss = UnityEngine.Object.FindObjectOfType<Vritra>();
        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        Fight(sys, side, () => boss, () => boss.NowHitPoint > 0, 1500);
        Assert.Equal(1, Flag(sys, 0, 31));
        Finish(sys, 1);
    }

    // Job (Kujyata, guardian 2): field02Boss, with the flying ship ("F Ship"): the player boards the ship's deck (the ship
    // sees it as the player's moving floor) and the stage moves on: Kujyata passes far, comes near with its first weak
    // point, erupts, passes far with its escorts (KujyataVimana), comes near with three weak points, lands and shows the
    // last; its HP (the bar's) is the sum of its weak points' HP. The player's side strikes the weak point awake on the
    // screen (its body box stays on the player between strikes); Kujyata dies, the ship's end drops the player and the
    // finisher jumps back.
    [Fact]
    public void KujyataFightsFromTheShipThroughItsWeakPointsDiesAndItsFinisherJumpsBack()
    {
        L2Base.L2System sys = Enter("Kujyata", "field02Boss", "item=F Ship");
        Kujyata boss = UnityEngine.Object.FindObjectOfType<Kujyata>();
        KujyataShip ship = UnityEngine.Object.FindObjectOfType<KujyataShip>();
        KujyataWeakPoint[] weak = UnityEngine.Object.FindObjectsOfType<KujyataWeakPoint>();
        KujyataVimana[] escorts = UnityEngine.Object.FindObjectsOfType<KujyataVimana>();
        Assert.Equal(5, weak.Length);
        Assert.Contains("boss HP bar: shown, HP 15", GameHost.Report());
        EnemiesTests.PlayerSide side = new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
        var states = new System.Collections.Generic.List<int> { 0 };
        int escorting = 0, f = 0;
        for (; f < 7000 && Flag(sys, 0, 31) == 0; f++)
        {
            KujyataWeakPoint t = Array.Find(weak, w =>
            {
                Vector3 p = w.transform.position;
                int st = GameHost.EnemyState(w);
                return st > 0 && st < 1024 && sys.getL2SystemCore().ScrollSystem.isInCamera(ref p);
            });
            Vector3 pl = sys.getPlayer().transform.position;
            side.strike = t != null && f % 30 == 0;
            side.area = side.strike ? new Rect(t.transform.position.x - 40, t.transform.position.y - 40, 80, 80) : new Rect(pl.x - 8, pl.y, 16, 40);
            Host.Frame();
            escorting = Math.Max(escorting, Array.FindAll(escorts, v => v.isVimanaActive()).Length);
            int now = GameHost.EnemyState(boss);
            if (now == states[states.Count - 1]) continue;
            states.Add(now);
            output.WriteLine(f + ": state " + now + ", HP " + boss.NowHitPoint + ", player y " + pl.y);
            if (now == 1) Assert.Equal(ship.collisionParts.transform, sys.getPlayer().getMoveYukaTransform());   // aboard
        }
        output.WriteLine("BossDead after " + f + " frames, states " + string.Join(",", states));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 1024, 1025, 1026 }, states);
        Assert.Equal(3, escorting);                                         // the escorts flew beside it
        Assert.All(weak, w => Assert.Equal(0, w.NowHitPoint));
        Assert.Equal(1, Flag(sys, 0, 31));                                  // BossDead
        Finish(sys, 2);
    }
}
