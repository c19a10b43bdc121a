// The host's part for music, sound, flag objects, items and the debug build: the `place=` and `debug` arguments of
// the start command and the report of what plays.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;

public static partial class GameHost
{
    // The debug build: SystemMain carries L2DebugCore (with its menu canvas) instead of L2SystemCore.
    public static bool DebugBuild;

    static L2SystemCore AddCore(GameObject systemMain)
    {
        if (!DebugBuild) return systemMain.AddComponent<L2SystemCore>();
        GameObject prefab = Resources.Load<GameObject>("Rest/DebugCanvas");
        prefab.SetActive(false); // it wakes with the system scene's objects
        GameObject canvas = UnityEngine.Object.Instantiate(prefab);
        prefab.SetActive(true);
        canvas.name = prefab.name;
        canvas.transform.SetParent(systemMain.transform, false);
        canvas.SetActive(true);
        L2DebugCore debugCore = systemMain.AddComponent<L2DebugCore>();
        debugCore.menuPanel = canvas.GetComponentInChildren<L2DebugMenuPanel>(true);
        debugCore.eventSys = canvas.GetComponentInChildren<UnityEngine.EventSystems.EventSystem>(true);
        return debugCore;
    }

    // A token of the key script other than a wait or a key: `debug` (read by Program before the boot) and
    // `place=<prefab>@x,y`, which places a Resources prefab into the current scene as a scene object at (x, y).
    static bool PlaceToken(string token)
    {
        if (token == "debug") return true;
        if (!token.StartsWith("place=")) return false;
        string[] parts = token.Substring(6).Split('@');
        Vector3 pos = Vector3.zero;
        if (parts.Length > 1)
        {
            float[] xy = parts[1].Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            pos = new Vector3(xy[0], xy[1], 0);
        }
        Place(parts[0], pos);
        return true;
    }

    public static GameObject Place(string prefabPath, Vector3 position)
    {
        GameObject prefab = LoadPlaceable(prefabPath);
        if (prefab == null) throw new ArgumentException("no prefab Resources/" + prefabPath);
        prefab.SetActive(false);
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        prefab.SetActive(true);
        go.name = prefab.name;
        Host.Place(go);
        return go;
    }

    // What plays: the music players that play (clip, AudioSource volume), the mixer values, the sound effects playing.
    public static string SoundReport()
    {
        StringBuilder sb = new StringBuilder();
        GameObject systemMain = GameObject.Find("SystemMain");
        L2SystemCore sysCore = systemMain == null ? null : systemMain.GetComponent<L2SystemCore>();
        MusicManager music = sysCore == null ? null : sysCore.musicManager;
        if (music == null) return "";
        for (int i = 0; i < music.NumberOfMusics; i++)
        {
            MusicPlayer player = music.getMusicPlayer(i);
            AudioSource source = player.GetComponent<AudioSource>();
            if (player.isPlaying())
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "music {0}: {1} volume {2:0.##}", i, source.clip.name, source.volume));
        }
        AudioMixer mixer = music.masterMixer;
        foreach (string name in new[] { "MusicMasterVolume", "SoundEffectMasterVolume", "EnvironmentalMasterVolume",
                                        "MusicControlVolume", "SoundEffectControlVolume", "EnvironmentalControlVolume" })
        {
            float value;
            if (mixer.GetFloat(name, out value)) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "mixer {0}: {1:0.#} dB", name, value));
        }
        SoundEffectManager se = sysCore.seManager;
        if (se != null)
            foreach (AudioSource source in se.GetComponentsInChildren<AudioSource>())
                if (source.isPlaying) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "se {0}: {1} volume {2:0.##}", source.name, source.clip.name, source.volume));
        return sb.ToString();
    }
}
