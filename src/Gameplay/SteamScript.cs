/*
 * Keeps Steam user stats and achievements in step with the game through Unity's per-frame loop.
 * Enabling the component registers the Steam callbacks. Update then requests the current stats
 * until the request is accepted, and the received callback copies the eight stored counters into
 * statsValue. Game code changes counters through AddStat or SetStatIfHigher, or unlocks
 * achievements by id or index, and these calls mostly just raise flags. On each later frame where
 * stats are valid, those flags make Update check the counter thresholds and push the counters to
 * Steam with StoreStats.
 */
using System;
using UnityEngine;
using Steamworks;

namespace Gameplay
{
    public class SteamScript : MonoBehaviour
    {
        /// <summary>
        /// Ids accepted by UnlockAchievement. UnlockAchievementByIndex uses positions in this
        /// array, so reordering or inserting entries changes which achievement an index unlocks.
        /// </summary>
        private string[] achievementsIds = {
            "ACH_D1",
            "ACH_D2",
            "ACH_D3",
            "ACH_D4",
            "ACH_D5",
            "ACH_D6",
            "ACH_D7",
            "ACH_D8",
            "ACH_D9",
            "ACH_D10",
            "ACH_D11",
            "ACH_D12",
            "ACH_D13",
            "ACH_D14",
            "ACH_HC1",
            "ACH_HC2",
            "ACH_HC3",
            "ACH_HC4",
            "ACH_HC5",
            "ACH_HC6",
            "ACH_HC7",
            "ACH_HC8",
            "ACH_HC9",
            "ACH_HC10",
            "ACH_HC11",
            "ACH_HC12",
            "ACH_HC13",
            "ACH_HC14",
            "ACH_START_HC",
            "ACH_END_HC",
            "ACH_SCORE1",
            "ACH_SCORE2",
            "ACH_SCORE3",
            "ACH_FORGE1",
            "ACH_FORGE2",
            "ACH_FORGE3",
            "ACH_SKILL1",
            "ACH_SKILL2",
            "ACH_SKILL3",
            "ACH_PVP1",
            "ACH_PVP2",
            "ACH_PVP3",
            "ACH_LVL_KNIGHT1",
            "ACH_LVL_KNIGHT2",
            "ACH_LVL_KNIGHT3",
            "ACH_LVL_BARB1",
            "ACH_LVL_BARB2",
            "ACH_LVL_BARB3",
            "ACH_LVL_PALA1",
            "ACH_LVL_PALA2",
            "ACH_LVL_PALA3",
            "ACH_LVL_SENT1",
            "ACH_LVL_SENT2",
            "ACH_LVL_SENT3",
            "ACH_LVL_ARCHER1",
            "ACH_LVL_ARCHER2",
            "ACH_LVL_ARCHER3",
            "ACH_SC1",
            "ACH_SC2",
            "ACH_SC3",
            "ACH_LVL_VH1",
            "ACH_LVL_VH2",
            "ACH_LVL_VH3",
            "ACH_LVL_MAGE1",
            "ACH_LVL_MAGE2",
            "ACH_LVL_MAGE3",
            "ACH_EPIC1",
            "ACH_EPIC2",
            "ACH_EPIC3"
        };

        /// <summary>
        /// Local copies of the Steam stats, one slot per stat. Slot 0 is STAT_MATCHES and slots 1
        /// to 7 are the LVL_ stats, in the order used by ManageStats and OnUserStatsReceived.
        /// </summary>
        private int[] statsValue = new int[8];

        /// <summary>
        /// App id of the running game. Each callback's game id is compared with it, so callbacks
        /// for other apps are ignored.
        /// </summary>
        private CGameID gameID;

        /// <summary>
        /// True once RequestCurrentStats has been accepted; until then Update asks again every
        /// frame.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Set only when Steam reports that the stats were received; nothing is checked or stored
        /// before that.
        /// </summary>
        private bool statsValid;

        /// <summary>
        /// Marks counters or achievements as waiting to be stored; it is cleared only when
        /// StoreStats succeeds.
        /// </summary>
        private bool statsStarted;

        /// <summary>
        /// Marks counters as changed since ManageAchieve last checked the thresholds.
        /// </summary>
        private bool achieveStarted;

        /// <summary>
        /// Held in fields so the registrations made in OnEnable are not lost when that method
        /// returns.
        /// </summary>
        protected Callback<UserStatsReceived_t> UserStatsReceivedCallback;

