// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.dat");

        // Each line: key, a tab, value.
        private static void Load()
        {
            string file = FilePath;
            if (loadedFrom == file)
            {
                return;
            }
            values.Clear();
            loadedFrom = file;
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int tab = line.LastIndexOf('\t');
                    if (tab >= 0)
                    {
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
        }

        public static bool HasKey(string key)
        {
            Load();
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            Load();
            return values.TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : 0;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value.ToString();
            // Unity writes preferences to disk only on PlayerPrefs.Save or at quit, but here each
            // SetInt rewrites the whole file at once.
            File.WriteAllLines(FilePath, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        internal static void ClearCache()
        {
            values.Clear();
            loadedFrom = null;
        }
    }
}
