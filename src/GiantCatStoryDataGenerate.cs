/*
 * Maps one "GiantCatStoryData" row onto fields. These are name, icon and content strings, two
 * option labels, and, for each option, an EffectEnum reward with number and parameter strings and
 * a result text, plus a Timeout_Content text. Option fields follow an Option1_/Option2_ prefix
 * pattern matching their column names. The key-only overload uses DataManager and throws on an
 * unknown key; the table overload reads the supplied table unchecked.
 */
using System;
using UnityEngine;

public class GiantCatStoryDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Name;

    public string m_Icon;

    public string m_Content;

    /// <summary>
    /// Each option's label, reward and result text live in separate fields tied only by the Option1
    /// or Option2 prefix. A third option would need new fields and reads in both overloads.
    /// </summary>
    public string m_Option1;

    public string m_Option2;

    public EffectEnum m_Option1_RewardEffect;

    public string m_Option1_RewardNumber;

    public string m_Option1_RewardParameter;

    public string m_Option1_Content;

    public EffectEnum m_Option2_RewardEffect;

    public string m_Option2_RewardNumber;

    public string m_Option2_RewardParameter;

    public string m_Option2_Content;

    public string m_Timeout_Content;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("GiantCatStoryData");
        if (!data.ContainsKey(key))
            throw new Exception("GiantCatStoryDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Icon = single.GetString("Icon");
        this.m_Content = single.GetString("Content");
        this.m_Option1 = single.GetString("Option1");
        this.m_Option2 = single.GetString("Option2");
        // Reward effect, number, parameter and content are read for option 1 and then in the same
        // order for option 2; the table overload repeats this order.
        this.m_Option1_RewardEffect = single.GetEnum<EffectEnum>("Option1_RewardEffect");
        this.m_Option1_RewardNumber = single.GetString("Option1_RewardNumber");
        this.m_Option1_RewardParameter = single.GetString("Option1_RewardParameter");
        this.m_Option1_Content = single.GetString("Option1_Content");
        this.m_Option2_RewardEffect = single.GetEnum<EffectEnum>("Option2_RewardEffect");
        this.m_Option2_RewardNumber = single.GetString("Option2_RewardNumber");
        this.m_Option2_RewardParameter = single.GetString("Option2_RewardParameter");
        this.m_Option2_Content = single.GetString("Option2_Content");
        this.m_Timeout_Content = single.GetString("Timeout_Content");
    }
    /// <summary>
    /// Same fifteen assignments without the ContainsKey check, so the key must be present in the
    /// table given.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Name = single.GetString("Name");
        this.m_Icon = single.GetString("Icon");
        this.m_Content = single.GetString("Content");
        this.m_Option1 = single.GetString("Option1");
        this.m_Option2 = single.GetString("Option2");
        this.m_Option1_RewardEffect = single.GetEnum<EffectEnum>("Option1_RewardEffect");
        this.m_Option1_RewardNumber = single.GetString("Option1_RewardNumber");
        this.m_Option1_RewardParameter = single.GetString("Option1_RewardParameter");
        this.m_Option1_Content = single.GetString("Option1_Content");
        this.m_Option2_RewardEffect = single.GetEnum<EffectEnum>("Option2_RewardEffect");
        this.m_Option2_RewardNumber = single.GetString("Option2_RewardNumber");
        this.m_Option2_RewardParameter = single.GetString("Option2_RewardParameter");
        this.m_Option2_Content = single.GetString("Option2_Content");
        this.m_Timeout_Content = single.GetString("Timeout_Content");
    }
}
