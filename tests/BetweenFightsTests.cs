using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BetweenFightsTests
    {
        private readonly ITestOutputHelper output;

        public BetweenFightsTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        [Fact]
        public void Explore()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            game.Press(KeyCode.Return);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            GUI gui = game.Get<GUI>();
            main.heroNames[0] = "Tester";
            main.SpawnPlayer(new List<int> { 0, 0 }, 0);
            gui.ChangeState(0, 12);
            game.Wait(2);
            output.WriteLine(game.Screen());
            game.Press(KeyCode.DownArrow);
            game.Press(KeyCode.Return);
            output.WriteLine("-----\n" + game.Screen());
            game.Press(KeyCode.RightArrow);
            output.WriteLine("-----\n" + game.Screen());
        }
    }
}
