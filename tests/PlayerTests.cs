using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : GameTest
{
    // New game from the title menu (Z on "Start"), then the field loads and the player lands.
    static NewPlayer NewGame()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        return UnityEngine.Object.FindObjectOfType<L2Base.L2System>().getPlayer();
    }

    // Holds keys frame by frame and reports each frame's player position.
    static List<Vector3> Hold(NewPlayer player, int frames, params KeyCode[] keys)
    {
        List<Vector3> track = new List<Vector3>();
        foreach (KeyCode k in keys) Input.SetKey(k, true);
        for (int i = 0; i < frames; i++) { Host.Frame(); track.Add(player.transform.position); }
        foreach (KeyCode k in keys) Input.SetKey(k, false);
        return track;
    }

    static List<Vector3> Wait(NewPlayer player, int frames) => Hold(player, frames);

    static string Animation(NewPlayer player)
    {
        foreach (Script_SpriteStudio_PartsRoot part in player.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>())
            if (part.name.StartsWith("PlayerBody")) return part.ListInformationPlay[part.AnimationNo].Name;
        return null;
    }

    // Job (spawn): New game loads the field that fieldNameList names at StartFieldNo, BGScrollSystem creates the player
    // from Resources "Object/Player" at the start position, and the player falls onto the floor (its top is y 100).
    [Fact]
    public void NewGameLoadsTheStartFieldAndThePlayerLandsOnTheFloor()
    {
        NewPlayer player = NewGame();
        L2SystemCore core = UnityEngine.Object.FindObjectOfType<L2SystemCore>();
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        Assert.Equal("field01", core.fieldNameList[32]);
        Assert.NotNull(player);
        Assert.Equal(0f, player.transform.position.x, 3);
        Assert.Equal(100f, player.transform.position.y, 3);
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        string report = GameHost.Report();
        Assert.Contains("player: x 0, y 100, state WALK, HP 32/3200", report);
    }

    // Job (walk and turn): right walks right at the walking speed on the floor, left turns and walks back.
    [Fact]
    public void WalkingRightThenLeftMovesAlongTheFloorAndTurns()
    {
        NewPlayer player = NewGame();
        List<Vector3> right = Hold(player, 30, KeyCode.RightArrow);
        Assert.True(right[29].x > 90f, "x " + right[29].x);
        Assert.All(right, p => Assert.Equal(100f, p.y, 3));
        Wait(player, 2);
        Assert.EndsWith("R", Animation(player));
        List<Vector3> left = Hold(player, 30, KeyCode.LeftArrow);
        Assert.True(left[29].x < right[29].x - 20f, "x " + left[29].x);
        Wait(player, 2);
        Assert.EndsWith("L", Animation(player));
    }

    // Rule: a wall stops the walk; the block's face is at x -180 and the player's half width is 2.
    [Fact]
    public void AWallBlocksTheWalk()
    {
        NewPlayer player = NewGame();
        List<Vector3> track = Hold(player, 90, KeyCode.LeftArrow);
        Assert.InRange(track[89].x, -182f, -176f);
        Assert.Equal(track[70].x, track[89].x, 3);
    }

    // Job (jump): Z jumps; holding it longer jumps higher, and the player comes back down onto the floor.
    [Fact]
    public void TheJumpIsHigherTheLongerZIsHeldAndEndsOnTheFloor()
    {
        NewPlayer player = NewGame();
        List<Vector3> tap = Hold(player, 2, KeyCode.Z);
        tap.AddRange(Wait(player, 60));
        List<Vector3> held = Hold(player, 30, KeyCode.Z);
        held.AddRange(Wait(player, 60));
        float Top(List<Vector3> t) { float m = float.MinValue; foreach (Vector3 p in t) m = Math.Max(m, p.y); return m; }
        Assert.True(Top(tap) > 100f);
        Assert.True(Top(held) > Top(tap) + 10f, "tap " + Top(tap) + ", held " + Top(held));
        Assert.Equal(100f, held[held.Count - 1].y, 3);
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
    }

    // Rule (scripted input): while an event drives the player through the dummy keys (L2System.startDummyKeySystem,
    // the keys fed each frame with setDummyKey as PlayerActionController does), a press of the jump bit jumps as Z does.
    [Fact]
    public void AScriptedJumpPressJumps()
    {
        NewPlayer player = NewGame();
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        sys.startDummyKeySystem();
        float top = float.MinValue;
        for (int i = 0; i < 30; i++)
        {
            if (i < 2) sys.setDummyKey(0x00000080);
            Host.Frame();
            top = Math.Max(top, player.transform.position.y);
        }
        sys.endDummyKeySystem();
        Assert.True(top > 100f, "top " + top);
    }

    // Job (crouch): holding down crouches in place.
    [Fact]
    public void HoldingDownCrouches()
    {
        NewPlayer player = NewGame();
        List<Vector3> track = Hold(player, 20, KeyCode.DownArrow);
        Assert.StartsWith("squat", Animation(player));
        Assert.Equal(0f, track[19].x, 3);
    }

    // Job (ladder): up next to the ladder (its face at x 131) latches on and climbs; the rule is ladder entry.
    [Fact]
    public void UpBesideTheLadderLatchesOnAndClimbs()
    {
        NewPlayer player = NewGame();
        Hold(player, 38, KeyCode.RightArrow);
        Wait(player, 1);
        Hold(player, 1, KeyCode.UpArrow);
        List<Vector3> climb = Hold(player, 40, KeyCode.UpArrow);
        Assert.Equal(NewPlayer.PLAYER_MST.LADDER, player.getSta());
        Assert.Equal(136f, climb[39].x, 3);
        Assert.True(climb[39].y > climb[0].y + 40f, "y " + climb[39].y);
    }

    // Rule: up away from any ladder does not climb.
    [Fact]
    public void UpAwayFromTheLadderStaysOnTheFloor()
    {
        NewPlayer player = NewGame();
        Hold(player, 30, KeyCode.UpArrow);
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, player.getSta());
        Assert.Equal(100f, player.transform.position.y, 3);
    }

    // Job (views): walking out of the west view scrolls to the east one (BGScrollSystem.changeView), and in the east
    // view's water the player swims: a jump there rises slowly and shows the swim animation.
    [Fact]
    public void WalkingOutOfAViewScrollsToTheNextAndInItsWaterThePlayerSwims()
    {
        NewPlayer player = NewGame();
        BGScrollSystem scroll = UnityEngine.Object.FindObjectOfType<BGScrollSystem>();
        Hold(player, 100, KeyCode.RightArrow);
        Wait(player, 40);
        Assert.Equal("East", scroll.getCurrentView().DebugViewName);
        Assert.Equal(640f, scroll.bgCamera.transform.position.x, 3);
        Hold(player, 100, KeyCode.RightArrow);
        Wait(player, 10);
        for (int i = 0; i < 5; i++) { Hold(player, 5, KeyCode.Z); }
        Assert.StartsWith("swim", Animation(player));
        Assert.True(player.transform.position.y > 100f);
    }

    // Job (main attack): X swings the equipped leather whip (the body plays the whip animation) in place, and the
    // player is back to waiting once it ends.
    [Fact]
    public void XSwingsTheWhipAndReturnsToWaiting()
    {
        NewPlayer player = NewGame();
        Assert.Equal(L2Hit.MAINWEAPON.LWHIP, UnityEngine.Object.FindObjectOfType<L2Base.L2System>().getMainWeapon());
        Hold(player, 1, KeyCode.X);
        Wait(player, 3);
        Assert.Equal("whipR", Animation(player));
        Wait(player, 40);
        Assert.Equal("waitR", Animation(player));
        Assert.Equal(0f, player.transform.position.x, 3);
    }
}
