// Host/test side of the Steam stand-in (NOT Steam API): its in-memory state, plus what a test may read or arrange.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Steamworks
{
    /// <summary>
    /// Holds the stand-in's state: the stored ("server") stats and achievements, the user's current
    /// copy of them (valid once UserStatsReceived_t was delivered), queued callbacks and handlers.
    /// Nothing here is invented: a stat reads what SetStat stored, or 0 if it was never set.
    /// </summary>
    public static class SteamStandIn
    {
        internal static bool initialized;
        internal static bool statsReceived;
        internal static readonly List<Action> pending = new List<Action>();
        internal static readonly Dictionary<string, int> currentStats = new Dictionary<string, int>();
        internal static readonly HashSet<string> currentAchievements = new HashSet<string>();

        private static readonly Dictionary<string, int> storedStats = new Dictionary<string, int>();
        private static readonly HashSet<string> storedAchievements = new HashSet<string>();
        private static readonly List<object> callbacks = new List<object>();

        /// <summary>The app id that SteamUtils.GetAppID answers (a setting; 480 by default).</summary>
        public static uint AppId { get; set; } = 480;

        /// <summary>
        /// The result of the next StoreStats only (then back to k_EResultOK). k_EResultInvalidParam
        /// reverts the current values to the stored ones, as Steam does when validation fails; any
        /// other failure keeps them unstored.
        /// </summary>
        public static EResult NextStoreResult { get; set; } = EResult.k_EResultOK;

        /// <summary>Stats as last stored by a successful StoreStats (or set by SetStoredStat).</summary>
        public static IReadOnlyDictionary<string, int> Stats { get; } = new ReadOnlyDictionary<string, int>(storedStats);

        /// <summary>Achievements as last stored by a successful StoreStats.</summary>
        public static IReadOnlySet<string> Achievements { get; } = new ReadOnlySet<string>(storedAchievements);

        /// <summary>Back to a fresh start: not initialized, nothing stored, no handlers, no queued callbacks.</summary>
        public static void Reset()
        {
            initialized = false;
            statsReceived = false;
            pending.Clear();
            callbacks.Clear();
            currentStats.Clear();
            currentAchievements.Clear();
            storedStats.Clear();
            storedAchievements.Clear();
            AppId = 480;
            NextStoreResult = EResult.k_EResultOK;
            SteamManager.Initialized = false;
        }

        /// <summary>Arranges a stored value, as if an earlier session had stored it.</summary>
        public static void SetStoredStat(string name, int value)
        {
            storedStats[name] = value;
        }

        internal static bool Ready => initialized && statsReceived;

        internal static ulong GameId => (ulong)new CGameID(new AppId_t(AppId));

        internal static void Register(object callback)
        {
            callbacks.Add(callback);
        }

        internal static void Dispatch<T>(T value) where T : struct
        {
            foreach (object callback in callbacks.ToArray())
            {
                if (callback is Callback<T> typed)
                {
                    typed.Dispatch(value);
                }
            }
        }

        internal static void DeliverPending()
        {
            // Callbacks queued while these run wait for the next RunCallbacks.
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action deliver in due)
            {
                deliver();
            }
        }

        internal static void DeliverStatsReceived()
        {
            Copy(storedStats, currentStats);
            Copy(storedAchievements, currentAchievements);
            statsReceived = true;
            Dispatch(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
        }

        internal static void Store(EResult result)
        {
            if (result == EResult.k_EResultOK)
            {
                Copy(currentStats, storedStats);
                Copy(currentAchievements, storedAchievements);
            }
            else if (result == EResult.k_EResultInvalidParam)
            {
                Copy(storedStats, currentStats);
                Copy(storedAchievements, currentAchievements);
            }
        }

        private static void Copy(Dictionary<string, int> from, Dictionary<string, int> to)
        {
            to.Clear();
            foreach (KeyValuePair<string, int> pair in from)
            {
                to[pair.Key] = pair.Value;
            }
        }

        private static void Copy(HashSet<string> from, HashSet<string> to)
        {
            to.Clear();
            to.UnionWith(from);
        }
    }
}
