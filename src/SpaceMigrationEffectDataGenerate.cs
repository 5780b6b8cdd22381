/*
 * Loads one row of "SpaceMigrationEffectData" into a weight, an effect enum and two effect
 * strings, the same columns as the migrate effect loader but from its own table. LoadData(key)
 * fetches the table and throws if the key is missing; LoadData(table, key) reads from a given
 * table without that check.
 */
using System;
using UnityEngine;
public class SpaceMigrationEffectDataGenerate: DataGenerateBase
{
    public string m_key;//唯一
    public int m_Weight = 0;//权重
    public EffectEnum m_Effect = 0;//效果
    /// <summary>
    /// Left as the stored text; this loader does no number parsing on it.
    /// </summary>
    public string m_EffectNumber;//数值1
    public string m_EffectParameter;//其他参数


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("SpaceMigrationEffectData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("SpaceMigrationEffectDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Weight = data.GetInt("Weight");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Weight = data.GetInt("Weight");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
    }

}
