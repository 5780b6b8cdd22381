using System;
using System.Collections.Generic;
using UnityEngine;

public enum HotUpdateStatusEnum
{
    NoNeedUpdateApplication,
    NeedUpdateApplication,
    VersionFileDownLoadFail,
    Md5FileDownLoadFail,
    UpdateSuccess,
    UpdateFail,
}

public class HotUpdateStatusInfo
{
    public HotUpdateStatusEnum m_status;
    public LoadState m_loadState = new LoadState();

    public class LoadState
    {
        public float progress;
    }
}

/// <summary>
/// Checks the hot-update path (HotUpdateConfig's c_downLoadPathKey, or the path the choose-server
/// service gives): its version file, c_versionFileName = {"appVersion":"x.y.z"}, names the lowest
/// application version it serves. An older application needs a new package
/// (NeedUpdateApplication); otherwise there is nothing to update, as this build carries all its
/// resources (NoNeedUpdateApplication). A version file that cannot be had: VersionFileDownLoadFail.
/// </summary>
public static class HotUpdateManager
{
    public const string c_downLoadPathKey = "DownLoadPath";
    public const string c_versionFileName = "Version.json";

    public static void StartHotUpdate(string url, CallBack<HotUpdateStatusInfo> callBack)
    {
        UnityWebRequestTool.Get(url.TrimEnd('/') + "/" + c_versionFileName, (error, text) =>
        {
            HotUpdateStatusInfo info = new HotUpdateStatusInfo();
            Version serverVersion = null;
            if (string.IsNullOrEmpty(error))
            {
                Dictionary<string, string> versionFile = JsonUtils.FromJson<Dictionary<string, string>>(text);
                Version.TryParse(versionFile["appVersion"], out serverVersion);
            }
            if (serverVersion == null)
            {
                Debug.LogError("HotUpdateManager: no version file at " + url + " " + error);
                info.m_status = HotUpdateStatusEnum.VersionFileDownLoadFail;
            }
            else
            {
                info.m_status = serverVersion > new Version(Application.version) ? HotUpdateStatusEnum.NeedUpdateApplication : HotUpdateStatusEnum.NoNeedUpdateApplication;
                info.m_loadState.progress = 1f;
            }
            callBack(info);
        });
    }
}
