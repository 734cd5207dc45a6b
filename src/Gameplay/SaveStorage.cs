/*
 * Keeps the game's files under Unity's persistentDataPath: hero saves in save/, options, game
 * indexes and an installation token in options/, gamepad mappings in gamepads/, and screenshots.
 * Hero saves and the game index list go through BinaryFormatter, and their loads use SavedTypes so
 * only listed types can be read back. Options and gamepad configs are JSON text moved through
 * ReadTextFile and WriteTextFile. Errors are mostly printed and turned into null, false or an
 * empty string rather than thrown. EnsureDirectories, which gi calls, creates the folders the
 * writers expect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using UnityEngine;

namespace Gameplay
{
    public class SaveStorage
    {
        /// <summary>
        /// Digits, lowercase letters, '-' and '_': 38 entries.
        /// </summary>
        public static List<string> FileNameChars = new List<string>()
        {
        "1", "2", "3", "4", "5", "6", "7", "8", "9", "0",
        "q", "w", "e", "r", "t", "y", "u", "i", "o", "p",
        "a", "s", "d", "f", "g", "h", "j", "k", "l", "z",
        "x", "c", "v", "b", "n", "m", "-", "_",
        };
        public static int MaxNameLength = 8;
        /// <summary>
        /// Static initializers run once when the class is first used, so these paths all share one
        /// root for the whole run.
        /// </summary>
        public static string DataRoot = Application.persistentDataPath;
        public static string SaveDir = Application.persistentDataPath + "/save";
        public static string OptionsDir = Application.persistentDataPath + "/options";
        public static string ScreenshotDir = Application.persistentDataPath + "/screenshots";
        public static string GamepadDir = Application.persistentDataPath + "/gamepads";
        public static string AndroidDataRoot = "/data/data/com.SyriVex.LopTest/files";
        public static string AndroidSaveDir = AndroidDataRoot + "/save";
        public static string AndroidOptionsDir = AndroidDataRoot + "/options";

        public static void SaveHero(GameObject pl, string fileName)
        {
            // An empty name writes nothing.
            if (fileName.Length <= 0) { return; }


            obj_unit unit = pl.GetComponent<obj_unit>();
            obj_player pn = pl.GetComponent<obj_player>();

            // Both components are needed to build HeroData; a player object missing either is not
            // saved.
            if (!unit || !pn) { return; }

            s2df_main_cam cam = Camera.main.GetComponent<s2df_main_cam>();



            HeroData data = new HeroData(pl, unit, pn);

            string _path = SaveDir + "/" + fileName;

            BinaryFormatter bf = new BinaryFormatter();
            // Serializing into memory first means a failure returns before the file on disk is
            // touched, so an earlier save with that name survives.
            MemoryStream file = new MemoryStream();
            try
            {
                bf.Serialize(file, data);
            } catch (SerializationException e)
            {
                MonoBehaviour.print("[SAVE ERROR]: " + e.Message);
                return;
            }

            // WriteAllBytes replaces any existing file with this name, and savaDataChanged is set
            // only after that write.
            File.WriteAllBytes(_path, file.ToArray());
            cam.savaDataChanged = true;
        }
        public static HeroData LoadHero(string fileName)
        {
            if (fileName.Length <= 0) { return null; }

            string _path = SaveDir + "/" + fileName;

            // A missing file is reported and gives null, the same result as a failed read.
            if (!File.Exists(_path))
            {
                MonoBehaviour.print("[LOAD ERROR]: Invalid name '" + fileName + "'.");
                return null;
            }


            BinaryFormatter bf = new BinaryFormatter();
            // Any type in the stream outside this list makes SavedTypes throw
            // SerializationException, which the catch below turns into null.
            bf.Binder = new SavedTypes(typeof(HeroData), typeof(Item), typeof(Item[]), typeof(List<Item>), typeof(List<List<Item>>), typeof(List<int>), typeof(List<float>), typeof(PU));
            FileStream file = File.Open(_path, FileMode.Open);

            HeroData data;
            try
            {
                // The as cast also yields null when the stored root object is not HeroData.
                data = bf.Deserialize(file) as HeroData;
            }
            catch (SerializationException e)
            {
                MonoBehaviour.print("[LOAD ERROR]: ('" + fileName + "') " + e.Message);
                data = null;
            }
            file.Close();

            return data;
        }
        public static bool DeleteSave(string fileName)
        {
            // Returns true only when the file existed and File.Delete raised no IOException.
            if (fileName.Length <= 0) { return false; }

            string _path = SaveDir + "/" + fileName;

            if (!File.Exists(_path))
            {
                MonoBehaviour.print("[DELETE FILE ERROR]: Invalid name '" + fileName + "'.");
                return false;
            }

            try
            {
                File.Delete(_path);
            }
            catch (IOException e)
            {
                MonoBehaviour.print("[DELETE FILE ERROR]: " + e.Message);
                return false;
            }


            return true;
        }
        /// <summary>
        /// Fills the list with every file name in save/ except those ending in ".vdf"; a folder
        /// with no files leaves it empty.
        /// </summary>
        public static void ListSaves(List<string> listResult)
        {
            listResult.Clear();

            DirectoryInfo _dir = new DirectoryInfo(SaveDir);
            FileInfo[] _info = _dir.GetFiles();
            if (_info.Length == 0) { return; }


            for (int i = 0; i < _info.Length; i++)
            {
                string _string = _info[i].Name;
                if (_string.EndsWith(".vdf")) { continue; }

                listResult.Add(_string);
            }
        }
        public static void EnsureDirectories()
        {
            // CreateDirectory leaves folders that already exist untouched.
            Directory.CreateDirectory(SaveDir);
            Directory.CreateDirectory(OptionsDir);
            Directory.CreateDirectory(ScreenshotDir);
            Directory.CreateDirectory(GamepadDir);
        }


        /// <summary>
        /// Makes the data folders and reads this installation's token from options/system,
        /// drawing and storing a new one on the first start.
        /// </summary>
        public static void gi(ref int systemToken)
        {
            EnsureDirectories();
            string _path = OptionsDir + "/system";

            // A missing file or unreadable text leaves the token at 0, and a stored value of 0 or
            // below is also rejected, so both cases draw a new one.
            int.TryParse(ReadTextFile(_path), out systemToken);
            if (systemToken > 0) { return; }

            // The exclusive upper bound gives 1..int.MaxValue-1, always positive, so the next
            // start reads it back and returns early.
            systemToken = UnityEngine.Random.Range(1, int.MaxValue);
            WriteTextFile(_path, systemToken.ToString());
        }

        public static void SaveGameData(ref List<int> indexes)
        {
            string _path = OptionsDir + "/game";


            BinaryFormatter bf = new BinaryFormatter();
            // File.Create truncates the old file before serializing.
            FileStream file = File.Create(_path);
            try
            {
                bf.Serialize(file, indexes);
            }
            catch (SerializationException e)
            {
                MonoBehaviour.print("[SAVE ERROR]: " + e.Message);
            }
            file.Close();
        }
        public static void LoadGameData(ref List<int> indexes)
        {
            string _path = OptionsDir + "/game";

            // Without a saved file the caller's list keeps its current values.
            if (!File.Exists(_path)) { return; }


            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SavedTypes(typeof(List<int>));
            FileStream file = File.Open(_path, FileMode.Open);

            List<int> _list;
            try
            {
                _list = bf.Deserialize(file) as List<int>;
            }
            catch (SerializationException e)
            {
                MonoBehaviour.print("[LOAD ERROR]: " + e.Message);
                _list = null;
            }
            file.Close();

            // Only the overlap is copied: a saved list of 5 into a current list of 3 fills the
            // first 3; a shorter saved list leaves the remaining entries unchanged.
            if (_list != null && _list.Count > 0)
            {
                int _num = Mathf.Min(_list.Count, indexes.Count);
                if (_num <= 0) { return; }

                for (int i = 0; i < _num; i++)
                {
                    indexes[i] = _list[i];
                }
            }
        }

        public static void LoadOptionsInto(ref JSONObject targetJb)
        {
            // Only the twelve known keys are copied, and only those present in the file; other
            // keys in the file are ignored and missing ones keep targetJb's values.
            JSONObject _fileJb = new JSONObject(ReadTextFile(OptionsDir + "/options.json"), -2, false, false);

            if (_fileJb == null || targetJb == null) { return; }

            if (_fileJb.HasField("KBtype"))
            {
                targetJb.SetField("KBtype", _fileJb.GetField("KBtype"));
            }

            if (_fileJb.HasField("soundVol"))
            {
                targetJb.SetField("soundVol", _fileJb.GetField("soundVol"));
            }

            if (_fileJb.HasField("musicVol"))
            {
                targetJb.SetField("musicVol", _fileJb.GetField("musicVol"));
            }

            if (_fileJb.HasField("brightness"))
            {
                targetJb.SetField("brightness", _fileJb.GetField("brightness"));
            }

            if (_fileJb.HasField("ingameLook"))
            {
                targetJb.SetField("ingameLook", _fileJb.GetField("ingameLook"));
            }

            if (_fileJb.HasField("fullscreen"))
            {
                targetJb.SetField("fullscreen", _fileJb.GetField("fullscreen"));
            }

            if (_fileJb.HasField("resolution"))
            {
                targetJb.SetField("resolution", _fileJb.GetField("resolution"));
            }

            if (_fileJb.HasField("difficulty"))
            {
                targetJb.SetField("difficulty", _fileJb.GetField("difficulty"));
            }

            if (_fileJb.HasField("p1Color"))
            {
                targetJb.SetField("p1Color", _fileJb.GetField("p1Color"));
            }

            if (_fileJb.HasField("p2Color"))
            {
                targetJb.SetField("p2Color", _fileJb.GetField("p2Color"));
            }

            if (_fileJb.HasField("p3Color"))
            {
                targetJb.SetField("p3Color", _fileJb.GetField("p3Color"));
            }

            if (_fileJb.HasField("p4Color"))
            {
                targetJb.SetField("p4Color", _fileJb.GetField("p4Color"));
            }
        } /* (options.json) */
        public static void SaveOptions(ref JSONObject jb)
        {
            string _path = OptionsDir + "/options.json";
            // The whole object is written, so SaveOptions fully replaces options.json.
            string _jd = jb.ToString(true);

            WriteTextFile(_path, _jd);
        } /* (options.json) */
        public static void SaveGamepadConfig(ref JSONObject jb, string padID)
        {
            // Saving appends ".json", while loading uses padID as given; names from
            // ListGamepadConfigs already carry the extension and so match saved files.
            string _path = GamepadDir + "/" + padID + ".json";
            string _jd = jb.ToString(true);

            WriteTextFile(_path, _jd);
        } /* (gamepads/...) */
        public static void LoadGamepadConfig(string padID, ref GamepadMapper clsObj, int sysIndex)
        {
            JSONObject _jb = new JSONObject(ReadTextFile(GamepadDir + "/" + padID), -2, false, false);

            if (_jb == null) { return; }

            // The parsed object and sysIndex are handed to the mapper's tr method.
            clsObj.tr(ref _jb, sysIndex);
        } /* (gamepads/...) */
        public static void ListGamepadConfigs(List<string> listResult)
        {
            listResult.Clear();

            DirectoryInfo di = new DirectoryInfo(GamepadDir);
            FileInfo[] fi = di.GetFiles();
            if (fi.Length == 0) { return; }


            for (int i = 0; i < fi.Length; i++)
            {
                // Every file name in gamepads/ is listed, extension included, with no filtering.
                listResult.Add(fi[i].Name);
            }
        } /* (gamepads/...) */

        public static string ReadTextFile(string path)
        {
            // A missing file gives an empty string instead of an exception.
            if (!File.Exists(path)) { return ""; }

            string _ret = "";
            // Only IOException is caught here; other exceptions reach the caller.
            try
            {
                _ret = File.ReadAllText(path);
            }
            catch (IOException e)
            {
                MonoBehaviour.print("[LOAD ERROR]: " + e.Message);
            }

            return _ret;
        }

        public static void WriteTextFile(string path, string content)
        {
            try
            {
                // WriteAllText creates the file or overwrites it completely.
                File.WriteAllText(path, content);
            }
            catch (IOException e)
            {
                MonoBehaviour.print("[SAVE ERROR]: " + e.Message);
            }
        }

        public static void TakeScreenshot(bool scale2x)
        {
            // The timestamp goes down to the second, so two captures within one second share a
            // name.
            string fullImagePath = string.Format("{0}/screen_{1}.png", SaveStorage.ScreenshotDir, DateTime.Now.ToString("yyyy-MM-dd___HH-mm-ss"));
            // Unity's supersize factor multiplies the saved image's resolution: 4 when scale2x is
            // set, otherwise 1.
            int num = scale2x ? 4 : 1;

            ScreenCapture.CaptureScreenshot(fullImagePath, num);
        }

        /// <summary>
        /// Lets a save file name only the types that the game writes into it; any other type is
        /// refused before it is made.
        /// </summary>
        private class SavedTypes : SerializationBinder
        {
            private readonly Type[] types;

            public SavedTypes(params Type[] types)
            {
                this.types = types;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null for a name it cannot resolve, and null is not in the
                // list, so unknown names are refused as well.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (Array.IndexOf(types, type) < 0)
                {
                    throw new SerializationException("A save may not hold '" + typeName + "'.");
                }
                return type;
            }
        }
    }
}
