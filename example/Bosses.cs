// The guardians' host part: the boss scenes this host holds (Resources/Scenes/<fieldXXBoss>/: the field's objects plus
// the guardian with its HP gauge and the guardian's finisher), named in L2SystemCore.fieldNameList at the scene numbers
// the code loads them by, and the guardian starters that a key script places into a field (`place=Bosses/<Guardian>Starter`).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    // The boss scenes by scene number: the guardians' scenes follow the other fields, 33 + the guardian's number in
    // L2SystemCore.getGurdianMapNoAndSetLoadAnime. The guardians' order is that of NewPlayer's achievement ids (ACH_ID:
    // Fafnir, Vritra, Kujata, AtenLa, Jormungand, Anu, Surtr, Echidna, Hel), the order GuardianFinisher's message ids
    // follow. The system scene's own list names these scenes "fieldBoss" (SceenNoToFieldID gives the area name that the
    // map shows), so the host names them.
    static readonly Dictionary<int, string> BossScenes = new Dictionary<int, string>
    {
        { 33, "field00Boss" },
        { 34, "field10Boss" },
        { 35, "field02Boss" },
        { 36, "field11Boss" },
        { 37, "field03Boss" },
        { 38, "field12Boss" },
        { 39, "field04Boss" },
        { 40, "field13Boss" },
        { 41, "field14Boss" },
        { 42, "lastBoss" },
    };

    // What a boss scene holds: a field's objects, the guardian's stage (the guardian and its HP gauge) and its finisher.
    static readonly string[] BossSceneObjects = { "BGScrollSystemBase", "Main Camera", "Layout", "BaseBGM", "Boss", "GuardianFinisher" };

    // A boss scene whose stage is wired to the guardian and to the finisher (Kujyata's, Jormungand's and Anu's stage
    // controllers) holds them all in its "Boss" object, as the scene's references join them. The last boss's stage controller resizes the
    // scroll system's boss view (BossViewProperty2), so the boss (The9ThChild with its forms and stage controller) stands
    // inside the scene's BGScrollSystemBase, beside that view.
    static readonly Dictionary<string, string[]> BossSceneOwnObjects = new Dictionary<string, string[]>
    {
        { "field02Boss", new[] { "BGScrollSystemBase", "Main Camera", "Layout", "BaseBGM", "Boss" } },
        { "field12Boss", new[] { "BGScrollSystemBase", "Main Camera", "Layout", "BaseBGM", "Boss" } },
        { "field03Boss", new[] { "BGScrollSystemBase", "Main Camera", "Layout", "BaseBGM", "Boss" } },
        { "lastBoss", new[] { "BGScrollSystemBase", "Main Camera", "Layout", "BaseBGM", "FinishTarget", "GuardianFinisher" } },
    };

    static void NameBossScenes(L2SystemCore core)
    {
        foreach (KeyValuePair<int, string> scene in BossScenes) core.fieldNameList[scene.Key] = scene.Value;
    }

    static readonly System.Reflection.FieldInfo drawBossHP = typeof(L2Base.L2System).GetField("draw_bossHP_flag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
    static readonly System.Reflection.FieldInfo barBossHP = typeof(StatusBarIF).GetField("boss_hp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    // The boss's HP bar on the status bar while the code shows it (L2System.setDrawBossHPFlag), with the HP that the
    // boss's gauge hands it (L2System.setBossHP). The bar's fill is drawn only with the Pandora Box (getDrawBossHPFlag).
    static void ReportBosses(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        StatusBarIF bar = Object.FindObjectOfType<StatusBarIF>();
        GameObject shown = GameObject.Find("statusBoss");
        if (sys == null || bar == null || shown == null || !shown.activeInHierarchy || !(bool)drawBossHP.GetValue(sys)) return;
        sb.AppendLine("boss HP bar: shown, HP " + (float)barBossHP.GetValue(bar));
    }
}
