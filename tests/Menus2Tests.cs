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
        string[] keys = new string[before.Length + 7];
        before.CopyTo(keys, 0);
        new[] { "F2", "120", "S", "40", "Z", "20", "S", "40" }.AsSpan(0, 7).CopyTo(keys.AsSpan(before.Length));
        return keys;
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
}
