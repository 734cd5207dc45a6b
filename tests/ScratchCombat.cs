using System.Collections.Generic;
using System.Reflection;
using Gameplay;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class ScratchCombat
    {
        private readonly ITestOutputHelper output;
        public ScratchCombat(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Scratch()
        {
            using GameFixture game = new GameFixture();
            game.ToTitle();
            s2df_main_cam main = game.Get<s2df_main_cam>();
            foreach (string f in new[] { "Summons", "PropObjects", "ShopObjects", "ChestObjects", "BuffedObjects" })
            {
                typeof(s2df_main_cam).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, new List<GameObject>());
            }
            GameObject room = new GameObject("room");
            typeof(s2df_main_cam).GetField("CurrentRoomObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, room);
            main.UI_pause = false;
            main.dungeon_level = 1;
            GameObject hero = GameHelpers.SpawnResource(main.parent_players, "Heroes/Knight", 5f, 3f);
            hero.GetComponent<obj_player>().PLAYER_number = 0;
            main.player_heroes[0] = hero;
            main.player_active[0] = true;
            obj_unit hu = hero.GetComponent<obj_unit>();
            hu.ActivateWithHealthBar();
            hero.GetComponent<obj_player>().xb();
            GameObject enemy = GameHelpers.SpawnResource(room, "Heroes/Knight", 6.2f, 3f);
            enemy.tag = "enemy";
            enemy.GetComponent<ActorBase>().force = 2;
            Object.Destroy(enemy.GetComponent<obj_player>());
            game.Wait(1);
            obj_unit eu = enemy.GetComponent<obj_unit>();
            eu.ActivateUnit();
            game.Wait(2);
            output.WriteLine("hero hp " + hu.UNIT_HP + " enemy hp " + eu.UNIT_HP + "/" + eu.max_HP + " lvl " + eu.unit_level + " dmg " + hero.GetComponent<obj_player>().wm(-1));
            for (int i = 0; i < 60 && eu.IsAlive(); i++)
            {
                enemy.transform.position = new Vector3(hero.transform.position.x + 1.2f, 3f, 0f);
                hero.GetComponent<obj_player>().ClassAttack();
                game.Wait(4);
                game.Wait(8);
                output.WriteLine(i + ": " + hero.GetComponent<AnimationController>().atAni + " enemy hp " + eu.UNIT_HP + " alive " + enemy.activeSelf + " x " + enemy.transform.position.x + " exp " + hero.GetComponent<obj_player>().curEXP);
            }
            game.Wait(60);
            output.WriteLine("hero lvl " + hu.unit_level + " exp " + hero.GetComponent<obj_player>().curEXP + " anim " + hero.GetComponent<AnimationController>().atAni);
            hero.GetComponent<obj_player>().ClassSpecial1();
            game.Wait(3);
            foreach (Transform t in main.parent_shots.transform) output.WriteLine("shot " + t.name + " at " + t.position.x + " act " + t.gameObject.activeSelf);
            game.Wait(10);
            foreach (Transform t in main.parent_shots.transform) output.WriteLine("shot " + t.name + " at " + t.position.x + " act " + t.gameObject.activeSelf);
            output.WriteLine("after special: " + hero.GetComponent<AnimationController>().atAni + " shots " + main.parent_shots.transform.childCount);
            game.Wait(60);
            foreach (System.Exception e in Engine.Errors) output.WriteLine("ERR " + e);
        }
    }
}
