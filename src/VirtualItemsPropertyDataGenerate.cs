/*
 * Reads Name, Description and Icon from one "VirtualItemsPropertyData" row. LoadData(key) looks
 * the table up via DataManager and throws when the key is absent; LoadData(table, key) uses a
 * table the caller passes and performs no key check, so the caller must ensure the key exists.
 */
using System;
using UnityEngine;
public class VirtualItemsPropertyDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;//名称
    public string m_Description;//文本说明
    public string m_Icon;//图标


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("VirtualItemsPropertyData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("VirtualItemsPropertyDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Description = data.GetString("Description");
        this.m_Icon = data.GetString("Icon");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Description = data.GetString("Description");
        this.m_Icon = data.GetString("Icon");
    }

}
