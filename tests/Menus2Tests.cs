using System;
using L2Base;
using L2Menu;
using UnityEngine;
using Xunit;

public class Menus2Tests : GameTest
{
    // New game into field01 (Z on "Start"), then a key script in the field.
    static L2System Field(params string[] keys)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        GameHost.Run(keys);
        return UnityEngine.Object.FindObjectOfType<L2System>();
    }

    // Opens the menu, installs the one software owned (the App page's cursor starts on it) and slides to its page.
    static string[] OpenPage(params string[] before)
    {
        return Then(before, "F2", "120", "S", "40", "Z", "20", "S", "40");
    }

    // Job (mantra): the Mantra page shows the rows of the mantras learned (flag 02Items/MantraN: 1 learned, 2 with
    // its second meaning), Z checks the row under the cursor and down skips the rows not learned; the checks are
    // kept as the mantra bits (L2System.setMantraEq).
    [Fact]
    public void TheMantraPageShowsTheLearnedMantrasAndZChecksThem()
    {
        L2System sys = Field(OpenPage("item=Mantra", "flag=02Items/Mantra1=1", "flag=02Items/Mantra3=2"));
        GameHost.Run(new[] { "40" });
        Assert.Contains("mantras: 1, 3 meaning", GameHost.Report());
        GameHost.Run(new[] { "Z", "10", "Down", "5", "Z", "10" });
        Assert.Contains("mantras: 1 checked, 3 meaning checked", GameHost.Report());
        Assert.Equal(1 | 4, sys.getMantraEq());
        GameHost.Run(new[] { "Z", "10" });
        Assert.Equal(1, sys.getMantraEq());
    }

    // Rule: with no mantra learned the page shows no row and no cursor, and Z checks nothing it can't show.
    [Fact]
    public void WithNoMantraLearnedThePageShowsNoCursor()
    {
        Field(OpenPage("item=Mantra"));
        GameHost.Run(new[] { "40" });
        Assert.Contains("mantras: none, no cursor", GameHost.Report());
    }

    // Job (musica): the Music page lists the tracks of the "Music" text sheet (each row's script names its track
    // with [@meta,data,N]); down and Z plays the second track on its music player and shows its title.
    [Fact]
    public void TheMusicPageListsTheTracksAndZPlaysTheOneUnderTheCursor()
    {
        Field(OpenPage("item=Enga Musica"));
        GameHost.Run(new[] { "40" });
        Assert.Contains("text ListText: 01:First track\n02:Second track\n03:Third track", GameHost.Report().Replace("\r", ""));
        GameHost.Run(new[] { "Down", "5", "Z", "30" });
        string report = GameHost.Report();
        Assert.Contains("text MusicTitle: 02:Second track", report);
        Assert.Contains("music 2: bgm02", GameHost.SoundReport());
    }

    // Rule: in the order mode a track that has ended (bgm02 does not loop; a clip is one second long) is followed
    // by the next one of the list.
    [Fact]
    public void WhenATrackEndsTheNextOneOfTheListPlays()
    {
        Field(OpenPage("item=Enga Musica"));
        GameHost.Run(new[] { "40", "Down", "5", "Z", "30", "90" });
        string report = GameHost.Report();
        Assert.Contains("text MusicTitle: 03:Third track", report);
        Assert.Contains("music 3: bgm03", GameHost.SoundReport());
    }

    // Rule: in the order mode a looping track (bgm01 loops) counts its loops and, having played through, is followed
    // by the next one of the list.
    [Fact]
    public void ALoopingTrackIsFollowedByTheNextOneOnceItHasPlayedThrough()
    {
        Field(OpenPage("item=Enga Musica"));
        GameHost.Run(new[] { "40", "Z", "30", "140" });
        Assert.Contains("text MusicTitle: 02:Second track", GameHost.Report());
        Assert.Contains("music 2: bgm02", GameHost.SoundReport());
    }

    // Job (report): the Report page lists as many reports as flag 00system/report-b counts; Z opens the one under
    // the cursor (menuTexts reportTextN) and X goes back to the list.
    [Fact]
    public void TheReportPageListsTheReportsReceivedAndZOpensOne()
    {
        Field(OpenPage("item=Research", "flag=00system/report-b=2"));
        GameHost.Run(new[] { "40" });
        string report = GameHost.Report();
        Assert.Contains("text ReportListN1: Report 2", report);
        Assert.DoesNotContain("ReportListN2", report);
        GameHost.Run(new[] { "Down", "5", "Z", "20" });
        Assert.Contains("text tmpro_s: Report 2.", GameHost.Report());
        GameHost.Run(new[] { "X", "20" });
        Assert.Contains("text ReportListN1: Report 2", GameHost.Report());
    }

    // Job (skull): the Skull page lists as many skulls as flag 00system/Crystal-b counts; Z opens one with its
    // header and text (menuTexts skullListN, skullTextN).
    [Fact]
    public void TheSkullPageListsTheSkullsAndZOpensOne()
    {
        Field(OpenPage("item=Skull", "flag=00system/Crystal-b=3"));
        GameHost.Run(new[] { "40" });
        Assert.Contains("text Text: Skull 3", GameHost.Report());
        GameHost.Run(new[] { "Down", "5", "Z", "20" });
        string report = GameHost.Report();
        Assert.Contains("text HeaderText: Skull 2", report);
        Assert.Contains("text PanelText: What skull 2 says.", report);
    }

    // Job (book): the Book page lists, per area, the entries whose 20book flag is set (the rest as "????", found but
    // unread in cyan); Z opens the entry under the cursor with its text from the monster library and marks it read.
    [Fact]
    public void TheBookPageListsTheEntriesFoundAndZOpensOneAndMarksItRead()
    {
        L2System sys = Field(OpenPage("item=R Book", "flag=20book/enemyC0=1", "flag=20book/enemyC3=1"));
        GameHost.Run(new[] { "40" });
        string report = GameHost.Report();
        Assert.Contains("text FieldName: Records of 01field00", report);
        Assert.Contains("text ListText: <color=#00ffffff>001:Entry f00-1\n<color=#00ffffff>002:Entry f00-2\n<color=#00ffffff>  ????", report.Replace("\r", ""));
        GameHost.Run(new[] { "Down", "5", "Z", "30" });
        report = GameHost.Report();
        Assert.Contains("text HeaderText: 002:Entry f00-2", report);
        Assert.Contains("text PanelText: Notes for f00-t2", report);
        short read = 0;
        sys.getFlag("20book", "enemyC3", ref read);
        Assert.Equal(2, read);
    }

    static readonly string[] ConfigPage = { "F2", "120", "S", "40", "S", "40" };

    static string[] Then(string[] first, params string[] more)
    {
        string[] all = new string[first.Length + more.Length];
        first.CopyTo(all, 0);
        more.CopyTo(all, first.Length);
        return all;
    }

    // Job (config, key remap): on the Config page Z opens the key list, Z on its first row (the whip) waits for a key,
    // Q binds it; up to "apply", Z and yes saves it to keyconfig.xml; back in the field Q swings the whip and X
    // no longer does.
    [Fact]
    public void AKeyRemappedOnTheConfigPageIsUsedInTheField()
    {
        L2System sys = Field(Then(ConfigPage, "Z", "10", "Z", "10", "Q", "10", "Up", "5", "Up", "5", "Z", "10", "Left", "5", "Z", "10"));
        Assert.Contains("<keycode1>Q</keycode1>", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "Config", "keyconfig.xml")));
        GameHost.Run(new[] { "X", "20", "X", "80", "X", "3" });
        Assert.Equal(OPENMENU.close, sys.isOpenMenu());
        Assert.DoesNotContain("player animation: whipR", GameHost.Report());
        GameHost.Run(new[] { "20", "Q", "3" });
        Assert.Contains("player animation: whipR", GameHost.Report());
    }

    // Job (config, volumes): on the sound row Z, left three times lowers the BGM from 100 to 97 at once (the mixer
    // follows); closing the menu writes it to system2 (byte 13).
    [Fact]
    public void TheBgmVolumeSetOnTheConfigPageIsAppliedAndSavedWhenTheMenuCloses()
    {
        L2System sys = Field(Then(ConfigPage, "Down", "5", "Z", "10", "Left", "5", "Left", "5", "Left", "5", "Z", "10"));
        Assert.Contains("text M_Text6: 97", GameHost.Report());
        Assert.Contains("mixer MusicMasterVolume: -1.8 dB", GameHost.SoundReport());
        GameHost.Run(new[] { "X", "80" });
        Assert.Equal(97, sys.readSystem2Data(13));
    }

    // Job (config, resolution, quality, language): right on each row picks the next value, Z asks, yes applies it.
    [Fact]
    public void ResolutionQualityAndLanguageAreAppliedAfterYes()
    {
        L2System sys = Field(Then(ConfigPage, "Down", "5", "Down", "5", "Right", "5", "Z", "10", "Left", "5", "Z", "10",
            "Down", "5", "Right", "5", "Z", "10", "Left", "5", "Z", "10", "Down", "5", "Right", "5", "Z", "10", "Left", "5", "Z", "10"));
        string report = GameHost.Report();
        Assert.Contains("text M_Text2: con Window 2", report);
        Assert.Contains("text M_Text3: con Quolity 2", report);
        Assert.Contains("text M_Text4: Chinese", report);
        Assert.False(Screen.fullScreen);
        Assert.Equal(960, Screen.width); // the stand-in's screen is narrower than 1920: Window 2 is 960x540 there
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(2, sys.getNowLangageNo());
        GameHost.Run(new[] { "X", "80" });
        Assert.Equal(L2RESOLUTION.res1920x1080, sys.getL2Resolution()); // saved to system2 when the menu closes
    }

    // Rule: "no" in the confirmation keeps the resolution as it was, and leaving the row shows it again.
    [Fact]
    public void NoKeepsTheResolution()
    {
        L2System sys = Field(Then(ConfigPage, "Down", "5", "Down", "5", "Right", "5", "Z", "10", "Right", "5", "Z", "10", "Down", "5"));
        Assert.Contains("text M_Text2: con Window 1", GameHost.Report());
        GameHost.Run(new[] { "X", "80" });
        Assert.Equal(L2RESOLUTION.fullscreen, sys.getL2Resolution());
    }

    // Rule: Z on the resolution row with nothing changed asks nothing, and X still closes the menu.
    [Fact]
    public void ZOnAnUnchangedResolutionLeavesTheMenuFreeToClose()
    {
        L2System sys = Field(Then(ConfigPage, "Down", "5", "Down", "5", "Z", "10", "X", "80"));
        Assert.Equal(OPENMENU.close, sys.isOpenMenu());
    }

    // Job (config, back to title): up to the last row, Z, yes: L2System.menuToTitle fades out and loads the title.
    [Fact]
    public void TheLastConfigRowGoesBackToTheTitle()
    {
        Field(Then(ConfigPage, "Up", "5", "Z", "20"));
        Assert.Contains("text ChoiceMes: <color=#ffffffff>Back to the title?</color>", GameHost.Report());
        GameHost.Run(new[] { "Left", "5", "Z", "200" });
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // Into field02 through the door gate of Resources/Player2 (field01 is a scene with no map of its own).
    static readonly string[] ToField02 = { "place=Player2/AnchorGate@60,100", "2", "Right:20", "5", "Up", "200" };

    // Job (pause map): with G Map installed and field02's map (flag 02Items/Map2) owned, F1 draws the minimap of
    // field02's rooms (one hall, centred in the 9x11 grid) with the player's blinking mark on it.
    [Fact]
    public void ThePauseScreenDrawsTheMapOfTheFieldWithThePlayersMark()
    {
        Field(Then(Then(OpenPage("item=G Map", "flag=02Items/Map2=1"), "X", "80"), Then(ToField02, "F1", "70")));
        string report = GameHost.Report();
        Assert.Contains("scene: field02", report);
        Assert.Contains("pause map: 4,5 base; player 4,5", report);
        Assert.DoesNotContain("MapText", report);
    }

    // Rule: with the map software but without the field's map the pause screen says there is no map.
    [Fact]
    public void WithoutTheFieldsMapThePauseScreenSaysSo()
    {
        Field(Then(Then(OpenPage("item=G Map"), "X", "80"), Then(ToField02, "F1", "70")));
        string report = GameHost.Report();
        Assert.Contains("text MapText: <color=#ffffffff>No map for this area.</color>", report);
        Assert.DoesNotContain("pause map:", report);
    }

    // Job (grail warp): with the Holy Grail and the grail point of field02 (flag 00system/HollyA2) the pause screen's
    // A opens the grail menu (SeihaiMenu) with the point's field name; Z jumps through L2System.setJump to the
    // ShortCuts target of that point (Resources/Jumpkeys: field02, anchor "Door").
    [Fact]
    public void TheGrailWarpsToTheFieldOfTheChosenPoint()
    {
        Field("item=Holy Grail", "flag=00system/HollyA2=1", "F1", "120", "A", "80");
        string report = GameHost.Report();
        Assert.Contains("grail menu: open", report);
        Assert.Contains("text FieldText: Area field02", report);
        GameHost.Run(new[] { "Z", "300" });
        report = GameHost.Report();
        Assert.Contains("scene: field02", report);
        Assert.Contains("player: x 150, y 100, state WALK", report);
    }

    // Rule: without the Holy Grail itself, A on the pause screen opens no grail menu.
    [Fact]
    public void WithoutTheHolyGrailThePauseScreenOpensNoGrailMenu()
    {
        Field("flag=00system/HollyA2=1", "F1", "120", "A", "80", "Z", "100");
        string report = GameHost.Report();
        Assert.DoesNotContain("grail menu", report);
        Assert.Contains("scene: field01", report);
    }

    // Job (Xelputter feed, pop-up notice): a XeleputterSetterScript (Resources/Menus2/XelputterSetter, sheet news01,
    // 10 frames) posts through L2System.setXeleptterData; when its wait runs out the post is stored and, with the
    // Xelputter (installed on pickup) in the set, the floating notice (PopUpDialog, popDialog0) pops up. On the pause
    // screen S slides the Xelputter in: the post with its time, its poster (index sheet) and its text.
    [Fact]
    public void APostReachesTheXelputterWithANoticeAndShowsOnThePauseScreen()
    {
        Field("item=Xelputter", "place=Menus2/XelputterSetter@0,0", "15");
        string report = GameHost.Report();
        Assert.Contains("xelputter posts: 1", report);
        Assert.Contains("text Text: <color=#ffffffff>You found something.</color>", report);
        GameHost.Run(new[] { "45", "F1", "120", "S", "60" });
        report = GameHost.Report();
        Assert.Contains("text NameText: <color=#ffffffff>A guide</color>", report);
        Assert.Contains("text MainText: <color=#ffffffff>A ladder stands in the east room.</color>", report);
        Assert.Contains("text StampText: 00:00:05", report);
    }

    // Rule: the Xelputter slid in with no post and the pause closed (X) is put back aside: after a grail round trip
    // (A, then S back to the pause screen) it is still aside.
    [Fact]
    public void AnEmptyXelputterLeftOpenIsPutBackAsideWhenThePauseCloses()
    {
        Field("item=Xelputter", "item=Holy Grail", "flag=00system/HollyA2=1", "F1", "120", "S", "60", "X", "80",
            "F1", "120", "A", "80", "S", "80");
        Assert.Equal(540f, UnityEngine.Object.FindObjectOfType<XelputterController>().Xel_Plane.transform.localPosition.x);
    }

    // Rule: without the Xelputter the post is stored all the same, but no notice pops up.
    [Fact]
    public void WithoutTheXelputterAPostGivesNoNotice()
    {
        Field("place=Menus2/XelputterSetter@0,0", "15");
        string report = GameHost.Report();
        Assert.Contains("xelputter posts: 1", report);
        Assert.DoesNotContain("You found something.", report);
    }

    // Job (banners): a SubTitleScript (Resources/Menus2/FieldName, BossName) shows the field's name banner
    // (FieldeNameObject, mapname sheet "field") and a boss's name banner (BossNameObject, the monster library entry of
    // its book index); both go away again.
    [Fact]
    public void FieldAndBossNameBannersShowTheirNamesAndGoAway()
    {
        Field("place=Menus2/FieldName@0,0", "10");
        Assert.Contains("text fieldNameSub: Area field01", GameHost.Report());
        GameHost.Run(new[] { "120" });
        Assert.DoesNotContain("fieldNameSub", GameHost.Report());
        GameHost.Run(new[] { "place=Menus2/BossName@0,0", "10" });
        Assert.Contains("text bossName: Entry f00-1", GameHost.Report());
        GameHost.Run(new[] { "200" });
        Assert.DoesNotContain("bossName", GameHost.Report());
    }

    // Job (status bar): the HP bar is drawn to scale (32 of 352 units) and shrinks with a hit of 8; coins and EXP
    // picked up (Gold, Soul) show on the coin counter and the EXP bar.
    [Fact]
    public void TheStatusBarDrawsHpExpAndCoins()
    {
        Field("2");
        Assert.Contains("status: HP bar 0.091, EXP bar 0, coins 000", GameHost.Report());
        GameHost.Run(new[] { "item=Gold*50", "item=Soul*30", "place=Player2/DamageArea@60,110", "2", "Right:20", "60" });
        string report = GameHost.Report();
        Assert.Contains("HP 24/3200", report);
        Assert.Contains("status: HP bar 0.068, EXP bar 0.06, coins 050", report);
    }
}