        protected Callback<UserStatsStored_t> UserStatsStoredCallback;

        private void OnEnable()
        {
            // Without an initialized Steam client nothing is registered, and the flags keep their
            // previous values.
            if (!SteamManager.Initialized) return;

            gameID = new CGameID(SteamUtils.GetAppID());
            UserStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            UserStatsStoredCallback = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

            // Resetting both flags makes Update request fresh stats after each enable and hold
            // back storing until they arrive.
            isLoaded = false;
            statsValid = false;
        }

        private void Update()
        {
            if (!SteamManager.Initialized) return;

            if (!isLoaded)
            {
                // RequestCurrentStats returns false when the request can't be sent, so the call
                // repeats on later frames until it is accepted.
                isLoaded = SteamUserStats.RequestCurrentStats();
            }

            if (statsValid)
            {
                // ManageAchieve runs first: any achievement it sets raises statsStarted, so
                // ManageStats stores it in the same frame.
                if (achieveStarted) ManageAchieve();
                if (statsStarted) ManageStats();
            }
        }

        public bool ja()
        {
            return SteamManager.Initialized;
        }

        public void jb()
        {
            // Asks for the stats at once; Update keeps retrying while this returns false.
            isLoaded = SteamUserStats.RequestCurrentStats();
        }

        public void UnlockAchievement(string achievement)
        {
            if (!SteamManager.Initialized) return;
            // Ids not listed in achievementsIds are ignored.
            if (Array.IndexOf(achievementsIds, achievement) < 0) return;
            SetAchievement(achievement);
        }

        public void UnlockAchievementByIndex(int achievement)
        {
            if (!SteamManager.Initialized) return;
            // Out-of-range indexes are ignored; index 0 is ACH_D1 and index 14 is ACH_HC1.
            if (achievement < 0 || achievement >= achievementsIds.Length) return;
            SetAchievement(achievementsIds[achievement]);
        }

        /// <summary>
        /// Changes only the local counter; it is checked and stored on the next frame where stats
        /// are valid. For example, AddStat(0, 1) on a matches count of 4 makes it 5, which unlocks
        /// ACH_PVP1 in the next ManageAchieve. An out-of-range stat index is ignored.
        /// </summary>
        public void AddStat(int stat, int value)
        {
            if (stat < 0 || stat >= statsValue.Length) return;

            statsValue[stat] += value;
            statsStarted = true;
            achieveStarted = true;
        }

        public void SetStatIfHigher(int stat, int value)
        {
            if (stat < 0 || stat >= statsValue.Length) return;
            // Only a strictly greater value counts: with a stored 30, a value of 30 or 20 changes
            // nothing and sets no flags, while 60 replaces it and flags it for checking and
            // storing.
            if (value <= statsValue[stat]) return;

            statsValue[stat] = value;
            statsStarted = true;
            achieveStarted = true;
        }

        private void SetAchievement(string achievement)
        {
            SteamUserStats.SetAchievement(achievement);
            // Raising statsStarted makes the next ManageStats call StoreStats, which sends the
            // unlock to Steam.
            statsStarted = true;
        }

