/*
 * Loads one row of the "PeopleData" table into public fields describing a person entry: texts,
 * unlock rules, a probability range, a display time, an era and two effect slots. LoadData(key)
 * fetches the table through DataManager, throws if the key is missing, then reads each column;
 * LoadData(table, key) performs the same reads on a table the caller supplies, with no key check.
 * Every field's column name is the field name without "m_", and both overloads must stay in step
 * when a column is added.
 */
using System;
using UnityEngine;

public class PeopleDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;//名字
    public string m_Description;//描述
    public string m_Description_2;//描述
    public string m_PerfabName;//人名称
    public string m_Texture;//人头像图片文件名
    public bool m_Hide = false;//是否在大猫抽中时屏蔽
    /// <summary>
    /// The first unlock type is parsed as a DevelopTreeType enum, while m_UnlockType2 below is kept
    /// as a plain string, so the two slots are read differently.
    /// </summary>
    public DevelopTreeType m_UnlockType = 0;//解锁类型
    public string m_UnlockCondition;//解锁条件
    public int m_UnlockLevel = 0;//解锁等级
    public string m_UnlockType2;//解锁类型
    public string m_UnlockCondition2;//解锁条件
    public int m_UnlockLevel2 = 0;//解锁等级
    /// <summary>
    /// Both bounds are read as separate ints; the loader does not check that min is at most max, so
    /// that must hold in the table itself.
    /// </summary>
    public int m_MinProbability = 0;//最小概率
    public int m_MaxProbability = 0;//最大概率
    public int m_ShowTime = 0;//显示时间（秒）
    public Era m_Era = 0;//时代
    public int m_Unlock2Num = 0;//第二个效果解锁的需解锁记录点
    public EffectEnum m_Effect = 0;//技能类型
    public string m_EffectNumber;//技能数值
    public string m_EffectParameter;//技能参数
    /// <summary>
    /// The second effect slot mirrors the first (enum, number string, parameter string), read from
    /// columns suffixed with 2.
    /// </summary>
    public EffectEnum m_Effect2 = 0;//技能类型2
    public string m_EffectNumber2;//技能数值2
    public string m_EffectParameter2;//技能参数2
    public GreatCatEffectEnum m_ShowEffect = 0;//技能特效
    /// <summary>
    /// Int read from ShowEffectEnumNumber; the loader does no range check, so it is stored as
    /// given.
    /// </summary>
    public int m_ShowEffectEnumNumber = 0;//标记查找EFX_Key数组的唯一索引


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("PeopleData");
        // The error text wraps the key in "->" and "<-", so a key like "p01 " shows as "->p01 <-",
        // making stray spaces visible.
        if(!table.ContainsKey(key)) {
            throw new System.Exception("PeopleDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Description = data.GetString("Description");
        this.m_Description_2 = data.GetString("Description_2");
        this.m_PerfabName = data.GetString("PerfabName");
        this.m_Texture = data.GetString("Texture");
        this.m_Hide = data.GetBool("Hide");
        this.m_UnlockType = data.GetEnum<DevelopTreeType>("UnlockType");
        this.m_UnlockCondition = data.GetString("UnlockCondition");
        this.m_UnlockLevel = data.GetInt("UnlockLevel");
        this.m_UnlockType2 = data.GetString("UnlockType2");
        this.m_UnlockCondition2 = data.GetString("UnlockCondition2");
        this.m_UnlockLevel2 = data.GetInt("UnlockLevel2");
        this.m_MinProbability = data.GetInt("MinProbability");
        this.m_MaxProbability = data.GetInt("MaxProbability");
        this.m_ShowTime = data.GetInt("ShowTime");
        this.m_Era = data.GetEnum<Era>("Era");
        this.m_Unlock2Num = data.GetInt("Unlock2Num");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_Effect2 = data.GetEnum<EffectEnum>("Effect2");
        this.m_EffectNumber2 = data.GetString("EffectNumber2");
        this.m_EffectParameter2 = data.GetString("EffectParameter2");
        this.m_ShowEffect = data.GetEnum<GreatCatEffectEnum>("ShowEffect");
        this.m_ShowEffectEnumNumber = data.GetInt("ShowEffectEnumNumber");
    }

    /// <summary>
    /// No ContainsKey check here; the caller must ensure the key exists in the table it passes.
    /// </summary>
    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Description = data.GetString("Description");
        this.m_Description_2 = data.GetString("Description_2");
        this.m_PerfabName = data.GetString("PerfabName");
        this.m_Texture = data.GetString("Texture");
        this.m_Hide = data.GetBool("Hide");
        this.m_UnlockType = data.GetEnum<DevelopTreeType>("UnlockType");
        this.m_UnlockCondition = data.GetString("UnlockCondition");
        this.m_UnlockLevel = data.GetInt("UnlockLevel");
        this.m_UnlockType2 = data.GetString("UnlockType2");
        this.m_UnlockCondition2 = data.GetString("UnlockCondition2");
        this.m_UnlockLevel2 = data.GetInt("UnlockLevel2");
        this.m_MinProbability = data.GetInt("MinProbability");
        this.m_MaxProbability = data.GetInt("MaxProbability");
        this.m_ShowTime = data.GetInt("ShowTime");
        this.m_Era = data.GetEnum<Era>("Era");
        this.m_Unlock2Num = data.GetInt("Unlock2Num");
        this.m_Effect = data.GetEnum<EffectEnum>("Effect");
        this.m_EffectNumber = data.GetString("EffectNumber");
        this.m_EffectParameter = data.GetString("EffectParameter");
        this.m_Effect2 = data.GetEnum<EffectEnum>("Effect2");
        this.m_EffectNumber2 = data.GetString("EffectNumber2");
        this.m_EffectParameter2 = data.GetString("EffectParameter2");
        this.m_ShowEffect = data.GetEnum<GreatCatEffectEnum>("ShowEffect");
        this.m_ShowEffectEnumNumber = data.GetInt("ShowEffectEnumNumber");
    }

}
