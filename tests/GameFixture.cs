using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Example;
using Gameplay;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh start of the game for each test: an empty data folder, a reset engine and Steam
    /// stand-in, a fixed random seed and the example's scene. Tests drive it with the host's
    /// Press/Hold/Wait and read Screen().
    /// </summary>
    public class GameFixture : IDisposable
    {
        /// <summary>The data folder (GAME_DATA) of the whole test run.</summary>
        public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

        // SaveStorage reads persistentDataPath into static fields once per process, so the folder
        // is set before any test touches the game.
        [ModuleInitializer]
        internal static void SetDataFolder()
        {
            Environment.SetEnvironmentVariable("GAME_DATA", DataDir);
        }

        public GameFixture()
        {
            if (Directory.Exists(DataDir))
            {
                Directory.Delete(DataDir, true);
            }
            Directory.CreateDirectory(DataDir);
            Start();
        }

        public Host Host { get; private set; }

        /// <summary>Frames of the start until the title screen is shown (startup image and fade).</summary>
        public const int StartupFrames = 330;

        /// <summary>A new start of the game on a reset engine; the data folder is kept.</summary>
        public void Start()
        {
            Engine.Reset();
            Steamworks.SteamStandIn.Reset();
            UnityEngine.Random.InitState(1);
            Host = new Host();
        }

        /// <summary>Runs the startup until the title screen.</summary>
        public void ToTitle()
        {
            Host.Wait(StartupFrames);
        }

        /// <summary>A new hero (the first class, softcore) made through the menus: the tutorial has started.</summary>
        public s2df_main_cam NewHero()
        {
            ToTitle();
            foreach (KeyCode key in new[] { KeyCode.X, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.Return })
            {
                Press(key);
            }
            Wait(5);
            return Get<s2df_main_cam>();
        }

        /// <summary>From the title, player 1's hero of the class spawns at once, as when the hero menus end.</summary>
        public obj_player SpawnHero(int heroClass, bool hardcore = false)
        {
            ToTitle();
            s2df_main_cam main = Get<s2df_main_cam>();
            main.player_active[0] = true;
            main.heroNames[0] = "ab";
            main.SpawnPlayer(new List<int> { heroClass, hardcore ? 1 : 0 }, 0);
            return main.player_heroes[0].GetComponent<obj_player>();
        }

        /// <summary>Dungeon n (from 0) is built and cleared, as when its last boss falls.</summary>
        public void ClearDungeon(int dungeon)
        {
            s2df_main_cam main = Get<s2df_main_cam>();
            main.bbg(dungeon);
            main.bbh();
            typeof(s2df_main_cam).GetMethod("bcf", Hidden).Invoke(main, null);
            Wait(2);
        }

        /// <summary>The party is placed straight into room (x, y) of the stage's map.</summary>
        public void EnterRoom(int x, int y)
        {
            typeof(s2df_main_cam).GetMethod("EnterRoom", Hidden).Invoke(Get<s2df_main_cam>(), new object[] { (float)x, (float)y, new Vector2(-1f, -1f) });
        }

        /// <summary>A private field of the game's main script, e.g. Field&lt;int[]&gt;("RoomStates").</summary>
        public T Field<T>(string name) => (T)typeof(s2df_main_cam).GetField(name, Hidden).GetValue(Get<s2df_main_cam>());

        /// <summary>The children of an object with the tag, e.g. a room's "enemy"s.</summary>
        public static List<GameObject> Children(GameObject parent, string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (Transform child in parent.transform)
            {
                if (child.tag == tag)
                {
                    found.Add(child.gameObject);
                }
            }
            return found;
        }

        /// <summary>The flags of a private member, for the game's methods and fields that tests reach.</summary>
        public const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        public void Press(KeyCode key) => Host.Press(key);

        public void Hold(KeyCode key, int frames) => Host.Hold(key, frames);

        public void Wait(int frames) => Host.Wait(frames);

        public string Screen() => Host.Screen();

        /// <summary>A component of the main camera, e.g. Get&lt;Gameplay.GUI&gt;().</summary>
        public T Get<T>() where T : Component => Host.Get<T>();

        /// <summary>A file under the data folder, e.g. "options/options.json".</summary>
        public static string DataFile(string relativePath) => Path.Combine(DataDir, relativePath);

        public void Dispose()
        {
            Engine.Reset();
        }
    }
}
