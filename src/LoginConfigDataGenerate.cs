using System;

/// <summary>
/// One row of "LoginConfigData": a login channel shown as a LoginItem.
/// </summary>
public class LoginConfigDataGenerate : DataGenerateBase
{
    public string m_key;

    public LoginPlatform m_loginName;

    /// <summary>
    /// Language key of the button text.
    /// </summary>
    public string m_Description;

    public string m_UIIcon;

    /// <summary>
    /// False: shown only on the platforms named in m_SupportPlatform (RuntimePlatform names).
    /// </summary>
    public bool m_UseItem;

    public string[] m_SupportPlatform;

    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("LoginConfigData");
        if (!data.ContainsKey(key))
            throw new Exception("LoginConfigDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        LoadData(data, key);
    }

    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_loginName = single.GetEnum<LoginPlatform>("loginName");
        this.m_Description = single.GetString("Description");
        this.m_UIIcon = single.GetString("UIIcon");
        this.m_UseItem = single.GetBool("UseItem");
        this.m_SupportPlatform = single.GetArray<string>("SupportPlatform");
    }
}
