using System;
using System.IO;
using System.Runtime.CompilerServices;
using Example;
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

        /// <summary>A new hero (the first class, softcore) made through the menus: the tutorial starts.</summary>
        public void NewHero()
        {
            ToTitle();
            foreach (KeyCode key in new[] { KeyCode.X, KeyCode.X, KeyCode.DownArrow, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.X, KeyCode.Return })
            {
                Press(key);
            }
        }

        /// <summary>The party steps into room (x, y) of the stage's map, as through a door.</summary>
        public void EnterRoom(int x, int y)
        {
            typeof(Gameplay.s2df_main_cam).GetMethod("EnterRoom", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Get<Gameplay.s2df_main_cam>(), new object[] { (float)x, (float)y, new Vector2(-1f, -1f) });
        }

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
