using L2Base;
using UnityEngine;
using Xunit;

public class SnapTests : GameTest
{
    // New game into field01, the Snapshots software owned; then the menu opens, the App page installs it (its cursor
    // starts on it) and S slides to the Snap page, which takes its snapshot as it comes in.
    static L2System SnapPage(params string[] before)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300", "item=Snapshots" });
        GameHost.Run(before);
        GameHost.Run(new[] { "F2", "120", "S", "40", "Z", "20", "S", "40" });
        return Object.FindObjectOfType<L2System>();
    }

    // Job (empty page): with no snapshot target in the camera the page shows NoContents and keeps no record.
    [Fact]
    public void WithNoTargetInViewTheSnapPageShowsNoContents()
    {
        L2System sys = SnapPage();
        string report = GameHost.Report();
        Assert.Contains("menu: open, page snap", report);
        Assert.Contains("snap: no contents", report);
        Assert.Equal(0, sys.getNowBunsyouemonNum());
    }

    // Job (after a snapshot): a SnapShotTargetScript in view gives its text, kept as a snapshot record (id 3); the
    // page closes on X, and taken again it shows the same snapshot as already there, with no second record.
    [Fact]
    public void ATargetInViewIsShownAndRecordedOnceThenSameContents()
    {
        L2System sys = SnapPage("place=Snap/SnapTarget@0,100");
        string report = GameHost.Report();
        Assert.Contains("text ContentsText: <color=#ffffffff>Words seen in a snapshot (snap01).</color>", report);
        Assert.Contains("snap: contents\n", report.Replace("\r", ""));
        int no = sys.getStartBunsyouemon();
        Assert.True(sys.getBunsyouemon(ref no, out L2Menu.BUNSYOEMON bun));
        Assert.Equal((3, "tablet00", "snap01"), (bun.id, bun.main_sheet, bun.main_id));
        GameHost.Run(new[] { "X", "80" });
        Assert.DoesNotContain("menu:", GameHost.Report());
        GameHost.Run(new[] { "F2", "120", "S", "40", "S", "40" });
        Assert.Contains("snap: contents, same", GameHost.Report());
        Assert.Equal(1, sys.getNowBunsyouemonNum());
    }

    // Rule: a target only partly inside the camera rectangle is not taken (both corners must be in view).
    [Fact]
    public void ATargetHalfOutOfViewIsNotTaken()
    {
        SnapPage("place=Snap/SnapTarget@320,100");
        Assert.Contains("snap: no contents", GameHost.Report());
    }
}
