using System.Collections.Generic;
using L2Base;
using UnityEngine;
using Xunit;

public class FieldPickupsTests : GameTest
{
    static L2System sys;

    // New game from the title menu: the player stands on field01's floor at x 0; the keys given run after.
    static void NewGame(params string[] keys)
    {
        GameHost.Boot();
        List<string> script = new List<string> { "600", "Z", "300" };
        script.AddRange(keys);
        GameHost.Run(script);
        sys = Object.FindObjectOfType<L2System>();
    }

    static short Flag(int sheet, int no)
    {
        short v = -1;
        Assert.True(sys.getFlag(sheet, no, ref v));
        return v;
    }

    // Job (flag objects): placed into field01, a FlagWatcherScript waits for its check box (02Items/Lamp == 1), then
    // after its action wait writes ev20 = 5; a FlagValueSetterScript copies ev20 + 2 into ev21; a ScreenShakeSetter
    // shakes the screen on ev21 == 7 and adds 1 to ev22 when the shake has faded; a XeleputterSetterScript stores a
    // xelputter message and writes ev23; the AchivementWatcherScript behind it opens nothing without Steam.
    [Fact]
    public void FlagObjectsInTheFieldActOnTheirFlagBoxesInAChain()
    {
        NewGame("place=Rest/FlagChain@0,100", "30");
        Assert.Equal(0, Flag(3, 20)); // no lamp: the watcher waits
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Equal(0, Flag(3, 20)); // still in its action wait (10 frames)
        GameHost.Run(new[] { "10" });
        Assert.Equal(5, Flag(3, 20));
        GameHost.Run(new[] { "2" });
        Assert.Equal(7, Flag(3, 21));
        Assert.True(sys.getL2SystemCore().screenController.isScreenShaking());
        Assert.Equal(0, Flag(3, 22));
        GameHost.Run(new[] { "60" });
        Assert.False(sys.getL2SystemCore().screenController.isScreenShaking());
        Assert.Equal(1, Flag(3, 22)); // the shaker does not repeat
        Assert.Equal(1, Flag(3, 23));
        Assert.Contains("xelputter: 1 stored", GameHost.Report());
        Assert.False(sys.getL2SystemCore().isAchivementOpened((int)AchivementManager.ACH_ID.ACH_B1_FAFNIL));

        // The check box going false again (the lamp flag cleared): after the reset wait the watcher writes its reset flags; the value setter,
        // whose start box went false, copies again only when it comes true again.
        sys.setFlagData(2, 5, 0);
        GameHost.Run(new[] { "15" });
        Assert.Equal(0, Flag(3, 20));
        sys.setFlagData(3, 21, 0);
        sys.setFlagData(3, 20, 5);
        GameHost.Run(new[] { "3" });
        Assert.Equal(7, Flag(3, 21));
    }

    // With the stand-in's Steam set initialized by this test's own call, the achievement watcher opens its
    // achievement once its box is met (it reads the opened state on entering its view).
    [Fact]
    public void AchievementWatcherOpensItsAchievementBehindTheSteamCheck()
    {
        SteamManager.SetInitializedForTest(true);
        try
        {
            // Placed in the east room: it takes its first reset as the player enters that view.
            NewGame("place=Rest/FlagChain@700,100", "Right:100", "40");
            int id = (int)AchivementManager.ACH_ID.ACH_B1_FAFNIL;
            Assert.False(sys.getL2SystemCore().isAchivementOpened(id));
            sys.setFlagData(3, 23, 1);
            GameHost.Run(new[] { "3" });
            Assert.True(sys.getL2SystemCore().isAchivementOpened(id));
        }
        finally { SteamManager.SetInitializedForTest(false); }
    }

    // Job (pickups): the player walks into a coin and a dropped weight: the coins and weights count up, each shows
    // its pop-up over the player; the coin's get flag keeps it from coming back, the drop item is gone.
    [Fact]
    public void WalkingIntoACoinAndADropItemTakesThemWithPopUps()
    {
        NewGame("place=Rest/Coin@40,100", "place=Rest/DropItem@80,100", "2", "Right:30", "5");
        Assert.Equal(10, sys.getItemNum("Gold"));
        Assert.Equal(5, sys.getItemNum("Weight"));
        string report = GameHost.Report();
        Assert.Contains("popup Coin: 10", report);
        Assert.Contains("popup Weight: 5", report);
        Assert.Equal(1, Flag(3, 31));
        Assert.Null(Object.FindObjectOfType<DropItemScript>());
        GameHost.Run(new[] { "Left:30", "Right:30", "80" });
        Assert.Equal(10, sys.getItemNum("Gold"));
        Assert.DoesNotContain("popup", GameHost.Report()); // the pop-ups have gone
    }

