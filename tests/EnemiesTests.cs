/*
 * Builds the last stage of the Frozen Temple and enters the room whose state is 13. The test kills
 * the altar there, checks the three bosses it wakes, kills them too, and expects the dungeon to be
 * cleared with no engine errors.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EnemiesTests
    {
        /// <summary>
        /// Lists the units of the children tagged "enemy" on the current floor.
        /// </summary>
        private static List<obj_unit> Enemies(s2df_main_cam main) => GameFixture.Children(main.GetFloorObject(), "enemy").ConvertAll(e => e.GetComponent<obj_unit>());

        [Fact]
        public void TheAltarWakesTheStatuesBossesWhoseDeathsClearTheFrozenTemple()
        {
            using GameFixture game = new GameFixture();
            s2df_main_cam main = game.NewHero();
            // the boss room of the Frozen Temple's last stage
            main.bbg(2);
            main.atDungeonStage = 2;
            main.bbh();
            int boss = System.Array.IndexOf(game.Field<int[]>("RoomStates"), 13);
            // Room index i maps to room (i % 5, i / 5), so index 7 is room (2, 1).
            game.EnterRoom(boss % 5, boss / 5);
            game.Wait(5);
            obj_unit altar = Enemies(main).Find(e => e.name == "Enemies/_Boss_Altar");
            Assert.True(altar.ep_IsAncientsAltar);

            altar.ChangeHpSimple(-altar.UNIT_HP, -1);
            game.Wait(5);
            List<obj_unit> bosses = Enemies(main);
            Assert.Equal(new[] { "Enemies/_Boss_Garlic0", "Enemies/_Boss_Frolic0", "Enemies/_Boss_Motown0" }, bosses.ConvertAll(e => e.name).ToArray());
            Assert.Equal("motown_a", bosses[2].attackName);

            bosses.ForEach(e => e.ChangeHpSimple(-e.UNIT_HP, -1));
            game.Wait(400);
            Assert.Contains("Dungeon Cleared", game.Screen());
            Assert.Empty(Engine.Errors);
        }
    }
}
