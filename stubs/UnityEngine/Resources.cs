// Stand-in for Unity's Resources folder and its assets: prefabs and text assets are files under Resources beside the
// build; art (Sprite, Material, AudioClip) has no files, so loading one gives a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        /// <summary>
        /// This re-encodes the text as UTF-8, unlike Unity, which gives the file's raw bytes, so
        /// binary files differ.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public sealed class Sprite : Object { }

    public sealed class Material : Object
    {
        public Color color = Color.white;
    }

    public sealed class AudioClip : Object
    {
        public float length => 0f;
    }

    public static class Resources
    {
        static Dictionary<string, string> _files;
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => _cache.Clear();

        /// <summary>Files under the folder by lower-case path without extension (paths match without regard to case).</summary>
        static Dictionary<string, string> Files()
        {
            if (_files != null) return _files;
            _files = new Dictionary<string, string>();
            if (!Directory.Exists(Folder)) return _files;
            foreach (string f in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).OrderBy(f => f))
            {
                string rel = Path.GetRelativePath(Folder, f).Replace('\\', '/');
                string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).ToLowerInvariant();
                string kind = Path.GetExtension(f) == ".prefab" ? "prefab:" : "text:";
                _files[kind + key] = f;
            }
            return _files;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string key = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
            string cacheKey = type.Name + ":" + key;
            if (_cache.TryGetValue(cacheKey, out Object cached) && cached != null) return cached;
            Object asset = null;
            // A Sprite, Material or AudioClip comes back for any path, unlike Unity, which gives
            // null where no asset exists.
            if ((type == typeof(GameObject) || type == typeof(Object)) && Files().TryGetValue("prefab:" + key, out string prefabFile))
                asset = Prefabs.Load(prefabFile, path);
            else if ((type == typeof(TextAsset) || type == typeof(Object)) && Files().TryGetValue("text:" + key, out string textFile))
                asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(textFile) };
            else if (type == typeof(Sprite)) asset = new Sprite { name = path };
            else if (type == typeof(Material)) asset = new Material { name = path };
            else if (type == typeof(AudioClip)) asset = new AudioClip { name = path };
            if (asset != null) _cache[cacheKey] = asset;
            return asset;
        }
    }
}
