/*
 * Reads and writes levels as text: one line per Level.Layer, each a '|'-separated list of objects
 * encoded as name,x,z with an optional option value, then a line of four times and, for saved
 * levels, a best-time line. Player levels are files in the persistent data path. Built-in levels
 * come from TextAssets under Resources/Levels and keep their best time in PlayerPrefs. Decoded
 * objects come from per-name object pools created on demand. Initialize must run before any load,
 * and LoadRealLevelNames before LoadRealLevel, since each creates a dictionary the later call
 * reads.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class LevelIO
{
    /// <summary>
    /// Pools keyed by object name; created by Initialize and filled lazily by GetLayerObject.
    /// </summary>
    private static Dictionary<string, ObjectPool<LevelLayerObject>> layerObjectPools;
    /// <summary>
    /// Built-in level assets by name; only filled by LoadRealLevelNames.
    /// </summary>
    private static Dictionary<string, TextAsset> levelAssets;


    public static void Initialize()
    {
        layerObjectPools = new Dictionary<string, ObjectPool<LevelLayerObject>>();
    }

    /// <summary>
    /// Returns null when the file is missing or marked deleted. For example, the layer line
    /// "Wall,3,-2|Wall,4,-2" adds two objects to that layer at x 3 and 4, z -2.
    /// </summary>
    public static Level LoadLevel(string assetName)
    {
        string path = Application.persistentDataPath + "/" + assetName + ".txt";
        if (!File.Exists(path))
        {
            return null;
        }

        using StreamReader reader = new StreamReader(path);
        Level level = new Level();
        level.isRealLevel = false;
        level.name = assetName;

        // Exactly one line is read per layer in enum order, so the loop index i is also the
        // Level.Layer value.
        for (int i = 0; i < System.Enum.GetNames(typeof(Level.Layer)).Length; i++)
        {
            string line = reader.ReadLine();
            // DeleteLevel writes a marker line first, so a deleted file is rejected here.
            if (line.Equals("DELETED") || line.Equals("Deleted\r")) {
              return null;
            }

            // '==' marks an empty layer, and blank lines are skipped.
            if (!line.Equals("==\r") && !line.Equals("=="))
            {
                if (!line.Equals("\r") && !line.Equals(""))
                {
                    if (line != null)
                    {
                        string[] layerObjects = line.Split('|');
                        foreach (string s in layerObjects)
                        {
                            level.AddBlock(DecodeLayerObject(s, i), (Level.Layer)i, false);
                        }
                    }
                }
            }
        }

        // Missing entries default to -1: "120|60" sets time 120 and gold 60, with silver and
        // bronze at -1. A non-numeric entry makes int.Parse throw.
        string timesLine = reader.ReadLine();
        if (timesLine != null && !timesLine.Equals("\r") && !timesLine.Equals(""))
        {
            string[] times = timesLine.Split('|');

            level.time = times.Length > 0 ? int.Parse(times[0]) : -1;
            level.goldTime = times.Length > 1 ? int.Parse(times[1]) : -1;
            level.silverTime = times.Length > 2 ? int.Parse(times[2]) : -1;
            level.bronzeTime = times.Length > 3 ? int.Parse(times[3]) : -1;
        }
        // The best-time line is optional; when it is absent, bestTime keeps the value Level starts
        // with.
        string timeStr = reader.ReadLine();
        if (timeStr != null && !timeStr.Equals(null) && !timeStr.Equals("\r") && !timeStr.Equals(""))
        {
            level.bestTime = int.Parse(timeStr);
        }

        level.Unload();

        reader.Close();

        return level;
    }

    /// <summary>
    /// Needs LoadRealLevelNames to have filled levelAssets; returns null for an unknown name.
    /// </summary>
    public static Level LoadRealLevel(string assetName)
    {
        if (!levelAssets.ContainsKey(assetName))
        {
            return null;
        }

        TextAsset asset = levelAssets[assetName];
        Level level = new Level();
        level.isRealLevel = true;
        level.name = asset.name;

        // Splitting on '\n' leaves a trailing '\r' on each line of a file with Windows line
        // endings, which is why the '==\r' and '\r' forms are checked below.
        string[] lines = asset.text.Split('\n');
        int levelObjectLayers = System.Enum.GetNames(typeof(Level.Layer)).Length;
        for (int i = 0; i < levelObjectLayers; i++)
        {
            // The asset must have at least one line per layer, or this index goes out of range.
            string line = lines[i];
            string[] layerObjects = line.Split('|');
            if (!line.Equals("==\r") && !line.Equals("=="))
            {
                if (!line.Equals("\r") && !line.Equals(""))
                {
                    if (line != null)
                    {
                        foreach (string o in layerObjects)
                        {
                            level.AddBlock(DecodeLayerObject(o, i), (Level.Layer)i, false);
                        }
                    }
                }
            }
        }

        // Built-in levels use only the times line at index levelObjectLayers; their best time
        // comes from PlayerPrefs instead.
        string timesLine = lines.Length > levelObjectLayers ? lines[levelObjectLayers] : null;
        if (timesLine != null && !timesLine.Equals("\r") && !timesLine.Equals(""))
        {
            string[] times = timesLine.Split('|');

            level.time = times.Length > 0 ? int.Parse(times[0]) : -1;
            level.goldTime = times.Length > 1 ? int.Parse(times[1]) : -1;
            level.silverTime = times.Length > 2 ? int.Parse(times[2]) : -1;
            level.bronzeTime = times.Length > 3 ? int.Parse(times[3]) : -1;
        }
        // The key is "LevelTime" plus the level name, and -1 means no time has been recorded.
        if (PlayerPrefs.HasKey("LevelTime" + level.name))
        {
            level.bestTime = PlayerPrefs.GetInt("LevelTime" + level.name);
        }
        else
        {
            level.bestTime = -1;
        }

        level.Unload();

        return level;
    }

    /// <summary>
    /// Replaces the level's file with its layer lines in layer order, then the four times and the
    /// best time, the layout LoadLevel reads back.
    /// </summary>
    public static void WriteLevel(Level level)
    {
        string levelAssetName = level.name;
        string path = Application.persistentDataPath + "/" + levelAssetName + ".txt";
        File.Delete(path);

        StreamWriter writer = new StreamWriter(path);
        string output = "";
        for (int i = 0; i < level.layers.Length; i++)
        {
            int count = 0;
            string layerLine = "";
            foreach (LevelLayerObject o in level.layers[i].Values)
            {
                layerLine += EncodeLayerObject(o, i);

                // Separators go only between objects, so two objects give "A,1,2|B,3,4" with no
                // trailing '|'.
                if (count < level.layers[i].Values.Count - 1)
                {
                    layerLine += "|";
                }

                count++;
            }

            // An empty layer is written as '==' so it still takes up its own line.
            if (layerLine.Length == 0)
            {
                layerLine += "==";
            }

            layerLine += "\n";

            output += layerLine;
        }

        output += level.time.ToString() + "|" + level.goldTime.ToString() + "|" +
          level.silverTime.ToString() + "|" + level.bronzeTime.ToString() + "\n";

        output += level.bestTime.ToString();

        writer.WriteLine(output);
        writer.Flush();
        writer.Close();
    }

    /// <summary>
    /// Does nothing when no file exists under the old name. Otherwise any file already at the new
    /// name is removed first, since File.Move throws when the destination exists.
    /// </summary>
    public static void RenameLevel(string oldName, string newName)
    {
        string path = Application.persistentDataPath + "/" + oldName + ".txt";

        if (File.Exists(path))
        {
            File.Delete(Application.persistentDataPath + "/" + newName + ".txt");
            File.Move(path, Application.persistentDataPath + "/" + newName + ".txt");
        }
    }

    /// <summary>
    /// "F0" rounds coordinates to whole numbers, so x 2.6 becomes "3". The y coordinate is not
    /// stored and is read back as 0.
    /// </summary>
    private static string EncodeLayerObject(LevelLayerObject obj, int layer)
    {
        string code = obj.name + "," + obj.transform.position.x.ToString("F0") +
          "," + obj.transform.position.z.ToString("F0");

        if (obj is ILevelLayerOptions)
        {
            code += "," + ((ILevelLayerOptions)obj).GetCurrentOption();
        }

        return code;
    }


    /// <summary>
    /// Field 0 is the pool key and fields 1 and 2 are x and z. Field 3 is applied only to objects
    /// implementing ILevelLayerOptions, and only when it is present. The layer argument is not
    /// used.
    /// </summary>
    private static LevelLayerObject DecodeLayerObject(string code, int layer)
    {
        string[] codeSplit = code.Split(',');
        LevelLayerObject obj = GetLayerObject(codeSplit[0]);
        obj.transform.position = new Vector3(int.Parse(codeSplit[1]), 0, int.Parse(codeSplit[2]));

        if (obj is ILevelLayerOptions)
        {
            if (codeSplit.Length > 3)
            {
                ((ILevelLayerOptions)obj).ApplyOption(int.Parse(codeSplit[3]));
            }
        }

        return obj;
    }


    /// <summary>
    /// Creates the pool for a name on its first request, so any name met while decoding gets its
    /// own pool.
    /// </summary>
    public static LevelLayerObject GetLayerObject(string key)
    {
        if (!layerObjectPools.ContainsKey(key))
        {
            layerObjectPools.Add(key, new ObjectPool<LevelLayerObject>(key, 5));
        }

        return layerObjectPools[key].Give();
    }


    /// <summary>
    /// Returns file names ending in ".txt" with that suffix removed, so "Level12345.txt" gives
    /// "Level12345". Files marked deleted are still listed; they are dropped later when LoadLevel
    /// returns null for them.
    /// </summary>
    public static HashSet<string> LoadLevelNames()
    {
        HashSet<string> names = new HashSet<string>();

        string[] paths = Directory.GetFiles(Application.persistentDataPath);
        foreach (string p in paths)
        {
            // Splitting on both separator characters takes the last path part on any platform.
            string[] pathSplit = p.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string name = pathSplit[pathSplit.Length - 1];
            if (name.EndsWith(".txt"))
            {
                names.Add(name.Substring(0, name.Length - 4));
            }
        }

        return names;
    }

    /// <summary>
    /// Rebuilds levelAssets on each call; Dictionary.Add throws if two assets share a name.
    /// </summary>
    public static HashSet<string> LoadRealLevelNames()
    {
        HashSet<string> names = new HashSet<string>();
        levelAssets = new Dictionary<string, TextAsset>();
        TextAsset[] assetsFound = Resources.LoadAll<TextAsset>("Levels");
        for (int i = 0; i < assetsFound.Length; i++)
        {
            levelAssets.Add(assetsFound[i].name, assetsFound[i]);
            names.Add(assetsFound[i].name);
        }
        return names;
    }

    /// <summary>
    /// Marks the file deleted instead of removing it. The new file holds the marker line followed
    /// by the old layer lines, and the times and best-time lines are dropped.
    /// </summary>
    public static void DeleteLevel(string key)
    {
        string path = Application.persistentDataPath + "/" + key + ".txt";
        Debug.Log("Delete Path: " + path);
        if (!File.Exists(path))
        {
            return;
        }

        string contents = "";
        StreamReader reader = new StreamReader(path);
        int objectLayers = System.Enum.GetNames(typeof(Level.Layer)).Length;
        for (int i = 0; i < objectLayers; i++)
        {
            contents += reader.ReadLine();
            if (i < objectLayers - 1)
            {
                contents += "\n";
            }
        }
        reader.Close();

        File.Delete(path);
        StreamWriter writer = new StreamWriter(path);
        writer.WriteLine("DELETED\n" + contents);
        writer.Flush();
        writer.Close();
    }
}
