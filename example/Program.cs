// Entry of the start command: dotnet run --project example -- <key script>
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.DebugBuild = Array.IndexOf(args, "debug") >= 0;
        GameHost.Boot();
        GameHost.Run(args);
        Console.Write(GameHost.Report());
        Console.Write(GameHost.SoundReport());
        return 0;
    }
}
