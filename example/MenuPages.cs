// The host's part for the menu pages that software makes live (Mantra, Musica, Book, Report, Skull) and the other
// screens of the menus: the `flag=<sheet>/<name>=<value>` token of a key script, which sets a flag as a game event
// would (L2System.setFlagData), and the pages' part of the report.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    // `flag=<sheet>/<name>=<value>` sets a flag of the flag database, e.g. `flag=02Items/Mantra1=1` (a mantra learned)
    // or `flag=00system/report-b=2` (two reports received).
    static bool FlagToken(string token)
    {
        if (!token.StartsWith("flag=")) return false;
        string[] at = token.Substring(5).Split('/', 2);
        string[] nv = at[1].Split('=');
        Object.FindObjectOfType<L2Base.L2System>().setFlagData(at[0], nv[0], short.Parse(nv[1]));
        return true;
    }

    // What the menus show that is not a text: the mantra rows shown (with their second meaning) and checked, the pause
    // map, the status bar, the grail menu, the Xelputter posts stored.
    static void ReportMenuPages(StringBuilder sb)
    {
        MantraMenuController mantra = Object.FindObjectOfType<MantraMenuController>();
        if (mantra != null && mantra.gameObject.activeInHierarchy)
        {
            StringBuilder rows = new StringBuilder();
            for (int i = 0; i < mantra.MantraContents.Length; i++)
            {
                if (!mantra.MantraContents[i].gameObject.activeSelf) continue;
                rows.Append(rows.Length > 0 ? ", " : "").Append(i + 1);
                if (mantra.MantraMeaning2[i].gameObject.activeSelf) rows.Append(" meaning");
                if (mantra.MantraCheck[i].gameObject.activeSelf) rows.Append(" checked");
            }
            sb.AppendLine("mantras: " + (rows.Length > 0 ? rows.ToString() : "none") + (mantra.cursol.gameObject.activeSelf ? "" : ", no cursor"));
        }
        ReportPauseMap(sb);
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null || sys.getPlayer() == null) return; // the rest is the field's
        ReportStatusBar(sb);
        if (sys.checkSysFlag(L2Base.SYSTEMFLAG.SEIHAIMON) != 0) sb.AppendLine("grail menu: open");
        if (sys.getXeleptterStuckCount() > 0) sb.AppendLine("xelputter posts: " + sys.getXeleptterStuckCount());
    }

    // The pause screen's minimap: the rooms drawn (column,row of the 9x11 grid, with the base sprite's name) and the
    // player's mark while it shows.
    static void ReportPauseMap(StringBuilder sb)
    {
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.name != "map" || t.parent == null || t.parent.name != "moveobj" || !t.gameObject.activeInHierarchy) continue;
            StringBuilder rooms = new StringBuilder();
            string player = null;
            for (int row = 0; row < t.childCount; row++)
            {
                Transform line = t.GetChild(row);
                for (int col = 0; col < line.childCount; col++)
                {
                    Transform view = line.GetChild(col);
                    UnityEngine.UI.Image image = view.GetComponent<UnityEngine.UI.Image>();
                    if (!view.gameObject.activeSelf || image == null || !image.enabled) continue;
                    rooms.Append(rooms.Length > 0 ? ", " : "").Append(col).Append(',').Append(row)
                        .Append(image.sprite != null ? " " + image.sprite.name : "");
                    Transform mark = view.Find("chc_" + row + "_" + col);
                    if (mark != null && mark.gameObject.activeSelf) player = col + "," + row;
                }
            }
            if (rooms.Length > 0) sb.AppendLine("pause map: " + rooms + (player != null ? "; player " + player : ""));
        }
    }

    // The status bar's gauges and counters as drawn: HP and EXP bar widths (scale), the coin and weight digits, the
    // whether the boss HP gauge is drawn.
    static void ReportStatusBar(StringBuilder sb)
    {
        StatusBarIF bar = Object.FindObjectOfType<StatusBarIF>();
        if (bar == null || !bar.gameObject.activeInHierarchy) return;
        string Digits(SpriteNumberCounter c) => c == null ? "-" : string.Concat(c.GetComponentsInChildren<SpriteRenderer>()
            .Where(r => r.enabled && r.sprite != null).Select(r => r.sprite.name.Replace("number_", "")));
        Transform hp = bar.transform.Find("StatusHP");
        sb.Append("status: HP bar ").Append(hp.Find("status_HP bar").localScale.x.ToString("0.###", CultureInfo.InvariantCulture))
          .Append(", EXP bar ").Append(hp.Find("status_Soul bar").localScale.x.ToString("0.###", CultureInfo.InvariantCulture))
          .Append(", coins ").Append(Digits(bar.goldNum)).Append(", weights ").Append(Digits(bar.weightNum)).AppendLine();
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys.getDrawBossHPFlag()) sb.AppendLine("boss HP gauge: on");
    }
}
