/*
 * Checks what reaches Steam through SteamStandIn, which records stats and achievements and sets
 * the result of the next store. The tests cover the hardcore start, class level stats with their
 * level 5 achievement, dungeon clears and a refused store. Each report made on s2df_main_cam is
 * followed by game.Wait before its effect is asserted.
 */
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
            // SpawnHero(4, true) makes a hardcore hero of class 4, which unlocks ACH_START_HC.
            Assert.True(game.SpawnHero(4, true).isHardcore);
            game.Wait(2);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            Assert.Contains("ACH_START_HC", SteamStandIn.Achievements);
            // the stats loaded at the start are stored back as they were
            Assert.Equal(7, SteamStandIn.Stats["STAT_MATCHES"]);

            // class 4 is stat 5, LVL_ARCHER
            main.ReportHeroAchievement(4, 4);
            game.Wait(2);
            Assert.Equal(4, SteamStandIn.Stats["LVL_ARCHER"]);
            // Level 4 is stored in the stat but earns no achievement; level 5 below does.
            Assert.DoesNotContain("ACH_LVL_ARCHER1", SteamStandIn.Achievements);

            main.ReportHeroAchievement(4, 5);
            game.Wait(2);
            Assert.Equal(5, SteamStandIn.Stats["LVL_ARCHER"]);
            Assert.Contains("ACH_LVL_ARCHER1", SteamStandIn.Achievements);
            // No error logged by the engine may come from SteamScript.
            Assert.DoesNotContain(Engine.Errors, e => e.StackTrace != null && e.StackTrace.Contains("SteamScript"));
        }

        [Fact]
        public void ClearingADungeonUnlocksItsAchievementAndAHardcoreHerosToo()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = game.SpawnHero(0);

            // The Crypt, softcore
            game.ClearDungeon(0);
            // Dungeon 0 unlocks ACH_D1 and dungeon 1 unlocks ACH_D2; the HC achievement needs the
            // hero to be hardcore when the dungeon is cleared.
            Assert.Contains("ACH_D1", SteamStandIn.Achievements);
            Assert.DoesNotContain("ACH_HC1", SteamStandIn.Achievements);

            hero.isHardcore = true;
            game.ClearDungeon(1);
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

            // The next store is answered with InvalidParam, so level 5 does not stay in the stat.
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
