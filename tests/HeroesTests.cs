using System.IO;
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HeroesTests
    {
        // From the title to the adventure menu (or the class choice when there is no save).
        private static void ToAdventure(GameFixture game)
        {
            game.ToTitle();
            game.Press(KeyCode.X);
            game.Press(KeyCode.X);
        }

        // On the name input, from its first link: types "ab" and stays on Okay.
        private static void TypeAb(GameFixture game)
        {
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            game.Press(KeyCode.DownArrow);
            for (int i = 0; i < 4; i++) game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.X);
            // down from "b" lands on Okay, the last link of the Del/Okay line
            game.Press(KeyCode.DownArrow);
        }

        // A first start without saves: a Barbarian named "ab".
        private static void CreateBarbarianAb(GameFixture game)
        {
            ToAdventure(game);
            Assert.Contains("Choose a hero class", game.Screen());
            game.Press(KeyCode.RightArrow);
            Assert.Contains("Barbarian", game.Screen());
            game.Press(KeyCode.X);
            TypeAb(game);
            game.Press(KeyCode.X);
        }

        [Fact]
        public void ANewHeroIsSavedAndLoadedWithItsData()
        {
            using GameFixture game = new GameFixture();
            CreateBarbarianAb(game);
            Assert.True(File.Exists(GameFixture.DataFile("save/ab")));

            // the hero grows, then the game saves it as it does between fights
            s2df_main_cam main = game.Get<s2df_main_cam>();
            GameObject hero = main.player_heroes[0];
            obj_player player = hero.GetComponent<obj_player>();
            Assert.Equal(1, player.classID);
            Assert.False(player.isHardcore);
            player.gold = 321;
            hero.GetComponent<obj_unit>().unit_level = 5;
            player.eq_items[1] = new Item(1, "Iron Armor", 10, 3, 5, 0, new System.Collections.Generic.List<int> { 18 }, new System.Collections.Generic.List<float> { 1f }, 6);
            main.AssignHeroToSlot(0);
            // a file of other data in the save folder (here the game's progress) is no hero
            SaveStorage.SaveGameData(ref main.gameValues);
            File.Copy(GameFixture.DataFile("options/game"), GameFixture.DataFile("save/zz"));

            game.Start();
            ToAdventure(game);
            game.Press(KeyCode.X);
            string files = game.Screen();
            Assert.Contains("ab", files);
            Assert.DoesNotContain("zz", files);
            Assert.Contains("Level 5 Barbarian", files);
            Assert.Contains("Gold: 321", files);
            game.Press(KeyCode.X);

            hero = game.Get<s2df_main_cam>().player_heroes[0];
            player = hero.GetComponent<obj_player>();
            obj_unit unit = hero.GetComponent<obj_unit>();
            Assert.Equal("ab", player.heroName);
            Assert.Equal(1, player.classID);
            Assert.Equal("barb_a", unit.attackName);
            Assert.Equal(5, unit.unit_level);
            Assert.Equal(321, player.gold);
            Assert.Equal("Iron Armor", player.eq_items[1].name);
            // the stats follow from level and items: base HP at level 5 plus the armor's HP
            float hp = 200f * GameHelpers.GetLevelMultiplier(5) + ItemFactory.ComputeStatValue(18, 1f, 10, 1);
            Assert.Equal(hp, unit.max_HP, 3);
        }

        [Fact]
        public void DeletingAHeroRemovesItsFile()
        {
            using GameFixture game = new GameFixture();
            CreateBarbarianAb(game);

            game.Start();
            ToAdventure(game);
            game.Press(KeyCode.X);
            // Delete Hero, then "Yes, delete it!"
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            Assert.Contains("permanently", game.Screen());
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);

            Assert.False(File.Exists(GameFixture.DataFile("save/ab")));
            Assert.Empty(game.Get<s2df_main_cam>().saveFiles);
            // with no hero file left the class choice opens
            Assert.Contains("Choose a hero class", game.Screen());
        }

        [Fact]
        public void ANameMustBeGivenAndNew()
        {
            using GameFixture game = new GameFixture();
            CreateBarbarianAb(game);

            game.Start();
            ToAdventure(game);
            // New Hero, Knight
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            game.Press(KeyCode.X);
            Assert.Contains("What is your name?", game.Screen());

            // Okay with no name
            for (int i = 0; i < 4; i++) game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.X);
            Assert.Contains("Name too short!", game.Screen());

            // back to the first link, then "ab" as the saved hero
            for (int i = 0; i < 4; i++) game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.LeftArrow);
            TypeAb(game);
            game.Press(KeyCode.X);
            Assert.Contains("Name already used!", game.Screen());
            Assert.Null(game.Get<s2df_main_cam>().player_heroes[0]);
        }

        [Fact]
        public void ADeadHardcoreHeroCannotBeLoaded()
        {
            using GameFixture game = new GameFixture();
            CreateBarbarianAb(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            obj_player player = main.player_heroes[0].GetComponent<obj_player>();
            player.isHardcore = true;
            player.numDeaths = 1;
            main.AssignHeroToSlot(0);

            game.Start();
            ToAdventure(game);
            game.Press(KeyCode.X);
            game.Press(KeyCode.X);
            Assert.Contains("This hero is dead...", game.Screen());
            Assert.Null(game.Get<s2df_main_cam>().player_heroes[0]);
        }
    }
}
