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
}
