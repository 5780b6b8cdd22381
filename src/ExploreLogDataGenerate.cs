/*
 * Loads one "ExploreLogData" row: an ExploreEventType value, a Describe string and a BelongTo
 * string. It reads them either through DataManager with a key check or from a table the caller
 * passes. BelongTo is kept as a plain string, so any link it makes to another row is not resolved
 * or checked at load.
 */
using System;
using UnityEngine;

public class ExploreLogDataGenerate : DataGenerateBase
{
    public string m_key;

    public ExploreEventType m_ExploreEventType;

    public string m_Describe;

    public string m_BelongTo;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("ExploreLogData");
        if (!data.ContainsKey(key))
            throw new Exception("ExploreLogDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_ExploreEventType = single.GetEnum<ExploreEventType>("ExploreEventType");
        this.m_Describe = single.GetString("Describe");
        this.m_BelongTo = single.GetString("BelongTo");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_ExploreEventType = single.GetEnum<ExploreEventType>("ExploreEventType");
        this.m_Describe = single.GetString("Describe");
        this.m_BelongTo = single.GetString("BelongTo");
    }
}
