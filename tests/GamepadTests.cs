/*
 * Checks that a gamepad bound in the title's config screen is written to a JSON file named after
 * the pad, read back after a restart, and then steers the menus as the second player. Everything
 * goes through simulated presses, axis values and frame waits on a GameFixture: first a session
 * abandoned with Escape, then a full pass that binds three slots and skips the rest.
 */
using System.IO;
using Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GamepadTests
    {
        [Fact]
        public void BoundPadIsSavedLoadedOnTheNextStartAndDrivesTheSecondPlayer()
        {
            using GameFixture game = new GameFixture();
            Input.SetJoystickNames("Test Pad (v1.0)");
            game.ToTitle();
            Assert.Contains("Gamepad Config?", game.Screen());

            // a session abandoned with Escape writes nothing
            game.Press(KeyCode.Q);
            game.Press(KeyCode.Return);
            game.Press(KeyCode.Joystick1Button12);
            game.Press(KeyCode.Escape);
            // The folder is expected to exist but hold no file, even though one button was already
            // bound before Escape.
            Assert.Empty(Directory.GetFiles(GameFixture.DataFile("gamepads")));

            // Set all keys: D-Pad Down is button 12, A is button 0, L-Stick Down is axis 1 down;
            // Return skips the other slots
            game.Press(KeyCode.Return);
            game.Press(KeyCode.Return);
            game.Press(KeyCode.Joystick1Button12);
            game.Press(KeyCode.Return);
            game.Press(KeyCode.Return);
            game.Press(KeyCode.Joystick1Button0);
            // Slots 5 to 21 make 17 steps; slot 15 is bound by pushing the stick and letting it
            // go, and every other slot is skipped with Return.
            for (int slot = 5; slot < 22; slot++)
            {
                if (slot == 15)
                {
                    Input.SetAxis("joystick 1 axis 1", 1f);
                    game.Wait(2);
                    Input.SetAxis("joystick 1 axis 1", 0f);
                    game.Wait(2);
                    continue;
                }
                game.Press(KeyCode.Return);
            }
            // The file name is the pad name without its brackets and dot: "Test Pad (v1.0)"
            // becomes "Test Pad v10".
            Assert.True(File.Exists(GameFixture.DataFile("gamepads/Test Pad v10.json")));

            game.Start();
            Input.SetJoystickNames("Test Pad (v1.0)");
            game.ToTitle();
            game.Press(KeyCode.Joystick1Button0);
            // Index 1 is the second player; the keyboard joins as 0 in the start tests.
            Assert.Equal(1, game.Get<GUI>().acPlayer);

            // Credits is three lines down: twice with the D-pad, once with the stick
            game.Press(KeyCode.Joystick1Button12);
            game.Press(KeyCode.Joystick1Button12);
            Input.SetAxis("joystick 1 axis 1", 1f);
            game.Wait(2);
            Input.SetAxis("joystick 1 axis 1", 0f);
            game.Press(KeyCode.Joystick1Button0);
            Assert.Contains("Special thanks to", game.Screen());
        }
    }
}
