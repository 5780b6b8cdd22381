/*
 * Reads one row of the "HeadPortraitData" table into m_Image and m_IsDefault, either by looking
 * the table up itself with a key check (LoadData(key)) or from a table the caller passes
 * (LoadData(table, key)). Both overloads must read the same two columns.
 */
using System;
using UnityEngine;
public class HeadPortraitDataGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Image;//图片
    public bool m_IsDefault = false;//是否为基础头像


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("HeadPortraitData");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("HeadPortraitDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Image = data.GetString("Image");
        this.m_IsDefault = data.GetBool("IsDefault");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Image = data.GetString("Image");
        this.m_IsDefault = data.GetBool("IsDefault");
    }

}
