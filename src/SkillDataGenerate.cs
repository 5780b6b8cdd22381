/*
 * Loads one row of "SkillData" into public fields: icon, effect, durations, effect values, name,
 * ad values, description, level-up cost and two civilization numbers. LoadData(key) gets the table
 * from DataManager and throws on an unknown key; LoadData(table, key) reads the same columns from
 * a caller-supplied table with no key check. Column names match field names without "m_", and both
 * overloads must be edited together.
 */
using System;
using UnityEngine;

public class SkillDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Icon;//技能图标
    public EffectEnum m_Effect = 0;//技能类型
    /// <summary>
    /// Duration and Cooldown are read with GetFloat, so fractional values are kept.
    /// </summary>
    public float m_Duration = 0f;//持续时间
    public float m_Cooldown = 0f;//冷却时间
    public string m_EffectNumber;//技能数值
    public string m_EffectParameter;//技能参数
    public string m_EfxNumNote;//技能数值单位备注 %  num
    public string m_Name;//技能名称
    /// <summary>
    /// m_ADTime and m_ADcd are read from separate int columns, ADTime and ADcd.
    /// </summary>
    public int m_ADTime = 0;//广告时间倍率
    public int m_ADcd = 0;//广告时间倍率
    public string m_EffectDescription;//技能说明
    /// <summary>
    /// Here LevelUpCost is kept as a string, unlike the float column of the same name in the
    /// science table.
    /// </summary>
    public string m_LevelUpCost;//升级消耗货币
    public int m_CivilizationAward = 0;//研究派遣青铜奖励
    public int m_NeedCivilizationGreater = 0;//决斗青铜奖励


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("SkillData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("SkillDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Icon = data.GetString("Icon");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_Duration = data.GetFloat("Duration");
        this.m_Cooldown = data.GetFloat("Cooldown");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_EfxNumNote = data.GetString("EfxNumNote");
        this.m_Name = data.GetString("Name");
        this.m_ADTime = data.GetInt("ADTime");
        this.m_ADcd = data.GetInt("ADcd");
        this.m_EffectDescription = data.GetString("EffectDescription");
        this.m_LevelUpCost = data.GetString("LevelUpCost");
        this.m_CivilizationAward = data.GetInt("CivilizationAward");
        this.m_NeedCivilizationGreater = data.GetInt("NeedCivilizationGreater");
    }

    /// <summary>
    /// Skips the key check; the passed table must hold the key.
    /// </summary>
    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Icon = data.GetString("Icon");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_Duration = data.GetFloat("Duration");
        this.m_Cooldown = data.GetFloat("Cooldown");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_EfxNumNote = data.GetString("EfxNumNote");
        this.m_Name = data.GetString("Name");
        this.m_ADTime = data.GetInt("ADTime");
        this.m_ADcd = data.GetInt("ADcd");
        this.m_EffectDescription = data.GetString("EffectDescription");
        this.m_LevelUpCost = data.GetString("LevelUpCost");
        this.m_CivilizationAward = data.GetInt("CivilizationAward");
        this.m_NeedCivilizationGreater = data.GetInt("NeedCivilizationGreater");
    }

}
