/*
 * Loads SettingInfo from MirrorSaveManager, falling back to a new default record, and saves it
 * with a delay. Callers mark changes with NeedSave, and Update, hooked to the application update
 * when the Instance getter first creates the object, writes at most once per 0.5-second tick when
 * something was marked.
 */
using UnityEngine;

public class SettingInfoManager
{
    private static SettingInfoManager instance;
    public static SettingInfoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SettingInfoManager ();
                ApplicationManager.s_OnApplicationUpdate += instance.Update;
            }

            return instance;
        }
        set => instance = value;
    }
    private SettingInfo settingInfo;
    public SettingInfo SettingInfo
    {
        get => settingInfo;
        set => settingInfo = value;
    }

    public void Init ()
    {
        ReadPlayerInfo ();
    }
    public void Update ()
    {
        SaveTimer ();
    }
    public void ReadPlayerInfo ()
    {
        SettingInfo settingInfo = (SettingInfo)MirrorSaveManager.standard.GetRecord ("SettingInfo", "SettingInfo", typeof (SettingInfo));
        if (settingInfo == null)
        {
            settingInfo = new SettingInfo ();
        }
        SettingInfoManager.Instance.SettingInfo = settingInfo;
    }

    const float c_saveTimer = 0.5f;
    float saveTimer;

    bool needSave = false;

    public void WriteSettingInfo ()
    {
        MirrorSaveManager.standard.SaveRecord ("SettingInfo", "SettingInfo", SettingInfoManager.Instance.SettingInfo, true);
    }

    public void NeedSave ()
    {
        
        needSave = true;
    }

    /// <summary>
    /// saveTimer starts at 0, so the first frame drops it below zero and a check runs at once.
    /// After that it resets to c_saveTimer each time, and needSave is cleared whether or not a
    /// write happened.
    /// </summary>
    void SaveTimer()
    {
        if (saveTimer >= 0)
        {
            saveTimer -= Time.deltaTime;
            if (saveTimer < 0)
            {
                saveTimer = c_saveTimer;
                if (needSave)
                {
                    WriteSettingInfo ();
                }
                needSave = false;
            }
        }
    }

}