        private void ManageAchieve()
        {
            // Each counter unlocks up to three tiers, at 5, 50 and 100; a counter of 60 unlocks
            // tiers 1 and 2. Tiers already unlocked are set again on every pass, because no state
            // here tracks them.
            if (statsValue[0] >= 5) UnlockAchievement("ACH_PVP1");
            if (statsValue[0] >= 50) UnlockAchievement("ACH_PVP2");
            if (statsValue[0] >= 100) UnlockAchievement("ACH_PVP3");

            if (statsValue[1] >= 5) UnlockAchievement("ACH_LVL_KNIGHT1");
            if (statsValue[1] >= 50) UnlockAchievement("ACH_LVL_KNIGHT2");
            if (statsValue[1] >= 100) UnlockAchievement("ACH_LVL_KNIGHT3");

            if (statsValue[2] >= 5) UnlockAchievement("ACH_LVL_BARB1");
            if (statsValue[2] >= 50) UnlockAchievement("ACH_LVL_BARB2");
            if (statsValue[2] >= 100) UnlockAchievement("ACH_LVL_BARB3");

            if (statsValue[3] >= 5) UnlockAchievement("ACH_LVL_PALA1");
            if (statsValue[3] >= 50) UnlockAchievement("ACH_LVL_PALA2");
            if (statsValue[3] >= 100) UnlockAchievement("ACH_LVL_PALA3");

            if (statsValue[4] >= 5) UnlockAchievement("ACH_LVL_SENT1");
            if (statsValue[4] >= 50) UnlockAchievement("ACH_LVL_SENT2");
            if (statsValue[4] >= 100) UnlockAchievement("ACH_LVL_SENT3");

            if (statsValue[5] >= 5) UnlockAchievement("ACH_LVL_ARCHER1");
            if (statsValue[5] >= 50) UnlockAchievement("ACH_LVL_ARCHER2");
            if (statsValue[5] >= 100) UnlockAchievement("ACH_LVL_ARCHER3");

            if (statsValue[6] >= 5) UnlockAchievement("ACH_LVL_VH1");
            if (statsValue[6] >= 50) UnlockAchievement("ACH_LVL_VH2");
            if (statsValue[6] >= 100) UnlockAchievement("ACH_LVL_VH3");

            if (statsValue[7] >= 5) UnlockAchievement("ACH_LVL_MAGE1");
            if (statsValue[7] >= 50) UnlockAchievement("ACH_LVL_MAGE2");
            if (statsValue[7] >= 100) UnlockAchievement("ACH_LVL_MAGE3");

            // Cleared so the thresholds are not checked again until a counter changes.
            achieveStarted = false;
        }

        private void ManageStats()
        {
            // All eight counters are written every time, whichever one changed.
            SteamUserStats.SetStat("STAT_MATCHES", statsValue[0]);

            SteamUserStats.SetStat("LVL_KNIGHT", statsValue[1]);
            SteamUserStats.SetStat("LVL_BARB", statsValue[2]);
            SteamUserStats.SetStat("LVL_PALA", statsValue[3]);
            SteamUserStats.SetStat("LVL_SENT", statsValue[4]);
            SteamUserStats.SetStat("LVL_ARCHER", statsValue[5]);
            SteamUserStats.SetStat("LVL_VH", statsValue[6]);
            SteamUserStats.SetStat("LVL_MAGE", statsValue[7]);

            // A failed StoreStats leaves statsStarted true, so the next frame writes and stores
            // again.
            statsStarted = !SteamUserStats.StoreStats();
        }

        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            if (!SteamManager.Initialized) return;

            // Callbacks for another app id are ignored.
            if ((ulong)gameID != pCallback.m_nGameID) return;
            
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                statsValid = true;

                // The counters are replaced with Steam's stored values, so local changes made
                // through AddStat before this point are overwritten.
                SteamUserStats.GetStat("STAT_MATCHES", out statsValue[0]);
                SteamUserStats.GetStat("LVL_KNIGHT", out statsValue[1]);
                SteamUserStats.GetStat("LVL_BARB", out statsValue[2]);
                SteamUserStats.GetStat("LVL_PALA", out statsValue[3]);
                SteamUserStats.GetStat("LVL_SENT", out statsValue[4]);
                SteamUserStats.GetStat("LVL_ARCHER", out statsValue[5]);
                SteamUserStats.GetStat("LVL_VH", out statsValue[6]);
                SteamUserStats.GetStat("LVL_MAGE", out statsValue[7]);
            }
            else
            {
                // On failure statsValid stays false, so nothing is stored. isLoaded is already
                // true, so only a call to jb requests the stats again.
                print("[ERROR]: Steam RequestStats, " + pCallback.m_eResult);
            }
        }

        private void OnUserStatsStored(UserStatsStored_t pCallback)
        {
            if ((ulong)gameID != pCallback.m_nGameID) return;

            // A successful store needs no action; only failures are reported.
            if (EResult.k_EResultOK != pCallback.m_eResult)
            {
                if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
                {
                    print("[ERROR]: Steam StoreStats: Failed to validate.");
                    // A successful receive for this app is built by hand, so the counters are
                    // re-read from Steam's current values with GetStat.
                    UserStatsReceived_t pCallback2 = default(UserStatsReceived_t);
                    pCallback2.m_eResult = EResult.k_EResultOK;
                    pCallback2.m_nGameID = (ulong)gameID;
                    OnUserStatsReceived(pCallback2);
                }
                else
                {
                    print("[ERROR]: Steam StoreStats, " + pCallback.m_eResult);
                }
            }
        }
    }
}
