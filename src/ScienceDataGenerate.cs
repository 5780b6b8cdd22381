/*
 * Loads one row of the "ScienceData" table into public fields. LoadData(key) fetches the table
 * through DataManager and throws if the key is absent; LoadData(table, key) reads from a table the
 * caller supplies and skips that check. Both overloads read the same eleven columns into the same
 * fields.
 */
using System;
using UnityEngine;
public class ScienceDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;
    /// <summary>
    /// Cost is read as a string while LevelUpCost is a float, so the two costs come from
    /// differently typed columns.
    /// </summary>
    public string m_Cost;//研究消耗
    public string m_Description;//功能描述
    public Era m_Era = 0;//时代
    public EffectEnum m_Effect = 0;//技能类型其，根据类型在不同地方生效。（
    public string m_EffectNumber;//技能数值
    public string m_EffectParameter;//其他参数
    public float m_LevelUpCost = 0f;//升级消耗
    /// <summary>
    /// Int with no bounds check; a value of 0 is stored as is.
    /// </summary>
    public int m_MaxLevel = 0;//最大等级
    public string m_Image;//研究图标
    public int m_CivilizationPoint = 0;//文明点


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("ScienceData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("ScienceDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Cost = data.GetString("Cost");
        this.m_Description = data.GetString("Description");
        this.m_Era = data.GetEnum<Era>("Era");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_LevelUpCost = data.GetFloat("LevelUpCost");
        this.m_MaxLevel = data.GetInt("MaxLevel");
        this.m_Image = data.GetString("Image");
        this.m_CivilizationPoint = data.GetInt("CivilizationPoint");
    }

    /// <summary>
    /// With no key check, the table passed in must contain the key.
    /// </summary>
    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Cost = data.GetString("Cost");
        this.m_Description = data.GetString("Description");
        this.m_Era = data.GetEnum<Era>("Era");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_LevelUpCost = data.GetFloat("LevelUpCost");
        this.m_MaxLevel = data.GetInt("MaxLevel");
        this.m_Image = data.GetString("Image");
        this.m_CivilizationPoint = data.GetInt("CivilizationPoint");
    }

}
