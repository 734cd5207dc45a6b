using System.IO;
using Gameplay;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class VersusTests
    {
        // Keys that run one after the other; X confirms in the menus.
        private static void Keys(GameFixture game, params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                game.Press(key);
            }
        }

        // From the title to the team settings of 1 vs 1, with the cursor on Okay.
        private static void ToTeamSettings(GameFixture game)
        {
            game.ToTitle();
            Keys(game, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.DownArrow, KeyCode.X);
        }

        // As ToTeamSettings, with a pad for player 2: A is button 0, D-Pad Left button 13.
        private static void ToTeamSettingsWithPad(GameFixture game)
        {
            Directory.CreateDirectory(GameFixture.DataFile("gamepads"));
            File.WriteAllText(GameFixture.DataFile("gamepads/Pad.json"), "{\"left\": \"button 13\", \"A\": \"button 0\"}");
            game.Start();
            Input.SetJoystickNames("Pad");
            ToTeamSettings(game);
        }

        [Fact]
        public void OnePlayerBeatsABotAndSeesTheMatchOver()
        {
            using GameFixture game = new GameFixture();
            ToTeamSettings(game);
            Assert.Contains("Red: Player 2", game.Screen());
            // Red is played by a bot; then Okay and the first champion.
            Keys(game, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.X, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.X);
            Assert.Contains("Which champion", game.Screen());
            game.Press(KeyCode.X);

            s2df_main_cam main = game.Get<s2df_main_cam>();
            Assert.True(main.modePVP);
            Assert.False(main.UI_pause);
            Assert.Equal("Blue 0   Red 0\nBlue 0\nScore:\n*****", game.Screen());
            obj_unit hero = main.player_heroes[0].GetComponent<obj_unit>();
            obj_unit bot = main.GetFloorObject().GetComponentInChildren<obj_player>().GetComponent<obj_unit>();
            Assert.True(bot.GetComponent<AI_unit>().AI_activated);
            Assert.Equal(0, hero.GetComponent<ActorBase>().force);
            Assert.Equal(1, bot.GetComponent<ActorBase>().force);

            // The fight is sped up: the bot is nearly beaten when the hero walks up and attacks.
            bot.ChangeHp(5f - bot.UNIT_HP, -1, 0f);
            for (int i = 0; i < 20 && bot.gameObject.activeSelf; i++)
            {
                hero.transform.position = bot.transform.position + new Vector3(hero.IsFacingRight() ? -0.7f : 0.7f, 0f, 0f);
                game.Hold(KeyCode.X, 2);
                game.Wait(10);
            }
            game.Wait(2);

            Assert.False(bot.gameObject.activeSelf);
            Assert.True(main.UI_pause);
            Assert.Equal(0, game.Get<PVP>().lastWinner);
            string screen = game.Screen();
            Assert.Contains("- Match Over -", screen);
            Assert.Contains("Blue\nwon the match.", screen);
            Assert.Contains("Blue 1   Red 0", screen);
            game.Wait(2);
            Assert.Equal(1, SteamStandIn.Stats["STAT_MATCHES"]);

            // Play Again: the same champion fights a new bot, with its health back.
            game.Press(KeyCode.X);
            Assert.False(main.UI_pause);
            Assert.True(hero.gameObject.activeSelf);
            Assert.Equal(hero.max_HP, hero.UNIT_HP);
            Assert.Equal("Blue 1   Red 0\nBlue 1\nScore:\n*****", game.Screen());
        }

        [Fact]
        public void TheMainPlayerControlsOneForceAndNoPlayerTwo()
        {
            using GameFixture game = new GameFixture();
            ToTeamSettingsWithPad(game);
            // player 2 joins, but will control no force
            game.Press(KeyCode.Joystick1Button0);

            // both forces bots
            Keys(game, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.X);
            Keys(game, KeyCode.DownArrow, KeyCode.X);
            Assert.Contains("Blue: Bot", game.Screen());
            Assert.Contains("Red: Bot", game.Screen());
            Keys(game, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.X);
            Assert.Contains("Invalid Forces!", game.Screen());

            // player 1 on both forces
            Keys(game, KeyCode.DownArrow, KeyCode.X, KeyCode.DownArrow, KeyCode.X);
            Assert.Contains("Blue: Player 1", game.Screen());
            Assert.Contains("Red: Player 1", game.Screen());
            Keys(game, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.X);
            Assert.Contains("Invalid Forces!", game.Screen());

            // player 1 against a bot
            Keys(game, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.X);
            Assert.Contains("Red: Bot", game.Screen());
            Keys(game, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.X);
            Assert.Contains("Which champion", game.Screen());
            // when both have picked, player 2 stays out of the match
            Keys(game, KeyCode.X, KeyCode.Joystick1Button0);
            Assert.False(game.Get<s2df_main_cam>().player_active[1]);
        }

        [Fact]
        public void PlayerTwoWhoPicksBeforeTheTeamsAreConfirmedFightsWithThePad()
        {
            using GameFixture game = new GameFixture();
            ToTeamSettingsWithPad(game);
            // player 2 joins and picks the first champion before player 1's Okay and pick
            Keys(game, KeyCode.Joystick1Button0, KeyCode.Joystick1Button0, KeyCode.X, KeyCode.X);

            GameObject champion = game.Get<s2df_main_cam>().player_heroes[1];
            Assert.True(champion.activeSelf);
            Assert.False(champion.GetComponent<AI_unit>().AI_activated);
            Assert.Equal(1, champion.GetComponent<ActorBase>().force);
            float x = champion.transform.position.x;
            game.Hold(KeyCode.Joystick1Button13, 20);
            Assert.True(champion.transform.position.x < x);
        }

        [Fact]
        public void LeavingVersusFreesPlayerTwoSoANewAdventureStartsForPlayerOne()
        {
            using GameFixture game = new GameFixture();
            ToTeamSettingsWithPad(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            // player 2 joins; player 1 goes back to the versus menu and in again: player 2 has left
            Keys(game, KeyCode.Joystick1Button0, KeyCode.C, KeyCode.X);
            Assert.False(main.player_active[1]);
            // player 1's Okay, player 2 joins and picks, player 1 picks
            Keys(game, KeyCode.X, KeyCode.Joystick1Button0, KeyCode.Joystick1Button0, KeyCode.X);

            // pause, Main Menu
            Keys(game, KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.X);
            Assert.False(main.player_active[1]);
            Assert.Null(main.player_heroes[1]);

            // Play Adventure, a new Knight with a name of two letters
            Keys(game, KeyCode.UpArrow, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.Return);
            Assert.False(main.UI_pause);
            Assert.False(main.modePVP);
            // the hero's own panel, not the match's score
            Assert.Contains("Level:\n1\nExp:\n0.00%", game.Screen());
        }
    }
}
