/*
 * Loads one "EraData" row: name and description strings, an integer Index, a background Color read
 * with GetColor, and an integer civilization point. The key-only overload fetches the table
 * through DataManager and throws on an unknown key before touching any field. The table overload
 * reads the supplied table.
 */
using System;
using UnityEngine;

public class EraDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Name;

    public string m_Description;

    public int m_Index;

    /// <summary>
    /// A UnityEngine.Color, the one type in this file that needs the UnityEngine import.
    /// </summary>
    public Color m_BgColor;

    public int m_CivilizationPoint;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("EraData");
        if (!data.ContainsKey(key))
            throw new Exception("EraDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Description = single.GetString("Description"); 
        this.m_Index = single.GetInt("Index");
        this.m_BgColor = single.GetColor("BgColor");
        this.m_CivilizationPoint = single.GetInt("CivilizationPoint");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Description = single.GetString("Description");
        this.m_Index = single.GetInt("Index");
        this.m_BgColor = single.GetColor("BgColor");
        this.m_CivilizationPoint = single.GetInt("CivilizationPoint");
    }
}
