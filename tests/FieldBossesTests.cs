// The field bosses' jobs: the multi-part bosses and the field bosses that are not guardians, placed into the field from
// the start command, fight with their parts; the player caught on Ixtab's rope hangs (PLAYER_MST.HANGMAN).
using System.Linq;
using L2MobTask;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FieldBossesTests : GameTest
{
    readonly ITestOutputHelper output;
    public FieldBossesTests(ITestOutputHelper output) { this.output = output; }

    static EnemiesTests.PlayerSide NewGame()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        return new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }

    // Job (Ixtab's rope, PLAYER_MST.HANGMAN): a hit on Ixtab lowers its first rope over the player (rope state 2); the
    // player jumping into the fish's mouth is caught (rope state 3, setActionOder hangman) and hangs below the rope's joint
    // losing HP; struggling left and right spends the hang power, the player drops free (wait) and the rope, seeing the
    // escape, breaks off and rises (state 5).
    [Fact]
    public void ThePlayerCaughtOnIxtabsRopeHangsLosesHPAndStrugglesFree()
    {
        EnemiesTests.PlayerSide side = NewGame();
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        NewPlayer player = sys.getPlayer();
        GameHost.Run(new[] { "place=Ixtab@120,150", "10" });
        Ixtab ixtab = Object.FindObjectOfType<Ixtab>();
        IxtabRopeScript rope = Object.FindObjectsOfType<IxtabRopeScript>().OrderBy(r => r.transform.position.x).First();
        Assert.Equal(0, GameHost.EnemyState(rope));
        side.area = new Rect(ixtab.transform.position.x - 40, ixtab.transform.position.y - 40, 80, 80);
        side.strike = true;
        Host.Frame();
        side.strike = false;
        for (int f = 0; f < 120 && GameHost.EnemyState(rope) != 2; f++) Host.Frame();
        Assert.Equal(2, GameHost.EnemyState(rope));                          // hangs over the player, fishing
        Assert.Equal(player.transform.position.x, rope.transform.position.x, 1);

        int hp = sys.getPlayerHP();
        Input.SetKey(KeyCode.Z, true);                                      // jumps up into the fish's mouth
        for (int f = 0; f < 40 && player.getSta() != NewPlayer.PLAYER_MST.HANGMAN; f++) Host.Frame();
        Input.SetKey(KeyCode.Z, false);
        Assert.Equal(NewPlayer.PLAYER_MST.HANGMAN, player.getSta());
        Assert.Equal(3, GameHost.EnemyState(rope));
        Assert.True(player.transform.position.y > 120f, "y " + player.transform.position.y);   // held up off the floor
        Frames(10);
        Assert.Equal(NewPlayer.PLAYER_MST.HANGMAN, player.getSta());
        Assert.True(sys.getPlayerHP() < hp, "HP " + sys.getPlayerHP() + " of " + hp);

        for (int i = 0; i < 30 && player.getSta() == NewPlayer.PLAYER_MST.HANGMAN; i++)   // each new direction costs 5 of 100
            GameHost.Run(new[] { (i % 2 == 0 ? "Right" : "Left") + ":1" });
        Assert.True(sys.getPlayerHP() > 0);
        Assert.NotEqual(NewPlayer.PLAYER_MST.HANGMAN, player.getSta());
        Host.Frame();
        Assert.Equal(5, GameHost.EnemyState(rope));                          // broke off: rises out of the view
        output.WriteLine(GameHost.Report());
    }

    // Job (a multi-headed boss): Cerberus's three necks take the whip while its body waits (state 1, no HP yet); when the
    // last neck is down the body rises (states 2-3) with its HP filled and shown on the boss HP bar, takes the whip in
    // state 4, and at 0 HP dies (1024..): the field's SpriteStudio camera fades the body out, the necks are finished
    // and the body's task ends dead and out.
    [Fact]
    public void CerberusLosesItsNecksThenItsBodyRisesAndDies()
    {
        EnemiesTests.PlayerSide side = NewGame();
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        GameHost.Run(new[] { "place=Cerberus@40,100", "10" });
        Cerberus boss = Object.FindObjectOfType<Cerberus>();
        CerberusNeck[] necks = Object.FindObjectsOfType<CerberusNeck>();
        Assert.Equal(3, necks.Length);
        Camera ssCamera = sys.getL2SystemCore().ScrollSystem.ssCamera;
        bool necksDownFirst = false, rose = false, cameraOn = false;
        int f = 0;
        for (; f < 600 && (boss._EventActiveFlag & 2) == 0; f++)                 // EVENT_FLG_OUT
        {
            side.area = new Rect(boss.transform.position.x - 40, boss.transform.position.y - 40, 80, 80);
            side.strike = f % 20 == 0;
            Host.Frame();
            int state = GameHost.EnemyState(boss);
            if (necks.All(n => n.NowHitPoint == 0) && state == 1 && boss.NowHitPoint == 0) necksDownFirst = true;
            if (state == 4 && boss.NowHitPoint > 0) rose = true;
            if (state >= 1024) cameraOn |= ssCamera.enabled;
        }
        side.strike = false;
        Assert.True(necksDownFirst);
        Assert.True(rose);
        Assert.True(cameraOn);
        Assert.False(ssCamera.enabled);                                             // switched off again at the end
        Assert.True((boss._EventActiveFlag & 8) != 0, "flags " + boss._EventActiveFlag);   // EVENT_FLG_DEAD
        Assert.All(necks, n => Assert.True(GameHost.EnemyState(n) >= 1024));
        output.WriteLine("out after " + f + " frames");
    }

    // Job (Nemean lion, its hop with no floor of its room in reach): the lion hops straight up in place and lands back on
    // the field's floor instead of falling through it (the hop's fall-through ends at its own feet).
    [Fact]
    public void TheNemeanLionHopsInPlaceAndLandsOnTheFloor()
    {
        NewGame();
        GameHost.Run(new[] { "place=NemeanLion@40,100", "10" });
        NemeanLion lion = Object.FindObjectOfType<NemeanLion>();
        float top = float.MinValue, bottom = float.MaxValue;
        bool landed = false;
        for (int f = 0; f < 240; f++)
        {
            Host.Frame();
            float y = lion.transform.position.y;
            top = System.Math.Max(top, y);
            bottom = System.Math.Min(bottom, y);
            landed |= top > 120f && System.Math.Abs(y - 100f) < 0.5f;
        }
        Assert.True(top > 120f, "top " + top);                                    // it hopped
        Assert.True(landed);                                                       // came back down onto the floor
        Assert.True(bottom > 95f, "bottom " + bottom);                            // and never sank through it
    }

    // Angra Mainyu's attack caps: with three rods out (its rod cap), its attacks throw otamas or tongue bullets but no
    // fourth rod.
    [Fact]
    public void AngraMainyuWithThreeRodsOutThrowsNoMoreRods()
    {
        NewGame();
        GameHost.Run(new[] { "Right:38", "place=AngraMainyu@150,240", "5" });   // on the ledge, the player below it
        AngraMainyu boss = Object.FindObjectOfType<AngraMainyu>();
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        typeof(AngraMainyu).GetField("numRods", flags).SetValue(boss, 3);
        Frames(1500);
        Assert.Equal(3, typeof(AngraMainyu).GetField("numRods", flags).GetValue(boss));
        Assert.NotEqual(0, typeof(AngraMainyu).GetField("numOtamas", flags).GetValue(boss));
    }

    // Haraesvelgu's fireball attack chosen while it faces away from its side (facing left, to face right): it turns
    // with the turn from the left ("turnL"), as its other turns do.
    [Fact]
    public void HaraesvelguFacingLeftTurnsFromTheLeftForItsBallAttack()
    {
        NewGame();
        GameHost.Run(new[] { "place=Haraesvelgu@100,200", "1" });
        Haraesvelgu boss = Object.FindObjectOfType<Haraesvelgu>();
        Script_SpriteStudio_PartsRoot root = boss.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
        Assert.Equal(MoveCharacterBase.ObjectDirection.LEFT, boss.MoveDirection);
        typeof(Haraesvelgu).GetMethod("startBallAttack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(boss, new object[] { MoveCharacterBase.ObjectDirection.RIGHT });
        Assert.Equal("turnL", root.ListInformationPlay[root.AnimationNo].Name);
    }

    // Cab and Zip facing left backs away to the right from the player in front of it; a wall behind it (on the right)
    // stops the back-off and it throws its rock (state 4).
    [Fact]
    public void CabAndZipBackingIntoAWallBehindItThrows()
    {
        NewGame();
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(60, 140, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(20, 80, 40);
        GameHost.Run(new[] { "place=CabAndZip@30,100" });
        CabAndZip boss = Object.FindObjectOfType<CabAndZip>();
        for (int f = 0; f < 300 && GameHost.EnemyState(boss) != 4; f++) Host.Frame();
        Assert.Equal(4, GameHost.EnemyState(boss));
        Assert.Equal(MoveCharacterBase.ObjectDirection.LEFT, boss.MoveDirection);
    }
}
