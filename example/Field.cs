// The field scenes' host part: the names the system scene lists in L2SystemCore.fieldNameList, the objects a field
// scene holds (Resources/Scenes/<field>/: the BGScrollSystemBase with its room setter, views, rooms, layers and
// anchors, the Main Camera with BGScrollCamera, and the layout of box colliders), and the player's part of the report.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class GameHost
{
    // The field scenes this host holds, by L2SystemCore scene number (L2System.StartFieldNo 32 is the new game's first
    // field); the system scene lists every field by the code's own names.
    static readonly Dictionary<int, string> FieldScenes = new Dictionary<int, string>
    {
        { 32, "field01" },
        { 2, "field02" }, // the gate test field (player2)
    };

    // What a field scene holds: the objects the code finds there by name or as Camera.main.
    static readonly string[] FieldObjects = { "BGScrollSystemBase", "Main Camera", "Layout", "BaseBGM" };

    static string[] SceneObjectNames(string scene)
    {
        string[] names;
        if (SceneObjects.TryGetValue(scene, out names)) return names;
        if (BossSceneOwnObjects.TryGetValue(scene, out names)) return names;
        if (BossScenes.ContainsValue(scene)) return BossSceneObjects;
        return FieldScenes.ContainsValue(scene) ? FieldObjects : null;
    }

    // A held key in a key script: "KEY:N" holds KEY for N frames, "KEY1+KEY2:N" holds both (e.g. "Right+Z:20" jumps to
    // the right); the keys are released on the frame after.
    static bool Hold(string token)
    {
        int colon = token.IndexOf(':');
        if (colon < 0) return false;
        KeyCode[] keys = System.Array.ConvertAll(token.Substring(0, colon).Split('+'), ParseKey);
        int frames = int.Parse(token.Substring(colon + 1));
        foreach (KeyCode k in keys) Input.SetKey(k, true);
        for (int i = 0; i < frames && !Application.quitRequested; i++) Host.Frame();
        foreach (KeyCode k in keys) Input.SetKey(k, false);
        Host.Frame();
        return true;
    }

    // The player's part of the report: position, state, HP and equipment, when a player exists.
    static void ReportPlayer(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        NewPlayer player = sys == null ? null : sys.getPlayer();
        if (player == null) return;
        Vector3 p = player.transform.position;
        sb.AppendLine("player: x " + p.x.ToString("0.##") + ", y " + p.y.ToString("0.##") + ", state " + player.getSta()
            + ", HP " + sys.getPlayerHP() + "/" + sys.getPlayerMaxHP());
        L2SystemCore core = sys.getL2SystemCore();
        if (core.ScrollSystem != null && core.ScrollSystem.getCurrentView() != null)
            sb.AppendLine("view: " + core.ScrollSystem.getCurrentView().DebugViewName + ", camera x "
                + core.ScrollSystem.bgCamera.transform.position.x.ToString("0.##"));
        foreach (Script_SpriteStudio_PartsRoot part in player.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>())
            if (part.name.StartsWith("PlayerBody") && part.AnimationCheckPlay() | part.AnimationNo > 0)
                sb.AppendLine("player animation: " + part.ListInformationPlay[part.AnimationNo].Name);
        sb.AppendLine("equipment: main " + sys.getMainWeapon() + ", sub " + sys.getSubWeapon() + " (" + sys.getNowSubWeaponNum() + ")"
            + ", use " + sys.getUseItem());
    }
}
