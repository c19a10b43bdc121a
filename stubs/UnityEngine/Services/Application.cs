// Stand-in for UnityEngine.Application, SystemLanguage and RuntimePlatform (Unity engine core), written for this project's callers.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Japanese }

    public enum RuntimePlatform
    {
        WindowsPlayer, WindowsEditor, OSXPlayer, OSXEditor, LinuxPlayer, LinuxEditor,
        Android, IPhonePlayer, PS3, PS4, XBOX360, XboxOne, Switch,
    }

    public static class Application
    {
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// platform always gives LinuxPlayer and isMobilePlatform always gives false, whatever
        /// machine runs this, whereas Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static bool isMobilePlatform { get { return false; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage lang;
                string name = Environment.GetEnvironmentVariable("UNITY_LANGUAGE");
                return Enum.TryParse(name, true, out lang) ? lang : SystemLanguage.English;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { quitRequested = true; }
    }
}
