/*
 * The cache is keyed by the name given to Load, not by path. A cached asset is reused only when it
 * is of the requested type. Otherwise the asset is loaded again and its entry is replaced with
 * count 1. Dropping an entry only removes it from this dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads resources by name alone (ResourcesConfigManager gives the path) and counts the loads of
/// each asset; DestoryAssetsCounter gives loads back and the asset is released from the cache
/// when its count reaches zero.
/// </summary>
public static class ResourceManager
{
    private class AssetCount
    {
        public Object m_asset;
        public int m_count;
    }

    private static Dictionary<string, AssetCount> s_assets = new Dictionary<string, AssetCount>();

    public static T Load<T>(string name) where T : Object
    {
        AssetCount assetCount;
        if (s_assets.TryGetValue(name, out assetCount) && assetCount.m_asset is T)
        {
            assetCount.m_count++;
            return (T)assetCount.m_asset;
        }

        // A name that ResourcesConfigManager does not know is tried as a path itself.
        string path = ResourcesConfigManager.GetLoadPath(name) ?? name;
        T asset = Resources.Load<T>(path);
        if (asset == null)
        {
            // A failed load is not cached, so no count is kept for it.
            return null;
        }
        assetCount = new AssetCount();
        assetCount.m_asset = asset;
        assetCount.m_count = 1;
        s_assets[name] = assetCount;
        return asset;
    }

    public static bool GetResourceIsExist(string name)
    {
        return ResourcesConfigManager.GetIsExitRes(name);
    }

    public static void DestoryAssetsCounter(string name, int times = 1)
    {
        AssetCount assetCount;
        if (s_assets.TryGetValue(name, out assetCount))
        {
            // Example: after three loads, DestoryAssetsCounter(name, 2) leaves 1, and one more
            // call removes the entry.
            assetCount.m_count -= times;
            if (assetCount.m_count <= 0)
            {
                s_assets.Remove(name);
            }
        }
    }

    public static void DestoryAssetsCounter(Object asset, int times = 1)
    {
        if (asset == null)
        {
            return;
        }
        // This is a linear search by reference; only the first matching entry is decremented.
        foreach (KeyValuePair<string, AssetCount> pair in s_assets)
        {
            if (pair.Value.m_asset == asset)
            {
                DestoryAssetsCounter(pair.Key, times);
                return;
            }
        }
    }
}
