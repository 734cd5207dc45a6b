using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Unity's part around the game: the scene, the frames at 1/60 s, the keys and what is on
    /// screen. The console program and the tests both drive the game through this.
    /// </summary>
    public sealed class Host
    {
        public const float FrameTime = 1f / 60f;

        // Frames that run after a key went down for one frame.
        public const int FramesAfterPress = 20;

        private static readonly Regex RichTextTag = new Regex(@"<(/?b|/?i|/?(color|size|material)(=[^>]*)?|quad[^>]*)>");

        /// <summary>Builds the scene (on the engine as it is; reset it first for a clean start).</summary>
        public Host()
        {
            Camera = Scene.Build();
        }

        /// <summary>The main camera object, which holds the game's central components.</summary>
        public GameObject Camera { get; }

        public bool QuitRequested => Engine.QuitRequested;

        /// <summary>A component of the main camera, e.g. Get&lt;GUI&gt;().</summary>
        public T Get<T>() where T : Component
        {
            return Camera.GetComponent<T>();
        }

        /// <summary>Runs the given number of frames; stops once the game has quit.</summary>
        public void Wait(int frames)
        {
            for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            {
                Engine.Step(FrameTime);
            }
        }

        /// <summary>The key goes down for one frame, then FramesAfterPress frames run.</summary>
        public void Press(KeyCode key)
        {
            Hold(key, 1);
            Wait(FramesAfterPress);
        }

        /// <summary>The key is held for the given number of frames.</summary>
        public void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            Wait(frames);
            Input.SetKey(key, false);
        }

        /// <summary>
        /// Runs one command line: a KeyCode name, "hold KEY N", "wait N", and for one virtual
        /// gamepad (joystick 1) "pad NAME" (attach it), "padbutton N" (press button N) and
        /// "padaxis N VALUE" (the axis stays at VALUE); empty lines and lines starting with # do
        /// nothing. Returns false for a line it does not understand.
        /// </summary>
        public bool Run(string line)
        {
            string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return true;
            }
            if (parts.Length == 2 && parts[0].Equals("wait", StringComparison.OrdinalIgnoreCase) && int.TryParse(parts[1], out int frames))
            {
                Wait(frames);
                return true;
            }
            if (parts.Length == 3 && parts[0].Equals("hold", StringComparison.OrdinalIgnoreCase)
                && TryKey(parts[1], out KeyCode held) && int.TryParse(parts[2], out frames))
            {
                Hold(held, frames);
                return true;
            }
            if (parts.Length >= 2 && parts[0].Equals("pad", StringComparison.OrdinalIgnoreCase))
            {
                Input.SetJoystickNames(string.Join(" ", parts.Skip(1)));
                return true;
            }
            if (parts.Length == 2 && parts[0].Equals("padbutton", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(parts[1], out int button) && button >= 0 && button < 20)
            {
                Press(KeyCode.Joystick1Button0 + button);
                return true;
            }
            if (parts.Length == 3 && parts[0].Equals("padaxis", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(parts[1], out int axis) && float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value))
            {
                // the axis names of the game's input settings
                Input.SetAxis("joystick 1 axis " + axis, value);
                Wait(FramesAfterPress);
                return true;
            }
            if (parts.Length == 1 && TryKey(parts[0], out KeyCode key))
            {
                Press(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The text of every TextMesh and UI Text active in the hierarchy, the selected menu link
        /// marked as &gt;link&lt;, rich-text tags stripped, top to bottom (world y descending, then
        /// x), blank lines around each text dropped.
        /// </summary>
        public string Screen()
        {
            // the GUI's own tags around the selected link (GUI.BuildDisplayText)
            string selected = Regex.Escape(GuiTag("highlightColor")) + "(.*?)" + Regex.Escape(GuiTag("linkEndColor"));
            var texts = new List<(float y, float x, string text)>();
            foreach (GameObject go in Engine.Objects)
            {
                TextMesh mesh = go.GetComponent<TextMesh>();
                Text label = go.GetComponent<Text>();
                if ((mesh == null && label == null) || !go.activeInHierarchy)
                {
                    continue;
                }
                string text = Plain(Regex.Replace((mesh != null ? mesh.text : label.text) ?? "", selected, ">$1<", RegexOptions.Singleline));
                if (text.Length > 0)
                {
                    Vector3 position = go.transform.position;
                    texts.Add((position.y, position.x, text));
                }
            }
            return string.Join("\n", texts.OrderByDescending(m => m.y).ThenBy(m => m.x).Select(m => m.text));
        }

        /// <summary>A text without rich-text tags, trailing spaces and surrounding blank lines.</summary>
        public static string Plain(string text)
        {
            string[] lines = RichTextTag.Replace(text ?? "", "").Replace("\r", "").Split('\n');
            return string.Join("\n", lines.Select(l => l.TrimEnd())).Trim('\n');
        }

        private string GuiTag(string field)
        {
            return (string)typeof(Gameplay.GUI).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<Gameplay.GUI>());
        }

        private static bool TryKey(string name, out KeyCode key)
        {
            return Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key) && !int.TryParse(name, out _);
        }
    }
}
