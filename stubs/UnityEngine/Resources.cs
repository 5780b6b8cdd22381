// Stand-in for the Unity engine API: Resources (prefab view files, text assets, blank named art placeholders) and the asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    // Art: blank objects carrying the resource's name
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }
    public class Material : Object
    {
        internal readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
    }
    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + "|" + path;
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            Object found = null;
            foreach (var root in Engine.ResourceRoots)
            {
                found = LoadFrom(root, path, type);
                if (found != null) break;
            }
            if (found != null) s_Cache[key] = found;
            return found;
        }

        static Object LoadFrom(string root, string path, Type type)
        {
            string full = Path.Combine(root, path);
            bool wantsObject = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsObject && File.Exists(full + ".prefab"))
            {
                var asset = Prefab.LoadAsset(full + ".prefab");
                return typeof(Component).IsAssignableFrom(type) ? asset.GetComponent(type) : asset;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .Where(f => !f.EndsWith(".prefab") && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (file == null) return null;
            bool isText = s_TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
            // An untyped load picks TextAsset or Texture2D from the extension alone, so an audio
            // or other binary file comes back as a Texture2D placeholder, whereas Unity returns
            // the asset's own type.
            if (type == typeof(Object)) type = isText ? typeof(TextAsset) : typeof(Texture2D);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, m_Bytes = File.ReadAllBytes(file) };
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract) return null;
            // Every other type comes back as a blank instance that carries only the file's name,
            // so a Texture2D here has a width and height of 0 and no pixels, whereas Unity loads
            // the asset's real contents.
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            if (placeholder is Sprite sprite) sprite.texture = new Texture2D { name = name };
            return placeholder;
        }

        // Path (without extension) of the first file with this base name under the resource roots.
        internal static string FindByName(string name)
        {
            foreach (var root in Engine.ResourceRoots)
            {
                if (!Directory.Exists(root)) continue;
                var f = Directory.GetFiles(root, name + ".*", SearchOption.AllDirectories).Where(x => !x.EndsWith(".meta")).OrderBy(x => x, StringComparer.Ordinal).FirstOrDefault();
                if (f != null)
                {
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    return rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                }
            }
            return null;
        }
    }
}
