/*
 * Loads one "CrisisData" row: a PerfabName string, integer MinTime and MaxTime, and MinEra and
 * MaxEra as Era values. The key-only overload fetches and checks the table, the other reads a
 * passed table. Nothing here checks that each minimum is at most its maximum; rows are taken as
 * written.
 */
using System;
using UnityEngine;

public class CrisisDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_PerfabName;

    public int m_MinTime;

    public int m_MaxTime;

    public Era m_MinEra;

    public Era m_MaxEra;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("CrisisData");
        if (!data.ContainsKey(key))
            throw new Exception("CrisisDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_PerfabName = single.GetString("PerfabName");
        this.m_MinTime = single.GetInt("MinTime");
        this.m_MaxTime = single.GetInt("MaxTime");
        this.m_MinEra = single.GetEnum<Era>("MinEra");
        this.m_MaxEra = single.GetEnum<Era>("MaxEra");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_PerfabName = single.GetString("PerfabName");
        this.m_MinTime = single.GetInt("MinTime");
        this.m_MaxTime = single.GetInt("MaxTime");
        this.m_MinEra = single.GetEnum<Era>("MinEra");
        this.m_MaxEra = single.GetEnum<Era>("MaxEra");
    }
}
