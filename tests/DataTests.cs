using GarvoZa;
using L2Base;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    static L2System StartedSystem()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "300" });
        return GameObject.Find("GameSystem").GetComponent<L2System>();
    }

    // Job: a flag is read by sheet and name, written and read back through L2System.
    [Fact]
    public void FlagIsWrittenAndReadBackBySheetAndName()
    {
        L2System sys = StartedSystem();
        short value = -1;
        Assert.True(sys.getFlag("00system", "guardians", ref value));
        Assert.Equal(0, value);
        Assert.True(sys.setFlagData("00system", "guardians", 3));
        Assert.True(sys.getFlag("00system", "guardians", ref value));
        Assert.Equal(3, value);
        // A name the sheet lacks is refused and leaves the value as it was; an unknown sheet name writes to "00system".
        Assert.False(sys.getFlag("00system", "noSuchFlag", ref value));
        Assert.Equal(3, value);
        Assert.True(sys.setFlagData("noSuchSheet", "guardians", 5));
        Assert.True(sys.getFlag(sys.SeetNametoNo("00system"), "guardians", ref value));
        Assert.Equal(5, value);
    }

    // Job: a text of the system database is shown through L2System.getMojiText; an unknown id shows the error text.
    [Fact]
    public void SystemTextIsLookedUpBySheetAndId()
    {
        L2System sys = StartedSystem();
        Assert.Equal("Start", sys.getMojiText(false, "menu", "titleStart", mojiScriptType.system));
        Assert.Equal("<color=#ffffffff>Start</color>", sys.getMojiText(true, "menu", "titleStart", mojiScriptType.system));
        Assert.StartsWith("DATA Err", sys.getMojiText(false, "menu", "noSuchId", mojiScriptType.system));
    }
}
