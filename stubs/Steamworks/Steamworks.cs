// Stand-in for the Steamworks.NET plug-in (namespace Steamworks) and its template SteamManager (global namespace):
// a local stand-in for the Steam client, which these machines lack. No network, no Steam.
//
// Host side (not Steamworks API):
//   SteamUserStats.StatsRequested          how many RequestCurrentStats calls the client answered.
//   SteamUserStats.HostSetStat(name, v)    put a stat into the stand-in client's store.
//   SteamUserStats.Stats                   read the store.
// The client counts as initialised while a SteamManager component that has woken (Awake) and is not destroyed
// exists. Static state is cleared by the internal ResetState methods (SteamManager, SteamUserStats,
// CallbackRegistry), called from EngineHost.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct GameOverlayActivated_t { }
    public struct UserStatsReceived_t { }
    public struct UserStatsStored_t { }
    public struct UserAchievementStored_t { }

    // The stand-in client's list of registered callbacks, by result type.
    internal static class CallbackRegistry
    {
        private static readonly List<object> callbacks = new List<object>();

        internal static void Add(object callback) { callbacks.Add(callback); }

        internal static void Dispatch<T>(T value)
        {
            foreach (object c in callbacks.ToArray())
            {
                if (c is Callback<T> callback) callback.Invoke(value);
            }
        }

        internal static void ResetState() { callbacks.Clear(); }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate handler;

        private Callback(DispatchDelegate handler) { this.handler = handler; }

        // Registers the handler; the client calls it for every result of type T from then on.
        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            CallbackRegistry.Add(callback);
            return callback;
        }

        internal void Invoke(T value) { handler?.Invoke(value); }
    }

    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        // Host-side reads.
        public static int StatsRequested { get; private set; }
        public static IReadOnlyDictionary<string, int> Stats { get { return stats; } }

        // Host side: fill the client's store.
        public static void HostSetStat(string name, int value) { stats[name] = value; }

        // The client answers at once with a UserStatsReceived_t to the registered callbacks.
        public static bool RequestCurrentStats()
        {
            if (!SteamManager.Initialized) return false;
            StatsRequested++;
            CallbackRegistry.Dispatch(new UserStatsReceived_t());
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamManager.Initialized) return false;
            stats.Clear();
            return true;
        }

        internal static void ResetState()
        {
            stats.Clear();
            StatsRequested = 0;
        }
    }
}

// Stand-in for the Steamworks.NET template's SteamManager: its presence in the scene stands for a running Steam client.
public class SteamManager : MonoBehaviour
{
    // Managers that have woken (Awake) and are not destroyed.
    private static readonly HashSet<SteamManager> running = new HashSet<SteamManager>(ReferenceEqualityComparer.Instance);

    public static bool Initialized { get { return running.Count > 0; } }

    void Awake() { running.Add(this); }

    void OnDestroy() { running.Remove(this); }

    internal static void ResetState() { running.Clear(); }
}
