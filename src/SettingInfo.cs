/*
 * Holds settings; setting BuildTime stores the value and calls SettingInfoManager's NeedSave.
 */
using UnityEngine;

public class SettingInfo
{
    public bool is_chinese = true;

    public int buildTime = 1;


    public int BuildTime { get { return buildTime; } set { buildTime = value; SettingInfoManager.Instance.NeedSave(); } }

}
