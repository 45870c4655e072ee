// Stands in for Unity's assets and Resources: prefabs come from the host's builders, TextAssets and
// ScriptableObject packages from files under the game's Resources folder (src/Assets/Resources), and
// sprites and audio clips are blank placeholders under the names of that folder's placeholders.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank sprite: a name and a size (one world unit a pixel, as the game's camera shows).</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 1f;
        /// <summary>
        /// Bounds are always centred on zero whatever the pivot, unlike Unity, where the pivot
        /// moves the centre.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        /// <summary>
        /// The pivot argument is ignored, and pixelsPerUnit defaults to 1 here, while Unity's
        /// Sprite.Create defaults it to 100.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 1f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        internal static Sprite Blank(string name, float width, float height)
        {
            Sprite s = Create(new Texture2D((int)width, (int)height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    /// <summary>A blank clip: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Blank(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// The instance is only constructed here; Unity's CreateInstance also calls the object's
        /// Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public static class Resources
    {
        private static string _folder;
        private static Dictionary<string, Sprite[]> _sprites;
        private static Dictionary<string, AudioClip> _clips;
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>The game's Resources folder: beside the program, or src/Assets/Resources above the working folder.</summary>
        public static string Folder
        {
            get
            {
                if (_folder != null) return _folder;
                string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (File.Exists(Path.Combine(beside, "placeholders.txt"))) return _folder = beside;
                for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "src", "Assets", "Resources");
                    if (Directory.Exists(candidate)) return _folder = candidate;
                }
                throw new DirectoryNotFoundException("The game's Resources folder was not found");
            }
            set => _folder = value;
        }

        private static void ReadPlaceholders()
        {
            if (_sprites != null) return;
            _sprites = new Dictionary<string, Sprite[]>();
            _clips = new Dictionary<string, AudioClip>();
            foreach (string raw in File.ReadAllLines(Path.Combine(Folder, "placeholders.txt")))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0])
                {
                    case "sprite":
                        float w = words.Length > 3 ? float.Parse(words[2]) : 100f, h = words.Length > 3 ? float.Parse(words[3]) : 100f;
                        _sprites[words[1]] = new[] { Sprite.Blank(words[1], w, h) };
                        break;
                    case "sheet" when words[1].EndsWith(":"):
                        _sprites[words[1].TrimEnd(':')] = words.Skip(2).Select(n => Sprite.Blank(n, 100f, 100f)).ToArray();
                        break;
                    case "sheet":
                        _sprites[words[1]] = Enumerable.Range(0, int.Parse(words[2])).Select(i => Sprite.Blank(words[1] + "_" + i, 100f, 100f)).ToArray();
                        break;
                    case "clip":
                        _clips[words[1]] = AudioClip.Blank(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
        }

        /// <summary>The placeholder sprite of that name (a single sprite or one of a sheet's).</summary>
        public static Sprite PlaceholderSprite(string name)
        {
            ReadPlaceholders();
            return _sprites.TryGetValue(name, out Sprite[] s) && s.Length == 1 ? s[0]
                : _sprites.Values.SelectMany(v => v).FirstOrDefault(v => v.name == name);
        }

        public static AudioClip PlaceholderClip(string name)
        {
            ReadPlaceholders();
            return _clips.TryGetValue(name, out AudioClip c) ? c : null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = Engine.LoadPrefab(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            if (type == typeof(Sprite) || type == typeof(Object) && PlaceholderSprite(path) != null) return PlaceholderSprite(path);
            if (type == typeof(AudioClip)) return PlaceholderClip(path);
            if (_loaded.TryGetValue(type.Name + ":" + path, out Object done)) return done;
            string file = Directory.Exists(Folder) ? Directory.GetFiles(Folder, path + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            Object result;
            if (type == typeof(TextAsset) || type == typeof(Object)) result = new TextAsset(File.ReadAllText(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) result = ReadPackage(type, file);
            else return null;
            result.name = path;
            return _loaded[type.Name + ":" + path] = result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            ReadPlaceholders();
            // Types other than sprites give at most the one asset at that exact path, unlike
            // Unity's LoadAll, which also takes a folder and returns every asset of the type in
            // it.
            if (typeof(T) == typeof(Sprite)) return _sprites.TryGetValue(path, out Sprite[] s) ? s.Cast<T>().ToArray() : new T[0];
            Object single = Load(path, typeof(T));
            return single == null ? new T[0] : new[] { (T)single };
        }

        /// <summary>A ScriptableObject's data file: a JSON object of its public fields (sprites by name).</summary>
        private static ScriptableObject ReadPackage(Type type, string file)
        {
            ScriptableObject package = ScriptableObject.CreateInstance(type);
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                FieldInfo field = type.GetField(property.Name);
                if (field != null) field.SetValue(package, Convert(property.Value, field.FieldType));
            }
            return package;
        }

        private static object Convert(JsonElement value, Type type)
        {
            if (type == typeof(Sprite)) return PlaceholderSprite(value.GetString());
            if (type == typeof(AudioClip)) return PlaceholderClip(value.GetString());
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), value.GetArrayLength());
                int i = 0;
                foreach (JsonElement e in value.EnumerateArray()) array.SetValue(Convert(e, type.GetElementType()), i++);
                return array;
            }
            return value.Deserialize(type);
        }
    }

    /// <summary>Instantiate as Unity does: a new instance of each component (field initialisers run), public and
    /// [SerializeField] fields copied, [Serializable] plain classes copied by value, children copied, and references
    /// into the copied hierarchy pointed at the copy.</summary>
    internal static class Copier
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObject(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            Engine.Awaken(copy.transform.SelfAndDescendants().Select(t => t.gameObject));
            return original is Component ? map[original] : copy;
        }

        private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            if (source.transform is RectTransform rt)
            {
                RectTransform copyRect = copy.AddComponent<RectTransform>();
                copyRect.sizeDelta = rt.sizeDelta;
                copyRect.pivot = rt.pivot;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            foreach (Component component in source._components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made._gameObject = copy;
                if (component is Behaviour b) ((Behaviour)made)._enabled = b._enabled;
                copy._components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map);
                childCopy.transform._parent = copy.transform;
                copy.transform._children.Add(childCopy.transform);
            }
            return copy;
        }

        private static readonly object Skip = new object();

        private static object Unskip(object value, object original) => value == Skip ? original : value;

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Copier).Assembly;

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)) continue;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly && !engine) continue;
                    bool serialized = engine || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    object value = CopyValue(f.GetValue(from), f.FieldType, map, engine);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, bool engine)
        {
            switch (value)
            {
                // A null field stays null in the copy, whereas Unity's serializer fills a null
                // field of a [Serializable] plain class with a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Unskip(CopyValue(array.GetValue(i), array.GetType().GetElementType(), map, engine), array.GetValue(i)), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Unskip(CopyValue(item, item?.GetType(), map, engine), item));
                    return listCopy;
            }
            Type vt = value.GetType();
            if (vt.IsValueType || vt.IsPrimitive || vt.IsEnum) return value;
            if (vt.Namespace != null && vt.Namespace.StartsWith("System")) return engine ? value : Skip;
            if (vt.GetCustomAttribute<SerializableAttribute>() != null || engine && IsEngineType(vt))
            {
                object plain = Activator.CreateInstance(vt, true);
                CopyFields(value, plain, map);
                return plain;
            }
            return engine ? value : Skip;
        }
    }
}
