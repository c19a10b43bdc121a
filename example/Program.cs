// Entry of the start command: dotnet run --project example -- <key script>
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot();
        GameHost.Run(args);
        Console.Write(GameHost.Report());
        return 0;
    }
}
