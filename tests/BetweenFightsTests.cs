using System.Collections.Generic;
using System.Reflection;
using Gameplay;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The screens between fights, each driven from its menu on a hero of the built scene: the
    /// inventory, the character screen, the big treasure, the blessings, the blacksmith and the
    /// scoundrel, the dungeon result, the pause menu and the game over.
    /// </summary>
    public class BetweenFightsTests
    {
        // title -> main menu; a level 1 knight named Tester joins as player 1
        private static obj_player NewHero(GameFixture game)
        {
            game.ToTitle();
            game.Press(KeyCode.X);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            main.heroNames[0] = "Tester";
            main.SpawnPlayer(new List<int> { 0, 0 }, 0);
            return main.player_heroes[0].GetComponent<obj_player>();
        }

        private static Item Sword(obj_player hero)
        {
            return ItemFactory.CreateItem(0, 5, 5, hero);
        }

        private static void Open(GameFixture game, int state)
        {
            game.Get<GUI>().ChangeState(0, state);
            game.Wait(2);
        }

        [Fact]
        public void AnItemFromTheInventoryIsEquippedAndChangesTheCharacterScreen()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            hero.lastAdventureDungeon = 1;
            Item sword = Sword(hero);
            hero.inventory[0].Add(sword);
            Open(game, 12);
            // Start!, Character, Inventory
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            string before = game.Screen();
            game.Press(KeyCode.C);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            Assert.Contains(sword.name, game.Screen());
            Assert.Contains("Equip Item", game.Screen());

            game.Press(KeyCode.X);
            Assert.Same(sword, hero.eq_items[0]);
            Assert.Empty(hero.inventory[0]);
            Assert.Contains("(Equipped)", game.Screen());

            game.Press(KeyCode.C);
            game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.X);
            string after = game.Screen();
            Assert.Contains("Character info", after);
            Assert.NotEqual(before, after);
            Assert.Contains("Att. Rating: " + GameHelpers.FormatFloat(hero.wn(), "0.0"), after);
            // saved with the hero
            Assert.Equal(sword.name, SaveStorage.LoadHero("Tester").eq_items[0].name);
        }

        [Fact]
        public void AStatPointIsSpentOnTheCharacterScreen()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            // level 21: 20 points, 19 of them spent on melee
            hero.GetComponent<obj_unit>().unit_level = 21;
            hero.levelUpgrades[0] = 19;
            Open(game, 1);
            game.Press(KeyCode.RightArrow);
            Assert.Contains("Points left: 1", game.Screen());

            game.Press(KeyCode.X);
            Assert.Equal(20, hero.levelUpgrades[0]);
            Assert.Equal(0, hero.vd());
            Assert.Contains("Points left: 0", game.Screen());
            // the fourth melee passive (Fast Melee: +15% melee CDR) is lit
            Assert.Equal(15f, hero.statCR4);
            game.Wait(2);
            Assert.Contains("ACH_SKILL1", SteamStandIn.Achievements);

            // without points the button goes back
            game.Press(KeyCode.X);
            Assert.Equal(20, hero.levelUpgrades[0]);
            Assert.DoesNotContain("Stat Points", game.Screen());
        }

        // the big treasure of a chest: two items and gold (the third offer) for player 1
        private static List<Item> OfferTreasure(GameFixture game, obj_player hero)
        {
            s2df_main_cam main = game.Get<s2df_main_cam>();
            List<Item> offer = new List<Item> { Sword(hero), ItemFactory.CreateItem(2, 5, 5, hero), ItemFactory.CreateItem(5, 5, 5, hero) };
            main.newItemSelection = new List<List<Item>> { offer, new List<Item>(), new List<Item>(), new List<Item>() };
            main.UI_pause = true;
            Open(game, 4);
            return offer;
        }

        [Fact]
        public void TheChosenTreasureIsEquippedAndTheGameGoesOn()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            Item old = Sword(hero);
            hero.eq_items[0] = old;
            List<Item> offer = OfferTreasure(game, hero);
            Assert.Contains("Big Treasure", game.Screen());

            game.Press(KeyCode.X);
            Assert.Same(offer[0], hero.eq_items[0]);
            Assert.Same(old, hero.inventory[0][0]);
            Assert.False(game.Get<s2df_main_cam>().UI_pause);
            Assert.Equal(offer[0].name, SaveStorage.LoadHero("Tester").eq_items[0].name);
        }

        [Fact]
        public void TheGoldOfTheTreasureIsTakenWhenTheInventoryIsFull()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            hero.invSlots = 0;
            List<Item> offer = OfferTreasure(game, hero);
            Assert.Contains("Inventory full", game.Screen());

            game.Press(KeyCode.X);
            Assert.Equal(offer[2].quality, hero.gold);
            Assert.Equal(-1, hero.eq_items[0].type);
        }

        [Fact]
        public void TheAngelsBlessingIsTaken()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            main.UI_pause = true;
            Open(game, 29);
            int stat = hero.wr(true);
            Assert.Contains("Angel", game.Screen());

            game.Press(KeyCode.X);
            Assert.Equal(main.GetDungeonScale(1), hero.blessingAngel[stat]);
            Assert.Equal(0, hero.gold);
            Assert.False(main.UI_pause);
            Assert.Equal(hero.blessingAngel[stat], SaveStorage.LoadHero("Tester").blessingAngel[stat]);
        }
    }
}
