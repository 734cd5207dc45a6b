/*
 * Drives the screens between fights through key presses on a fresh GameFixture per test, then
 * checks both the rendered Screen() text and the hero's fields. Each test first makes a hero with
 * NewHero. Some tests then enter the first dungeon or break a treasure, and all act on the
 * s2df_main_cam that NewHero set up, so NewHero must come first. Several tests reload the hero
 * from SaveStorage by the name "Tester" to check that the change was written. A few tests call the
 * hero's short-named methods directly instead of going through a menu.
 */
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
            // ToTitle waits out the startup frames, so the X press below lands on the title
            // screen.
            game.ToTitle();
            game.Press(KeyCode.X);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            // The name is set before SpawnPlayer; the tests later read the saved hero back with
            // SaveStorage.LoadHero("Tester").
            main.heroNames[0] = "Tester";
            // Going by GameFixture.SpawnHero, the list holds the class and then 1 for hardcore or
            // 0 for softcore, so { 0, 0 } is the first class, softcore.
            main.SpawnPlayer(new List<int> { 0, 0 }, 0);
            return main.player_heroes[0].GetComponent<obj_player>();
        }

        private static Item Sword(obj_player hero)
        {
            // The tests treat this item as slot 0: equipping it fills eq_items[0], and it is put
            // into inventory[0].
            return ItemFactory.CreateItem(0, 5, 5, hero);
        }

        private static void Open(GameFixture game, int state)
        {
            // Switches player 0's GUI to the given state number, then gives it two frames before
            // any key is pressed or the screen is read.
            game.Get<GUI>().ChangeState(0, state);
            game.Wait(2);
        }

        // the hero stands in the first room of The Crypt
        private static void EnterDungeon(GameFixture game)
        {
            s2df_main_cam main = game.Get<s2df_main_cam>();
            // ClearDungeon builds dungeon n with the same bbg/bbh pair; here n is 0, The Crypt.
            main.bbg(0);
            main.bbh();
            game.Wait(5);
            // The dungeon must be running unpaused before the test goes on, or the hero could not
            // move into pickups.
            Assert.False(main.UI_pause);
        }

        // the hero breaks the big treasure in its room: two items and gold (the third offer)
        private static List<Item> BreakTreasure(GameFixture game)
        {
            s2df_main_cam main = game.Get<s2df_main_cam>();
            EnterDungeon(game);
            // The giant destructible is spawned at (5, 5) on the current floor. Killing it through
            // KillUnit is what opens the offer screen.
            GameObject treasure = GameHelpers.SpawnPooled(main.GetFloorObject(), "Destrs/0_giant", 5f, 5f);
            main.KillUnit(treasure);
            game.Wait(2);
            // Player 0's offer. The tests read offer[0] as the first item and offer[2].quality as
            // the gold of the third choice.
            return main.newItemSelection[0];
        }

        [Fact]
        public void AnItemFromTheInventoryIsEquippedAndChangesTheCharacterScreen()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            hero.lastAdventureDungeon = 1;
            Item sword = Sword(hero);
            hero.inventory[0].Add(sword);
            // State 12 opens with the cursor on "Start!", so the first DownArrow lands on
            // Character.
            Open(game, 12);
            // Start!, Character, Inventory
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            // before is the Character screen with nothing equipped; it is compared with the screen
            // after equipping.
            string before = game.Screen();
            // C backs out to the menu, and one more DownArrow moves from Character to Inventory.
            game.Press(KeyCode.C);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            Assert.Contains(sword.name, game.Screen());
            Assert.Contains("Equip Item", game.Screen());

            // X equips the same object: it moves out of inventory[0] into eq_items[0], and the
            // inventory entry now reads "(Equipped)".
            game.Press(KeyCode.X);
            Assert.Same(sword, hero.eq_items[0]);
            Assert.Empty(hero.inventory[0]);
            Assert.Contains("(Equipped)", game.Screen());

            // Back out of the inventory and up to Character to read the screen again with the
            // sword worn.
            game.Press(KeyCode.C);
            game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.X);
            string after = game.Screen();
            Assert.Contains("Character info", after);
            Assert.NotEqual(before, after);
            // The shown Att. Rating must match hero.wn() formatted with one decimal, which ties
            // the text on the screen to the equipped state.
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

            // X spends the last point on melee: 19 becomes 20, and both the screen and vd() drop
            // to 0.
            game.Press(KeyCode.X);
            Assert.Equal(20, hero.levelUpgrades[0]);
            Assert.Equal(0, hero.vd());
            Assert.Contains("Points left: 0", game.Screen());
            // the fourth melee passive (Fast Melee: +15% melee CDR) is lit
            Assert.Equal(15f, hero.statCR4);
            // The achievement is checked only after two more frames.
            game.Wait(2);
            Assert.Contains("ACH_SKILL1", SteamStandIn.Achievements);

            // without points the button goes back
            game.Press(KeyCode.X);
            // With no points left, the second X changes no count and leaves the Stat Points
            // screen.
            Assert.Equal(20, hero.levelUpgrades[0]);
            Assert.DoesNotContain("Stat Points", game.Screen());
        }

        [Fact]
        public void TheChosenTreasureIsEquippedAndTheGameGoesOn()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            List<Item> offer = BreakTreasure(game);
            // An old item of the same type as the first offer is put in that slot, so taking the
            // offer has to swap the two.
            Item old = ItemFactory.CreateItem(offer[0].type, 5, 5, hero);
            hero.eq_items[old.type] = old;
            Assert.Contains("Big Treasure", game.Screen());

            game.Press(KeyCode.X);
            // The offered object replaces the old one, and the old one becomes the first entry of
            // the inventory list of its own type.
            Assert.Same(offer[0], hero.eq_items[old.type]);
            Assert.Same(old, hero.inventory[old.type][0]);
            Assert.False(game.Get<s2df_main_cam>().UI_pause);
            Assert.Equal(offer[0].name, SaveStorage.LoadHero("Tester").eq_items[old.type].name);
        }

        [Fact]
        public void TheGoldOfTheTreasureIsTakenWhenTheInventoryIsFull()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            // With no inventory places, the item choices cannot be taken; the screen says so and X
            // takes the gold.
            hero.invSlots = 0;
            List<Item> offer = BreakTreasure(game);
            Assert.Contains("Inventory full", game.Screen());

            game.Press(KeyCode.X);
            // The gold paid equals the quality of the third offer. The equipped slot still holds
            // type -1, the value a fresh hero has there (see the compare test).
            Assert.Equal(offer[2].quality, hero.gold);
            Assert.Equal(-1, hero.eq_items[0].type);
        }

        [Fact]
        public void AFreedAngelsBlessingIsTaken()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            EnterDungeon(game);
            Vector3 at = hero.transform.position;
            // The angel is spawned on the hero's own position, so within five frames the hero
            // touches it and the game pauses on its screen.
            GameHelpers.SpawnPooled(main.GetFloorObject(), "Powerup/pu_angel", at.x, at.y);
            game.Wait(5);
            Assert.True(main.UI_pause);
            Assert.Contains("Angel", game.Screen());
            // wr(true) is read before the choice is made; its result is the index of blessingAngel
            // that the choice fills.
            int stat = hero.wr(true);

            game.Press(KeyCode.X);
            // Taking the blessing stores GetDungeonScale(1) at that index and gives no gold; the
            // gold branch is tested in the hardcore test below.
            Assert.Equal(main.GetDungeonScale(1), hero.blessingAngel[stat]);
            Assert.Equal(0, hero.gold);
            Assert.False(main.UI_pause);
            Assert.Equal(hero.blessingAngel[stat], SaveStorage.LoadHero("Tester").blessingAngel[stat]);
        }

        [Fact]
        public void TheBlacksmithForgesForGoldAndRefusesWithoutEnough()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            Item sword = Sword(hero);
            hero.eq_items[0] = sword;
            int cost = ItemFactory.GetItemValue(sword);
            int durability = sword.durability;
            // Gold is the price plus 10. For a price of 40, that is 50: one forge leaves 10, and a
            // second forge at 40 is refused.
            hero.gold = cost + 10;
            Open(game, 13);
            Assert.Contains("Costs: " + cost + " gold", game.Screen());

            game.Press(KeyCode.X);
            Assert.Equal(10, hero.gold);
            // One forge costs the item one durability and adds one upgrade.
            Assert.Equal(durability - 1, sword.durability);
            Assert.Equal(1, sword.upgradeCount);
            Assert.Contains("Gold: 10", game.Screen());
            game.Wait(2);
            Assert.Contains("ACH_FORGE1", SteamStandIn.Achievements);

            // The second X must change neither the gold nor the upgrade count; only the message
            // appears.
            game.Press(KeyCode.X);
            Assert.Equal(10, hero.gold);
            Assert.Equal(1, sword.upgradeCount);
            Assert.Contains("Not enough gold!", game.Screen());
        }

        [Fact]
        public void TheScoundrelSellsTheRing()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            // The hero's last dungeon is set to 3 and gold to 2000 before state 37 opens on the
            // Bronze Ring page.
            hero.lastAdventureDungeon = 3;
            hero.gold = 2000;
            Open(game, 37);
            Assert.Contains("Bronze Ring", game.Screen());

            game.Press(KeyCode.X);
            // The ring costs GameHelpers.UpgradeCosts[0], is recorded as tricksterBonus[0] = 1,
            // and is saved.
            Assert.Equal(2000 - GameHelpers.UpgradeCosts[0], hero.gold);
            Assert.Equal(1, hero.tricksterBonus[0]);
            Assert.Contains("[Purchased]", game.Screen());
            Assert.Equal(1, SaveStorage.LoadHero("Tester").tricksterBonus[0]);
        }

        [Fact]
        public void ClearingTheDungeonShowsItsResultAndKeepsTheBests()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            EnterDungeon(game);
            // Ten hits are recorded for player 0, so the bests and the evasion shown can be
            // checked against main.bbl(10).
            main.dungeonHits[0] = 10;
            // the last boss has fallen: phase 6 of the stage
            typeof(s2df_main_cam).GetField("roomPhase", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, 6);
            game.Wait(2);
            Assert.Contains("- Dungeon Cleared -", game.Screen());
            // The score is read while the cleared banner shows; the result page later has to print
            // the same number.
            int score = game.Get<GUI>().lastScore;
            Assert.True(score > 0);

            // the pages follow each other, then the result
            game.Wait(180);
            string result = game.Screen();
            Assert.Contains("The Crypt", result);
            Assert.Contains("Score: " + score, result);
            Assert.Contains("Your Evasion: " + main.bbl(10) + "%", result);
            // Clearing records the run's time and hit count as the hero's bests for dungeon 0, and
            // raises lastAdventureDungeon to 1.
            Assert.Equal(main.dungeonTime, hero.bestDungeonTime[0]);
            Assert.Equal(10, hero.bestDungeonHit[0]);
            Assert.Equal(1, hero.lastAdventureDungeon);

            // Select Dungeon: the next dungeon is open and shown first, before it The Crypt with
            // its bests
            game.Press(KeyCode.X);
            Assert.Contains("Winged Cave", game.Screen());
            // LeftArrow steps back from the newly opened Winged Cave to The Crypt, which now shows
            // the best evasion.
            game.Press(KeyCode.LeftArrow);
            Assert.Contains("Best Evasion: " + main.bbl(10) + "%", game.Screen());
            Assert.Equal(1, SaveStorage.LoadHero("Tester").lastAdventureDungeon);
        }

        [Fact]
        public void ThePauseMenuResumesTheGame()
        {
            using GameFixture game = new GameFixture();
            NewHero(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            EnterDungeon(game);

            // Return opens the pause menu; X on its first entry resumes play and the pause text
            // disappears.
            game.Press(KeyCode.Return);
            Assert.True(main.UI_pause);
            Assert.Contains("- Pause -", game.Screen());

            game.Press(KeyCode.X);
            Assert.False(main.UI_pause);
            Assert.DoesNotContain("- Pause -", game.Screen());
        }

        [Fact]
        public void AfterADeathTheGameIsOverAndTheStageRestarts()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            EnterDungeon(game);
            obj_unit unit = hero.GetComponent<obj_unit>();

            // Taking off the full max_HP from a hero at full health brings HP to 0 and triggers
            // Game Over.
            unit.ChangeHp(-unit.max_HP, -1, -1f);
            game.Wait(2);
            Assert.Contains("- Game Over -", game.Screen());
            Assert.Equal(1, hero.numDeaths);

            // Restart Stage (Prepare), below the difficulty
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            Assert.Contains("- Prepare -", game.Screen());
            // Choosing Restart Stage restores HP to max_HP and marks player 0 alive before play
            // resumes.
            Assert.Equal(unit.max_HP, unit.UNIT_HP);
            Assert.True(main.playerAlive[0]);

            // X on Prepare starts the stage again from stage 0, with the hero active and the game
            // unpaused.
            game.Press(KeyCode.X);
            game.Wait(5);
            Assert.False(main.UI_pause);
            Assert.True(hero.gameObject.activeSelf);
            Assert.Equal(0, main.atDungeonStage);
        }

        [Fact]
        public void AnItemIsSoldForItsPrice()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            hero.lastAdventureDungeon = 1;
            Item sword = Sword(hero);
            hero.inventory[0].Add(sword);
            // State 6 shows the options for the inventory item, and DownArrow moves from Equip
            // Item to Sell.
            Open(game, 6);

            // Equip Item, Sell for ...
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            // The sale pays GetSecondaryStat of the item's quality with false, and the slot shows
            // "(Empty)".
            Assert.Equal(ItemFactory.GetSecondaryStat(sword.quality, false), hero.gold);
            Assert.Empty(hero.inventory[0]);
            Assert.Contains("(Empty)", game.Screen());
        }

        [Fact]
        public void TheCompareRatingsAreTheChangeOfEquipping()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            Item sword = Sword(hero);
            float offence = hero.wn();
            float defence = hero.wo();

            // wp only computes the change: the rating and the empty slot (type -1) are the same
            // after the call.
            Vector2 difference = hero.wp(sword);
            Assert.Equal(offence, hero.wn());
            Assert.Equal(-1, hero.eq_items[0].type);

            hero.eq_items[0] = sword;
            // The item is placed directly and xb() is called before the ratings are read again.
            // difference.y must match the change in wn(), and difference.x the change in wo(),
            // within three decimals.
            hero.xb();
            Assert.Equal(offence + difference.y, hero.wn(), 3);
            Assert.Equal(defence + difference.x, hero.wo(), 3);
        }

        [Fact]
        public void InventorySpaceCostsMoreWithEachPlace()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            int cost = hero.vk();
            // Gold is the price plus 10, so the purchase succeeds once and leaves 10. The second
            // call returns false and invSlots stays at 11.
            hero.gold = cost + 10;

            Assert.True(hero.vl());
            Assert.Equal(11, hero.invSlots);
            Assert.Equal(10, hero.gold);
            Assert.True(hero.vk() > cost);
            Assert.False(hero.vl());
            Assert.Equal(11, hero.invSlots);
        }

        [Fact]
        public void TheRespecDrinkResetsSpentPointsForItsLevelCost()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            hero.lastAdventureDungeon = 3;
            // At level 11 the hero has 10 points, the same rule as level 21 giving 20. After the
            // reset, vd() is back to 10.
            hero.GetComponent<obj_unit>().unit_level = 11;
            hero.gold = 1000;
            // the respec drink is the last page
            Open(game, 37);
            // LeftArrow wraps from the first page to the last one.
            game.Press(KeyCode.LeftArrow);
            // Keep Stats, Buy: Reset Stats
            game.Press(KeyCode.DownArrow);
            // With nothing spent, the reset is refused with a message and costs no gold.
            game.Press(KeyCode.X);
            Assert.Contains("Stats already reset.", game.Screen());
            Assert.Equal(1000, hero.gold);

            // Spending 10 points on the second stat makes the reset possible. It then costs
            // GameHelpers.GetUpgradeCost(hero) and zeroes the stat.
            hero.levelUpgrades[1] = 10;
            game.Press(KeyCode.X);
            Assert.Equal(1000 - GameHelpers.GetUpgradeCost(hero), hero.gold);
            Assert.Equal(0, hero.levelUpgrades[1]);
            Assert.Equal(10, hero.vd());
        }

        [Fact]
        public void AHardcoreHerosAngelGivesTheDemonsBlessing()
        {
            using GameFixture game = new GameFixture();
            obj_player hero = NewHero(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            hero.isHardcore = true;
            int stat = hero.wr(true);

            // For a hardcore hero, taking the angel's blessing fills blessingDevil at the wr(true)
            // index and leaves blessingAngel at 0.
            hero.ws(true, true);
            Assert.Equal(0, hero.blessingAngel[stat]);
            Assert.Equal(main.GetDungeonScale(1), hero.blessingDevil[stat]);

            // the gold instead
            hero.ws(false, false);
            // The gold choice pays CalculateLevelCost(1, dungeon_level) to a hero who starts with
            // no gold.
            Assert.Equal(GameHelpers.CalculateLevelCost(1, main.dungeon_level), hero.gold);
        }
    }
}
