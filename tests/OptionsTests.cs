/*
 * Exercises the options screen end to end: values picked with the arrow keys, Apply Changes
 * pushing them into Audio and the sprite material, their save to options/options.json, and a
 * restart that reads them back, clamps out-of-range ones and writes the clamped values again.
 * OpenOptions is shared by every test and takes the confirm and down keys as parameters, because a
 * saved keyboard type B changes which keys drive the menus. The last test shows that the
 * keyboard-type key acts only while UI_pause is off.
 */
using System.Collections.Generic;
using System.IO;
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        // title -> main menu -> Options (third link line), with the keys of keyboard type A or B
        private static void OpenOptions(GameFixture game, KeyCode confirm = KeyCode.X, KeyCode down = KeyCode.DownArrow)
        {
            game.ToTitle();
            game.Press(confirm);
            game.Press(down);
            game.Press(down);
            game.Press(confirm);
        }

        [Fact]
        public void ChangedSettingsAreAppliedSavedAndReadOnTheNextStart()
        {
            using GameFixture game = new GameFixture();
            OpenOptions(game);
            Assert.Contains("- Options -", game.Screen());

            // difficulty line: Casual -> Hard
            game.Press(KeyCode.DownArrow);
            // Three presses right move Casual to Hard, and the cursor stays in column 3 for the
            // line below.
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.X);
            // sound line, from the same column 3 to 4
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.X);
            // music line, to 0
            game.Press(KeyCode.DownArrow);
            // Four presses left bring the cursor to column 0, which is a music level of 0.
            for (int i = 0; i < 4; i++)
            {
                game.Press(KeyCode.LeftArrow);
            }
            game.Press(KeyCode.X);
            // keyboard type on the first line
            game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.UpArrow);
            // X switches keyboard type A to type B, which the restart below then has to use.
            game.Press(KeyCode.X);
            // Apply Changes: two lines up from the keyboard type (Back, Apply)
            game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.UpArrow);
            game.Press(KeyCode.X);

            Audio audio = game.Get<s2df_main_cam>().audioController.GetComponent<Audio>();
            // Level 4 on the screen arrives in Audio as 1f, and level 0 as 0f.
            Assert.Equal(1f, audio.volumeSound);
            Assert.Equal(0f, audio.volumeMusic);
            string saved = File.ReadAllText(GameFixture.DataFile("options/options.json"));
            Assert.Contains("\"soundVol\"", saved);

            game.Start();
            // Type B was saved, so from here on J confirms and S moves down.
            OpenOptions(game, KeyCode.J, KeyCode.S);
            string screen = game.Screen();
            Assert.Contains("Keyboard Controls: [ >Type B< ]", screen);
            Assert.Contains("Game Difficulty: Hard", screen);
            Assert.Contains("Sound volume: 4", screen);
            Assert.Contains("Music volume: 0", screen);
            // Brightness was never touched and still reads 3.
            Assert.Contains("Brightness: 3", screen);
        }

        [Fact]
        public void TheIngameLookReachesTheHerosSpriteAtSpawnAndOnApply()
        {
            using GameFixture game = new GameFixture();
            OpenOptions(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            main.player_active[0] = true;
            main.heroNames[0] = "Looky";
            // Player 0 is spawned directly, so a hero sprite exists while the options stay open.
            main.SpawnPlayer(new List<int> { 0, 0 }, 0);
            SpriteRenderer sprite = main.player_heroes[0].GetComponent<AnimationController>().mySprite;
            Assert.Same(main.characterMaterials[0], sprite.material);

            // the look line (sixth), its third look, then Apply Changes two lines down
            for (int i = 0; i < 5; i++)
            {
                game.Press(KeyCode.DownArrow);
            }
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.RightArrow);
            game.Press(KeyCode.X);
            // Choosing the look with X alone leaves the sprite on material 0; it changes only when
            // Apply is pressed.
            Assert.Same(main.characterMaterials[0], sprite.material);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.X);
            Assert.Equal(2, main.optionsIngameLook);
            Assert.Same(main.characterMaterials[2], sprite.material);
        }

        [Fact]
        public void OutOfRangeValuesAreClampedOnTheNextStart()
        {
            using GameFixture game = new GameFixture();
            Directory.CreateDirectory(GameFixture.DataFile("options"));
            File.WriteAllText(GameFixture.DataFile("options/options.json"),
                "{\"soundVol\":9,\"musicVol\":-3,\"brightness\":7,\"ingameLook\":5,\"difficulty\":-1,\"fullscreen\":false,\"resolution\":40,\"p1Color\":99,\"p2Color\":-2}");
            game.Start();
            OpenOptions(game);

            s2df_main_cam main = game.Get<s2df_main_cam>();
            // Each value is clamped to the nearest end: 9 to 4, -3 to 0, 7 to 4, 5 to 2, -1 to 0,
            // 40 to the last resolution, 99 to the last colour and -2 to 0.
            Assert.Equal(4, main.optionsVolSound);
            Assert.Equal(0, main.optionsVolMusic);
            Assert.Equal(4, main.optionsBrightness);
            Assert.Equal(2, main.optionsIngameLook);
            Assert.Equal(0, main.optionsDifficulty);
            Assert.Equal(main.optionsAllowedRes.Count - 1, main.optionsRes);
            Assert.Equal(main.playerColors.Length - 1, main.playerColorPVE[0]);
            Assert.Equal(0, main.playerColorPVE[1]);
            // The last allowed resolution is shown as 450p.
            Assert.Contains("Resolution: [ 450p ]", game.Screen());
            // the start saves the clamped values back
            Assert.Contains("\"soundVol\": 4", File.ReadAllText(GameFixture.DataFile("options/options.json")));
        }

        [Fact]
        public void KeyboardTypeKeyTogglesInPlayButNotInMenus()
        {
            using GameFixture game = new GameFixture();
            OpenOptions(game);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            input keys = game.Get<input>();

            // The menu is open with UI_pause on, so Tab leaves type A (0) in place.
            game.Press(KeyCode.Tab);
            Assert.Equal(0, main.optionsKeyboardType);

            // in play (no GUI pause) the toggle applies type B at once and saves it
            main.UI_pause = false;
            game.Press(KeyCode.Tab);
            Assert.Equal(1, main.optionsKeyboardType);
            Assert.Contains("\"KBtype\": 1", File.ReadAllText(GameFixture.DataFile("options/options.json")));

            // Under type B, D held with RightArrow makes player 0 dash and leaves player 1 alone;
            // releasing D ends the dash a frame later.
            Input.SetKey(KeyCode.D, true);
            Input.SetKey(KeyCode.RightArrow, true);
            game.Wait(1);
            Assert.True(keys.GetPlayerDash(0));
            Assert.False(keys.GetPlayerDash(1));
            Input.SetKey(KeyCode.D, false);
            game.Wait(1);
            Assert.False(keys.GetPlayerDash(0));
        }
    }
}
