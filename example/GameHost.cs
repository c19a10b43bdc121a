// The start: does the engine host's part for the game's scripts (creates the system scene's objects, runs frames
// with a key script, prints what a player would see). Tests start the game through this class too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
    public static readonly Assembly Game = typeof(SoundEffectManager).Assembly;
    public static readonly List<string> Missing = new List<string>();

    // Build indices as the game asks for them: 0 waits for Steam, 1 is the system scene.
    static readonly string[] BuildScenes = { "SystemModuleLoader", "System" };

    // Unity's part at start-up: load the system scene and create its objects with the fields the scene wires.
    public static void Boot()
    {
        Host.Reset();
        Missing.Clear();
        SceneManager.buildScenes = BuildScenes;
        SceneManager.LoadScene(1);
        Host.Frame();

        GameObject systemMain = NewObject("SystemMain", null);
        GameObject camera = NewObject("MainCamera", systemMain.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;
        GameObject screen = NewObject("GameScreen", camera.transform);
        NewObject("FlashMask", screen.transform);
        foreach (string name in new[] { "WarpMenuScreen", "maskT", "maskB" }) NewObject(name, systemMain.transform);
        GameObject gameSystem = NewObject("GameSystem", null);

        Component core = Add(systemMain, "L2SystemCore");
        Component screenController = Add(screen, "GameScreenController");
        Add(gameSystem, "L2Base.L2System");
        if (core != null)
        {
            Set(core, "gameScreen", screen);
            Set(core, "screenController", screenController);
            Set(core, "mainCamera", camera.GetComponent<Camera>());
            Set(core, "seManagerPrefab", Resources.Load<GameObject>("SystemMain/SEManager"));
            Set(core, "firstSceane", 0);
        }
        // Scene objects wake once their fields are wired, as when Unity loads a scene.
        Host.Place(systemMain, gameSystem);
    }

    static GameObject NewObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false); else go.transform.SetParent(parent, false);
        return go;
    }

    // Adds the game's component by name; a class still left out of the build is reported, not faked.
    public static Component Add(GameObject go, string typeName)
    {
        Type t = Game.GetType(typeName);
        if (t == null) { Missing.Add(typeName); return null; }
        return go.AddComponent(t);
    }

    static void Set(Component c, string field, object value)
    {
        for (Type t = c.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(c, value); return; }
        }
        throw new MissingFieldException(c.GetType().Name, field);
    }

    // A key script: a number waits that many frames; a key name (KeyCode, or Up/Down/Left/Right) is pressed for one frame.
    public static void Run(IEnumerable<string> script)
    {
        foreach (string token in script)
        {
            if (Application.quitRequested) return;
            int frames;
            if (int.TryParse(token, out frames)) { for (int i = 0; i < frames && !Application.quitRequested; i++) Host.Frame(); continue; }
            KeyCode key = ParseKey(token);
            Input.SetKey(key, true);
            Host.Frame();
            Input.SetKey(key, false);
            Host.Frame();
        }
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
        foreach (string m in Missing) sb.AppendLine("not in the build yet: " + m);
        foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            if (!string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + t.name + ": " + t.text);
        foreach (TMPro.TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
            if (!string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + t.name + ": " + t.text);
        return sb.ToString();
    }
}
