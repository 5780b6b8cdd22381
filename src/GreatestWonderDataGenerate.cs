/*
 * Fills public fields from one row of the "GreatestWonderData" table, keyed by the row's string
 * key. LoadData(key) fetches the table from DataManager and throws if the key is absent;
 * LoadData(table, key) skips both steps and uses the caller's table. The two overloads keep the
 * same column list, so edits must touch both.
 */
using System;
using UnityEngine;
public class GreatestWonderDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;//名字
    public int m_UnlockUseRareMetals = 0;//解锁所需
    public EffectEnum m_Effect = 0;//Effect
    public string m_EffectNumber;//技能数值
    public string m_EffectParameter;//其他参数
    public string m_Description;//文字描述
    public string m_Icon;//图片
    /// <summary>
    /// Read with GetArray, so one cell holds a list of keys rather than a single string.
    /// </summary>
    public string[] m_EFX_Key;//EFX_Key


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("GreatestWonderData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("GreatestWonderDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_UnlockUseRareMetals = data.GetInt("UnlockUseRareMetals");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_Description = data.GetString("Description");
        this.m_Icon = data.GetString("Icon");
        this.m_EFX_Key = data.GetArray<string>("EFX_Key");
    }

    /// <summary>
    /// Has no ContainsKey check, so a missing key is left to whatever the table's indexer does.
    /// </summary>
    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_UnlockUseRareMetals = data.GetInt("UnlockUseRareMetals");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_Description = data.GetString("Description");
        this.m_Icon = data.GetString("Icon");
        this.m_EFX_Key = data.GetArray<string>("EFX_Key");
    }

}
