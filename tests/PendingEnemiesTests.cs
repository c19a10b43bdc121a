// Enemies whose landing or entry the game reads under the location mode the base sets (GROUND on landing), and the
// Badhabh sisters' fight: each test starts a new game and places the class into field01 as the start command does.
using System;
using System.Linq;
using L2MobTask;
using UnityEngine;
using Xunit;

public class PendingEnemiesTests : GameTest
{
    static EnemiesTests.PlayerSide NewGame()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        return new GameObject("PlayerSide").AddComponent<EnemiesTests.PlayerSide>();
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }

    static Rect Around(Component c, float size = 40f) =>
        new Rect(c.transform.position.x - size / 2, c.transform.position.y - size / 2, size, size);

    // Job (Badhabh Cath): the three sisters close in and circle the Cath; each one shot down falls to the floor and, on
    // the frame it lands, signs out to the Cath (state 1025 -> 1026); when all three are out the Cath waits and calls
    // them in to dock (state 1 -> 2 -> 3).
    [Fact]
    public void TheBadhabhSistersShotDownLandAndTheCathCallsThemToDock()
    {
        EnemiesTests.PlayerSide side = NewGame();
        GameHost.Run(new[] { "place=BadhabhCath@0,150" });
        BadhabhCath cath = UnityEngine.Object.FindObjectOfType<BadhabhCath>();
        Host.Frame();
        AbstractBadhabhSisters[] sisters = UnityEngine.Object.FindObjectsOfType<AbstractBadhabhSisters>();
        Assert.Equal(3, sisters.Length);
        Frames(200);
        Assert.All(sisters, s => Assert.Equal(2, GameHost.EnemyState(s)));     // circling the Cath
        Assert.Equal(1, GameHost.EnemyState(cath));

        foreach (AbstractBadhabhSisters s in sisters)
            for (int f = 0; f < 400 && s.NowHitPoint > 0; f++)
            {
                side.area = Around(s);
                side.strike = f % 10 == 0 && s.transform.position.y > 120;    // above the field's floor
                Host.Frame();
            }
        side.strike = false;
        side.area = new Rect(0, 0, 0, 0);
        Assert.All(sisters, s => Assert.Equal(0, s.NowHitPoint));
        bool[] landed = new bool[3];
        for (int f = 0; f < 200 && GameHost.EnemyState(cath) != 3; f++)
        {
            Host.Frame();
            for (int i = 0; i < 3; i++)
                if (GameHost.EnemyState(sisters[i]) == 1026 && sisters[i].transform.position.y < 110) landed[i] = true;
        }
        Assert.Equal(new[] { true, true, true }, landed);                         // each landed and signed out
        Assert.Equal(3, GameHost.EnemyState(cath));                               // then the Cath called them to dock
        Assert.All(sisters, s => Assert.Equal(1027, GameHost.EnemyState(s)));    // docking begins
    }

    // Job (Balor's entry): Balor starts above the top of the view, falls, and on the frame it lands (FALL -> GROUND) plays
    // its entry, then walks its steps (state 0 -> 1 -> 2 ...).
    [Fact]
    public void BalorDropsInLandsAndStartsWalking()
    {
        NewGame();
        GameHost.Run(new[] { "place=Balor@60,100", "1" });
        Balor balor = UnityEngine.Object.FindObjectOfType<Balor>();
        Assert.True(balor.transform.position.y > 300, "starts above the view: " + balor.transform.position.y);
        int state = 0;
        for (int f = 0; f < 150 && state < 2; f++) { Host.Frame(); state = GameHost.EnemyState(balor); }
        Assert.Equal(100f, balor.transform.position.y, 1);                    // on the floor
        Assert.True(state >= 2, "state " + state);
    }

    // Job (a Scarab's ball): a Scarab on the ledge finds its edge above the player, brings out its ball and pushes it over;
    // the ball falls to the floor and, from the frame it lands (JUMP -> GROUND), rolls on toward the player.
    [Fact]
    public void AScarabsBallRollsOffTheLedgeLandsAndRollsOn()
    {
        NewGame();
        GameHost.Run(new[] { "place=Scarab@200,240" });
        ScarabSoul ball = null;
        for (int f = 0; f < 700 && (ball == null || ball.transform.position.y > 120); f++)
        {
            Host.Frame();
            ball = ball ?? UnityEngine.Object.FindObjectOfType<ScarabSoul>();
        }
        Assert.NotNull(ball);
        Assert.InRange(ball.transform.position.y, 100f, 120f);                   // down on the floor
        Frames(4);
        float x = ball.transform.position.x;
        Frames(40);
        Assert.True(ball.transform.position.x < x - 10, "rolled from " + x + " to " + ball.transform.position.x);
    }

    // Job (a Scarab's ball let go): the Scarab is struck down while it pushes its ball; the ball, left in the push state
    // with no pusher, meets a wall and breaks (state 1025) as a pushed ball does.
    [Fact]
    public void AScarabsBallLetGoWhilePushedBreaksOnAWall()
    {
        EnemiesTests.PlayerSide side = NewGame();
        GameHost.Run(new[] { "place=Scarab@200,240" });
        Scarab scarab = UnityEngine.Object.FindObjectOfType<Scarab>();
        for (int f = 0; f < 700 && GameHost.EnemyState(scarab) != 4; f++) Host.Frame();   // pushing its ball
        ScarabSoul ball = UnityEngine.Object.FindObjectOfType<ScarabSoul>();
        side.area = new Rect(scarab.transform.position.x + 4, scarab.transform.position.y - 4, 8, 8);
        side.strike = true;
        side.damage = 3;
        Host.Frame();
        side.strike = false;
        GameObject wall = new GameObject("Wall");                                 // against the ball's left side
        wall.transform.position = new Vector3(ball.transform.position.x - 17, 260, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(20, 40, 40);
        Frames(5);
        Assert.Equal(1025, GameHost.EnemyState(ball));
    }

    // Job (an AtenLa's ball): a ball that an AtenLa throws to the left flies to the left.
    [Fact]
    public void ABallThrownLeftFliesLeft()
    {
        NewGame();
        ScarabSoul ball = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Enemies/ScarabSoul"),
            new Vector3(200, 200, 0), Quaternion.identity).GetComponent<ScarabSoul>();
        ball.initTask();
        ball.setAtenLa(null, MoveCharacterBase.ObjectDirection.LEFT);
        Frames(10);
        Assert.True(ball.transform.position.x < 190, "at x " + ball.transform.position.x);
    }

    // Job (a Vimana's bomb): the bomb a Vimana drops falls to the floor and, on the frame it lands (FALL -> GROUND), bounces
    // and starts rolling; the fuse runs from that first landing and the bomb goes off (state 0 -> 1).
    [Fact]
    public void AVimanaBombLandsRollsAndGoesOff()
    {
        NewGame();
        GameHost.Run(new[] { "place=Vimana@0,250" });
        VimanaBomb bomb = null;
        for (int f = 0; f < 200 && bomb == null; f++) { Host.Frame(); bomb = UnityEngine.Object.FindObjectOfType<VimanaBomb>(); }
        Assert.NotNull(bomb);
        float x0 = bomb.transform.position.x, low = 999, rolled = 0;
        int state = 0;
        for (int f = 0; f < 240 && state == 0; f++)
        {
            Host.Frame();
            state = GameHost.EnemyState(bomb);
            low = Math.Min(low, bomb.transform.position.y);
            rolled = Math.Max(rolled, Math.Abs(bomb.transform.position.x - x0));
        }
        Assert.InRange(low, 100f, 106f);                                          // on the floor
        Assert.True(rolled > 30, "rolled " + rolled);
        Assert.Equal(1, state);                                                   // the fuse ran out: it goes off
    }
}
