/*
 * Maps one row of "CultureData" onto fields. These are cost, name, description and image strings,
 * an era, an EffectEnum with its number and parameter kept as strings, a float level-up cost, an
 * integer max level and an integer civilization point. The key-only overload uses DataManager and
 * throws before any assignment on an unknown key. The table overload reads the caller's table
 * unchecked. Field layout and read order match the economy loader.
 */
using System;
using UnityEngine;

public class CultureDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Cost;

    public string m_Name;

    public string m_Description;

    public Era m_Era;

    public EffectEnum m_Effect;

    public string m_EffectNumber;

    public string m_EffectParameter;

    public float m_LevelUpCost;

    public int m_MaxLevel;

    public string m_Image;

    public int m_CivilizationPoint;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("CultureData");
        if (!data.ContainsKey(key))
            throw new Exception("CultureDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Cost = single.GetString("Cost");
        this.m_Name = single.GetString("Name");
        this.m_Description = single.GetString("Description");
        this.m_Era = single.GetEnum<Era>("Era");
        this.m_Effect = single.GetEnum<EffectEnum>("Effect");
        // EffectNumber and EffectParameter are taken as strings and not parsed here, so load does
        // not validate them as numbers.
        this.m_EffectNumber = single.GetString("EffectNumber");
        this.m_EffectParameter = single.GetString("EffectParameter");
        this.m_LevelUpCost = single.GetFloat("LevelUpCost");
        this.m_MaxLevel = single.GetInt("MaxLevel");
        this.m_Image = single.GetString("Image");
        this.m_CivilizationPoint = single.GetInt("CivilizationPoint");
    }
    /// <summary>
    /// Both overloads must read the same eleven columns; adding one means editing both.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Cost = single.GetString("Cost");
        this.m_Name = single.GetString("Name");
        this.m_Description = single.GetString("Description");
        this.m_Era = single.GetEnum<Era>("Era");
        this.m_Effect = single.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = single.GetString("EffectNumber");
        this.m_EffectParameter = single.GetString("EffectParameter");
        this.m_LevelUpCost = single.GetFloat("LevelUpCost");
        this.m_MaxLevel = single.GetInt("MaxLevel");
        this.m_Image = single.GetString("Image");
        this.m_CivilizationPoint = single.GetInt("CivilizationPoint");
    }
}
