// Stand-in for the Unity engine: renderers, art placeholders, camera, light and text; they keep what is set, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared;

        [NonSerialized]
        private bool ownsMaterial;

        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = new Material { name = (shared != null ? shared.name : "material") + " copy" };
                    ownsMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A blank placeholder for a picture: a name.</summary>
    public class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    /// <summary>A blank placeholder for a material: a name.</summary>
    public class Material : Object
    {
        internal Material()
        {
        }
    }

    public class Camera : Behaviour
    {
        private static Camera cachedMain;

        /// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                if (IsMain(cachedMain))
                {
                    return cachedMain;
                }
                cachedMain = null;
                foreach (Camera camera in Engine.cameras)
                {
                    if (IsMain(camera))
                    {
                        cachedMain = camera;
                        break;
                    }
                }
                return cachedMain;
            }
        }

        private static bool IsMain(Camera camera)
        {
            return IsAlive(camera) && camera.enabledValue && camera.go.tagValue == "MainCamera" && camera.go.activeInHierarchy;
        }
    }

    public enum LightType
    {
        Directional = 1,
        Point = 2
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
