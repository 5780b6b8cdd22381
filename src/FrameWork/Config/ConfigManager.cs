/*
 * Reads named tab-separated configs from Resources on first request and caches them, so each later
 * lookup by config name and key reads the cached dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Configs: Assets/Resources/Config/&lt;Name&gt;.txt, "key&lt;TAB&gt;value" a line ('#' starts a
/// comment line). Each config is parsed once and cached.
/// </summary>
public static class ConfigManager
{
    static Dictionary<string, Dictionary<string, SingleField>> s_configs = new Dictionary<string, Dictionary<string, SingleField>>();

    public static bool GetIsExistConfig(string configName)
    {
        // Checks the cache first; otherwise loads the asset only to test that it exists, without
        // parsing or caching it.
        return s_configs.ContainsKey(configName) || Resources.Load<TextAsset>("Config/" + configName) != null;
    }

    public static Dictionary<string, SingleField> GetData(string configName)
    {
        Dictionary<string, SingleField> config;
        if (!s_configs.TryGetValue(configName, out config))
        {
            TextAsset asset = Resources.Load<TextAsset>("Config/" + configName);
            if (asset == null)
            {
                throw new System.Exception("ConfigManager GetData Exception: no config ->" + configName + "<-");
            }
            config = new Dictionary<string, SingleField>();
            foreach (string line in asset.text.Replace("\r", "").Split('\n'))
            {
                // Only a '#' in the very first column marks a comment; an indented '#' line
                // becomes a key.
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int tab = line.IndexOf('\t');
                // Splits at the first tab only: "Speed\t1\t2" gives key "Speed" and value "1\t2",
                // and a line with no tab is a key with an empty value.
                string key = tab < 0 ? line : line.Substring(0, tab);
                // The indexer, not Add, is used, so a repeated key keeps the value of its last
                // line.
                config[key] = new SingleField(tab < 0 ? "" : line.Substring(tab + 1));
            }
            s_configs.Add(configName, config);
        }
        return config;
    }

    /// <summary>
    /// The field, or null when the config has no such key.
    /// </summary>
    public static SingleField GetData(string configName, string key)
    {
        SingleField field;
        GetData(configName).TryGetValue(key, out field);
        return field;
    }
}
