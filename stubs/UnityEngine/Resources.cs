// Stand-in for the Unity engine: Resources.Load, building prefabs from JSON files and blank art placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Prefabs come from Resources/&lt;path&gt;.json (no file: null), built once per path and kept out
    /// of the scene until instantiated:
    /// {"name":"n","tag":"t","layer":0,"active":true,"position":[x,y,z],"rotation":[x,y,z],"scale":[x,y,z],
    ///  "components":[{"type":"Full.TypeName","enabled":true,"fields":{"field":value}}],"children":[...]}.
    /// Any other asset type (Sprite, Material, AudioClip, ...) gives a blank placeholder named after
    /// the path's last part, the same instance for the same path and type.
    /// A prefab variant names its base ("base": "Folder/name") and holds only what differs: its values
    /// replace the base's, the n-th component of a type merges its fields into the base's n-th of
    /// that type (or is added), and a child merges into the base's child of the same name.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        private static readonly JsonDocumentOptions jsonOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            // Untyped loads, whether the type is null or Object, look only for a prefab JSON file,
            // so a path that names only art gives null here; Unity's untyped Resources.Load
            // returns whatever asset is stored at that path.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(path);
                if (prefab == null || type == typeof(Object) || type == typeof(GameObject))
                {
                    return prefab;
                }
                return prefab.GetComponent(type);
            }
            // Any type that is not a GameObject or component gets a placeholder whether or not a
            // file exists at the path, so a mistyped sprite or clip path still yields an object
            // here; Unity's Resources.Load returns null when no asset is found.
            return Placeholder(path, type);
        }

        internal static void ResetState()
        {
            foreach (GameObject prefab in prefabs.Values)
            {
                if (prefab != null)
                {
                    prefab.destroyed = true;
                }
            }
            prefabs.Clear();
            placeholders.Clear();
        }

        // ---- Files ----

        /// <summary>Unity's resource paths ignore case; the file system here may not.</summary>
        private static string FindCaseInsensitive(string relative)
        {
            string full = Path.Combine(Root, relative);
            if (File.Exists(full))
            {
                return full;
            }
            string current = Root;
            foreach (string part in relative.Split('/'))
            {
                if (!Directory.Exists(current))
                {
                    return null;
                }
                string match = null;
                foreach (string entry in Directory.EnumerateFileSystemEntries(current))
                {
                    if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase))
                    {
                        match = entry;
                        break;
                    }
                }
                if (match == null)
                {
                    return null;
                }
                current = match;
            }
            return File.Exists(current) ? current : null;
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        private static Object Placeholder(string path, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            string key = path.ToLowerInvariant();
            if (placeholders.TryGetValue((key, type), out Object cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = LastPart(path);
            placeholder.isAsset = true;
            placeholders[(key, type)] = placeholder;
            return placeholder;
        }

        // ---- Prefabs ----

        private static GameObject LoadPrefab(string path)
        {
            string key = path.ToLowerInvariant();
            if (prefabs.TryGetValue(key, out GameObject cached))
            {
                return cached;
            }
            string file = FindCaseInsensitive(path + ".json");
            if (file == null)
            {
                prefabs[key] = null;
                return null;
            }
            try
            {
                using JsonDocument document = JsonDocument.Parse(ReadPrefab(file).ToJsonString());
                var pending = new List<(object target, JsonElement fields)>();
                JsonElement root = document.RootElement;
                string name = root.TryGetProperty("name", out JsonElement given) && given.ValueKind == JsonValueKind.String
                    ? given.GetString()
                    : LastPart(path);
                GameObject prefab = Build(root, name, null, pending, file);
                MarkAsset(prefab);
                // Cached before the fields are set, so prefabs that refer to each other terminate.
                prefabs[key] = prefab;
                foreach ((object target, JsonElement fields) in pending)
                {
                    SetFields(target, fields, prefab, file);
                }
                return prefab;
            }
            catch (Exception error)
            {
                Engine.ReportError(new InvalidDataException("Resources: cannot read '" + file + "': " + error.Message, error));
                prefabs[key] = null;
                return null;
            }
        }

        /// <summary>A prefab's JSON with its base prefabs merged under it.</summary>
        private static JsonObject ReadPrefab(string file)
        {
            JsonObject prefab = JsonNode.Parse(File.ReadAllText(file), null, jsonOptions).AsObject();
            if (!prefab.TryGetPropertyValue("base", out JsonNode basePath))
            {
                return prefab;
            }
            string path = basePath.GetValue<string>().Replace('\\', '/').Trim('/');
            string baseFile = FindCaseInsensitive(path + ".json");
            if (baseFile == null)
            {
                throw new InvalidDataException("no base prefab '" + path + "'");
            }
            JsonObject merged = ReadPrefab(baseFile);
            merged.Remove("name");
            prefab.Remove("base");
            Merge(merged, prefab);
            return merged;
        }

        private static void Merge(JsonObject target, JsonObject variant)
        {
            foreach (KeyValuePair<string, JsonNode> entry in variant)
            {
                string key = entry.Key == "components" ? "type" : entry.Key == "children" ? "name" : null;
                if (key != null && target[entry.Key] is JsonArray list)
                {
                    var used = new HashSet<JsonNode>();
                    foreach (JsonNode item in entry.Value.AsArray())
                    {
                        JsonNode match = null;
                        foreach (JsonNode candidate in list)
                        {
                            if (match == null && !used.Contains(candidate) && candidate[key]?.GetValue<string>() == item[key]?.GetValue<string>())
                            {
                                match = candidate;
                            }
                        }
                        if (match == null)
                        {
                            match = item.DeepClone();
                            list.Add(match);
                        }
                        else
                        {
                            Merge(match.AsObject(), item.AsObject());
                        }
                        used.Add(match);
                    }
                }
                else if (target[entry.Key] is JsonObject inner && entry.Value is JsonObject changes)
                {
                    Merge(inner, changes);
                }
                else
                {
                    target[entry.Key] = entry.Value?.DeepClone();
                }
            }
        }

        private static void MarkAsset(GameObject gameObject)
        {
            gameObject.isAsset = true;
            foreach (Component component in gameObject.components)
            {
                component.isAsset = true;
            }
            foreach (Transform child in gameObject.tr.children)
            {
                MarkAsset(child.go);
            }
        }

        private static GameObject Build(JsonElement element, string name, Transform parent, List<(object, JsonElement)> pending, string file)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                throw new InvalidDataException("an object is expected, not " + element.ValueKind);
            }
            var gameObject = new GameObject(name, false);
            if (parent != null)
            {
                gameObject.tr.SetParentRaw(parent);
            }
            if (element.TryGetProperty("tag", out JsonElement tag))
            {
                gameObject.tag = tag.GetString();
            }
            if (element.TryGetProperty("layer", out JsonElement layer))
            {
                gameObject.layer = layer.GetInt32();
            }
            if (element.TryGetProperty("active", out JsonElement active))
            {
                gameObject.activeValue = active.GetBoolean();
            }
            if (element.TryGetProperty("position", out JsonElement position))
            {
                gameObject.tr.localPosition = (Vector3)Convert(position, typeof(Vector3), gameObject, file);
            }
            if (element.TryGetProperty("rotation", out JsonElement rotation))
            {
                gameObject.tr.localEulerAngles = (Vector3)Convert(rotation, typeof(Vector3), gameObject, file);
            }
            if (element.TryGetProperty("scale", out JsonElement scale))
            {
                gameObject.tr.localScale = (Vector3)Convert(scale, typeof(Vector3), gameObject, file);
            }
            if (element.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    string typeName = entry.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Engine.ReportError(new InvalidDataException("Resources: unknown component type '" + typeName + "' in " + file));
                        continue;
                    }
                    Component component = type == typeof(Transform) ? gameObject.tr : gameObject.AddComponent(type);
                    if (component == null)
                    {
                        continue;
                    }
                    if (entry.TryGetProperty("enabled", out JsonElement enabled) && component is Behaviour behaviour)
                    {
                        behaviour.enabledValue = enabled.GetBoolean();
                    }
                    if (entry.TryGetProperty("fields", out JsonElement fields))
                    {
                        pending.Add((component, fields.Clone()));
                    }
                }
            }
            if (element.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    string childName = child.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
                    Build(child, childName, gameObject.tr, pending, file);
                }
            }
            return gameObject;
        }

        /// <summary>A type by full name in any loaded assembly; engine types also by their short name.</summary>
        internal static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            if (typeCache.TryGetValue(typeName, out Type cached))
            {
                return cached;
            }
            Type found = Type.GetType(typeName, false);
            if (found == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = assembly.GetType(typeName, false);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            if (found == null)
            {
                Assembly engine = typeof(Object).Assembly;
                found = engine.GetType("UnityEngine." + typeName, false) ?? engine.GetType("UnityEngine.UI." + typeName, false);
            }
            if (found != null)
            {
                typeCache[typeName] = found;
            }
            return found;
        }

        // ---- Field values ----

        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Sets public or [SerializeField] fields, else public settable properties, from a JSON object.</summary>
        private static void SetFields(object target, JsonElement fields, GameObject prefab, string file)
        {
            if (fields.ValueKind != JsonValueKind.Object)
            {
                Engine.ReportError(new InvalidDataException("Resources: \"fields\" must be an object in " + file));
                return;
            }
            Type type = target.GetType();
            foreach (JsonProperty property in fields.EnumerateObject())
            {
                try
                {
                    FieldInfo field = FindField(type, property.Name);
                    if (field != null)
                    {
                        field.SetValue(target, Convert(property.Value, field.FieldType, prefab, file));
                        continue;
                    }
                    // Unity's serializer reads and writes fields only. This stub also sets a
                    // public settable property when no field matches, so a JSON key that names
                    // only a property takes effect here although Unity would not serialize it.
                    PropertyInfo setter = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (setter != null && setter.CanWrite && setter.GetIndexParameters().Length == 0)
                    {
                        setter.SetValue(target, Convert(property.Value, setter.PropertyType, prefab, file));
                        continue;
                    }
                    Engine.ReportError(new InvalidDataException("Resources: " + type.FullName + " has no field '" + property.Name + "' (" + file + ")"));
                }
                catch (Exception error) when (!(error is OutOfMemoryException))
                {
                    Engine.ReportError(new InvalidDataException("Resources: cannot set " + type.FullName + "." + property.Name + " in " + file + ": " + error.Message, error));
                }
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, MemberFlags);
                if (field != null && !field.IsLiteral && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                {
                    return field;
                }
            }
            return null;
        }

        private static object Convert(JsonElement value, Type type, GameObject prefab, string file)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (value.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }
            if (underlying != null)
            {
                type = underlying;
            }
            if (type == typeof(string))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
            if (type == typeof(bool))
            {
                switch (value.ValueKind)
                {
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    case JsonValueKind.Number: return value.GetDouble() != 0.0;
                    default: return bool.Parse(value.GetString());
                }
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String
                    ? Enum.Parse(type, value.GetString(), true)
                    : Enum.ToObject(type, value.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
                {
                    return System.Convert.ChangeType(value.GetBoolean() ? 1 : 0, type, CultureInfo.InvariantCulture);
                }
                if (value.ValueKind == JsonValueKind.String)
                {
                    return System.Convert.ChangeType(value.GetString(), type, CultureInfo.InvariantCulture);
                }
                if (value.TryGetInt64(out long whole))
                {
                    return System.Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
                }
                return System.Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                return ConvertStruct(value, type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ConvertReference(value, type, prefab, file);
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type elementType = type.GetElementType();
                var array = Array.CreateInstance(elementType, value.GetArrayLength());
                int i = 0;
                foreach (JsonElement element in value.EnumerateArray())
                {
                    array.SetValue(Convert(element, elementType, prefab, file), i++);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement element in value.EnumerateArray())
                {
                    list.Add(Convert(element, elementType, prefab, file));
                }
                return list;
            }
            if (value.ValueKind == JsonValueKind.Object && !type.IsAbstract && !type.IsInterface)
            {
                // Like Unity's serializer, a class without a parameterless constructor is made
                // without running one.
                bool constructed = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
                object instance = constructed ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                SetFields(instance, value, prefab, file);
                return instance;
            }
            throw new InvalidDataException("cannot make a " + type.Name + " from " + value.ValueKind);
        }

        /// <summary>Vector2/3, Color and friends from number arrays ([x,y], [x,y,z], [r,g,b(,a)]) or "#RRGGBB(AA)".</summary>
        private static object ConvertStruct(JsonElement value, Type type)
        {
            var n = new List<float>();
            if (value.ValueKind == JsonValueKind.String && type == typeof(Color))
            {
                string hex = value.GetString().TrimStart('#');
                for (int i = 0; i + 1 < hex.Length; i += 2)
                {
                    n.Add(int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f);
                }
            }
            else if (value.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement element in value.EnumerateArray())
                {
                    n.Add(element.GetSingle());
                }
            }
            else if (value.ValueKind == JsonValueKind.Object)
            {
                foreach (string key in new[] { "x", "y", "z", "w" })
                {
                    if (value.TryGetProperty(key, out JsonElement component))
                    {
                        n.Add(component.GetSingle());
                    }
                }
                foreach (string key in new[] { "r", "g", "b", "a" })
                {
                    if (value.TryGetProperty(key, out JsonElement component))
                    {
                        n.Add(component.GetSingle());
                    }
                }
            }
            float At(int i, float fallback) => i < n.Count ? n[i] : fallback;
            if (type == typeof(Vector2))
            {
                return new Vector2(At(0, 0f), At(1, 0f));
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(At(0, 0f), At(1, 0f), At(2, 0f));
            }
            return new Color(At(0, 0f), At(1, 0f), At(2, 0f), At(3, 1f));
        }

        /// <summary>
        /// "#" is the prefab root and "#a/b" a child of it; for a GameObject or component field
        /// another string is the Resources path of another prefab; for art it is the placeholder's path.
        /// </summary>
        private static object ConvertReference(JsonElement value, Type type, GameObject prefab, string file)
        {
            if (value.ValueKind != JsonValueKind.String)
            {
                throw new InvalidDataException("a string is expected for a " + type.Name);
            }
            string text = value.GetString();
            bool sceneObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (!sceneObject)
            {
                return Load(text, type);
            }
            GameObject target;
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                string path = text.Substring(1).Trim('/');
                Transform found = path.Length == 0 ? prefab.tr : prefab.tr.Find(path);
                if (found == null)
                {
                    throw new InvalidDataException("no child '" + path + "' in the prefab");
                }
                target = found.go;
            }
            else
            {
                target = LoadPrefab(text.Replace('\\', '/').Trim('/'));
                if (target == null)
                {
                    throw new InvalidDataException("no prefab '" + text + "'");
                }
            }
            if (type == typeof(GameObject))
            {
                return target;
            }
            Component component = target.GetComponent(type);
            if (component == null)
            {
                throw new InvalidDataException("'" + text + "' has no " + type.Name);
            }
            return component;
        }
    }
}
