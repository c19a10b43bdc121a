// The host's part for the debug menu in the field and the field gimmicks placed from Resources/Rest/: the `ui=` token
// does what the debug canvas's controls are wired to do in the scene (Unity's persistent listeners: a button's onClick,
// a toggle's onValueChanged, an input field's onEndEdit), and the report of the menu's state.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    // `ui=<path>` clicks a button or flips a toggle of the debug canvas's MenuPanel; `ui=<path>=<text>` types the text
    // into an input field and ends the edit. The path is under MenuPanel, e.g. `ui=ButtonFlag`, `ui=FlagMenu/Flag0/Value=9`.
    static bool UiToken(string token)
    {
        if (!token.StartsWith("ui=")) return false;
        string[] parts = token.Substring(3).Split(new[] { '=' }, 2);
        L2DebugMenuPanel panel = UnityEngine.Object.FindObjectOfType<L2DebugMenuPanel>();
        Transform target = panel == null ? null : panel.transform.Find(parts[0]);
        if (target == null) throw new ArgumentException("no debug menu control " + parts[0]);
        InputField input = target.GetComponent<InputField>();
        Toggle toggle = target.GetComponent<Toggle>();
        if (input != null) input.text = parts.Length > 1 ? parts[1] : "";
        else if (toggle != null) toggle.isOn = !toggle.isOn;
        try { Wired(panel, target, parts[0]); }
        catch (Exception e) { Debug.LogException(e); } // as Unity's event system logs a handler's exception and goes on
        Host.Frame();
        return true;
    }

    // What the debug canvas wires each control to.
    static void Wired(L2DebugMenuPanel panel, Transform control, string path)
    {
        string name = control.name;
        int button = new[] { "ButtonFlag", "ButtonItem", "ButtonHit", "ButtonWarp" }.ToList().IndexOf(name);
        if (button >= 0) { panel.clickSubMenuButton(button); return; }
        L2DebugFlagPanelA flag = control.parent == null ? null : control.parent.GetComponent<L2DebugFlagPanelA>();
        if (flag != null)
        {
            if (name == "Set") flag.setFlagValue();
            else if (name == "Watch") flag.changeWatchToggle(control.GetComponent<Toggle>().isOn);
            return;
        }
        L2DebugFlagMenu flagMenu = control.parent.GetComponent<L2DebugFlagMenu>();
        if (flagMenu != null)
        {
            if (name == "SheetNo") flagMenu.chageSheetNoDirect();
            else if (name == "PageNo") flagMenu.changePageNoDirect();
            return;
        }
        L2DebugItemMenu itemMenu = control.parent.GetComponent<L2DebugItemMenu>();
        if (itemMenu != null) { itemMenu.onItemCheckChanged(Array.IndexOf(itemMenu.tglItems, control.GetComponent<Toggle>())); return; }
        L2DebugHitChkMenu hitMenu = control.parent.GetComponent<L2DebugHitChkMenu>();
        if (hitMenu != null)
        {
            if (name == "Wait") hitMenu.setGameWait();
            else hitMenu.onHitCheckChanged(new[] { "Status", "HitCheck", "FlagWatchCheck", "PandaHp", "Panda" }.ToList().IndexOf(name));
            return;
        }
        L2DebugWarpMenu warpMenu = control.parent.GetComponent<L2DebugWarpMenu>();
        if (warpMenu != null && name == "Go") warpMenu.doDebugWarp();
    }

    // The gimmicks of Resources/Rest/: a ladder shutter's state and ladder block, a barrier's state and collider, whether
    // an object active controller's object is active.
    static void ReportGimmicks(StringBuilder sb)
    {
        foreach (LadderShutterScript s in UnityEngine.Object.FindObjectsOfType<LadderShutterScript>())
            sb.AppendLine("shutter: state " + EnemyState(s) + ", ladder block " + (s.GetComponentInChildren<BoxCollider>().enabled ? "on" : "off")
                + ", animation " + AnimationName(s.GetComponentInChildren<Animator>(), "LadderShutter", "LadderShutterOpen", "LadderShutterClose", "LadderShutterToOpen"));
        foreach (BarrierGenerator b in UnityEngine.Object.FindObjectsOfType<BarrierGenerator>())
        {
            BoxCollider box = b.GetComponentInChildren<BoxCollider>();
            sb.AppendLine("barrier: state " + EnemyState(b) + ", collider " + (box.enabled ? "on, size " + box.size.x + " x " + box.size.y : "off")
                + ", animation " + AnimationName(b.GetComponent<Animator>(), "Barrier_open", "Barrier_close", "Barrier_end"));
        }
        foreach (ObjectActiveController o in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<ObjectActiveController>(true)))
            sb.AppendLine("object " + o.name + ": " + (o.gameObject.activeSelf ? "active" : "inactive"));
    }

    static string AnimationName(Animator animator, params string[] states)
    {
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        return states.FirstOrDefault(info.IsName) ?? "-";
    }

    // The debug menu: open or closed, the sub menus shown (with their input fields), the flag watch panels shown.
    static void ReportDebugMenu(StringBuilder sb)
    {
        ReportGimmicks(sb);
        L2DebugMenuPanel panel = UnityEngine.Object.FindObjectOfType<L2DebugMenuPanel>();
        if (panel == null) return;
        CanvasGroup master = panel.GetComponent<CanvasGroup>();
        sb.AppendLine("debug menu: " + (master.interactable ? "open" : "closed"));
        foreach (AbstractL2DebugSubMenuBase sub in panel.GetComponentsInChildren<AbstractL2DebugSubMenuBase>())
        {
            if (sub.GetComponent<CanvasGroup>().alpha == 0) continue;
            string inputs = string.Join(", ", sub.GetComponentsInChildren<InputField>().Where(i => i.transform.parent == sub.transform)
                .Select(i => i.name + " " + i.text));
            sb.AppendLine("debug " + sub.name + (inputs.Length > 0 ? ": " + inputs : ""));
        }
        L2DebugFlagWatch watch = panel.GetComponentInChildren<L2DebugFlagWatch>();
        if (watch != null && watch.isOpen)
            foreach (L2DebugFlagPanelB p in watch.GetComponentsInChildren<L2DebugFlagPanelB>())
                sb.AppendLine("watch " + p.txtSheetName.text + "/" + p.transform.Find("TxtFlagName").GetComponent<Text>().text
                    + " " + p.GetComponentInChildren<InputField>().text);
        L2DebugPlayerLocation loc = panel.GetComponentInChildren<L2DebugPlayerLocation>();
        if (loc != null && loc.isShow)
            sb.AppendLine("location: field " + loc.fieldNo.text + " " + loc.fieldName.text + ", room " + loc.roomNo.text + " "
                + loc.roomName.text + ", view " + loc.viewX.text + "," + loc.viewY.text + " " + loc.viewName.text
                + ", player cell " + loc.playerCX.text + "," + loc.playerCY.text);
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        if (sys != null && sys.getPlayer() != null && (sys.drawHitBoxFlag || sys.getPandaModeHP() || sys.getPandaModeHit()))
            sb.AppendLine("debug hit boxes " + sys.drawHitBoxFlag + ", panda HP " + sys.getPandaModeHP() + ", panda hit " + sys.getPandaModeHit());
    }
}
