using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Player3Tests : GameTest
{
    static L2Base.L2System sys;

    // New game from the title menu, then the player stands on field01's floor at x 0; the keys given run after.
    static NewPlayer NewGame(params string[] keys)
    {
        GameHost.Boot();
        List<string> script = new List<string> { "600", "Z", "300" };
        script.AddRange(keys);
        GameHost.Run(script);
        sys = Object.FindObjectOfType<L2Base.L2System>();
        return sys.getPlayer();
    }

    // Job (the whip hits): the whip animation's user data keys the whip part as a main weapon attack box (10010), which
    // the player's body animation posts with the main weapon's damage; a placed skeleton takes it: the first lash
    // collapses it (state 6), the second, while it lies, takes its 1 HP (dead).
    [Fact]
    public void TheWhipCollapsesThenKillsAPlacedSkeleton()
    {
        NewGame("place=Skelton@40,100", "30", "X", "20");
        Skelton sk = Object.FindObjectOfType<Skelton>();
        Assert.Equal(6, GameHost.EnemyState(sk));
        Assert.Equal(1, sk.NowHitPoint);
        GameHost.Run(new[] { "40", "X", "20" });
        Assert.Equal(0, sk.NowHitPoint);
        Assert.Contains("enemy Skelton: x 39, y 100, state 1025, HP 0 (dead)", GameHost.Report());
    }

    // Job (field gate): up in a FieldGateZ (GATE mode, field 2, view 0,0, chip 50,14) fades out for 60 frames, then
    // L2SystemCore.setJumpPosition loads field02 and places the player at the view's left-bottom corner plus the chip
    // offset over NumberCls (x -320 + 50 * 80 / 10 = 80, y 0 + 14 * 80 / 10 = 112); the player lands on that field's floor at y 100.
    [Fact]
    public void UpInAFieldGateLoadsTheNextFieldAtItsViewAndChip()
    {
        NewPlayer player = NewGame("place=Player3/FieldGate@60,100", "2", "Right:20", "5", "Up", "40");
        Assert.Equal("field01", SceneManager.GetActiveScene().name);       // still fading out
        GameHost.Run(new[] { "160" });
        Assert.Equal("field02", SceneManager.GetActiveScene().name);
        player = sys.getPlayer();
        Assert.Equal(80f, player.transform.position.x, 3);
        Assert.Equal(100f, player.transform.position.y, 3);
        Assert.Equal("Hall", Object.FindObjectOfType<BGScrollSystem>().getCurrentView().DebugViewName);
    }

    // Jumps left from x 0 at the block west of the start (its east face at x -180) and, at the top of the jump, holds
    // up and left toward it; returns the player's states frame by frame while held.
    static List<NewPlayer.PLAYER_MST> JumpAtTheBlockHoldingUpLeft(string item, int frames)
    {
        NewPlayer player = NewGame(item, "2", "Left:28", "Z+Left:18");
        List<NewPlayer.PLAYER_MST> states = new List<NewPlayer.PLAYER_MST>();
        Input.SetKey(KeyCode.UpArrow, true);
        Input.SetKey(KeyCode.LeftArrow, true);
        for (int i = 0; i < frames; i++) { Host.Frame(); states.Add(player.getSta()); }
        return states;
    }

    // Job (grab): with the G Claw (equipped as it is picked up), falling against a wall while holding up toward it
    // (NewPlayer.isKagitume, glapCheckLeft) clings to it: state GLAP, the fall stops; letting go of up drops the player
    // to the floor.
    [Fact]
    public void TheClawClingsToAWallWhileUpIsHeld()
    {
        List<NewPlayer.PLAYER_MST> states = JumpAtTheBlockHoldingUpLeft("item=G Claw", 20);
        NewPlayer player = sys.getPlayer();
        Assert.Equal(NewPlayer.PLAYER_MST.GLAP, states[states.Count - 1]);
        float y = player.transform.position.y;
        Assert.True(y > 140f, "y " + y);
        Assert.Equal(-177f, player.transform.position.x, 3);
        Host.Frame();
        Assert.Equal(y, player.transform.position.y, 3);                    // hanging, not falling
        Input.SetKey(KeyCode.UpArrow, false);
        GameHost.Run(new[] { "40" });
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, player.transform.position.y, 3);
        Input.SetKey(KeyCode.LeftArrow, false);
    }

    // Rule: without the claw the same jump only slides down the wall to the floor.
    [Fact]
    public void WithoutTheClawTheWallIsNotGripped()
    {
        List<NewPlayer.PLAYER_MST> states = JumpAtTheBlockHoldingUpLeft("item=Feather", 40);
        Input.SetKey(KeyCode.UpArrow, false);
        Input.SetKey(KeyCode.LeftArrow, false);
        Assert.DoesNotContain(NewPlayer.PLAYER_MST.GLAP, states);
        Assert.Equal(100f, sys.getPlayer().transform.position.y, 3);
    }
}
