/*
 * Resolves endpoint URLs by key from the URLConfig table, loading it on first use. GetURL returns
 * null when the config or the key is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class URLManager
{
    private const string s_configName = "URLConfig";
    private static Dictionary<string, SingleField> s_URLTable;

    public static string GetURL(string urlKey)
    {
        Init();
        if (s_URLTable != null)
        {
            if (s_URLTable.ContainsKey(urlKey))
            {
                return s_URLTable[urlKey].GetString();
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public static void Init()
    {
        // The table loads only once. If the config does not exist it stays null, and the load is
        // tried again on the next call.
        if (s_URLTable == null)
        {
            if (ConfigManager.GetIsExistConfig(s_configName))
            {
                s_URLTable = ConfigManager.GetData(s_configName);
            }
        }
    }
}
