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

// The script interpreter (GarvoZa.MojiScript) through L2System.runScriptLine, as the shop, talk and tablet scripts
// reach it: a line is a run of [@command,arg,...] items; a jump ends the line and names the next row.
public class MojiScriptTests : GameTest
{
    static L2System Title()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "420" });
        return GameObject.Find("GameSystem").GetComponent<L2System>();
    }

    // Runs one line; returns whether it jumped, and the next sheet/id through next.
    static bool Line(L2System sys, string line, out string next)
    {
        string sheet = "s0", id = "i0";
        bool jumped = sys.runScriptLine(line, 0, 0, ref sheet, ref id);
        next = sheet + "/" + id;
        return jumped;
    }

    // iff jumps when the flag compares true (=, &gt;, &lt;), runs on otherwise; an unknown operator or an unreadable
    // flag never jumps; a jump ends the line, so what follows it does not run.
    [Fact]
    public void IffJumpsOnTheComparisonAndEndsTheLine()
    {
        L2System sys = Title();
        sys.setFlagData(3, 20, 5);
        string next;
        Assert.True(Line(sys, "[@iff,3,20,=,5,talk00,a]", out next));
        Assert.Equal("talk00/a", next);
        Assert.True(Line(sys, "[@iff,3,20,&gt;,4,talk00,b]", out next));
        Assert.Equal("talk00/b", next);
        Assert.True(Line(sys, "[@iff,3,20,&lt;,6,talk00,c]", out next));
        Assert.False(Line(sys, "[@iff,3,20,&lt;,5,talk00,c]", out next));
        Assert.Equal("s0/i0", next);
        Assert.False(Line(sys, "[@iff,3,20,>,4,talk00,d]", out next)); // only the entity form is an operator
        Assert.False(Line(sys, "[@iff,3,9999,=,0,talk00,e]", out next)); // no such flag

        Assert.True(Line(sys, "[@iff,3,20,=,5,talk00,f][@setfd,3,21,=,7]", out next));
        Assert.Equal(0, Flag(sys, 3, 21));
        Assert.True(Line(sys, "[@iff,3,20,=,0,talk00,g][@setfd,3,21,=,7][@iff,3,21,=,7,talk00,h]", out next));
        Assert.Equal("talk00/h", next);
    }

    // The other jumps: iseq on an equipped item, isi on a held item, ifg on the coins.
    [Fact]
    public void IseqIsiAndIfgJumpOnEquipmentItemsAndCoins()
    {
        L2System sys = Title();
        string next;
        Assert.False(Line(sys, "[@iseq,Lamp,talk00,eq]", out next));
        Assert.False(Line(sys, "[@isi,Lamp,talk00,have]", out next));
        sys.setItem("Lamp", 1);
        Assert.True(Line(sys, "[@isi,Lamp,talk00,have]", out next));
        Assert.Equal("talk00/have", next);
        sys.equipItem("Lamp");
        Assert.True(Line(sys, "[@iseq,Lamp,talk00,eq]", out next));
        Assert.Equal("talk00/eq", next);

        sys.setItem("Gold", 50);
        Assert.True(Line(sys, "[@ifg,&gt;,49,shop00,rich]", out next));
        Assert.False(Line(sys, "[@ifg,&gt;,50,shop00,rich]", out next));
    }

    // setf reckons from the flag's value now (+, -, =) and queues the result: the flag changes when the queue runs,
    // and a flag queued twice keeps its first value; setfd writes at once. A talk's first pass skips setf.
    [Fact]
    public void SetfQueuesUntilTheQueueRunsAndSetfdWritesAtOnce()
    {
        L2System sys = Title();
        string next;
        sys.setFlagData(3, 30, 10);
        Line(sys, "[@setf,3,30,+,5][@setf,3,31,-,2][@setf,3,32,=,9]", out next);
        Assert.Equal(10, Flag(sys, 3, 30));
        Assert.Equal(0, Flag(sys, 3, 32));
        sys.runToMojiScFlagQ();
        Assert.Equal(15, Flag(sys, 3, 30));
        Assert.Equal(-2, Flag(sys, 3, 31));
        Assert.Equal(9, Flag(sys, 3, 32));

        Line(sys, "[@setf,3,33,=,1][@setf,3,33,=,2]", out next);
        sys.runToMojiScFlagQ();
        Assert.Equal(1, Flag(sys, 3, 33));

        Line(sys, "[@setfd,3,34,+,4][@setfd,3,34,+,4]", out next);
        Assert.Equal(8, Flag(sys, 3, 34));

        string sheet = "s0", id = "i0";
        sys.runScriptLineFirst("[@setfd,3,35,=,1][@iff,3,34,=,8,talk00,x]", 0, 0, ref sheet, ref id);
        Assert.Equal(0, Flag(sys, 3, 35));
        Assert.Equal("x", id);
    }

    // sitm, branch2, branch3, p, exit and out hand their arguments to the callbacks in order; take gives the item at
    // once, or queues it while a storyteller's script runs (KATARIBESCP); a missing number throws.
    [Fact]
    public void CommandsHandTheirArgumentsToTheCallbacksAndTakeGivesOrQueues()
    {
        L2System sys = Title();
        string got = "", next;
        sys.setMojiItemCallBack((tab, name, price, num) => { got += "sitm " + tab + " " + name + " " + (price + 1) + " " + num + ";"; return true; });
        sys.setBranch2CallBack((s, m1, m2, j1, j2) => { got += "b2 " + string.Join(" ", s, m1, m2, j1, j2) + ";"; return true; });
        sys.setBranch3CallBack((s, m1, m2, m3, j1, j2, j3) => { got += "b3 " + string.Join(" ", s, m1, m2, m3, j1, j2, j3) + ";"; return true; });
        sys.setMojiPageCallBack(p => { got += "p " + p + ";"; return true; });
        sys.setMojiExitCallBack(() => { got += "exit;"; return true; });
        sys.setOutCallBack(() => { got += "out;"; return true; });
        sys.setTakeCallBack((item, sheet) => { got += "take " + item + " " + sheet + ";"; return true; });

        Assert.False(Line(sys, "[@sitm,itemText,Lamp,10,2][@branch2,talk00,a1,a2,y,n][@branch3,talk00,a1,a2,a3,j1,j2,j3][@p,t02][@exit][@out]", out next));
        Assert.Equal("sitm itemText Lamp 11 2;b2 talk00 a1 a2 y n;b3 talk00 a1 a2 a3 j1 j2 j3;p t02;exit;out;", got);

        got = "";
        Line(sys, "[@take,Lamp,itemText,1]", out next);
        Assert.Equal("take Lamp itemText;", got);
        Assert.Equal(1, sys.getItemNum("Lamp"));

        sys.setSysFlag(SYSTEMFLAG.KATARIBESCP);
        Line(sys, "[@take,Vessel,itemText,1]", out next);
        sys.delSysFlag(SYSTEMFLAG.KATARIBESCP);
        Assert.Equal(0, sys.getItemNum("Vessel"));
        sys.runToMojiScFlagQ();
        Assert.Equal(1, sys.getItemNum("Vessel"));

        Assert.Throws<System.FormatException>(() => Line(sys, "[@sitm,itemText,Egg]", out next));
    }

    // mojiAnalyze lists the visible text of each colour span once (start, end), as the shop and talk reveal it, then -1.
    [Fact]
    public void MojiAnalyzeListsEachColourSpanOnce()
    {
        L2System sys = Title();
        int[] buf = new int[50];
        sys.mojiAnalyze("<color=#ffffffff>ab</color><color=#ffffffff>cd</color>", ref buf);
        Assert.Equal(new[] { 17, 19, 44, 46, -1 }, buf.Take(5));
    }
}
