/*
 * Holds one row of the "LivableData" table: an int weight, an enum, a float cost and an int
 * effect. LoadData(key) gets the table from DataManager and throws on an unknown key;
 * LoadData(table, key) reads from the caller's table with no key check.
 */
using System;
using UnityEngine;
public class LivableDataGenerate: DataGenerateBase
{
    public string m_key;//唯一
    public int m_Weight = 0;//权重
    public LivableEnum m_Livable = 0;//迁移宜居度
	/// <summary>
	/// Read with GetFloat while the other numbers use GetInt, so this column may hold fractions.
	/// </summary>
	public float m_LevelCost = 0f;//升级消耗
	public int m_IncreaseEffect = 0;//宜居度提升效果


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("LivableData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("LivableDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Weight = data.GetInt("Weight");
        this.m_Livable = data.GetEnum<LivableEnum>("Livable");
        this.m_LevelCost = data.GetFloat("LevelCost");
        this.m_IncreaseEffect = data.GetInt("IncreaseEffect");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Weight = data.GetInt("Weight");
        this.m_Livable = data.GetEnum<LivableEnum>("Livable");
        this.m_LevelCost = data.GetFloat("LevelCost");
        this.m_IncreaseEffect = data.GetInt("IncreaseEffect");
    }

}
