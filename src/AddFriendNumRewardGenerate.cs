/*
 * Loads the GiveDiamond integer for one key of the "AddFriendNumReward" table. It either fetches
 * the table through DataManager with a key check or reads a row from a table the caller passes in.
 */
using System;
using UnityEngine;

public class AddFriendNumRewardGenerate : DataGenerateBase
{
    public string m_key;

    public int m_GiveDiamond;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("AddFriendNumReward");
        if (!data.ContainsKey(key))
            throw new Exception("AddFriendNumRewardGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_GiveDiamond = single.GetInt("GiveDiamond");
    }
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_GiveDiamond = single.GetInt("GiveDiamond");
    }
}
