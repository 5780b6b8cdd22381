/*
 * Keeps one static, process-wide list of info entries keyed by label and key, and raises
 * OnChangeInfo when an entry is added or changed. The Player, NetworkState and App helpers fix the
 * label and forward to AddCustomInfoValue, which updates a match in place or appends a new entry.
 * Readers either get the live list or look up a single entry.
 */
using System.Collections.Generic;

public class ApplicationInfoCollecter
{
    public const string Label_Player = "Player";
    public const string Label_NetworkState = "NetworkState";
    public const string Label_App = "App";

    /// <summary>
    /// Shared by every caller, and GetAllInfoDatas returns this same list, so the caller's changes
    /// alter the store.
    /// </summary>
    static List<ApplicationInfoData> infos = new List<ApplicationInfoData>();

    /// <summary>
    /// Receives a new ApplicationInfoData with the new values, not the instance kept in the list.
    /// </summary>
    public static System.Action<ApplicationInfoData> OnChangeInfo;

    public static void AddPlayerInfoValue(string key, object value, string description = null)
    {
        AddCustomInfoValue(Label_Player, key, value, description);
    }

    public static void AddNetworkStateInfoValue(string key, object value, string description = null)
    {
        AddCustomInfoValue(Label_NetworkState, key, value, description);
    }

    public static void AddAppInfoValue(string key, object value, string description = null)
    {
        AddCustomInfoValue(Label_App, key, value, description);
    }

    /// <summary>
    /// A linear scan in which the first entry matching both label and key is updated.
    /// </summary>
    public static void AddCustomInfoValue(string typeLabel, string key, object value, string description = null)
    {
        ApplicationInfoData newInfoData = new ApplicationInfoData(typeLabel, key, value, description);
        bool isChanged = false;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].typeLabel == typeLabel && infos[i].key == key)
            {
                // object.Equals also handles null, and boxed values compare by Equals, so a boxed
                // 3 matches another boxed 3.
                if (object.Equals(infos[i].value, value) 
                    && infos[i].description == description)
                {
                    // An identical value and description return early, so no event is raised.
                    return;
                }
                infos[i].value = value;
                infos[i].description = description;
                isChanged = true;
                break;
            }
        }
        if (!isChanged)
            infos.Add(newInfoData);
        // After an update the listeners get newInfoData, a separate object from the stored entry,
        // so later updates do not show up in it.
        OnChangeInfo?.Invoke(newInfoData);
    }


    public static List<ApplicationInfoData> GetAllInfoDatas()
    {
        return infos;
    }

    /// <summary>
    /// Returns the stored instance itself, or null when no entry matches.
    /// </summary>
    public static ApplicationInfoData GetInfoData(string typeLabel, string key)  
    {
        foreach (ApplicationInfoData item in infos)
        {
            if (item.typeLabel == typeLabel && item.key == key)
            {
                return item;
            }
        }
        return null;
    }
}

public class ApplicationInfoData
{
    public string typeLabel;
    public string key;
    public object value;
    public string description;
    public ApplicationInfoData(string typeLabel, string key, object value, string description)
    {
        this.typeLabel = typeLabel;
        this.key = key;
        this.value = value;
        this.description = description;
    }

    /// <summary>
    /// Joins the non-null fields into one string and hashes it, with value added as the text of its
    /// own hash; for label "App" and key "fps" with the rest null, this hashes "Appfps".
    /// </summary>
    public override int GetHashCode()
    {
        string hashCodeStr = "";
        if (typeLabel != null) hashCodeStr += typeLabel;
        if (key != null) hashCodeStr += key;
        if (value != null) hashCodeStr += value.GetHashCode();
        if (description != null) hashCodeStr += description;
        return hashCodeStr.GetHashCode();
    }
}
