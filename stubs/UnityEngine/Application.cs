// Stand-in for the Unity engine: Application (the save folder, which tests may set).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                    persistentDataPath = string.IsNullOrEmpty(local) ? Directory.GetCurrentDirectory() : Path.Combine(local, "FruitBrawler");
                }
                return dataPath;
            }
            // Unity's persistentDataPath is read-only; this stub can also be set, and creates the
            // folder.
            set
            {
                Directory.CreateDirectory(value);
                dataPath = value;
            }
        }
    }
}
