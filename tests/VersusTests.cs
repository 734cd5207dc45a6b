using Gameplay;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class VersusTests
    {
        // From the title to the team settings of the chosen mode (0 death match, 1 one vs one).
        private static void ToTeamSettings(GameFixture game, int mode)
        {
            game.ToTitle();
            game.Press(KeyCode.Return);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.Return);
            for (int i = 0; i < mode; i++)
            {
                game.Press(KeyCode.DownArrow);
            }
            game.Press(KeyCode.Return);
        }

        // Sets the force on the given line (1 = Blue) to a player (0-3) or the bot (4), and goes
        // back to the Okay line.
        private static void SetForce(GameFixture game, int line, int member)
        {
            for (int i = 0; i < line; i++)
            {
                game.Press(KeyCode.DownArrow);
            }
            for (int i = 0; i < 4; i++)
            {
                game.Press(KeyCode.LeftArrow);
            }
            for (int i = 0; i < member; i++)
            {
                game.Press(KeyCode.RightArrow);
            }
            game.Press(KeyCode.Return);
            for (int i = 0; i < line; i++)
            {
                game.Press(KeyCode.UpArrow);
            }
        }

        [Fact]
        public void OnePlayerBeatsABotAndSeesTheMatchOver()
        {
            using GameFixture game = new GameFixture();
            ToTeamSettings(game, 1);
            Assert.Contains("Red: Player 2", game.Screen());
            SetForce(game, 2, 4);
            Assert.Contains("Red: Bot", game.Screen());
            game.Press(KeyCode.Return);
            Assert.Contains("Which champion", game.Screen());
            game.Press(KeyCode.Return);
            game.Wait(5);

            s2df_main_cam main = game.Get<s2df_main_cam>();
            PVP pvp = game.Get<PVP>();
            Assert.True(main.modePVP);
            Assert.False(main.UI_pause);
            obj_unit hero = main.player_heroes[0].GetComponent<obj_unit>();
            obj_unit bot = null;
            foreach (obj_unit unit in Object.FindObjectsOfType<obj_unit>())
            {
                if (unit.GetComponent<AI_unit>().AI_activated) bot = unit;
            }
            Assert.Equal(0, hero.GetComponent<ActorBase>().force);
            Assert.Equal(1, bot.GetComponent<ActorBase>().force);
            Assert.Contains("Blue 0", game.Screen());

            // The fight is sped up: the bot is nearly beaten when the hero's attacks start.
            bot.ChangeHp(1f - bot.UNIT_HP, 0, 0f);
            for (int i = 0; i < 60 && !main.UI_pause; i++)
            {
                game.Hold(KeyCode.X, 2);
                game.Wait(10);
            }

            Assert.False(bot.gameObject.activeSelf);
            Assert.Equal(0, pvp.lastWinner);
            string screen = game.Screen();
            Assert.Contains("- Match Over -", screen);
            Assert.Contains("Blue\nwon the match.", screen);
            Assert.Contains("Blue 1", screen);
            game.Wait(2);
            Assert.Equal(1, SteamStandIn.Stats["STAT_MATCHES"]);

            // Play Again starts the next match with the same champion, healed.
            game.Press(KeyCode.Return);
            Assert.False(main.UI_pause);
            Assert.True(hero.gameObject.activeSelf);
            Assert.Equal(hero.max_HP, hero.UNIT_HP);
        }

        [Fact]
        public void TheMainPlayerMustControlOneForceAndNoPlayerTwo()
        {
            using GameFixture game = new GameFixture();
            ToTeamSettings(game, 1);

            SetForce(game, 1, 4);
            SetForce(game, 2, 4);
            game.Press(KeyCode.Return);
            Assert.Contains("Invalid Forces!", game.Screen());

            SetForce(game, 1, 0);
            SetForce(game, 2, 0);
            game.Press(KeyCode.Return);
            Assert.Contains("Invalid Forces!", game.Screen());

            // Player 1 against a bot is a valid setting.
            SetForce(game, 2, 4);
            game.Press(KeyCode.Return);
            Assert.Contains("Which champion", game.Screen());
        }
    }
}
