// Stand-in for the Unity engine: Resources (assets registered by the start, text files under the Resources folder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text => m_Text;
    }

    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> registered = new List<KeyValuePair<string, Object>>();
        private static readonly Dictionary<string, TextAsset> textAssets = new Dictionary<string, TextAsset>();

        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Unity's Resources has no such method; assets put here are found by Load and LoadAll
        /// before any file on disk.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            registered.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (KeyValuePair<string, Object> entry in registered)
            {
                if (entry.Key == path && systemTypeInstance.IsInstanceOfType(entry.Value))
                {
                    return entry.Value;
                }
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string directory = Path.GetDirectoryName(Path.Combine(Folder, path));
                if (Directory.Exists(directory))
                {
                    foreach (string file in Directory.GetFiles(directory))
                    {
                        if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                        {
                            return LoadText(file);
                        }
                    }
                }
            }
            return null;
        }

        // Every asset of type T in the folder or below it.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (KeyValuePair<string, Object> entry in registered)
            {
                if (entry.Key.StartsWith(prefix, StringComparison.Ordinal) && entry.Value is T asset)
                {
                    found.Add(asset);
                }
            }
            string directory = Path.Combine(Folder, path);
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(directory))
            {
                // Every file below the folder is read in as a text asset, whatever its extension,
                // where Unity imports each asset by its type.
                string[] files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    found.Add((T)(Object)LoadText(file));
                }
            }
            return found.ToArray();
        }

        private static TextAsset LoadText(string file)
        {
            if (!textAssets.TryGetValue(file, out TextAsset asset))
            {
                asset = new TextAsset(File.ReadAllText(file));
                asset.name = Path.GetFileNameWithoutExtension(file);
                textAssets[file] = asset;
            }
            return asset;
        }

        internal static void Clear()
        {
            registered.Clear();
            textAssets.Clear();
        }
    }
}
