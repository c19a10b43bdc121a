// The start: does the engine host's part for the game's scripts (creates the system scene's objects, places what the
// scenes the code loads hold, runs frames with a key script, prints what a player would see). Tests start the game
// through this class too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class GameHost
{
    // Build indices as the game asks for them: 0 waits for Steam, 1 is the system scene.
    static readonly string[] BuildScenes = { "SystemModuleLoader", "System" };

    // What the scenes that the code loads by name hold: the objects the code looks up there (Resources/Scenes/<scene>/).
    static readonly Dictionary<string, string[]> SceneObjects = new Dictionary<string, string[]>
    {
        { "Opening", new[] { "Demos", "FadeQuad", "BaseBGM" } },
        { "Title", new[] { "TitleCanvas", "TitleAnimation", "BaseBGM" } },
    };

    static L2SystemCore core;

    // Unity's part at start-up: load the system scene and create its objects with the fields the scene wires.
    public static void Boot()
    {
        Host.Reset();
        answered = null;
        SceneManager.buildScenes = BuildScenes;
        SetScriptExecutionOrder();
        SceneManager.LoadScene(1);
        Host.Frame();
        SceneManager.sceneLoaded += OnSceneLoaded;

        GameObject systemMain = NewObject("SystemMain", null);
        GameObject camera = NewObject("MainCamera", systemMain.transform);
        camera.AddComponent<Camera>().orthographic = true;
        GameObject screen = NewObject("GameScreen", camera.transform);
        screen.AddComponent<MeshRenderer>();
        GameObject flashMask = NewObject("FlashMask", screen.transform);
        flashMask.AddComponent<MeshFilter>().mesh.vertices = new Vector3[4]; // the screen quad
        flashMask.AddComponent<MeshRenderer>();
        GameObject warpScreen = NewObject("WarpMenuScreen", camera.transform);
        foreach (string name in new[] { "maskT", "maskB" }) NewObject(name, camera.transform);
        AddDropItemGenerator(systemMain.transform);
        GameObject gameSystem = NewObject("GameSystem", systemMain.transform); // kept across scene loads with SystemMain

        core = AddCore(systemMain);
        GameScreenController screenController = screen.AddComponent<GameScreenController>();
        gameSystem.AddComponent<L2Base.L2System>();
        screenController.gameScreen = screen;
        screenController.flashMask = flashMask;
        screenController.warpScreen = warpScreen;
        core.gameScreen = screen;
        core.screenController = screenController;
        core.mainCamera = camera.GetComponent<Camera>();
        core.musicManagerPrefab = Resources.Load<GameObject>("SystemMain/MusicManager");
        core.seManagerPrefab = Resources.Load<GameObject>("SystemMain/SEManager");
        core.ShopUIPrefab = Resources.Load<GameObject>("SystemMain/ShopUI");
        core.TalkUIPrefab = Resources.Load<GameObject>("SystemMain/TalkUI");
        core.initializerPrefab = Resources.Load<L2SystemInitializer>("SystemMain/L2SystemInitializer");
        core.loadingAnimeObjects = Enumerable.Range(0, 11).Select(i => // the loading animation, then the 10 guardian ones
            NewObject(i == 0 ? "LoadingAnime" : "LoadingAnimeGuardian" + (i - 1), camera.transform).AddComponent<Animator>()).ToArray();
        core.RenderMaterials = new List<Material> { Resources.Load<Material>("SystemMain/RenderMaterial") };
        core.DemoTexture = Resources.Load<Texture>("SystemMain/DemoTexture");
        L2Base.L2System l2sys = gameSystem.GetComponent<L2Base.L2System>(); // the field scenes by scene number, as the code names them
        core.fieldNameList = Enumerable.Range(0, 44).Select(l2sys.SceenNoToFieldID).ToList();
        NameBossScenes(core);
        core.firstSceane = 0; // as released: L2SystemInitializer drives the start-up, then "Opening"
        // Scene objects wake once their fields are wired, as when Unity loads a scene.
        Host.Place(systemMain);
    }

    static GameObject NewObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false); else go.transform.SetParent(parent, false);
        return go;
    }

    // A scene the code loads by name gets the objects it holds, all present before any of them wakes.
    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        string[] names;
        if ((names = SceneObjectNames(scene.name)) == null) return;
        Host.Place(names.Select(n =>
        {
            GameObject prefab = Resources.Load<GameObject>("Scenes/" + scene.name + "/" + n);
            prefab.SetActive(false);
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.name = prefab.name;
            return go;
        }).ToArray());
    }

    // A key script: a number waits that many frames; a key name (KeyCode, or Up/Down/Left/Right) is pressed for one frame.
    // While it waits during start-up, a system dialog that comes up (the first run's "errC1") is answered as a user
    // would: its left choice ("yes"), then OK.
    public static void Run(IEnumerable<string> script)
    {
        foreach (string token in script)
        {
            if (Application.quitRequested) return;
            if (WaitSeconds(token)) continue;
            int frames;
            if (PlaceToken(token)) continue;
            if (UiToken(token)) continue;
            if (ItemToken(token)) continue;
            if (FlagToken(token)) continue;
            if (Hold(token)) continue;
            if (!int.TryParse(token, out frames)) { Press(ParseKey(token)); continue; }
            for (int i = 0; i < frames && !Application.quitRequested; i++)
            {
                if (AnswerDialog()) i += 3; // its 4 frames count as waited
                else Host.Frame();
            }
        }
    }

    static SystemDialogController answered;

    static bool AnswerDialog()
    {
        if (UnityEngine.Object.FindObjectOfType<L2SystemInitializer>() == null) return false;
        SystemDialogController dialog = UnityEngine.Object.FindObjectOfType<SystemDialogController>();
        if (dialog == null || !(dialog.Choice.gameObject.activeSelf || dialog.OneLine.gameObject.activeSelf))
        {
            answered = null; // closed: the next message it shows is a new dialog
            return false;
        }
        if (dialog == answered) return false;
        answered = dialog;
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Z);
        return true;
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Host.Frame();
        Input.SetKey(key, false);
        Host.Frame();
    }

    public static KeyCode ParseKey(string name)
    {
        switch (name)
        {
            case "Up": return KeyCode.UpArrow;
            case "Down": return KeyCode.DownArrow;
            case "Left": return KeyCode.LeftArrow;
            case "Right": return KeyCode.RightArrow;
        }
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    // What a player would see: the active scene and the texts the active objects show.
    public static string Report()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name + ", frame " + Time.frameCount);
        foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + t.name + ": " + t.text);
        foreach (TMPro.TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
            if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + t.name + ": " + t.text);
        ReportTitle(sb);
        ReportPlayer(sb);
        ReportSubWeapons(sb);
        ReportShopTalk(sb);
        ReportSave(sb);
        ReportMenus(sb);
        ReportPickups(sb);
        ReportEnemies(sb);
        ReportMenuPages(sb);
        ReportDebugMenu(sb);
        ReportBosses(sb);
        ReportSnap(sb);
        ReportJormungand(sb);
        ReportFlagObjects(sb);
        ReportFight(sb);
        return sb.ToString();
    }
}
