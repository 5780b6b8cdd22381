/*
 * Fills one ad row's fields from the "ADData" table: the key, the Max integer and the Name string.
 * Either overload can load it, by key alone or from a table the caller already holds.
 */
using System;
using UnityEngine;

public class ADDataGenerate : DataGenerateBase
{
    public string m_key;

    public int m_Max;

    public string m_Name;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("ADData");
        if (!data.ContainsKey(key))
            throw new Exception("ADDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Max = single.GetInt("Max");
        this.m_Name = single.GetString("Name");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Max = single.GetInt("Max");
        this.m_Name = single.GetString("Name");
    }
}
