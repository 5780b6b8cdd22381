using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Maps a resource's name to its load path: every file under a Resources folder below
/// Application.dataPath, by file name without extension (names are unique across Resources).
/// </summary>
public static class ResourcesConfigManager
{
    private static Dictionary<string, string> s_config;

    private static Dictionary<string, string> Config
    {
        get
        {
            if (s_config == null)
            {
                s_config = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(Application.dataPath) && Directory.Exists(Application.dataPath))
                {
                    foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
                    {
                        AddResourcesFolder(dir);
                    }
                }
            }
            return s_config;
        }
    }

    private static void AddResourcesFolder(string dir)
    {
        foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
        {
            if (file.EndsWith(".meta"))
            {
                continue;
            }
            string relative = Path.GetRelativePath(dir, file).Replace('\\', '/');
            string path = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
            string name = Path.GetFileNameWithoutExtension(file);
            if (!s_config.ContainsKey(name))
            {
                s_config.Add(name, path);
            }
        }
    }

    public static bool GetIsExitRes(string resName)
    {
        return Config.ContainsKey(resName);
    }

    /// <summary>
    /// The path to give Resources.Load, or null when no resource has that name.
    /// </summary>
    public static string GetLoadPath(string resName)
    {
        string path;
        Config.TryGetValue(resName, out path);
        return path;
    }
}
