// A plain stand-in for the Unity engine: Resources (blank placeholders for any path) and AssetBundle (the stand-in's own text format).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// The folders of the app's Resources that hold pictures; anything else loaded without a type is a prefab.
        static readonly string[] textureFolders = { "BG/", "Texture/", "skin/" };

        public static Object Load(string path)
        {
            // The kind is chosen by folder here, where Unity returns whatever asset sits at the
            // path.
            foreach (string folder in textureFolders) if (path.StartsWith(folder)) return Load(path, typeof(Texture2D));
            return Load(path, typeof(GameObject));
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// The same blank placeholder for the same path and kind each time, as an asset is loaded once.
        public static Object Load(string path, Type type)
        {
            lock (cache)
            {
                // Any path gives a blank asset in this stub, so a load never fails, unlike Unity,
                // which returns null when no asset is at the path.
                string key = type.FullName + ":" + path;
                if (!cache.TryGetValue(key, out Object o) || o == null)
                    cache[key] = o = Blank(type, path.Substring(path.LastIndexOf('/') + 1));
                return o;
            }
        }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// Frees nothing here, unlike Unity, which unloads assets nothing refers to.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// A blank asset of the kind asked for: a GameObject is a placeholder prefab (not in the scene).
        internal static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(GameObject) || type == typeof(Object)) o = new GameObject(name) { placeholder = true, asset = true };
            else if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(4, 4);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (type == typeof(Shader)) o = Shader.Find(name);
            else if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name) { placeholder = true, asset = true };
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    /// Reads the stand-in format: a first line "UNITY-STANDIN-ASSETBUNDLE", then "name TAB type TAB payload" a line.
    public sealed class AssetBundle : Object
    {
        const string Magic = "UNITY-STANDIN-ASSETBUNDLE";
        readonly List<string[]> entries = new List<string[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static AssetBundle FromBytes(byte[] data)
        {
            if (data == null) return null;
            string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
            string[] lines = text.Split('\n');
            if (lines[0].TrimEnd('\r') != Magic) return null;
            var bundle = new AssetBundle();
            for (int i = 1; i < lines.Length; i++)
            {
                string[] p = lines[i].TrimEnd('\r').Split('\t');
                if (p.Length >= 2 && p[0] != "") bundle.entries.Add(new[] { p[0], p[1], p.Length > 2 ? p[2] : "" });
            }
            return bundle;
        }

        public Object mainAsset { get { return entries.Count > 0 ? Make(entries[0]) : null; } }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type)
        {
            foreach (string[] e in entries)
                if (e[0] == name) { Object o = Make(e); if (type.IsInstanceOfType(o)) return o; }
            return null;
        }
        public Object[] LoadAllAssets()
        {
            var list = new List<Object>();
            foreach (string[] e in entries) list.Add(Make(e));
            return list.ToArray();
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) Engine.DestroyNow(o);
            loaded.Clear();
            entries.Clear();
        }

        Object Make(string[] e)
        {
            string key = e[0] + "\t" + e[1];
            if (loaded.TryGetValue(key, out Object o)) return o;
            string payload = e[2];
            switch (e[1])
            {
                case "GameObject":
                    var go = new GameObject(e[0]) { placeholder = true, asset = true };
                    foreach (string c in payload.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Type t = typeof(Engine).Assembly.GetType("UnityEngine." + c.Trim());
                        if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
                        Component comp = go.AddComponent(t);
                        if (comp is MeshFilter mf) mf.sharedMesh = Mesh.Quad();
                        if (comp is Renderer r) r.sharedMaterial = new Material(Shader.Find("Standard"));
                    }
                    o = go;
                    break;
                case "Texture2D":
                    var tex = new Texture2D(4, 4);
                    if (payload != "") tex.LoadImage(Convert.FromBase64String(payload));
                    o = tex;
                    break;
                case "Material": o = new Material(Shader.Find(payload)); break;
                case "Mesh": o = Mesh.FromObj(Encoding.UTF8.GetString(Convert.FromBase64String(payload))); break;
                case "TextAsset": o = new TextAsset { bytes = Convert.FromBase64String(payload) }; break;
                default: return null;
            }
            o.name = e[0];
            loaded[key] = o;
            return o;
        }
    }
}
