using System.Text;
using UnityEngine;
public static partial class GameHost
{
    public static string DebugFlags()
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        StringBuilder sb = new StringBuilder();
        foreach (L2Base.SYSTEMFLAG f in System.Enum.GetValues(typeof(L2Base.SYSTEMFLAG)))
            if (sys.getSysFlag(f) != 0) sb.Append(f + " ");
        return sb.ToString();
    }
}
