/*
 * Builds the Unity scene in code for the console host: Build creates the main camera inactive,
 * adds the game's components in a set order, fills their inspector fields with child objects,
 * loaded assets and sized arrays, and only then activates it. Holding the camera and the other
 * root objects inactive until every field is set means Awake and OnEnable first run on a finished
 * scene, and the roots activated after the camera can find it through Camera.main. The private
 * helpers create objects, attach sprites and text meshes, load numbered resource series, and turn
 * null serialized arrays and lists into empty ones.
 */
using System;
using System.Collections;
using System.Reflection;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds in code the scene the scripts expect, as the Unity scene would hold it: the main
    /// camera with the game's components, and one object for each inspector field the scripts
    /// read. These are the scene's setup values only; the game's behaviour lives in src/.
    /// </summary>
    public static class Scene
    {
        /// <summary>Builds the scene and returns the main camera object.</summary>
        public static GameObject Build()
        {
            // Created inactive so that no component added below wakes before its fields are filled
            // in.
            GameObject cam = Inactive("Main Camera");
            // The tag makes this object Camera.main, which the game's scripts use in Awake to
            // reach s2df_main_cam and GUI.
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(9f, 5f, -10f);
            cam.AddComponent<Camera>();
            // Version first: GUI reads its class lists in Awake.
            cam.AddComponent<Gameplay.Version>();
            PVP pvp = cam.AddComponent<PVP>();
            cam.AddComponent<Pooling>();
            cam.AddComponent<input>();
            cam.AddComponent<SteamManager>();
            cam.AddComponent<SteamScript>();
            ZoneHash zoneHash = cam.AddComponent<ZoneHash>();
            Tileset tileset = cam.AddComponent<Tileset>();
            cam.AddComponent<CommunicationManager>();
            s2df_main_cam main = cam.AddComponent<s2df_main_cam>();
            GUI gui = cam.AddComponent<GUI>();

            // One entry per player slot, like the other arrays of 4 below.
            pvp.forceControl = new int[4];
            // The summons make no shape of their own. Their zone reaches the far corner of a
            // 17 by 7 room from anywhere in it, so its radius is 19.
            zoneHash.skills = new string[] { "summon_avatar", "summon_avatar_3", "summon_flame", "eye_clone" };
            // Paired with skills by index, so each of the four skills uses summonZone.
            zoneHash.zones = new string[] { "summonZone", "summonZone", "summonZone", "summonZone" };

            // Loads Tiles/wallLong0 to Tiles/wallLong5; floor has eight, Tiles/floor0 to
            // Tiles/floor7.
            tileset.wallLong = Sprites("Tiles/wallLong", 6);
            tileset.wallLongDoor = Sprites("Tiles/wallLongDoor", 6);
            tileset.wallShort = Sprites("Tiles/wallShort", 6);
            tileset.wallShortDoor = Sprites("Tiles/wallShortDoor", 6);
            tileset.floor = Sprites("Tiles/floor", 8);

            // s2df_main_cam
            main.gameVersion = 110;
            main.versionSuffix = "";
            // Roots with a null parent start inactive and are activated at the end of Build, after
            // the camera; the UI objects are children of the camera instead.
            main.parent_players = Child(null, "parent_players");
            main.parent_shots = Child(null, "parent_shots");
            main.parent_effects = Child(null, "parent_effects");
            main.parent_UI = Child(cam, "parent_UI");
            main.fix_objs = Child(null, "fix_objs");
            main.floor_last = Picture(null, "floor_last");
            main.floor_current = Picture(null, "floor_current");
            main.Rooms = Child(null, "Rooms");
            main.Minimap = Child(cam, "Minimap");
            // Nested under Minimap, so it sits two levels below the camera.
            main.Minimap_at_room = Child(main.Minimap, "Minimap_at_room");
            main.heroDeathBG = Picture(cam, "heroDeathBG");
            main.pvpBG = Picture(cam, "pvpBG");
            main.pvpText = Child(cam, "pvpText");
            // A TextMesh at world y 9.5, so Host.Screen lists the versus text above the logo
            // labels lower down.
            Label(main.pvpText, 9f, 9.5f);
            // shown only during a versus match
            main.pvpBG.SetActive(false);
            main.pvpText.SetActive(false);
            main.camLight = Child(cam, "camLight");
            main.camLight.AddComponent<Light>();
            main.audioController = Child(cam, "audioController");
            Audio audio = main.audioController.AddComponent<Audio>();
            // Resources paths Sounds/sound0 to Sounds/sound24 and Music/track0 to Music/track10.
            audio.sounds = Clips("Sounds/sound", 25);
            audio.music = Clips("Music/track", 11);
            main.characterMaterials = new Material[] { Load<Material>("Materials/look0"), Load<Material>("Materials/look1"), Load<Material>("Materials/look2") };
            main.weakSystemMaterial = Load<Material>("Materials/weakSystem");
            main.minimapImg = Sprites("Minimap/cell", 3);
            main.player_active = new bool[4];
            main.playerAlive = new bool[4];
            // Fourteen hues spread evenly around the colour wheel (see Colors).
            main.playerColors = Colors(14);
            main.playerColorPVE = new int[4];
            main.playerColorPVP = new int[4];
            main.player_heroes = new GameObject[4];
            main.heroNames = new string[] { "", "", "", "" };
            main.playerInputPause = new float[4];
            // one row per cell of the 5 by 5 room grid (s2df_main_cam.bbh)
            main.map_tiles = new int[25][];
            main.dungeonHits = new int[4];
            main.dungeonDamage = new double[4];
            main.roomSkillShield = new bool[4];
            main.tilesetSprites = new Sprite[5];
            // the saves are read at the start
            main.savaDataChanged = true;

            // GUI
            gui.parentGUI = Child(cam, "parentGUI");
            gui.parentFixed = Child(cam, "parentFixed");
            gui.objFullscreenImage = Picture(cam, "objFullscreenImage");
            gui.objGamepadConfig = Picture(cam, "objGamepadConfig");
            gui.images = Sprites("Images/image", 64);
            for (int i = 0; i < 4; i++)
            {
                // The four HUD columns: players 0 to 3 sit at x 1.9, 6.65, 11.4 and 16.15.
                float x = 1.9f + i * 4.75f;
                gui.ingameFrame[i] = Picture(gui.parentFixed, "ingameFrame" + i);
                gui.ingameClassIcon[i] = Picture(gui.parentFixed, "ingameClassIcon" + i);
                gui.ingameExpBG[i] = Picture(gui.parentFixed, "ingameExpBG" + i);
                // Stretches the experience bar background to 3.4 times its width.
                gui.ingameExpBG[i].transform.localScale = new Vector3(3.4f, 1f, 1f);
                gui.ingameExpBar[i] = Picture(gui.parentFixed, "ingameExpBar" + i);
                gui.ingamePlayerInfo[i] = PlayerInfo(gui.parentFixed, i, x);
                gui.backgroundImage[i] = Picture(gui.parentGUI, "backgroundImage" + i);
                gui.backgroundImageBorder[i] = Picture(gui.parentGUI, "backgroundImageBorder" + i);
                gui.backgroundFrame[i] = Picture(gui.parentGUI, "backgroundFrame" + i);
                // Only the frame is placed at the column; the other HUD pictures keep the position
                // they were created with.
                gui.ingameFrame[i].transform.position = new Vector3(x, 0f, 0f);
            }
            // logo: 0 the picture, 3 version, 4 credits, 6 version news, 7 news, 5 always shown
            gui.logoImage = new GameObject[8];
            for (int i = 0; i < gui.logoImage.Length; i++)
            {
                gui.logoImage[i] = Picture(cam, "logoImage" + i);
            }
            // Host.Screen sorts by y then x, so these read version (3), credits (4), then version
            // news (6), news (7).
            Label(gui.logoImage[3], 0.5f, 1.5f);
            Label(gui.logoImage[4], 17.5f, 1.5f);
            Label(gui.logoImage[6], 0.5f, 0.5f);
            Label(gui.logoImage[7], 17.5f, 0.5f);

            // A root of its own, activated with the others once the camera is awake.
            GameObject news = Inactive("NewsBox");
            news.AddComponent<NewsBox>();

            // Runs while everything under the camera is still inactive, so Awake sees empty arrays
            // instead of null; objects outside the camera's hierarchy, such as NewsBox, are not
            // touched.
            UnityLists(cam);
            // Wakes every component on the camera, in the order they were added.
            cam.SetActive(true);
            foreach (GameObject root in new[] { main.parent_players, main.parent_shots, main.parent_effects, main.fix_objs, main.floor_last, main.floor_current, main.Rooms, news })
            {
                root.SetActive(true);
            }
            return cam;
        }

        /// <summary>
        /// A fresh GameObject is active, but it has no components yet, so turning it off here wakes
        /// nothing.
        /// </summary>
        private static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// With a parent, the child is left active but stays inactive in the hierarchy until its
        /// ancestor is activated.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            if (parent == null)
            {
                return Inactive(name);
            }
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        private static GameObject Picture(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            // The sprite comes from Images/ plus the object's name, e.g. Images/ingameFrame2; an
            // asset that does not exist leaves the sprite null.
            go.AddComponent<SpriteRenderer>().sprite = Load<Sprite>("Images/" + name);
            return go;
        }

        private static void Label(GameObject go, float x, float y)
        {
            // Host.Screen reads this TextMesh and orders it by the world position set next.
            go.AddComponent<TextMesh>();
            go.transform.position = new Vector3(x, y, 0f);
        }

        private static IngamePlayerInfo PlayerInfo(GameObject parent, int player, float x)
        {
            GameObject go = Child(parent, "ingamePlayerInfo" + player);
            IngamePlayerInfo info = go.AddComponent<IngamePlayerInfo>();
            int row = 0;
            // Only the Text fields are given objects and counted in rows; every other field of
            // IngamePlayerInfo stays as it is.
            foreach (FieldInfo field in typeof(IngamePlayerInfo).GetFields())
            {
                if (field.FieldType == typeof(Text))
                {
                    GameObject text = Child(go, field.Name);
                    field.SetValue(info, text.AddComponent<Text>());
                    // the example's own layout: under the frame, a row for each stat (the fields'
                    // order, labels then values), the value right of its label
                    text.transform.position = new Vector3(field.Name.StartsWith("value") ? x + 2f : x, -0.5f * (row++ % 5), 0f);
                }
            }
            return info;
        }

        private static T Load<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Zero-based numbering: Sprites("Minimap/cell", 3) loads Minimap/cell0, cell1 and cell2.
        /// </summary>
        private static Sprite[] Sprites(string prefix, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Load<Sprite>(prefix + i);
            }
            return sprites;
        }

        private static AudioClip[] Clips(string prefix, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                clips[i] = Load<AudioClip>(prefix + i);
            }
            return clips;
        }

        private static Color[] Colors(int count)
        {
            Color[] colors = new Color[count];
            for (int i = 0; i < count; i++)
            {
                // Hue i/count never reaches 1, which would be red again: for 14 colours, i = 7
                // gives hue 0.5.
                colors[i] = Color.HSVToRGB((float)i / count, 0.8f, 0.9f);
            }
            return colors;
        }

        /// <summary>
        /// As Unity's scene loading does: serialized lists and arrays (public or [SerializeField])
        /// that the scene left unset come as empty ones.
        /// </summary>
        private static void UnityLists(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // Walks up the base classes, because DeclaredOnly returns only the private fields
                // of the class being read.
                for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // The same test Unity's serializer uses: public fields or fields marked
                        // SerializeField, minus NonSerialized ones; a field that already holds a
                        // value is left alone.
                        bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                        if (!serialized || field.IsDefined(typeof(NonSerializedAttribute), false) || field.GetValue(behaviour) != null)
                        {
                            continue;
                        }
                        Type fieldType = field.FieldType;
                        // Only one-dimensional arrays of non-array elements: a null Sprite[]
                        // becomes Sprite[0], while int[][] and int[,] stay null.
                        if (fieldType.IsArray && fieldType.GetArrayRank() == 1 && !fieldType.GetElementType().IsArray)
                        {
                            field.SetValue(behaviour, Array.CreateInstance(fieldType.GetElementType(), 0));
                        }
                        else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)
                            && !typeof(IList).IsAssignableFrom(fieldType.GetGenericArguments()[0]))
                        {
                            field.SetValue(behaviour, Activator.CreateInstance(fieldType));
                        }
                    }
                }
            }
        }
    }
}
