/*
 * Reads the Name column of one "SpaceMigrationNameData" row into m_Name and sets m_key to the key
 * passed in; LoadData(key) finds the table and throws on an unknown key, while LoadData(table,
 * key) skips that check.
 */
using System;
using UnityEngine;
public class SpaceMigrationNameDataGenerate: DataGenerateBase
{
    public string m_key;//唯一
    public string m_Name;//名字


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("SpaceMigrationNameData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("SpaceMigrationNameDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
    }

}
