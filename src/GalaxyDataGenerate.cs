/*
 * Maps one "GalaxyData" row onto fields: name, description and image strings, integer Time,
 * Decline and Unlock, an int array Node, and three string arrays Reward, Maximum and Minimum. The
 * key-only overload fetches and checks the table through DataManager; the table overload indexes
 * the supplied table. The arrays are read one by one, and nothing here ties their lengths to each
 * other or to Node.
 */
using System;
using UnityEngine;

public class GalaxyDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Name;

    public string m_Describe;

    public string m_Image;

    public int m_Time;

    public int[] m_Node;

    public string[] m_Reward;

    public int m_Decline;

    public string[] m_Maximum;

    public string[] m_Minimum;

    public int m_Unlock;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("GalaxyData");
        if (!data.ContainsKey(key))
            throw new Exception("GalaxyDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Describe = single.GetString("Describe");
        this.m_Image = single.GetString("Image");
        this.m_Time = single.GetInt("Time");
        this.m_Node = single.GetArray<int>("Node");
        this.m_Reward = single.GetArray<string>("Reward");
        this.m_Decline = single.GetInt("Decline");
        // Maximum and Minimum stay string arrays, so their entries are not parsed or compared at
        // load.
        this.m_Maximum = single.GetArray<string>("Maximum");
        this.m_Minimum = single.GetArray<string>("Minimum");
        this.m_Unlock = single.GetInt("Unlock");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Describe = single.GetString("Describe");
        this.m_Image = single.GetString("Image");
        this.m_Time = single.GetInt("Time");
        this.m_Node = single.GetArray<int>("Node");
        this.m_Reward = single.GetArray<string>("Reward");
        this.m_Decline = single.GetInt("Decline");
        this.m_Maximum = single.GetArray<string>("Maximum");
        this.m_Minimum = single.GetArray<string>("Minimum");
        this.m_Unlock = single.GetInt("Unlock");
    }
}
