using System;
using System.Collections.Generic;

/// <summary>
/// Typed rows of the table named after T without its "Generate" suffix (BuildDataGenerate reads
/// BuildData), each built once and cached. GetData throws for a key the table lacks.
/// </summary>
public static class DataGenerateManager<T> where T : DataGenerateBase, new()
{
    static Dictionary<string, T> s_dict = new Dictionary<string, T>();
    static bool s_allLoaded = false;

    static DataTable Table
    {
        get
        {
            string name = typeof(T).Name;
            return DataManager.GetData(name.EndsWith("Generate") ? name.Substring(0, name.Length - "Generate".Length) : name);
        }
    }

    public static T GetData(string key)
    {
        T data;
        if (!s_dict.TryGetValue(key, out data))
        {
            data = new T();
            data.LoadData(key);
            s_dict.Add(key, data);
        }
        return data;
    }

    public static bool GetExistKey(string key)
    {
        return Table.ContainsKey(key);
    }

    /// <summary>
    /// Every row by key, in table order.
    /// </summary>
    public static Dictionary<string, T> GetAllData()
    {
        if (!s_allLoaded)
        {
            DataTable table = Table;
            Dictionary<string, T> all = new Dictionary<string, T>();
            foreach (string key in table.TableIDs)
            {
                T data;
                if (!s_dict.TryGetValue(key, out data))
                {
                    data = new T();
                    data.LoadData(table, key);
                }
                all.Add(key, data);
            }
            s_dict = all;
            s_allLoaded = true;
        }
        return s_dict;
    }

    public static List<T> GetAllDataList()
    {
        return new List<T>(GetAllData().Values);
    }

    public static List<T> GetAllDataListByMatch(Func<T, bool> match)
    {
        List<T> list = new List<T>();
        foreach (T data in GetAllData().Values)
        {
            if (match(data))
            {
                list.Add(data);
            }
        }
        return list;
    }
}
