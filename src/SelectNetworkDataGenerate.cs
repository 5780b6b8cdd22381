using System;

/// <summary>
/// One row of "SelectNetworkData": a game server the client may connect to when the choose-server
/// service gives none (the key is the NetworkID).
/// </summary>
public class SelectNetworkDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_serverIP;

    public int m_port;

    public string m_description;

    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("SelectNetworkData");
        if (!data.ContainsKey(key))
            throw new Exception("SelectNetworkDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        LoadData(data, key);
    }

    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_serverIP = single.GetString("serverIP");
        this.m_port = single.GetInt("port");
        this.m_description = single.GetString("description");
    }
}
