/*
 * Maps one row of "AchievementHistoryData" onto fields. These are the same name, description, four
 * float points, era, table reference, unlock value and effect columns as the achievement loader,
 * plus a Tag string and an integer ShowDelayTime. The key-only overload looks the table up through
 * DataManager and throws on an unknown key. The table overload indexes the given table without a
 * check. The two overloads list the same sixteen assignments in the same order and must stay in
 * step.
 */
using System;
using UnityEngine;

public class AchievementHistoryDataGenerate : DataGenerateBase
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

    public string m_EffectNumber;

    /// <summary>
    /// Read with GetString, not GetEnum as in the achievement loader, so the Extra column's text is
    /// kept as is and no enum conversion happens at load.
    /// </summary>
    public string m_Extra;

    public string m_Tag;

    public int m_ShowDelayTime;
    /// <summary>
    /// The exception fires before any field changes. If a later getter fails, the fields assigned
    /// before it keep their new values while the rest keep their old ones.
    /// </summary>
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("AchievementHistoryData");
        if (!data.ContainsKey(key))
            throw new Exception("AchievementHistoryDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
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
        this.m_Extra = single.GetString("Extra");
        this.m_Tag = single.GetString("Tag");
        this.m_ShowDelayTime = single.GetInt("ShowDelayTime");
    }
    /// <summary>
    /// No ContainsKey check here; a missing key is left to the DataTable indexer.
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
        this.m_Extra = single.GetString("Extra");
        this.m_Tag = single.GetString("Tag");
        this.m_ShowDelayTime = single.GetInt("ShowDelayTime");
    }
}
