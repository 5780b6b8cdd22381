/*
 * Maps one row of the "AchievementData" table onto public fields: a name and description, four
 * float point values, an era, a table reference given as a TableEnum plus a key string, an integer
 * unlock value, and two EffectEnum values with a string effect number. The key-only overload
 * fetches the table through DataManager and checks the key first. The table overload reads the row
 * straight from the caller's table. Both read the same columns into the same fields, so a new
 * column must be added to both.
 */
using System;
using UnityEngine;

public class AchievementDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Name;

    public string m_Description;

    public float m_BuildPoint;

    public float m_CulturePoint;

    public float m_SciencePoint;

    public float m_EconomyPoint;

    public Era m_Era;

    public TableEnum m_TableName;

    public string m_TableKey;

    public int m_UnlockValue;

    public EffectEnum m_Effect;

    /// <summary>
    /// Kept as the raw string from the EffectNumber column and not parsed here.
    /// </summary>
    public string m_EffectNumber;

    public EffectEnum m_Extra;
    /// <summary>
    /// Throws before assigning any field when the key is absent, so a failed lookup leaves the
    /// object as it was. The key sits between -&gt; and &lt;- in the message so blank or padded
    /// keys show up.
    /// </summary>
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("AchievementData");
        if (!data.ContainsKey(key))
            throw new Exception("AchievementDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Description = single.GetString("Description");
        this.m_BuildPoint = single.GetFloat("BuildPoint");
        this.m_CulturePoint = single.GetFloat("CulturePoint");
        this.m_SciencePoint = single.GetFloat("SciencePoint");
        this.m_EconomyPoint = single.GetFloat("EconomyPoint");
        this.m_Era = single.GetEnum<Era>("Era");
        this.m_TableName = single.GetEnum<TableEnum>("TableName");
        this.m_TableKey = single.GetString("TableKey");
        this.m_UnlockValue = single.GetInt("UnlockValue");
        this.m_Effect = single.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = single.GetString("EffectNumber");
        this.m_Extra = single.GetEnum<EffectEnum>("Extra");
    }
    /// <summary>
    /// Skips the ContainsKey check, so a missing key is left to the DataTable indexer. It names no
    /// table of its own and loads from whichever table is passed in.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Description = single.GetString("Description");
        this.m_BuildPoint = single.GetFloat("BuildPoint");
        this.m_CulturePoint = single.GetFloat("CulturePoint");
        this.m_SciencePoint = single.GetFloat("SciencePoint");
        this.m_EconomyPoint = single.GetFloat("EconomyPoint");
        this.m_Era = single.GetEnum<Era>("Era");
        this.m_TableName = single.GetEnum<TableEnum>("TableName");
        this.m_TableKey = single.GetString("TableKey");
        this.m_UnlockValue = single.GetInt("UnlockValue");
        this.m_Effect = single.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = single.GetString("EffectNumber");
        this.m_Extra = single.GetEnum<EffectEnum>("Extra");
    }
}
