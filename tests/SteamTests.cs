using System.Collections.Generic;
using System.Reflection;
using Gameplay;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SteamTests
    {
        [Fact]
        public void HardcoreStartAndClassLevelsReachSteam()
        {
            using GameFixture game = new GameFixture();
            SteamStandIn.SetStoredStat("STAT_MATCHES", 7);
            game.ToTitle();
            s2df_main_cam main = game.Get<s2df_main_cam>();

            main.player_active[0] = true;
            main.heroNames[0] = "Steamy";
            main.SpawnPlayer(new List<int> { 4, 1 }, 0);
            game.Wait(2);
            Assert.True(main.player_heroes[0].GetComponent<obj_player>().isHardcore);
            Assert.Contains("ACH_START_HC", SteamStandIn.Achievements);
            // the stats loaded at the start are stored back as they were
            Assert.Equal(7, SteamStandIn.Stats["STAT_MATCHES"]);

            // class 4 is stat 5, LVL_ARCHER
            main.ReportHeroAchievement(4, 4);
            game.Wait(2);
            Assert.Equal(4, SteamStandIn.Stats["LVL_ARCHER"]);
            Assert.DoesNotContain("ACH_LVL_ARCHER1", SteamStandIn.Achievements);

            main.ReportHeroAchievement(4, 5);
            game.Wait(2);
            Assert.Equal(5, SteamStandIn.Stats["LVL_ARCHER"]);
            Assert.Contains("ACH_LVL_ARCHER1", SteamStandIn.Achievements);
            Assert.DoesNotContain(Engine.Errors, e => e.StackTrace != null && e.StackTrace.Contains("SteamScript"));
        }

        [Fact]
        public void ClearingADungeonUnlocksItsAchievementAndAHardcoreHerosToo()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            s2df_main_cam main = game.Get<s2df_main_cam>();
            main.player_active[0] = true;
            main.heroNames[0] = "Steamy";
            main.SpawnPlayer(new List<int> { 0, 0 }, 0);
            MethodInfo dungeonCleared = typeof(s2df_main_cam).GetMethod("bcf", BindingFlags.NonPublic | BindingFlags.Instance);

            // The Crypt, softcore
            main.bbg(0);
            main.bbh();
            dungeonCleared.Invoke(main, null);
            game.Wait(2);
            Assert.Contains("ACH_D1", SteamStandIn.Achievements);
            Assert.DoesNotContain("ACH_HC1", SteamStandIn.Achievements);

            main.player_heroes[0].GetComponent<obj_player>().isHardcore = true;
            main.bbg(1);
            main.bbh();
            dungeonCleared.Invoke(main, null);
            game.Wait(2);
            Assert.Contains("ACH_D2", SteamStandIn.Achievements);
            Assert.Contains("ACH_HC2", SteamStandIn.Achievements);
        }

        [Fact]
        public void RefusedStoreReloadsTheStoredStats()
        {
            using GameFixture game = new GameFixture();
            SteamStandIn.SetStoredStat("LVL_KNIGHT", 3);
            game.Wait(5);
            s2df_main_cam main = game.Get<s2df_main_cam>();

            SteamStandIn.NextStoreResult = EResult.k_EResultInvalidParam;
            main.ReportHeroAchievement(0, 5);
            game.Wait(2);
            Assert.Equal(3, SteamStandIn.Stats["LVL_KNIGHT"]);
            Assert.DoesNotContain("ACH_LVL_KNIGHT1", SteamStandIn.Achievements);

            // Only taken because the refused store put the stored 3 back into SteamScript.
            main.ReportHeroAchievement(0, 5);
            game.Wait(2);
            Assert.Equal(5, SteamStandIn.Stats["LVL_KNIGHT"]);
            Assert.Contains("ACH_LVL_KNIGHT1", SteamStandIn.Achievements);
        }
    }
}
