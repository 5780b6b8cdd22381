/*
 * Loads the integer Num and the Describe string for one key of "DiamondData". It either fetches
 * the table through DataManager and throws on a missing key, or indexes a table the caller
 * supplies.
 */
using System;
using UnityEngine;

public class DiamondDataGenerate : DataGenerateBase
{
    public string m_key;

    public int m_Num;

    public string m_Describe;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("DiamondData");
        if (!data.ContainsKey(key))
            throw new Exception("DiamondDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Num = single.GetInt("Num");
        this.m_Describe = single.GetString("Describe");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Num = single.GetInt("Num");
        this.m_Describe = single.GetString("Describe");
    }
}
