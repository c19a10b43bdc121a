// The host's part for shops, storytellers, dialogues and tablets: their gate and symbol objects are prefabs under
// Resources/ShopTalk/ that a key script places into the field (`place=ShopTalk/ShopGate@0,100`); the shop and talk
// canvases are the system scene's ShopUI/TalkUI. The report gains what these jobs change: coins and weights, the items
// held, the event and tablet flags that are set, and the records written.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    static void ReportShopTalk(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null || sys.getPlayer() == null) return;
        sb.AppendLine("coins " + sys.getItemNum("Gold") + ", weights " + sys.getItemNum("Weight"));
        L2Flag.L2FlagSystem flags = sys.getFlagSys();
        List<L2Flag.L2FlagBase> list;
        List<string> items = new List<string>();
        if (flags.getSheetData("02Items", out list) >= 0)
            items.AddRange(list.Where(f => f.flagValue > 0).Select(f => f.flagName));
        if (items.Count > 0) sb.AppendLine("items: " + string.Join(", ", items));
        List<string> set = new List<string>();
        foreach (string sheet in new[] { "03event", "19tablet" })
            if (flags.getSheetData(sheet, out list) >= 0)
                set.AddRange(list.Where(f => f.flagValue != 0).Select(f => sheet + "/" + f.flagName + " " + f.flagValue));
        if (set.Count > 0) sb.AppendLine("flags: " + string.Join(", ", set));
        if (sys.getNowBunsyouemonNum() > 0) sb.AppendLine("records: " + sys.getNowBunsyouemonNum());
    }
}
