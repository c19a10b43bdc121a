// The engine stand-in is one static world: tests run one at a time, each on a fresh persistent data folder.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        string dir = Path.Combine(Path.GetTempPath(), "l2test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        UnityEngine.Host.Reset();
    }

    // A run that logged an exception fails the test, unless the test expected it and took it out of the log.
    public void Dispose() => Assert.Empty(UnityEngine.Host.LoggedExceptions);

    protected static short Flag(L2Base.L2System sys, int sheet, int no)
    {
        short v = -1;
        Assert.True(sys.getFlag(sheet, no, ref v));
        return v;
    }
}
