using System.Reflection;
using Gameplay;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class AdventureTests
    {
        private readonly ITestOutputHelper output;
        public AdventureTests(ITestOutputHelper output) { this.output = output; }

        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);

        [Fact]
        public void Scratch()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            s2df_main_cam main = game.Get<s2df_main_cam>();
            main.player_active[0] = true;
            main.heroNames[0] = "tester";
            main.SpawnPlayer(new System.Collections.Generic.List<int> { 0, 0 }, 0);
            main.player_heroes[0].GetComponent<obj_unit>().unit_level = 5;
            main.bbg(0);
            main.bbh();
            game.Wait(5);
            int[] states = Field<int[]>(main, "RoomStates");
            for (int y = 4; y >= 0; y--) { string row = ""; for (int x = 0; x < 5; x++) row += states[y * 5 + x].ToString().PadLeft(3); output.WriteLine(row); }
            foreach (var e in Engine.Errors) output.WriteLine("ERR " + e.Message);
            output.WriteLine(game.Screen());
            for (int k = 0; k < 6; k++) {
                game.Hold(KeyCode.RightArrow, 30);
                output.WriteLine("room " + Field<Vector2>(main, "CurrentRoom") + " hero " + main.player_heroes[0].transform.position + " phase " + Field<int>(main, "roomPhase"));
            }
            foreach (Transform t in Field<GameObject>(main, "CurrentRoomObject").transform) output.WriteLine(" child " + t.name + " " + t.tag + " " + t.position);
            GameObject room = Field<GameObject>(main, "CurrentRoomObject");
            foreach (Transform t in room.transform) if (t.tag == "enemy") output.WriteLine(" enemy lvl " + t.GetComponent<obj_unit>().unit_level + " hp " + t.GetComponent<obj_unit>().UNIT_HP);
            foreach (Transform t in room.transform) if (t.tag == "room_changer") output.WriteLine(" bars " + t.GetComponent<RoomDoor>().bars.activeSelf);
            var list = new System.Collections.Generic.List<GameObject>();
            foreach (Transform t in room.transform) if (t.tag == "enemy") list.Add(t.gameObject);
            foreach (var g in list) main.KillUnit(g);
            output.WriteLine("check " + Field<bool>(main, "checkRoomClear") + " shiftY " + Field<float>(main, "PrevShiftY") + " enemies left " + list[0].transform.parent?.name + " errs " + Engine.Errors.Count);
            main.UI_pause = main.UI_pause;
            Engine.Step();
            output.WriteLine("check " + Field<bool>(main, "checkRoomClear") + " errs " + Engine.Errors.Count);
            game.Wait(3);
            foreach (Transform t in room.transform) if (t.tag == "room_changer") output.WriteLine(" bars " + t.GetComponent<RoomDoor>().bars.activeSelf);
            for (int f = 0; f < 8; f++) { game.Hold(KeyCode.UpArrow, 10); output.WriteLine(" up " + main.player_heroes[0].transform.position + " vel " + main.player_heroes[0].GetComponent<Rigidbody2D>().velocity + " ani " + main.player_heroes[0].GetComponent<AnimationController>().atAni + " room " + Field<Vector2>(main, "CurrentRoom")); }
            output.WriteLine("room " + Field<Vector2>(main, "CurrentRoom") + " hero " + main.player_heroes[0].transform.position + " phase " + Field<int>(main, "roomPhase"));
            foreach (var e in Engine.Errors) output.WriteLine("ERR " + e.Message);
            output.WriteLine("pause " + main.UI_pause + " hero " + main.player_heroes[0].transform.position + " active " + main.player_heroes[0].activeSelf);
        }
    
        [Fact]
        public void Scratch2()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            s2df_main_cam main = game.Get<s2df_main_cam>();
            foreach (KeyCode k in new[] { KeyCode.X, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.Return }) game.Press(k);
            game.Wait(5);
            int[] states = Field<int[]>(main, "RoomStates");
            for (int y = 4; y >= 0; y--) { string row = ""; for (int x = 0; x < 5; x++) row += states[y * 5 + x].ToString().PadLeft(3); output.WriteLine(row); }
            output.WriteLine("tut " + main.isTutorial + " pause " + main.UI_pause + " hero " + main.player_heroes[0].transform.position + " room " + Field<Vector2>(main, "CurrentRoom"));
            for (int f = 0; f < 8; f++) { game.Hold(KeyCode.RightArrow, 20); output.WriteLine(" r " + main.player_heroes[0].transform.position + " room " + Field<Vector2>(main, "CurrentRoom") + " pause " + main.UI_pause + " inp " + main.playerInputPause[0]); }
            output.WriteLine(game.Screen());
            foreach (var e in Engine.Errors) output.WriteLine("ERR " + e.Message);
        }
    }
}
