using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the listed resources ahead of use, reporting (loaded, count) after each; an empty list
/// reports (0, 0) at once.
/// </summary>
public static class PreloadManager
{
    public static CallBack<int, int> progressCallBack;

    public static void StartLoad(List<PreloadResourcesDataGenerate> list)
    {
        if (list.Count == 0 && progressCallBack != null)
        {
            progressCallBack(0, 0);
        }
        for (int i = 0; i < list.Count; i++)
        {
            ResourceManager.Load<GameObject>(list[i].m_key);
            if (progressCallBack != null)
            {
                progressCallBack(i + 1, list.Count);
            }
        }
    }
}
