/*
 * Maps one row of "AnnouncementContentData" onto sixteen fields. These include title and content
 * text, start and end times and two show-interval values kept as strings, and a show count. They
 * also include a returning-player time string and delay integer, four integer amounts and two
 * further strings. Time values are stored as read, with no parsing into dates or spans at load.
 * The key-only overload resolves the table through DataManager and rejects unknown keys, while the
 * table overload does not check the key. Both fill the fields in the same order.
 */
using System;
using UnityEngine;

public class AnnouncementContentDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_titleName;

    public string m_content;

    /// <summary>
    /// Stored as the raw column string; its format is set by the data in the table and is not
    /// checked here.
    /// </summary>
    public string m_startTime;

    public string m_endTime;

    public string m_showIntervalTime;

    public string m_resetShowIntervalTime;

    public int m_showTimes;

    public string m_oldPlayerReturnTimeCheck;

    public int m_oldPlayerReturnDelayCheck;

    public int m_GiveDiamond;

    public int m_RareMetals;

    public int m_RareMetalsNow;

    public string m_HeadPortrait;

    public string m_GreatnessCat;

    public int m_Enargy;
    public override void LoadData(string key)
    {
        // The exception is thrown before any assignment, so an unknown key leaves every field
        // unchanged.
        DataTable data = DataManager.GetData("AnnouncementContentData");
        if (!data.ContainsKey(key))
            throw new Exception("AnnouncementContentDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_titleName = single.GetString("titleName");
        this.m_content = single.GetString("content");
        this.m_startTime = single.GetString("startTime");
        this.m_endTime = single.GetString("endTime");
        this.m_showIntervalTime = single.GetString("showIntervalTime");
        this.m_resetShowIntervalTime = single.GetString("resetShowIntervalTime");
        this.m_showTimes = single.GetInt("showTimes");
        this.m_oldPlayerReturnTimeCheck = single.GetString("oldPlayerReturnTimeCheck");
        this.m_oldPlayerReturnDelayCheck = single.GetInt("oldPlayerReturnDelayCheck");
        this.m_GiveDiamond = single.GetInt("GiveDiamond");
        this.m_RareMetals = single.GetInt("RareMetals");
        this.m_RareMetalsNow = single.GetInt("RareMetalsNow");
        this.m_HeadPortrait = single.GetString("HeadPortrait");
        this.m_GreatnessCat = single.GetString("GreatnessCat");
        this.m_Enargy = single.GetInt("Enargy");
    }
    /// <summary>
    /// Reads the row without a key check, so the table passed in must hold the key.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_titleName = single.GetString("titleName");
        this.m_content = single.GetString("content");
        this.m_startTime = single.GetString("startTime");
        this.m_endTime = single.GetString("endTime");
        this.m_showIntervalTime = single.GetString("showIntervalTime");
        this.m_resetShowIntervalTime = single.GetString("resetShowIntervalTime");
        this.m_showTimes = single.GetInt("showTimes");
        this.m_oldPlayerReturnTimeCheck = single.GetString("oldPlayerReturnTimeCheck");
        this.m_oldPlayerReturnDelayCheck = single.GetInt("oldPlayerReturnDelayCheck");
        this.m_GiveDiamond = single.GetInt("GiveDiamond");
        this.m_RareMetals = single.GetInt("RareMetals");
        this.m_RareMetalsNow = single.GetInt("RareMetalsNow");
        this.m_HeadPortrait = single.GetString("HeadPortrait");
        this.m_GreatnessCat = single.GetString("GreatnessCat");
        this.m_Enargy = single.GetInt("Enargy");
    }
}
