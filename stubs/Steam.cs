// Stand-in for the Steam client (Steamworks.NET), a service that can't be had here. SteamManager
// reports Initialized once it wakes, as the client does once Steam answers; SteamUserStats keeps
// what it is given and prints what StoreStats stores.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public class SteamManager : MonoBehaviour
    {
        static SteamManager instance;
        public static bool Initialized => instance != null;

        void Awake()
        {
            if (instance == null) instance = this;
        }
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, float> stats = new Dictionary<string, float>();
        static readonly SortedSet<string> achievements = new SortedSet<string>();

        public static bool SetAchievement(string pchName) => achievements.Add(pchName) || true;

        public static bool SetStat(string pchName, float fData)
        {
            stats[pchName] = fData;
            return true;
        }

        public static bool StoreStats()
        {
            var stored = achievements.Select(a => "achievement " + a).Concat(stats.Select(s => $"{s.Key} = {s.Value}"));
            Debug.Log("Steam stored: " + string.Join(", ", stored));
            return true;
        }

        internal static void Clear()
        {
            stats.Clear();
            achievements.Clear();
        }
    }
}
