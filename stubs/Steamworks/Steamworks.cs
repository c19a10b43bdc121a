// Stand-in for the Steamworks API (namespace Steamworks) with no Steam client, written for this project's callers.
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public struct CGameID
    {
        private ulong id;

        public CGameID(uint appId) { id = appId; }

        public static explicit operator ulong(CGameID gameId) { return gameId.id; }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    // A registered handler for the results of type T; the stand-in raises them at once, no callback pump is needed.
    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<DispatchDelegate> handlers = new List<DispatchDelegate>();

        public static Callback<T> Create(DispatchDelegate func)
        {
            // Each handler stays registered for the rest of the process, and the Callback returned
            // holds no link to it. In Steamworks.NET, a Callback can be unregistered or disposed.
            handlers.Add(func);
            return new Callback<T>();
        }

        internal static void Raise(T param)
        {
            foreach (DispatchDelegate handler in handlers.ToArray()) handler(param);
        }
    }

    public static class SteamUtils
    {
        // No Steam client: no app id.
        public static uint GetAppID() { return 0; }
    }

    // Achievements and stats of this run, kept in memory; any name is a known achievement or stat.
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        private static readonly Dictionary<string, float> stats = new Dictionary<string, float>();
        private static readonly List<string> unlockedSinceStore = new List<string>();

        private static ulong GameID() { return (ulong)new CGameID(SteamUtils.GetAppID()); }

        public static bool RequestCurrentStats()
        {
            Callback<UserStatsReceived_t>.Raise(new UserStatsReceived_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achievements.TryGetValue(name, out achieved);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (!achievements.TryGetValue(name, out bool achieved) || !achieved) unlockedSinceStore.Add(name);
            achievements[name] = true;
            return true;
        }

        public static bool GetStat(string name, out float value)
        {
            stats.TryGetValue(name, out value);
            return true;
        }

        public static bool SetStat(string name, float value)
        {
            stats[name] = value;
            return true;
        }

        public static bool StoreStats()
        {
            string[] unlocked = unlockedSinceStore.ToArray();
            unlockedSinceStore.Clear();
            Callback<UserStatsStored_t>.Raise(new UserStatsStored_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK });
            foreach (string name in unlocked)
            {
                Callback<UserAchievementStored_t>.Raise(new UserAchievementStored_t { m_nGameID = GameID(), m_rgchAchievementName = name });
            }
            return true;
        }
    }
}
