// The title's part of the host: what the title menu shows a player besides its texts (the item the cursor is on, the
// greyed-out items, a quit), and waits in real time for what the code times by the clock (the title's idle demo).
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static partial class GameHost
{
    static readonly string[] TitleItems = { "TextStart", "TextContinue", "TextLoad", "TextOption", "TextBook", "TextExit", "TextSystem" };

    // The title draws the item under the cursor pulsing between white and red; items with nothing behind them are drawn
    // at half grey. The cursor's item is the one the Title script has selected (its state, as the player sees it pulse).
    static void ReportTitle(StringBuilder sb)
    {
        if (Application.quitRequested) sb.AppendLine("quit: the game asked to end (Application.Quit)");
        Title title = Object.FindObjectOfType<Title>();
        if (title == null) return;
        object swi = typeof(Title).GetField("swi", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(title);
        sb.AppendLine("title cursor: " + swi);
        string[] grey = TitleItems.Select(n => title.transform.Find(n).GetComponent<TMPro.TextMeshProUGUI>())
            .Where(t => t.enabled && t.color.r == 0.5f).Select(t => t.text).ToArray();
        if (grey.Length > 0) sb.AppendLine("title greyed: " + string.Join(", ", grey));
    }

    // A key script token "<n>s" waits n seconds of real time, running frames at 60 a second as the engine would: what
    // the code times with the clock (the title's 60 s idle demo) happens as on a real screen.
    static bool WaitSeconds(string token)
    {
        int seconds;
        if (!token.EndsWith("s") || !int.TryParse(token.Substring(0, token.Length - 1), out seconds)) return false;
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= seconds * 60 && !Application.quitRequested; frame++)
        {
            Host.Frame();
            int due = frame * 1000 / 60 - (int)clock.ElapsedMilliseconds;
            if (due > 0) Thread.Sleep(due);
        }
        return true;
    }
}
