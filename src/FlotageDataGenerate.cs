/*
 * Maps one "FlotageData" row onto fields. These are a description, first and last Era bounds, a
 * FlotagePosEnum position, integer min and max frequency, and a CanClick flag with an EffectEnum
 * click reward and its number and parameter strings. They also include integer duration, addition,
 * discount and planet number, and a ShowTimeEnum. The key-only overload gets the table from
 * DataManager and throws on an unknown key; the table overload indexes the given table. Both read
 * all fifteen columns in the same order.
 */
using System;
using UnityEngine;

public class FlotageDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_Descripition;

    public Era m_FirstEra;

    public Era m_LastEra;

    public FlotagePosEnum m_Position;

    /// <summary>
    /// Min and max are read as separate integers with no ordering check here.
    /// </summary>
    public int m_MinFrequency;

    public int m_MaxFrequency;

    /// <summary>
    /// Loaded independently of ClickReward. The reward columns are read whatever this flag holds,
    /// so a row can carry reward data with CanClick false.
    /// </summary>
    public bool m_CanClick;

    public EffectEnum m_ClickReward;

    public string m_RewardNumber;

    public string m_RewardParameter;

    public int m_Duration;

    public int m_Addition;

    public int m_Discount;

    public int m_PlanetNumber;

    public ShowTimeEnum m_ShowTime;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("FlotageData");
        if (!data.ContainsKey(key))
            throw new Exception("FlotageDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Descripition = single.GetString("Descripition");
        this.m_FirstEra = single.GetEnum<Era>("FirstEra");
        this.m_LastEra = single.GetEnum<Era>("LastEra");
        this.m_Position = single.GetEnum<FlotagePosEnum>("Position");
        this.m_MinFrequency = single.GetInt("MinFrequency");
        this.m_MaxFrequency = single.GetInt("MaxFrequency");
        this.m_CanClick = single.GetBool("CanClick");
        this.m_ClickReward = single.GetEnum<EffectEnum>("ClickReward");
        this.m_RewardNumber = single.GetString("RewardNumber");
        this.m_RewardParameter = single.GetString("RewardParameter");
        this.m_Duration = single.GetInt("Duration");
        this.m_Addition = single.GetInt("Addition");
        this.m_Discount = single.GetInt("Discount");
        this.m_PlanetNumber = single.GetInt("PlanetNumber");
        this.m_ShowTime = single.GetEnum<ShowTimeEnum>("ShowTime");
    }
    /// <summary>
    /// No key check; the caller's table must contain the key.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Descripition = single.GetString("Descripition");
        this.m_FirstEra = single.GetEnum<Era>("FirstEra");
        this.m_LastEra = single.GetEnum<Era>("LastEra");
        this.m_Position = single.GetEnum<FlotagePosEnum>("Position");
        this.m_MinFrequency = single.GetInt("MinFrequency");
        this.m_MaxFrequency = single.GetInt("MaxFrequency");
        this.m_CanClick = single.GetBool("CanClick");
        this.m_ClickReward = single.GetEnum<EffectEnum>("ClickReward");
        this.m_RewardNumber = single.GetString("RewardNumber");
        this.m_RewardParameter = single.GetString("RewardParameter");
        this.m_Duration = single.GetInt("Duration");
        this.m_Addition = single.GetInt("Addition");
        this.m_Discount = single.GetInt("Discount");
        this.m_PlanetNumber = single.GetInt("PlanetNumber");
        this.m_ShowTime = single.GetEnum<ShowTimeEnum>("ShowTime");
    }
}
