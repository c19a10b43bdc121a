// The menus' host part: the `item=<id>[*n]` token of a key script, which gives the player an item the way a pickup
// does (L2System.setItem), and the menus' part of the report: which menu, page and pause screen are open.
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    // `item=<id>` or `item=<id>*<n>` gives n (default 1) of an item by its item id (e.g. `item=Feather`,
    // `item=Xelputter`, `item=Gold*50`), as picking it up would.
    // `read=<sheet>/<id>` reads a stone tablet's text (sheet and row of the tablet text database, e.g.
    // `read=tablet00/t01`) as a scanned tablet opens it (L2System.setSekihiMenu); V there transcribes it with TextTrax.
    static bool ItemToken(string token)
    {
        if (token.StartsWith("read="))
        {
            string[] at = token.Substring(5).Split('/');
            L2Base.L2System l2 = Object.FindObjectOfType<L2Base.L2System>();
            l2.setSekihiMenu(true, at[0], at[1], l2.getNowLangage(), 0, 0, null);
            return true;
        }
        if (!token.StartsWith("item=")) return false;
        string[] parts = token.Substring(5).Split('*');
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        sys.setItem(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 1);
        return true;
    }

    static readonly FieldInfo MenuPageField = typeof(L2Menu.MenuSystem).GetField("mob_keep", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo MenuSystemField = typeof(L2Base.L2System).GetField("menusys", BindingFlags.NonPublic | BindingFlags.Instance);

    // The menus' part of the report: the menu's state and the page it shows, the pause screen's state.
    static void ReportMenus(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null || sys.getPlayer() == null) return;
        L2Menu.MenuSystem menus = (L2Menu.MenuSystem)MenuSystemField.GetValue(sys);
        if (sys.isOpenMenu() != L2Menu.OPENMENU.close) sb.AppendLine("menu: " + sys.isOpenMenu() + ", page " + MenuPageField.GetValue(menus));
        if (sys.isOpenPause() != L2Menu.OPENMENU.close) sb.AppendLine("pause: " + sys.isOpenPause());
        StringBuilder equipped = new StringBuilder(); // the equippable items (software included) the player wears
        for (ItemDatabaseSystem.ItemNames n = 0; n < ItemDatabaseSystem.ItemNames.NOTHING; n++)
        {
            ItemData item = L2SystemCore.getItemData(n);
            if (item.isEquipableItem() && sys.isEquipItem(item.getItemId())) equipped.Append(equipped.Length > 0 ? ", " : "").Append(item.getItemId());
        }
        if (equipped.Length > 0) sb.AppendLine("equipped: " + equipped);
        int records = 0; // the transcribed records (BUNSYOEMON), walked along their chain as the record pages do
        for (int no = sys.getStartBunsyouemon(); no != -1; )
        {
            L2Menu.BUNSYOEMON b;
            if (sys.getBunsyouemon(ref no, out b)) records++;
        }
        if (records > 0) sb.AppendLine("records: " + records);
        for (int set = 0; set < 3; set++) // the software sets holding software (L2System.setSoftLive), the active one marked
        {
            bool[] live = sys.getSoftLive(set);
            StringBuilder softs = new StringBuilder();
            for (int i = 0; i < live.Length; i++)
                if (live[i]) softs.Append(softs.Length > 0 ? ", " : "").Append(L2SystemCore.getItemData((ItemDatabaseSystem.ItemNames)(77 + i)).getItemId());
            if (softs.Length > 0)
                sb.AppendLine("soft set " + set + (set == sys.isNowSoftSet() ? " (active)" : "") + ": " + softs);
        }
    }
}
