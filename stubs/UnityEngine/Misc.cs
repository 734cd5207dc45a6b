// Stand-in for the Unity engine: Application, Screen, SystemInfo, Debug, attributes and exceptions.
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested;

        /// <summary>Sets the flag the host reads as Engine.QuitRequested.</summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>$GAME_DATA if set (read on every access), else a "game-data" folder in the user's data folder; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    string baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(baseFolder))
                    {
                        baseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                    }
                    path = Path.Combine(baseFolder, "game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void ResetState()
        {
            quitRequested = false;
            targetFrameRate = -1;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    /// <summary>A 1920x1080 display, full screen at the start; SetResolution keeps what it is given.</summary>
    public static class Screen
    {
        private static readonly Resolution desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>The display's mode: the desktop's when windowed, the set size when full screen.</summary>
        public static Resolution currentResolution =>
            fullScreen ? new Resolution { width = width, height = height, refreshRate = 60 } : desktop;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            width = 1920;
            height = 1080;
            fullScreen = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel => "PC";
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
        }
    }

    /// <summary>Everything goes to standard error, never standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    // ---- Attributes ----

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    // ---- Exceptions ----

    public class UnityException : SystemException
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    /// <summary>Thrown when a destroyed object is used (its transform, gameObject, components...).</summary>
    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only here so that "using UnityEngine.SceneManagement;" compiles.</summary>
    internal static class SceneManagementPlaceholder
    {
    }
}

namespace UnityEngine.Events
{
    /// <summary>Only here so that "using UnityEngine.Events;" compiles.</summary>
    internal static class EventsPlaceholder
    {
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only here so that "using UnityEngine.EventSystems;" compiles.</summary>
    internal static class EventSystemsPlaceholder
    {
    }
}
