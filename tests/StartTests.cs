/*
 * Covers the first screens: the title prompt, the main menu's five links and how the selected one
 * is marked, Credits and the way back, Quit Game, and input sent before the title is reached.
 * GUI.acPlayer tracks who holds the menu: it is 0 once the keyboard joins with X and -1 when
 * nobody has joined, and s2df_main_cam.player_active follows it.
 */
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TitleMenuCreditsBackAndQuit()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            Assert.Contains("Keyboard: Press", game.Screen());

            game.Press(KeyCode.X);
            string menu = game.Screen();
            foreach (string entry in new[] { "Play Adventure", "Play Versus", "Options", "Credits", "Quit Game" })
            {
                Assert.Contains(entry, menu);
            }

            // Credits is the fourth link line.
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            Assert.Contains("Special thanks to", game.Screen());

            game.Press(KeyCode.C);
            Assert.Contains("Play Adventure", game.Screen());
            // back on the Credits link: one down is Quit Game
            game.Press(KeyCode.DownArrow);
            // Engine.QuitRequested stays false until Quit Game is confirmed.
            Assert.False(Engine.QuitRequested);
            game.Press(KeyCode.X);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void BackFromTheMenuReturnsToTheTitle()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            game.Press(KeyCode.X);
            Assert.Equal(0, game.Get<GUI>().acPlayer);

            // Going back from the menu releases player 0: acPlayer returns to -1 and
            // player_active[0] to false.
            game.Press(KeyCode.C);
            Assert.Contains("Keyboard: Press", game.Screen());
            Assert.Equal(-1, game.Get<GUI>().acPlayer);
            Assert.False(game.Get<s2df_main_cam>().player_active[0]);
        }

        [Fact]
        public void KeysBeforeTheTitleAreIgnored()
        {
            using GameFixture game = new GameFixture();
            // Thirty frames pass and X is pressed before ToTitle; the title still shows its prompt
            // afterwards, with no player joined.
            game.Wait(30);
            game.Press(KeyCode.X);
            game.ToTitle();
            Assert.Contains("Keyboard: Press", game.Screen());
            Assert.Equal(-1, game.Get<GUI>().acPlayer);
        }

        [Fact]
        public void TheScreenMarksTheSelectedLink()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            game.Press(KeyCode.X);
            // The selected link is wrapped as "[ >name< ]" and the others as "[ name ]", one per
            // line.
            Assert.Contains("[ >Play Adventure< ]\n[ Play Versus ]", game.Screen());

            game.Press(KeyCode.DownArrow);
            Assert.Contains("[ Play Adventure ]\n[ >Play Versus< ]", game.Screen());
        }
    }
}
