using L2Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugFieldTests : GameTest
{
    // The debug build, New game into field01, F12: the debug core opens its menu panel beside the player.
    static L2DebugMenuPanel OpenInField(params string[] script)
    {
        GameHost.DebugBuild = true;
        try
        {
            GameHost.Boot();
            GameHost.Run(new[] { "600", "Z", "300", "F12", "5" });
        }
        finally { GameHost.DebugBuild = false; }
        GameHost.Run(script);
        return Object.FindObjectOfType<L2DebugMenuPanel>();
    }

    static bool Shown(Component c) => c.GetComponent<CanvasGroup>().alpha == 1;

    static L2System Sys => Object.FindObjectOfType<L2System>();

    // Job: F12 in the field opens the panel: interactable, the item menu and (on the first open) the hit check menu shown;
    // F12 again closes it and its sub menus.
    [Fact]
    public void F12InTheFieldOpensAndClosesThePanel()
    {
        L2DebugMenuPanel panel = OpenInField();
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(panel.GetComponent<CanvasGroup>().interactable);
        Assert.True(Shown(panel.debugItemMenu));
        Assert.True(Shown(panel.visualizerMenus));
        Assert.Contains("debug menu: open", GameHost.Report());
        GameHost.Run(new[] { "ui=ButtonFlag", "F12", "5" });
        Assert.False(panel.GetComponent<CanvasGroup>().interactable);
        Assert.False(Shown(panel.GetComponentInChildren<L2DebugFlagMenu>()));
    }

    // Job: the flag menu typed to sheet 3 sets ev00 from its field; its watch toggle puts the flag into the watch list,
    // which the hit check menu's flag watch box shows with the live value.
    [Fact]
    public void FlagMenuSetsAFlagOfAnotherSheetAndTheWatchShowsIt()
    {
        OpenInField("ui=ButtonFlag", "ui=FlagMenu/SheetNo=3", "ui=FlagMenu/Flag0/Value=4", "ui=FlagMenu/Flag0/Set",
            "ui=FlagMenu/Flag0/Watch", "ui=ButtonHit", "ui=HitMenu/FlagWatchCheck", "5");
        short v = -1;
        Assert.True(Sys.getFlag(3, 0, ref v));
        Assert.Equal(4, v);
        string report = GameHost.Report();
        Assert.Contains("watch 03event/ev00 4", report);
        Sys.setFlagData(3, 0, 6); // the game changes it: the watch follows
        GameHost.Run(new[] { "2" });
        Assert.Contains("watch 03event/ev00 6", GameHost.Report());
    }

    // Job: the item menu's Shuriken toggle gives the item and equips it as the sub weapon.
    [Fact]
    public void ItemMenuGivesAndEquipsAndTakesAway()
    {
        OpenInField("ui=ButtonItem", "ui=ItemMenu/Item21", "5");
        Assert.Equal(1, Sys.getItemNum("Shuriken"));
        Assert.Contains("sub SUB_SYURIKEN", GameHost.Report());
    }

    // Job: the hit check menu shows the player location (field, room, view, player cell), turns the hit boxes off,
    // panda HP on and sets the frame wait.
    [Fact]
    public void HitCheckMenuShowsThePlayerLocationAndSetsModes()
    {
        OpenInField("ui=ButtonHit", "ui=HitMenu/Status", "ui=HitMenu/HitCheck", "ui=HitMenu/PandaHp", "ui=HitMenu/Wait=2", "2");
        string report = GameHost.Report();
        Assert.Contains("location: field 32 field01, room 0 RoomWest, view 0,0 West, player cell 32,10", report);
        Assert.False(Sys.drawHitBoxFlag);
        Assert.True(Sys.getPandaModeHP());
        Assert.False(Sys.getPandaModeHit());
        Assert.Equal(2, Object.FindObjectOfType<L2DebugCore>().forceWait);
    }

    // Job: the warp menu reads the player's place (scene 32, view 0,0, cell 40,12) and warps within the scene to the
    // typed cell: x 3 cells of 80 from the view's left edge.
    [Fact]
    public void WarpMenuReadsThePlaceAndWarpsInTheScene()
    {
        OpenInField("ui=ButtonWarp");
        Assert.Contains("debug WarpMenu: SceneNo 32, ViewX 0, ViewY 0, PosX 40, PosY 12, PosZ 0", GameHost.Report());
        GameHost.Run(new[] { "ui=WarpMenu/PosX=3", "ui=WarpMenu/Go", "10" });
        Assert.Equal(-296f, Sys.getPlayer().transform.position.x, 1);
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // Job: Go with a field left empty throws from the menu's handler; it is logged and the game goes on where it was.
    [Fact]
    public void WarpMenuGoWithAnEmptyFieldIsLoggedAndTheGameGoesOn()
    {
        OpenInField("ui=ButtonWarp", "ui=WarpMenu/PosX=", "ui=WarpMenu/Go", "10");
        Assert.IsType<System.FormatException>(Assert.Single(Host.LoggedExceptions));
        Host.LoggedExceptions.Clear();
        Assert.Contains("debug menu: open", GameHost.Report());
        Assert.Equal(0f, Sys.getPlayer().transform.position.x, 1);
        Assert.Equal(100f, Sys.getPlayer().transform.position.y, 1);
    }
}

public class FieldGimmickTests : GameTest
{
    static string Field(params string[] script)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        GameHost.Run(script);
        return GameHost.Report();
    }

    // Job: a ladder shutter in the player's view stays closed (ladder block on) until its force-open flag (the Lamp)
    // is set, then opens (LadderShutterToOpen, then held open with the block off).
    [Fact]
    public void LadderShutterOpensWhenItsFlagIsSet()
    {
        Assert.Contains("shutter: state 0, ladder block on, animation LadderShutter", Field("place=Rest/LadderShutter@40,100", "10"));
        GameHost.Run(new[] { "item=Lamp", "20" });
        Assert.Contains("shutter: state 2, ladder block off, animation LadderShutterToOpen", GameHost.Report());
        GameHost.Run(new[] { "80" });
        Assert.Contains("shutter: state 3, ladder block off, animation LadderShutterOpen", GameHost.Report());
    }

    // Job: a barrier on while its flag holds raises its collider to the ceiling, stops the player and hurts him (8);
    // when the flag drops (the Lamp taken) it closes and its collider goes off.
    [Fact]
    public void BarrierBlocksAndHurtsThenClosesWhenItsFlagDrops()
    {
        string report = Field("place=Rest/Barrier@60,100", "2", "Right:20", "30");
        Assert.Contains("barrier: state 0, collider on, size 8 x 260", report);
        Assert.Contains("player: x 16, y 100, state WALK, HP 24/3200", report);
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("barrier: state 1, collider off, animation Barrier_close", GameHost.Report());
    }

    // Job: an object active controller in camera mode is inactive out of the camera's range and becomes active when
    // the camera comes to it (the east room).
    [Fact]
    public void ObjectActiveControllerFollowsTheCameraRange()
    {
        Assert.Contains("object ObjectActive: inactive", Field("place=Rest/ObjectActive@700,100", "10"));
        GameHost.Run(new[] { "Right:100", "40" });
        Assert.Contains("object ObjectActive: active", GameHost.Report());
    }
}
