// The save part of the host: the play time a save slot shows (and a load brings back), printed once a game runs.
// The holy tablet (Resources/Save/HolyTablet: ScanSymbolScript with HolyTabretScript) goes into a field with
// `place=Save/HolyTablet@x,y`; Up inside its area opens the save menu, and with the Holy Grail it memory-saves.
using System.Text;
using L2Base;
using UnityEngine;

public static partial class GameHost
{
    static void ReportSave(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null || sys.getPlayer() == null) return;
        PLAYTIMES t = sys.getPlayTImes();
        sb.AppendLine("play time: " + t.playtime_h.ToString("000") + ":" + t.playtime_m.ToString("00") + ":" + t.playtime_s.ToString("00"));
    }
}
