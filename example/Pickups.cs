// The host's part for the field's flag objects, pickups, game over and the debug core in the field: the report of what
// they change (item pop-ups over the player, xelputter messages stored, the screen shaking, the game over menu).
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    static void ReportPickups(StringBuilder sb)
    {
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null || sys.getPlayer() == null) return;
        // Pop-ups: the icon (drops sheet from 10 on, by PopUpType) and the digits (drops 0..9) they show.
        foreach (ItemPopUpScript pop in sys.getPlayer().GetComponentsInChildren<ItemPopUpScript>(true))
        {
            if (pop.isWaiting() || !pop.itemSymbol.enabled) continue;
            string digits = string.Concat(new[] { pop.val100, pop.Val10, pop.Val1 }.Where(r => r.enabled && r.sprite != null)
                .Select(r => r.sprite.name.Substring(r.sprite.name.LastIndexOf('_') + 1)));
            int icon = int.Parse(pop.itemSymbol.sprite.name.Substring(pop.itemSymbol.sprite.name.LastIndexOf('_') + 1)) - 10;
            sb.AppendLine("popup " + (ItemPopUpController.PopUpType)icon + ": " + digits);
        }
        if (sys.getXeleptterStuckCount() > 0) sb.AppendLine("xelputter: " + sys.getXeleptterStuckCount() + " stored");
        if (sys.getL2SystemCore().screenController.isScreenShaking()) sb.AppendLine("screen: shaking");
    }
}
