/*
 * Pools are keyed by the object's name. CreateGameObject sets that name to the prefab's name, so a
 * pooled object returns to the pool it came from, but an object renamed later goes to a different
 * pool. Parked objects sit under one root that survives scene loads. Pooled objects destroyed
 * elsewhere are pruned on the next fetch of their name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Creates objects from prefabs found by name, and keeps a pool per prefab name: an object given
/// back with DestroyGameObjectByPool is parked under the pool root and handed out again by the next
/// CreateGameObjectByPool of that name. PoolObject components hear both moments.
/// </summary>
public static class GameObjectManager
{
    private static Transform s_poolParent;
    private static Dictionary<string, List<GameObject>> s_pool = new Dictionary<string, List<GameObject>>();

    public static GameObject CreateGameObject(string name, GameObject parent = null, bool isSetActive = true)
    {
        GameObject prefab = ResourceManager.Load<GameObject>(name);
        if (prefab == null)
        {
            throw new Exception("GameObjectManager: no prefab named " + name);
        }
        return CreateGameObject(prefab, parent, isSetActive);
    }

    public static GameObject CreateGameObject(GameObject prefab, GameObject parent, bool isSetActive)
    {
        // Instantiate appends "(Clone)" to the name; resetting the name to the prefab's name gives
        // DestroyGameObjectByPool the right pool key.
        GameObject go = parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name;
        go.SetActive(isSetActive);
        return go;
    }

    public static void DestroyGameObject(GameObject go)
    {
        Object.Destroy(go);
    }

    public static GameObject CreateGameObjectByPool(string name, GameObject parent = null, bool isSetActive = true)
    {
        GameObject go = null;
        List<GameObject> list;
        if (s_pool.TryGetValue(name, out list))
        {
            // Unity's == counts destroyed objects as null, so entries destroyed while parked are
            // dropped here.
            list.RemoveAll(item => item == null);
            if (list.Count > 0)
            {
                // The oldest parked object is reused first.
                go = list[0];
                list.RemoveAt(0);
                // With worldPositionStays false, the object keeps its local position, rotation and
                // scale under the new parent.
                go.transform.SetParent(parent == null ? null : parent.transform, false);
                go.SetActive(isSetActive);
            }
        }
        if (go == null)
        {
            go = CreateGameObject(name, parent, isSetActive);
        }

        // OnFetch runs for reused and newly created objects alike.
        PoolObject[] poolObjects = go.GetComponents<PoolObject>();
        for (int i = 0; i < poolObjects.Length; i++)
        {
            poolObjects[i].OnFetch();
        }
        return go;
    }

    public static void DestroyGameObjectByPool(GameObject go, bool isSetInactive = true)
    {
        if (go == null)
        {
            return;
        }
        List<GameObject> list;
        if (!s_pool.TryGetValue(go.name, out list))
        {
            list = new List<GameObject>();
            s_pool.Add(go.name, list);
        }
        // An object already parked is ignored, so OnRecycle does not run twice and the list holds
        // no duplicates.
        if (list.Contains(go))
        {
            return;
        }

        PoolObject[] poolObjects = go.GetComponents<PoolObject>();
        for (int i = 0; i < poolObjects.Length; i++)
        {
            poolObjects[i].OnRecycle();
        }
        if (s_poolParent == null)
        {
            GameObject root = new GameObject("[GameObjectPool]");
            Object.DontDestroyOnLoad(root);
            s_poolParent = root.transform;
        }
        go.transform.SetParent(s_poolParent, false);
        // With isSetInactive false, the object stays active under the pool root.
        if (isSetInactive)
        {
            go.SetActive(false);
        }
        list.Add(go);
    }
}
