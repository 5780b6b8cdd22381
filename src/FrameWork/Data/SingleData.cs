using System;
using UnityEngine;

/// <summary>
/// One table row, cell text by column name. Empty cells read as 0, false, the enum's first member
/// or an empty array. Arrays, colours (r|g|b[|a], 0 to 1) and vectors (x|y|z) are '|'-separated;
/// enums are written by member name; booleans as true/false.
/// </summary>
public class SingleData : System.Collections.Generic.Dictionary<string, string>
{
    public string m_tableName;
    public string m_SingleDataKey;

    public string GetString(string key)
    {
        string value;
        if (!TryGetValue(key, out value))
        {
            throw new Exception("SingleData GetString Exception: table " + m_tableName + " has no column ->" + key + "<-");
        }
        return value;
    }

    public int GetInt(string key)
    {
        return Parse<int>(GetString(key));
    }

    public float GetFloat(string key)
    {
        return Parse<float>(GetString(key));
    }

    public bool GetBool(string key)
    {
        return Parse<bool>(GetString(key));
    }

    public T GetEnum<T>(string key) where T : struct
    {
        return Parse<T>(GetString(key));
    }

    public T[] GetArray<T>(string key)
    {
        string value = GetString(key);
        if (value.Length == 0)
        {
            return new T[0];
        }
        string[] items = value.Split('|');
        T[] array = new T[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            array[i] = Parse<T>(items[i]);
        }
        return array;
    }

    public string[] GetStringArray(string key)
    {
        return GetArray<string>(key);
    }

    public Color GetColor(string key)
    {
        float[] values = GetArray<float>(key);
        return new Color(values[0], values[1], values[2], values.Length > 3 ? values[3] : 1f);
    }

    public Vector3 GetVector3(string key)
    {
        float[] values = GetArray<float>(key);
        return values.Length == 0 ? Vector3.zero : new Vector3(values[0], values[1], values.Length > 2 ? values[2] : 0f);
    }

    static T Parse<T>(string text)
    {
        return (T)TableTypeSupportController.Instance.TableStringData2Value(typeof(T), text.Trim());
    }
}
