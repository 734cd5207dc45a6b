using Gameplay;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using System.Reflection;

namespace Tests
{
    public class ScratchVersus
    {
        private readonly ITestOutputHelper output;
        public ScratchVersus(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Run()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            var inp = game.Get<input>();
            var cam = game.Get<s2df_main_cam>();
            var f = typeof(s2df_main_cam).GetField("selectionStage", BindingFlags.NonPublic|BindingFlags.Instance);
            var pi = typeof(s2df_main_cam).GetField("playerInputPause", BindingFlags.Public|BindingFlags.Instance);
            output.WriteLine("sel " + f.GetValue(cam) + " pause " + string.Join(",", cam.playerInputPause));
            Input.SetKey(KeyCode.Return, true);
            game.Wait(1);
            output.WriteLine("select " + inp.GetPlayerSelect(0));
            Input.SetKey(KeyCode.Return, false);
            game.Wait(20);
            output.WriteLine(game.Screen()); var ps=(int[])typeof(GUI).GetField("playerState", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(game.Get<GUI>()); output.WriteLine("state " + string.Join(",",ps) + " ac " + game.Get<GUI>().acPlayer + " active " + string.Join(",", cam.player_active) + " UI " + cam.UI_pause);
            foreach (var e in Engine.Errors) output.WriteLine(e.ToString());
        }
    }
}
