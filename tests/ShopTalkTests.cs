using System.Linq;
using L2Base;
using TMPro;
using UnityEngine;
using Xunit;

// Shops, storytellers, dialogues and tablets in field01 (a new game with the player standing at (0,100)); their gate
// and symbol objects are the prefabs under Resources/ShopTalk/, the scripts they run are the rows of the text
// databases' data halves (shop00, talk00, tablet00, the item database's message00).
public class ShopTalkTests : GameTest
{
    static L2System Sys => GameObject.Find("GameSystem").GetComponent<L2System>();

    static L2System Field(params string[] place)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        foreach (string p in place) GameHost.Run(new[] { "place=" + p });
        GameHost.Run(new[] { "10" });
        return Sys;
    }

    static void Keys(string script) => GameHost.Run(script.Split(' '));

    static string Text(string name) =>
        Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == name).Select(t => t.text).FirstOrDefault()
        ?? Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name == name).Select(t => t.text).FirstOrDefault();

    static short Flag(L2System sys, string sheet, string name)
    {
        short v = -1;
        Assert.True(sys.getFlag(sheet, name, ref v));
        return v;
    }

    // The shop (1) or talk (2) UI: its camera object, the canvas's parent, is active while it is shown.
    static bool Shown(L2System sys, int ui) => sys.getL2SystemCore().getDialogCanvas(ui).transform.parent.gameObject.activeSelf;

    // The storyteller's talk up to its branch: page 1, OK pages on to page 2, which asks yes or no.
    const string ToBranch = "Up 160 Z 80 Z 60";

    // Job: the shop gate (up) opens the shop UI; its script lists three items; buying takes the price from the coins
    // and adds the item, a sold-out line shows "---", a price above the coins is refused, cancel leaves the shop.
    [Fact]
    public void ShopSellsAnItemForItsPriceShowsItSoldOutRefusesShortCoinsAndLets()
    {
        L2System sys = Field("ShopTalk/ShopGate@0,100");
        sys.setItem("Gold", 100); // field01 holds nothing that drops coins
        Keys("Up 150");
        Assert.True(Shown(sys, 1));
        Assert.Equal("<color=#ffffffff>Welcome. Have a look.</color>", Text("TextShopkeeper"));
        Assert.Equal(new[] { "010", "030", "500" }, new[] { Text("Value1"), Text("Value2"), Text("Value3") });
        Assert.Equal("100", Text("Value_g"));

        Keys("Z 20 Z 30"); // item 1, yes
        Assert.Equal(90, sys.getItemNum("Gold"));
        Assert.Equal(1, sys.getItemNum("Lamp"));
        Assert.Equal("---", Text("Value1"));
        Assert.Equal("090", Text("Value_g"));
        Keys("Z 20");
        Assert.Equal("<color=#ffffffff>Item 1 is sold out.</color>", Text("TextShopkeeper"));

        Keys("Up 5 Z 20 Z 30"); // item 3 costs 500
        Assert.Equal("<color=#ffffffff>Not enough coins for item 3.</color>", Text("TextShopkeeper"));
        Assert.Equal(90, sys.getItemNum("Gold"));
        Assert.Equal(0, sys.getItemNum("Egg"));

        Keys("Z 20 Down 5 Z 30"); // item 3 again, no
        Assert.Equal("<color=#ffffffff>Maybe later (item 3).</color>", Text("TextShopkeeper"));
        Keys("X 200");
        Assert.False(Shown(sys, 1));
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.DRAMATEJI));
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.MENUOPEN));
        Assert.NotEqual(NewPlayer.PLAYER_MST.ANIME_MODE, sys.getPlayer().getSta());
    }

    // Job: the storyteller's script pages on, branches (yes), sets its flag and gives its item through the item
    // dialog; both take effect when the talk ends; the next talk follows the flag to another line.
    [Fact]
    public void StorytellerPagesBranchesSetsItsFlagAndGivesItsItem()
    {
        L2System sys = Field("ShopTalk/Storyteller@0,100");
        Keys(ToBranch);
        Assert.Equal("<color=#ffffffff>A story, page 2. Shall I go on?</color>", Text("TextShopkeeper"));
        Assert.Equal("Yes", Text("TextYes"));
        Assert.Equal("No", Text("TextNo"));
        Keys("Z 20 Z 20 Z 20");
        Assert.Equal("<color=#ffffffff>Then take this with you.</color>", Text("TextShopkeeper"));
        Assert.Equal("<color=#ffffffff>A H Scanner.</color>", Text("DialogText"));
        Assert.Equal(0, Flag(sys, "03event", "ev10")); // queued until the talk ends
        Assert.Equal(0, sys.getItemNum("H Scanner"));
        Keys("Z 20 X 250");
        Assert.Equal(1, Flag(sys, "03event", "ev10"));
        Assert.Equal(1, sys.getItemNum("H Scanner"));
        Assert.Equal(L2Hit.USEITEM.USE_SCANA, sys.getUseItem());

        Keys("Up 160");
        Assert.Equal("<color=#ffffffff>I have told you all I know.</color>", Text("TextShopkeeper"));
    }

    // The other way of the branch (down, then OK) runs the other line: no flag, no item.
    [Fact]
    public void StorytellerBranchDownTakesTheOtherLine()
    {
        L2System sys = Field("ShopTalk/Storyteller@0,100");
        Keys(ToBranch + " Down 5 Z 30");
        Assert.Equal("<color=#ffffffff>Another time, then.</color>", Text("TextShopkeeper"));
        Keys("X 250");
        Assert.Equal(0, Flag(sys, "03event", "ev10"));
        Assert.Equal(0, sys.getItemNum("H Scanner"));
    }

    // Job: with the record software live, use (V) at a line's end transcribes the talk into the records.
    [Fact]
    public void StorytellerLineIsTranscribedToTheRecords()
    {
        L2System sys = Field("ShopTalk/Storyteller@0,100");
        sys.setSoftLive(sys.isNowSoftSet(), (int)L2Sys.L2SCCR.SofrLiveFlag.mousemode, true);
        Keys(ToBranch + " Down 5 Z 30 V 30 Z 30"); // a line that ends the talk (no page or branch follows)
        Assert.Equal(1, sys.getNowBunsyouemonNum());
        int no = sys.getStartBunsyouemon();
        L2Menu.BUNSYOEMON rec;
        Assert.True(sys.getBunsyouemon(ref no, out rec));
        Assert.Equal("talk00", rec.main_sheet);
        Assert.Equal("no", rec.kataribe_text[0]);
    }

    // Job: an area dialogue opens the item dialog when the player walks in, once: its flag stops it after.
    [Fact]
    public void AreaDialogueOpensOnceWhenThePlayerWalksIn()
    {
        L2System sys = Field("ShopTalk/AreaDialogue@60,100");
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.ITEMDIALOG));
        Keys("Right:30 20");
        Assert.NotEqual(0, sys.getSysFlag(SYSTEMFLAG.ITEMDIALOG));
        Assert.Equal("<color=#ffffffff>A voice says: this place is old.</color>", Text("DialogText"));
        Assert.Equal(1, Flag(sys, "03event", "ev11"));
        Keys("Z 20");
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.ITEMDIALOG));
        Keys("Left:60 20 Right:60 20");
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.ITEMDIALOG));
    }

    // Job: a flag dialogue opens when its flag comes true, once.
    [Fact]
    public void FlagDialogueOpensOnceWhenItsFlagComesTrue()
    {
        L2System sys = Field("ShopTalk/FlagDialogue@0,100");
        Keys("30");
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.ITEMDIALOG));
        sys.setFlagData(3, 10, 1);
        Keys("5");
        Assert.Equal("<color=#ffffffff>A voice says: the story has been told.</color>", Text("DialogText"));
        Keys("Z 20");
        sys.setFlagData(3, 10, 0);
        Keys("5");
        sys.setFlagData(3, 10, 1);
        Keys("5");
        Assert.Equal(0, sys.getSysFlag(SYSTEMFLAG.ITEMDIALOG));
        Assert.Equal(1, Flag(sys, "03event", "ev12"));
    }

    // Job: the scanner used at a tablet opens the tablet menu with its text, sets its read flag; use transcribes it,
    // cancel closes it.
    [Fact]
    public void ScannedTabletShowsItsTextSetsItsReadFlagAndIsTranscribed()
    {
        L2System sys = Field("ShopTalk/Tablet@60,100");
        sys.setItem("H Scanner", 1);
        sys.setSoftLive(sys.isNowSoftSet(), (int)L2Sys.L2SCCR.SofrLiveFlag.mousemode, true);
        Keys("Right:15 20 V 100");
        Assert.Equal("<color=#ffffffff>Words carved in stone (t01).</color>", Text("TextArea"));
        Assert.Equal(1, Flag(sys, "19tablet", "tablet00"));
        Keys("V 30 Z 30");
        Assert.Equal(1, sys.getNowBunsyouemonNum());
        int no = sys.getStartBunsyouemon();
        L2Menu.BUNSYOEMON rec;
        Assert.True(sys.getBunsyouemon(ref no, out rec));
        Assert.Equal("tablet00", rec.main_sheet);
        Assert.Equal("t01", rec.main_id);
    }
}
