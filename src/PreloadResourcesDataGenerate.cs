using System;

/// <summary>
/// One row of "PreloadResourcesData": a resource loaded before login (LoginWindow passes an empty list).
/// </summary>
public class PreloadResourcesDataGenerate : DataGenerateBase
{
    public string m_key;

    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("PreloadResourcesData");
        if (!data.ContainsKey(key))
            throw new Exception("PreloadResourcesDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        LoadData(data, key);
    }

    public override void LoadData(DataTable table, string key)
    {
        this.m_key = key;
    }
}
