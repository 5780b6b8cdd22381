/*
 * Reads two string arrays, Slot and Skin, for one key of "CatClothData", either through
 * DataManager with a key check or straight from a given table. The two arrays are read separately;
 * nothing here checks that their lengths match.
 */
using System;
using UnityEngine;

public class CatClothDataGenerate : DataGenerateBase
{
    public string m_key;

    public string[] m_Slot;

    public string[] m_Skin;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("CatClothData");
        if (!data.ContainsKey(key))
            throw new Exception("CatClothDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_Slot = single.GetArray<string>("Slot");
        this.m_Skin = single.GetArray<string>("Skin");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_Slot = single.GetArray<string>("Slot");
        this.m_Skin = single.GetArray<string>("Skin");
    }
}
