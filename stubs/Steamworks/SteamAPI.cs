// Stand-in for Steamworks.NET's SteamAPI, SteamUtils and SteamUserStats, as SteamScript calls them; in memory, no Steam, no network.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            SteamStandIn.initialized = true;
            return true;
        }

        /// <summary>Delivers the callbacks queued before this call to the registered Callback&lt;T&gt; handlers.</summary>
        public static void RunCallbacks()
        {
            if (SteamStandIn.initialized)
            {
                SteamStandIn.DeliverPending();
            }
        }

        public static void Shutdown()
        {
            SteamStandIn.initialized = false;
            SteamStandIn.statsReceived = false;
            SteamStandIn.pending.Clear();
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(SteamStandIn.AppId);
    }

    /// <summary>
    /// Stats and achievements of the current user. The user's values are only readable and writable
    /// once RequestCurrentStats' UserStatsReceived_t has been delivered; StoreStats commits them.
    /// </summary>
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            if (!SteamStandIn.initialized)
            {
                return false;
            }
            SteamStandIn.pending.Add(SteamStandIn.DeliverStatsReceived);
            return true;
        }

        /// <summary>The user's current value; a stat never set reads as its default, 0.</summary>
        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!SteamStandIn.Ready || pchName == null)
            {
                return false;
            }
            SteamStandIn.currentStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!SteamStandIn.Ready || pchName == null)
            {
                return false;
            }
            SteamStandIn.currentStats[pchName] = nData;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamStandIn.Ready || pchName == null)
            {
                return false;
            }
            SteamStandIn.currentAchievements.Add(pchName);
            return true;
        }

        /// <summary>
        /// Commits the current values (or, when SteamStandIn.NextStoreResult refuses, reverts them to
        /// the stored ones) and queues a UserStatsStored_t with that result.
        /// </summary>
        public static bool StoreStats()
        {
            if (!SteamStandIn.Ready)
            {
                return false;
            }
            EResult result = SteamStandIn.NextStoreResult;
            SteamStandIn.NextStoreResult = EResult.k_EResultOK;
            SteamStandIn.Store(result);
            SteamStandIn.pending.Add(() => SteamStandIn.Dispatch(new UserStatsStored_t
            {
                m_nGameID = SteamStandIn.GameId,
                m_eResult = result,
            }));
            return true;
        }
    }
}