    // Job (event item): walking into a lamp the player kneels for it (GETITEM), its item dialog says "A Lamp.", the
    // lamp is held and the item's get flag is written; being held, the lamp's active box keeps it from coming back.
    [Fact]
    public void AnEventItemIsTakenWithTheGetItemPoseAndItsDialog()
    {
        NewGame();
        GameObject lamp = GameHost.Place("Rest/EventItem", new Vector3(40, 100, 0));
        GameHost.Run(new[] { "2", "Right:12" });
        Assert.Equal(NewPlayer.PLAYER_MST.GETITEM, sys.getPlayer().getSta());
        GameHost.Run(new[] { "20" });
        Assert.Contains("A Lamp.", GameHost.Report());
        Assert.Equal(1, sys.getItemNum("Lamp"));
        Assert.Equal(1, Flag(3, 30));
        Assert.False(lamp.activeSelf);
    }

    // A monster chip (an "N Chip" of id 3) sets its book flag 20/3 and shows its floating notice; a second chip of the
    // same id sets nothing new and shows nothing.
    [Fact]
    public void AMonsterChipSetsItsBookFlagOnce()
    {
        NewGame("place=Rest/MonsterChip@40,100", "2", "Right:30", "5");
        Assert.Equal(1, Flag(20, 3));
        Assert.Contains("You found something.", GameHost.Report());
        GameHost.Run(new[] { "300" });
        Assert.DoesNotContain("You found something.", GameHost.Report());
        GameHost.Run(new[] { "place=Rest/MonsterChip@40,100", "Left:30", "5" });
        Assert.DoesNotContain("You found something.", GameHost.Report());
    }

    // Rule: to a player holding the bomb, a grenade drop drops its bomb ammo pickup, as the other sub weapons' drops do.
    [Fact]
    public void AGrenadeDropDropsBombAmmo()
    {
        NewGame("item=Bomb", "2");
        Vector3 pos = new Vector3(40, 100, 0);
        Assert.True(sys.getL2SystemCore().dropItemGenerator.dropSubWeapon(DropItemGeneratorScript.SubBltType.GRENADE, ref pos, 5));
        Assert.Equal("Bomb-b", Object.FindObjectOfType<DropItemScript>().itemLabel);
    }
}

public class GameOverContinueTests : GameTest
{
    // Job (game over): after a memory save at the holy tablet (Holy Grail and HollyA0 held), the player walks off and
    // dies; the game over menu offers Continue first: OK fades out, loads the memory save (L2System.memLoad) and
    // puts the player back into field01 at the tablet with full HP and the flags as they were at the save.
    [Fact]
    public void ContinueAfterGameOverTakesTheMemorySaveBack()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300", "place=Save/HolyTablet@-100,120" });
        L2System sys = Object.FindObjectOfType<L2System>();
        sys.setFlagData("02Items", "Holy Grail", 1);
        sys.setFlagData("00system", "HollyA0", 1);
        sys.setFlagData(3, 40, 3);
        GameHost.Run(new[] { "Left:25", "2" });
        Assert.True(sys.isMemSave());
        sys.setFlagData(3, 40, 9);
        GameHost.Run(new[] { "place=Player2/DeadlyArea@60,110", "2", "Right:60", "300" });
        Assert.Equal(NewPlayer.PLAYER_MST.DEAD, sys.getPlayer().getSta());
        Assert.Contains("GAME OVER", GameHost.Report());
        GameHost.Run(new[] { "Z", "200" });
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        NewPlayer player = sys.getPlayer();
        Assert.Equal(-100f, player.transform.position.x, 3);
        Assert.NotEqual(NewPlayer.PLAYER_MST.DEAD, player.getSta());
        Assert.Equal(32, sys.getPlayerHP()); // full: 32 display units of 3200
        short v = -1;
        Assert.True(sys.getFlag(3, 40, ref v));
        Assert.Equal(3, v);
    }
}
