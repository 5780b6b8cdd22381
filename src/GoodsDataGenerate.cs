/*
 * Turns one row of the "GoodsData" table into public fields on this object. A caller picks an
 * overload: LoadData(key) looks the table up through DataManager and checks the key first, while
 * LoadData(table, key) reads from a table the caller already holds. Both overloads read the same
 * columns, so a new column must be added to both.
 */
using System;
using UnityEngine;
public class GoodsDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;//商品名
    public string m_Description;//描述
    public int m_Price = 0;//价格
    public EffectEnum m_Effect = 0;//技能类型
    public string m_EffectNumber;//技能数值
    public string m_EffectParameter;//其他参数
    public string m_Icon;//图标


    /// <summary>
    /// Throws with the key between "-&gt;" and "&lt;-", so a key with stray spaces such as " g1"
    /// shows as "-&gt; g1&lt;-".
    /// </summary>
    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("GoodsData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("GoodsDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Description = data.GetString("Description");
        this.m_Price = data.GetInt("Price");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_Icon = data.GetString("Icon");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Description = data.GetString("Description");
        this.m_Price = data.GetInt("Price");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_Icon = data.GetString("Icon");
    }

}
