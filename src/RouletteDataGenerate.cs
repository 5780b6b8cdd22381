/*
 * Reads one "RouletteData" row into fields: a name, weight, effect, multiplier, images, unlock
 * tag, economy key, a double-ad flag and rarity. LoadData(key) obtains the table from DataManager
 * and throws when the key is absent; LoadData(table, key) reads the same columns from a table
 * passed in, without that check.
 */
using System;
using UnityEngine;
public class RouletteDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;//名称
    public int m_Weight = 0;//权重
    /// <summary>
    /// The field type RouletteData matches the table name but is filled through GetEnum, the same
    /// getter used for enum fields elsewhere.
    /// </summary>
    public RouletteData m_Effect = 0;//内容
    /// <summary>
    /// Weight, MultiplyingPower and RareLevel are read as ints with no bounds check, so 0 or a
    /// negative value is stored unchanged.
    /// </summary>
    public int m_MultiplyingPower = 0;//倍率
    public string m_Icon;//图标
    public string m_BG;//背景图片
    public string m_UnLockTag;//解锁条件
    public string m_EconomyKey;//转盘内容具体指向
    public bool m_DoubleAD = false;//是否显示双倍广告
    public int m_RareLevel = 0;//稀有度


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("RouletteData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("RouletteDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Weight = data.GetInt("Weight");
        this.m_Effect = data.GetEnum<RouletteData>("Effect");
        this.m_MultiplyingPower = data.GetInt("MultiplyingPower");
        this.m_Icon = data.GetString("Icon");
        this.m_BG = data.GetString("BG");
        this.m_UnLockTag = data.GetString("UnLockTag");
        this.m_EconomyKey = data.GetString("EconomyKey");
        this.m_DoubleAD = data.GetBool("DoubleAD");
        this.m_RareLevel = data.GetInt("RareLevel");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Weight = data.GetInt("Weight");
        this.m_Effect = data.GetEnum<RouletteData>("Effect");
        this.m_MultiplyingPower = data.GetInt("MultiplyingPower");
        this.m_Icon = data.GetString("Icon");
        this.m_BG = data.GetString("BG");
        this.m_UnLockTag = data.GetString("UnLockTag");
        this.m_EconomyKey = data.GetString("EconomyKey");
        this.m_DoubleAD = data.GetBool("DoubleAD");
        this.m_RareLevel = data.GetInt("RareLevel");
    }

}
