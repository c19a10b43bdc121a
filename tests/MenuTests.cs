using System;
using L2Base;
using L2Menu;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    // New game into field01 (Z on "Start"), then a key script in the field.
    static L2System Field(params string[] keys)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        GameHost.Run(keys);
        return UnityEngine.Object.FindObjectOfType<L2System>();
    }

    // Job (menu): F2 opens the menu on the item page once its frame animation ends; S and A slide to the next and
    // previous page of those that are live (item, software, config with no software owned); X closes it.
    [Fact]
    public void F2OpensTheMenuSSlidesThroughItsPagesAndXClosesIt()
    {
        L2System sys = Field("F2", "120");
        Assert.Equal(OPENMENU.open, sys.isOpenMenu());
        Assert.Contains("menu: open, page item", GameHost.Report());
        GameHost.Run(new[] { "S", "40" });
        Assert.Contains("menu: open, page app", GameHost.Report());
        GameHost.Run(new[] { "S", "40" });
        Assert.Contains("menu: open, page config", GameHost.Report());
        GameHost.Run(new[] { "S", "40", "A", "40" });
        Assert.Contains("menu: open, page config", GameHost.Report());
        GameHost.Run(new[] { "X", "80" });
        Assert.Equal(OPENMENU.close, sys.isOpenMenu());
        Assert.Equal(0, sys.checkSysFlag(SYSTEMFLAG.MENUOPEN));
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, sys.getPlayer().getSta());
    }

    // Job (item menu): a picked-up Feather is worn at once; on the item page the cursor on it shows its description,
    // Z takes it off and Z again puts it back on (L2System.equipItem / unEquipItem).
    [Fact]
    public void OnTheItemPageZTakesOffAndPutsOnTheItemUnderTheCursorAndShowsItsText()
    {
        L2System sys = Field("item=Feather", "F2", "120", "Down", "5", "Down", "5", "Down", "5", "Down", "5",
            "Right", "5", "Right", "5", "Right", "5", "Right", "5", "Right", "5", "Right", "5");
        Assert.True(sys.isEquipItem("Feather"));
        Assert.Contains("text menu_text: <color=#ffffffff>A Feather.</color>", GameHost.Report());
        GameHost.Run(new[] { "Z", "10" });
        Assert.False(sys.isEquipItem("Feather"));
        GameHost.Run(new[] { "Z", "10" });
        Assert.True(sys.isEquipItem("Feather"));
    }

    // Rule: an item the player doesn't own can't be worn from the menu.
    [Fact]
    public void AnItemNotOwnedIsNotPutOn()
    {
        L2System sys = Field("F2", "120", "Down", "5", "Down", "5", "Down", "5", "Down", "5",
            "Right", "5", "Right", "5", "Right", "5", "Right", "5", "Right", "5", "Right", "5", "Z", "10");
        Assert.False(sys.isEquipItem("Feather"));
    }

    // Job (software): on the App page Z installs the software under the cursor into the active set within the
    // 1000 memory of the MSX (L2System.setSoftLive); Guild (400) no longer fits beside Research (700) and is
    // refused; up to the set tabs, right to set 1, and there it fits and is worn while set 1 is active.
    // (Guild and Research sit side by side on the second row of the page, under Xelputter.)
    [Fact]
    public void SoftwareGoesIntoTheActiveSetWithinTheMemoryAndWhatDoesNotFitIsRefused()
    {
        L2System sys = Field("item=Xelputter", "item=Guild", "item=Research", "F2", "120", "S", "40",
            "Down", "5", "Right", "5", "Z", "30");
        string report = GameHost.Report();
        Assert.Contains("text menu_text0: 720", report);
        Assert.Contains("soft set 0 (active): Xelputter, Research", report);
        GameHost.Run(new[] { "Left", "5", "Z", "30" });
        Assert.Contains("text menu_text3: <color=#ffffffff>Software: Guild.</color>", GameHost.Report());
        Assert.False(sys.isSoftLive(0, ItemDatabaseSystem.ItemNames.Guild));
        GameHost.Run(new[] { "Up", "5", "Up", "5", "Right", "5", "Down", "5", "Down", "5", "Z", "30", "X", "80" });
        Assert.Equal(1, sys.isNowSoftSet());
        Assert.True(sys.isSoftLive(1, ItemDatabaseSystem.ItemNames.Guild));
        Assert.True(sys.isEquipItem("Guild"));
        Assert.False(sys.isEquipItem("Research"));
    }

    // Rule: Z again on a program while its bar still fills cancels the install: it is taken off again (unEquipItem).
    [Fact]
    public void SoftwareCancelledWhileInstallingIsTakenOffAgain()
    {
        L2System sys = Field("item=Xelputter", "item=Research", "F2", "120", "S", "40", "Down", "5", "Right", "5", "Z");
        Assert.True(sys.isEquipItem("Research"));
        GameHost.Run(new[] { "Z", "30" });
        Assert.Contains("soft set 0 (active): Xelputter\n", GameHost.Report());
        Assert.False(sys.isEquipItem("Research"));
    }

    // Job (records): with TextTrax installed, V at a read tablet opens the record writer (RecordWriteMenu) and Z writes
    // the tablet's text as a record; the Text page (RecordReadMenu) lists it with its place, Z reads it, and right
    // (delete), Z, left (yes), Z deletes it.
    [Fact]
    public void ATabletsTextIsWrittenAsARecordThenReadAndDeletedOnTheTextPage()
    {
        string[] install = { "item=TextTrax", "F2", "120", "S", "40", "Z", "30", "X", "80" };
        Field(install);
        GameHost.Run(new[] { "read=tablet00/t01", "120", "V", "60", "Z", "30", "Z", "30", "X", "60", "F2", "120", "S", "40", "S", "40" });
        string report = GameHost.Report();
        Assert.Contains("menu: open, page text", report);
        Assert.Contains("records: 1", report);
        Assert.Contains("text PlaceText: Area field01:West room Tablet", report);
        GameHost.Run(new[] { "Z", "30" });
        report = GameHost.Report();
        Assert.Contains("text MainText: <color=#ffffffff>Words carved in stone (t01).</color>", report);
        Assert.DoesNotContain("PlaceText", report);
        GameHost.Run(new[] { "Z", "30", "Right", "5", "Z", "30", "Left", "5", "Z", "30" });
        Assert.DoesNotContain("records:", GameHost.Report());
    }

    // Rule: on the Text page with no record, Z opens nothing and X still closes the menu.
    [Fact]
    public void WithNoRecordZOnTheTextPageLeavesCancelFree()
    {
        L2System sys = Field("item=TextTrax", "F2", "120", "S", "40", "Z", "30", "X", "80", "F2", "120", "S", "40", "S", "40", "Z", "10", "X", "80");
        Assert.Equal(OPENMENU.close, sys.isOpenMenu());
    }

    // Rule: when a record lies outside the list (a write after a sort), the repacking a load runs links it in once,
    // after the last one, so that deleting it leaves the others.
    [Fact]
    public void RepackingLinksAStrayRecordOnceAtTheEnd()
    {
        L2System sys = Field("2");
        BUNSYOEMON rec = new BUNSYOEMON(10) { id = 1 };
        sys.setBunsyouData(ref rec);
        sys.writeBunsyouemon();
        sys.writeBunsyouemon();
        sys.setBunsyouemonSort(BUNSYOUSORT.timedown);
        sys.writeBunsyouemon();
        Assert.True(sys.salvageBunsyou());
        sys.delBunsyouemon(sys.getEndBunsyouemon());
        Assert.Equal(2, sys.getNowBunsyouemonNum());
    }

    // Rule: without TextTrax, V at a tablet writes nothing.
    [Fact]
    public void WithoutTextTraxATabletCannotBeTranscribed()
    {
        Field("read=tablet00/t01", "120", "V", "60", "Z", "30");
        string report = GameHost.Report();
        Assert.DoesNotContain("records:", report);
        Assert.DoesNotContain("text OpenText: Write", report);
    }

    // Job (pause): F1 opens the pause screen (L2Menu.PauseMenu) with the field's name; X closes it and the player
    // walks again.
    [Fact]
    public void F1OpensThePauseScreenWithTheFieldNameAndXClosesIt()
    {
        L2System sys = Field("F1", "120");
        string report = GameHost.Report();
        Assert.Contains("pause: open", report);
        Assert.Contains("text FieldText: Area field01", report);
        GameHost.Run(new[] { "X", "80" });
        Assert.Equal(OPENMENU.close, sys.isOpenPause());
        Assert.Equal(NewPlayer.PLAYER_MST.WALK, sys.getPlayer().getSta());
    }

    // Job (pages): with R Book, Mantra, Research, Enga Musica and Skull installed, S slides through every page they
    // make live, in the tab order, and back round to the item page.
    [Fact]
    public void InstalledSoftwareMakesItsPagesLiveInTheTabOrder()
    {
        Field("item=R Book", "item=Mantra", "item=Research", "item=Enga Musica", "item=Skull", "F2", "120", "S", "40",
            "Z", "20", "Right", "5", "Z", "20", "Down", "5", "Left", "5", "Left", "5", "Left", "5", "Z", "20", "Left", "5", "Z", "20",
            "Down", "5", "Left", "5", "Z", "20");
        foreach (string page in new[] { "mantra", "music", "book", "report", "skull", "config", "item" })
        {
            GameHost.Run(new[] { "S", "40" });
            Assert.Contains("menu: open, page " + page, GameHost.Report());
        }
    }
}
