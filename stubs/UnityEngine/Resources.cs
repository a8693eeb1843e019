// Stand-in for the Unity engine (UnityEngine): Resources.Load over the Resources/ folder copied
// beside the program. Text assets are files of any extension; prefabs are JSON files
// "<path>.prefab" (see README); a ScriptableObject is a JSON file of its fields; art (sprites,
// textures, audio clips, animator controllers) is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// EncodeToPNG gives an empty array in this stub, unlike Unity, which returns the texture's
        /// pixels encoded as PNG data.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        /// <summary>
        /// The pivot argument is ignored and not kept on the sprite in this stub, unlike Unity,
        /// which stores it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports a length of one second in this stub, unlike Unity, which returns the
        /// clip's real duration.
        /// </summary>
        public float length => 1f;
    }

    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        internal static string Root =>
            Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path)
        {
            return File.Exists(Path.Combine(Root, path + ".prefab")) ? Load(path, typeof(GameObject)) : Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out Object cached) && cached != null) return cached;
            Object result;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string file = Path.Combine(Root, path + ".prefab");
                if (!File.Exists(file)) return null;
                GameObject prefab = loaded.TryGetValue((path, typeof(GameObject)), out Object p) ? (GameObject)p : Prefabs.Load(file, path);
                loaded[(path, typeof(GameObject))] = prefab;
                result = type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            else if (type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(path);
                if (file == null) return null;
                string text = File.ReadAllText(file);
                if (type == typeof(TextAsset)) result = new TextAsset(text);
                else
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(type);
                    using (JsonDocument doc = JsonDocument.Parse(text))
                        Serialization.ReadFields(so, doc.RootElement, (p2, t) => Load(p2, t));
                    result = so;
                }
            }
            else
                result = type == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
            result.name = Path.GetFileName(path);
            if (result is Sprite sprite) sprite.texture = new Texture2D(1, 1) { name = result.name };
            loaded[(path, type)] = result;
            return result;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(full);
            return Directory.GetFiles(dir, stem + ".*").FirstOrDefault(f => !f.EndsWith(".prefab"));
        }

        internal static void Forget() => loaded.Clear();
    }

    /// <summary>Turns a JSON prefab file into a tree of asset objects (not in the scene).</summary>
    internal static class Prefabs
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file, string path)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var fieldsToSet = new List<(Component, JsonElement)>();
            bool was = Runtime.creatingAssets;
            Runtime.creatingAssets = true;
            GameObject root;
            try { root = Build(doc.RootElement, null, fieldsToSet); }
            finally { Runtime.creatingAssets = was; }
            foreach (var (component, json) in fieldsToSet)
            {
                try { Serialization.ReadFields(component, json, (p, t) => Resolve(root, p, t), skip: "type"); }
                catch (Exception e) { throw new InvalidDataException($"{path}: fields of {component.GetType().Name} on {component.name}: {e.Message}", e); }
            }
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> fieldsToSet)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            Transform t = go.transform;
            if (parent != null) { t.parentTransform = parent; parent.children.Add(t); }
            if (e.TryGetProperty("active", out JsonElement a)) go.activeFlag = a.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("rect", out JsonElement r))
            {
                float[] v = r.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                t.m_AnchoredPosition = new Vector2(v[0], v[1]);
                t.m_SizeDelta = t.initialSize = new Vector2(v[2], v[3]);
            }
            if (e.TryGetProperty("anchors", out JsonElement an))
            {
                float[] v = an.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                t.m_AnchorMin = new Vector2(v[0], v[1]);
                t.m_AnchorMax = new Vector2(v[2], v[3]);
            }
            if (e.TryGetProperty("pivot", out JsonElement pv)) t.m_Pivot = (Vector2)Serialization.ReadValue(pv, typeof(Vector2), null);
            if (e.TryGetProperty("scale", out JsonElement sc)) t.m_LocalScale = (Vector3)Serialization.ReadValue(sc, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out JsonElement ro)) t.m_LocalRotation = Quaternion.Euler(0, 0, ro.GetSingle());
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString();
                    Component component = go.AddComponent(FindType(typeName));
                    if (c.ValueKind == JsonValueKind.Object) fieldsToSet.Add((component, c));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Build(child, t, fieldsToSet);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            var matches = AppDomain.CurrentDomain.GetAssemblies().Where(asm => !asm.IsDynamic)
                .SelectMany(asm => { try { return asm.GetTypes(); } catch { return Type.EmptyTypes; } })
                .Where(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)).ToList();
            Type exact = matches.FirstOrDefault(t => t.FullName == name);
            if (exact == null && matches.Count != 1)
                throw new InvalidDataException(matches.Count == 0 ? "no component type " + name : "ambiguous component type " + name + ": give its full name");
            return types[name] = exact ?? matches[0];
        }

        /// <summary>A reference in a prefab: a path from its root, else an asset's Resources path.</summary>
        static Object Resolve(GameObject root, string path, Type type)
        {
            Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
            if (t == null) return Resources.Load(path, type);
            if (type == typeof(GameObject)) return t.gameObject;
            return t.gameObject.GetComponent(type) ?? throw new InvalidDataException("no " + type.Name + " on " + path);
        }
    }
}
