/*
 * Loads one "FriendIntimacyLevelData" row into five integers: degreeOfIntimacy, GiveDiamond,
 * Enargy, RareMetals and IncreaseOfflineRevenueTime. The key-only overload fetches the table via
 * DataManager and throws, naming the key, when it is absent. The table overload reads a row from
 * the table passed in without that check. Every value goes through GetInt.
 */
using System;
using UnityEngine;

public class FriendIntimacyLevelDataGenerate : DataGenerateBase
{
    public string m_key;

    public int m_degreeOfIntimacy;

    public int m_GiveDiamond;

    public int m_Enargy;

    public int m_RareMetals;

    public int m_IncreaseOfflineRevenueTime;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("FriendIntimacyLevelData");
        if (!data.ContainsKey(key))
            throw new Exception("FriendIntimacyLevelDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_degreeOfIntimacy = single.GetInt("degreeOfIntimacy");
        this.m_GiveDiamond = single.GetInt("GiveDiamond");
        this.m_Enargy = single.GetInt("Enargy");
        this.m_RareMetals = single.GetInt("RareMetals");
        this.m_IncreaseOfflineRevenueTime = single.GetInt("IncreaseOfflineRevenueTime");
    }
    /// <summary>
    /// Fills the same five fields as the key overload, in the same order.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_degreeOfIntimacy = single.GetInt("degreeOfIntimacy");
        this.m_GiveDiamond = single.GetInt("GiveDiamond");
        this.m_Enargy = single.GetInt("Enargy");
        this.m_RareMetals = single.GetInt("RareMetals");
        this.m_IncreaseOfflineRevenueTime = single.GetInt("IncreaseOfflineRevenueTime");
    }
}
