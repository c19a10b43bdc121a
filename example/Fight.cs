// The guardian fights fought with the player's own keys: the report adds the flags a guardian's death and its finisher
// set (00system BossDead 31, BossEnd 32, the guardians count 21, and the sheet-20 GuardianNN flags) once any is set.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    static void ReportFight(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null) return;
        List<string> set = new List<string>();
        List<L2Flag.L2FlagBase> list;
        if (sys.getSheetData(0, out list) >= 0)
            foreach (int no in new[] { 31, 32, 21 })
                if (no < list.Count && list[no].flagValue != 0) set.Add("00system/" + list[no].flagName + " " + list[no].flagValue);
        if (sys.getSheetData(20, out list) >= 0)
            foreach (L2Flag.L2FlagBase f in list)
                if (f.flagValue != 0 && f.flagName.StartsWith("Guardian")) set.Add("20book/" + f.flagName + " " + f.flagValue);
        if (set.Count > 0) sb.AppendLine("guardian flags: " + string.Join(", ", set));
    }
}
