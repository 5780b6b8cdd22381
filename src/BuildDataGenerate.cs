/*
 * Loads one row of "BuildData" into fields: name, cost, output, description and image strings, an
 * era, a float level-up cost, an integer civilization point and an int array of level-up cost
 * times. The key-only overload goes through DataManager and throws on an unknown key before
 * touching any field; the other reads from the table given.
 */
using System;
using UnityEngine;

public class BuildDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Name;

    /// <summary>
    /// Cost and Output are kept as unparsed strings, so load does not validate their contents.
    /// </summary>
    public string m_Cost;

    public string m_Output;

    public string m_Description;

    public Era m_Era;

    public string m_Image;

    public float m_LevelUpCost;

    public int m_CivilizationPoint;

    public int[] m_LevelUpCostTime;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("BuildData");
        if (!data.ContainsKey(key))
            throw new Exception("BuildDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Cost = single.GetString("Cost");
        this.m_Output = single.GetString("Output");
        this.m_Description = single.GetString("Description");
        this.m_Era = single.GetEnum<Era>("Era");
        this.m_Image = single.GetString("Image");
        this.m_LevelUpCost = single.GetFloat("LevelUpCost");
        this.m_CivilizationPoint = single.GetInt("CivilizationPoint");
        // The only array read in this loader, taken typed through GetArray<int> rather than as a
        // string.
        this.m_LevelUpCostTime = single.GetArray<int>("LevelUpCostTime");
    }
    /// <summary>
    /// Same ten assignments as the key overload, without the ContainsKey check.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Cost = single.GetString("Cost");
        this.m_Output = single.GetString("Output");
        this.m_Description = single.GetString("Description");
        this.m_Era = single.GetEnum<Era>("Era");
        this.m_Image = single.GetString("Image");
        this.m_LevelUpCost = single.GetFloat("LevelUpCost");
        this.m_CivilizationPoint = single.GetInt("CivilizationPoint");
        this.m_LevelUpCostTime = single.GetArray<int>("LevelUpCostTime");
    }
}
