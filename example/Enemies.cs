// The enemies' host part: field scenes are not written, so the host places the enemies, gimmicks and pickups that a
// field would hold (`place=<Class>@x,y` takes Resources/Enemies/<Class> when no prefab has that path), and reports the
// characters that act in the field and the items on the ground.
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using L2MobTask;

public static partial class GameHost
{
    // The folder of the enemies', gimmicks' and pickups' plainest prefabs, one for each MoveCharacterBase class of src/.
    public const string EnemyFolder = "Enemies/";

    static GameObject LoadPlaceable(string prefabPath)
    {
        return Resources.Load<GameObject>(prefabPath) ?? Resources.Load<GameObject>(EnemyFolder + prefabPath);
    }

    // The system scene's drop item generator (under SystemMain) with the coin, soul, weight, ammunition and chip prefabs
    // that DropItemSettingScript and the chests drop.
    static void AddDropItemGenerator(Transform systemMain)
    {
        GameObject prefab = Resources.Load<GameObject>(EnemyFolder + "DropItemGenerator");
        GameObject go = Object.Instantiate(prefab, systemMain, false);
        go.name = prefab.name;
    }

    static readonly FieldInfo stateField = typeof(MoveCharacterBase).GetField("fz", BindingFlags.NonPublic | BindingFlags.Instance);

    // The state number of a character's own state machine (its fz).
    public static int EnemyState(MoveCharacterBase character)
    {
        return (int)stateField.GetValue(character);
    }

    // Each placed character that acts (its class, position, state and HP), then the items lying in the field.
    static void ReportEnemies(StringBuilder sb)
    {
        foreach (GroundCharacter c in Object.FindObjectsOfType<GroundCharacter>())
        {
            if (c is AbstractItemBase || c.transform.parent == null) continue;
            if (c.GetComponentInParent<NewPlayer>() != null) continue;
            Vector3 p = c.transform.position;
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "enemy {0}: x {1:0.##}, y {2:0.##}, state {3}, HP {4}{5}",
                c.GetType().Name, p.x, p.y, EnemyState(c), c.NowHitPoint, (c._EventActiveFlag & 8) != 0 ? " (dead)" : ""));
        }
        foreach (AbstractItemBase item in Object.FindObjectsOfType<AbstractItemBase>())
        {
            Vector3 p = item.transform.position;
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "item {0} {1}: x {2:0.##}, y {3:0.##}",
                item.GetType().Name, item.itemValue, p.x, p.y));
        }
    }
}
