// Stand-in for UnityEngine.Resources (Unity asset loading) with the project's prefab JSON loader, written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, object> cache = new Dictionary<string, object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string file = Find(path + ".prefab.json");
            if (file != null)
            {
                GameObject go = LoadPrefab(file);
                if (type.IsAssignableFrom(typeof(GameObject))) return go;
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            file = Find(path + ".blank");
            if (file == null) return null;
            // An untyped load of a .blank file gives a Texture, whatever the asset is, whereas
            // Unity returns the asset as its own type.
            if (type == typeof(Object)) type = typeof(Texture);
            string key = file + "|" + type.FullName;
            object asset;
            if (!cache.TryGetValue(key, out asset) || (Object)asset == null)
            {
                Object o = (Object)Activator.CreateInstance(type);
                o.name = Path.GetFileName(file).Substring(0, Path.GetFileName(file).Length - ".blank".Length);
                cache[key] = asset = o;
            }
            return (Object)asset;
        }

        /// <summary>
        /// No folder is scanned here: a path gives a sprite sheet's named sprites or at most one
        /// asset, whereas Unity's LoadAll also gathers every asset in a folder at that path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Find(path + ".sprites.json");
            if (file != null && typeof(T).IsAssignableFrom(typeof(Sprite)))
            {
                object sheet;
                if (!cache.TryGetValue(file, out sheet))
                {
                    List<Sprite> list = new List<Sprite>();
                    foreach (JsonElement e in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray())
                        list.Add(new Sprite { name = e.GetString() });
                    cache[file] = sheet = list.ToArray();
                }
                Sprite[] sprites = (Sprite[])sheet;
                T[] result = new T[sprites.Length];
                for (int i = 0; i < sprites.Length; i++) result[i] = (T)(Object)sprites[i];
                return result;
            }
            T one = Load<T>(path);
            return one != null ? new T[] { one } : new T[0];
        }

        /// <summary>
        /// Only one Resources folder is used, the first one found, whereas Unity merges every
        /// Resources folder in the project into one set of load paths.
        /// </summary>
        static string Root()
        {
            string env = Environment.GetEnvironmentVariable("RESOURCES_PATH");
            if (!string.IsNullOrEmpty(env)) return env;
            string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(beside)) return beside;
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
            return null;
        }

        // The exact path first, then each segment matched without regard to case.
        static string Find(string relative)
        {
            string current = Root();
            if (current == null) return null;
            if (File.Exists(Path.Combine(current, relative))) return Path.GetFullPath(Path.Combine(current, relative));
            string[] parts = relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(current)) return null;
                string next = null;
                foreach (string p in i == parts.Length - 1 ? Directory.GetFiles(current) : Directory.GetDirectories(current))
                    if (string.Equals(Path.GetFileName(p), parts[i], StringComparison.OrdinalIgnoreCase)) { next = p; break; }
                if (next == null) return null;
                current = next;
            }
            return Path.GetFullPath(current);
        }

        static GameObject LoadPrefab(string file)
        {
            object cached;
            if (cache.TryGetValue(file, out cached) && (GameObject)cached != null) return (GameObject)cached;
            JsonElement rootJson = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            List<Action<GameObject>> fieldSetters = new List<Action<GameObject>>();
            List<GameObject> inactive = new List<GameObject>();
            GameObject root = Build(rootJson, null, fieldSetters, inactive);
            cache[file] = root;
            foreach (Action<GameObject> set in fieldSetters) set(root);
            foreach (GameObject go in inactive) go.SetActive(false);
            return root;
        }

        static GameObject Build(JsonElement json, Transform parent, List<Action<GameObject>> fieldSetters, List<GameObject> inactive)
        {
            JsonElement v;
            GameObject go = GameObject.CreateAsset(json.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (json.TryGetProperty("active", out v) && v.ValueKind == JsonValueKind.False) inactive.Add(go);
            if (json.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (json.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (json.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type type = FindType(c.GetProperty("type").GetString());
                    Component comp = type.IsInstanceOfType(go.transform) ? go.transform : go.AddComponent(type);
                    EmptySerializedLists(comp);
                    JsonElement fields;
                    if (c.TryGetProperty("fields", out fields))
                        foreach (JsonProperty f in fields.EnumerateObject())
                        {
                            JsonProperty field = f;
                            fieldSetters.Add(root => SetMember(comp, field.Name, field.Value, root));
                        }
                }
            if (json.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) Build(child, go.transform, fieldSetters, inactive);
            return go;
        }

        // Unity's serializer never leaves a serialized array, List or string field of a prefab's component null: unwritten, it is empty.
        static void EmptySerializedLists(Component comp)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = comp.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(flags))
                {
                    if (fi.GetValue(comp) != null || (fi.Attributes & FieldAttributes.NotSerialized) != 0 || fi.IsInitOnly) continue;
                    if (!fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) continue;
                    // Fields of a custom [Serializable] class type stay null here, whereas Unity's
                    // serializer also fills them with a new instance.
                    if (fi.FieldType.IsArray) fi.SetValue(comp, Array.CreateInstance(fi.FieldType.GetElementType(), 0));
                    else if (fi.FieldType == typeof(string)) fi.SetValue(comp, "");
                    else if (fi.FieldType.IsGenericType && fi.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        fi.SetValue(comp, Activator.CreateInstance(fi.FieldType));
                }
        }

        static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(name)) != null) return types[name] = t;
            throw new InvalidOperationException("prefab component type not found: " + name);
        }

        // Unity serializes fields (public or [SerializeField]) through the class chain; a property of the name is the fallback.
        static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // A field of the name is set whatever its access or attributes, so a private field
                // without SerializeField, or a NonSerialized one, also takes the value, which
                // Unity's serializer would skip.
                FieldInfo fi = t.GetField(name, flags);
                if (fi != null) { fi.SetValue(target, Convert(value, fi.FieldType, root)); return; }
            }
            PropertyInfo pi = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (pi == null || !pi.CanWrite) throw new InvalidOperationException("no field " + name + " on " + target.GetType().FullName);
            pi.SetValue(target, Convert(value, pi.PropertyType, root));
        }

        static object Convert(JsonElement value, Type type, GameObject root)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return value.GetBoolean();
                case JsonValueKind.Number:
                    if (type.IsEnum) return Enum.ToObject(type, value.GetInt64());
                    return System.Convert.ChangeType(value.GetDouble(), type);
                case JsonValueKind.Array:
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    List<object> items = new List<object>();
                    foreach (JsonElement e in value.EnumerateArray()) items.Add(Convert(e, element, root));
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        return array;
                    }
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (object o in items) list.Add(o);
                    return list;
                case JsonValueKind.Object:
                    object obj = Activator.CreateInstance(type);
                    foreach (JsonProperty p in value.EnumerateObject()) SetMember(obj, p.Name, p.Value, root);
                    return obj;
            }
            string s = value.GetString();
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type == typeof(string)) return s;
            if (s.StartsWith("res:")) return Load(s.Substring(4), type);
            if (s.StartsWith("@"))
            {
                Transform target = s == "@" ? root.transform : root.transform.Find(s.Substring(1));
                if (target == null) throw new InvalidOperationException("prefab " + root.name + " has no object " + s);
                if (type.IsAssignableFrom(typeof(GameObject))) return target.gameObject;
                return target.GetComponent(type);
            }
            return s;
        }
    }
}
