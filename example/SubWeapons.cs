// The player's second host part: the report of what the status bar shows, the sub weapons in flight and the ammo
// (`item=Shuriken` in a key script, example/Menus.cs, owns the shuriken with its first ammo).
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    // The status bar (weapon icons, sub weapon count digits, use item icon), the sub weapon ammo and the thrown weapons.
    static void ReportSubWeapons(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        if (sys == null || sys.getPlayer() == null) return;
        short pepper = 0;
        sys.getFlag(0, "Pepper-b", ref pepper);
        sb.AppendLine("sub ammo: " + sys.getSubWeaponNum(sys.getSubWeaponBullet()) + ", Pepper-b " + pepper);
        GameObject bar = GameObject.Find("statusCanvas");
        if (bar != null && bar.activeInHierarchy)
        {
            Transform items = bar.transform.Find("status_Item base");
            string Icon(string path) { SpriteRenderer r = items.Find(path).GetComponent<SpriteRenderer>(); return r.enabled && r.sprite != null ? r.sprite.name : "-"; }
            Transform count = items.Find("status_sub Base");
            string digits = count.gameObject.activeInHierarchy
                ? string.Concat(count.GetComponentsInChildren<SpriteRenderer>().Where(r => r.enabled && r.sprite != null).Select(r => r.sprite.name.Replace("number_10", "/").Replace("number_", "")))
                : "";
            string use = string.Join(",", items.Find("status_item").GetComponentsInChildren<SpriteRenderer>().Where(r => r.enabled).Select(r => r.name));
            sb.AppendLine("status bar: main " + Icon("status_weapon") + ", sub " + Icon("status_subweapon") + " " + digits + ", use " + (use == "" ? "-" : use));
        }
        GameObject gameOver = GameObject.Find("GameoverCanvas(Clone)");
        if (gameOver != null && gameOver.activeInHierarchy)
        {
            TMPro.TMP_Text cont = gameOver.transform.Find("GameOverAnime/texts/continueText").GetComponent<TMPro.TMP_Text>();
            sb.AppendLine("game over: " + (cont.color == new Color(0.5f, 0.5f, 0.5f, 1f) ? "continue greyed (no memory save)" : "continue offered"));
        }
        foreach (SubWeaponBase w in Object.FindObjectsOfType<SubWeaponBase>())
            sb.AppendLine("thrown " + w.name + ": x " + w.transform.position.x.ToString("0.#") + ", y " + w.transform.position.y.ToString("0.#"));
    }
}
