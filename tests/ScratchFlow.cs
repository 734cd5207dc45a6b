using System.Reflection;
using Gameplay;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class ScratchFlow
    {
        private readonly ITestOutputHelper output;
        public ScratchFlow(ITestOutputHelper output) { this.output = output; }
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);

        [Fact]
        public void Flow()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            foreach (string k in new[] { "X", "X", "wait 30", "X", "wait 30", "X", "X", "X", "X", "Return", "wait 120" }) game.Host.Run(k);
            s2df_main_cam main = game.Get<s2df_main_cam>();
            GameObject hero = main.player_heroes[0];
            output.WriteLine("hero " + (hero ? hero.name + " " + hero.transform.position + " active " + hero.activeSelf : "none") + " pause " + main.UI_pause + " phase " + Field<int>(main, "roomPhase") + " tut " + main.isTutorial);
            GameObject room = Field<GameObject>(main, "CurrentRoomObject");
            if (room) foreach (Transform t in room.transform) output.WriteLine(" child " + t.name + " " + t.tag + " " + t.position + " " + t.gameObject.activeSelf);
            foreach (var e in Engine.Errors) output.WriteLine("ERR " + e.Message + " " + e.StackTrace.Split('\n')[0]);
            output.WriteLine(game.Screen());
            for (int k = 0; k < 4; k++)
            {
                game.Hold(KeyCode.RightArrow, 90);
                game.Wait(30);
                room = Field<GameObject>(main, "CurrentRoomObject");
                output.WriteLine("room " + Field<Vector2>(main, "CurrentRoom") + " hero " + hero.transform.position);
                foreach (Transform t in room.transform) if (t.tag != "wall") output.WriteLine(" child " + t.name + " " + t.tag + " " + t.position + " " + t.gameObject.activeSelf + (t.GetComponent<obj_unit>() ? " hp " + t.GetComponent<obj_unit>().UNIT_HP : ""));
            }
            game.Hold(KeyCode.LeftArrow, 100);
            output.WriteLine("hero " + hero.transform.position + " scale " + hero.transform.localScale.x);
            game.Hold(KeyCode.X, 60);
            game.Wait(30);
            foreach (Transform t in room.transform) if (t.tag != "wall") output.WriteLine(" child " + t.name + " " + t.tag + " " + t.position + " " + t.gameObject.activeSelf + (t.GetComponent<obj_unit>() ? " hp " + t.GetComponent<obj_unit>().UNIT_HP : ""));
            foreach (var e in Engine.Errors) output.WriteLine("ERR " + e.Message + " " + e.StackTrace.Split('\n')[0]);
            output.WriteLine(game.Screen());
        }
    }
}
