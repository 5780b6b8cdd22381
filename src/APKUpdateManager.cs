/*
 * Passes APK download requests to the SDK and turns its replies into result objects. The first
 * call registers two named SDK listeners, once. SDK replies arrive as string dictionaries. They
 * are parsed into results and handed to the public static delegates, if set.
 */
using FrameWork.SDKManager;
using UnityEngine;

/// <summary>
/// APK更新
/// </summary>
public class APKUpdateManager
{
    /// <summary>
    /// 更新APK
    /// </summary>
    public static DownLoadAPKCallBack downLoadAPKCallBack;

    /// <summary>
    /// 得到下载大小
    /// </summary>
    public static GetAPKSizeCallBack getAPKSizeCallBack;

    private static bool isInit = false;

    /// <summary>
    /// 下载APK
    /// </summary>
    /// <param name="url">IOS为应用ID,Android为地址</param>
    public static void DownloadApk(string url = null)
    {
        // Registers the listeners before the request, so replies to this download are handled;
        // repeated calls are harmless.
        Init();

        if (string.IsNullOrEmpty(url))
        {
            // Turns an empty string into null, so the SDK sees one form for "no value".
            url = null;
        }

        SDKManager.DownloadApk(url);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        if (!isInit)
        {
            isInit = true;
            SDKManager.AddOtherCallBackListener("DownloadAPK", DownLoadCallBackFromSDK);
            SDKManager.AddOtherCallBackListener("GetAPKSize", GetAPKSizeFromSDK);
        }
    }

    private static void DownLoadCallBackFromSDK(OnOtherInfo info)
    {
        DownLoadAPKResult result = new DownLoadAPKResult();
        if (info.data.ContainsKey("Error"))
        {
            result.error = info.data["Error"];
        }
        // int.Parse throws if either progress key is missing or not an integer, unlike the
        // optional Error key.
        result.toTalProgress = int.Parse(info.data["TotalProgress"]);
        result.progress = int.Parse(info.data["Progress"]);
        if (downLoadAPKCallBack != null)
        {
            downLoadAPKCallBack(result);
        }
    }

    private static void GetAPKSizeFromSDK(OnOtherInfo info)
    {
        GetAPKSizeResult result = new GetAPKSizeResult();
        result.toTalProgress = int.Parse(info.data["Size"]);
        if(getAPKSizeCallBack != null)
        {
            getAPKSizeCallBack(result);
        }
    }
}

public class DownLoadAPKResult
{
    public string error;
    public int toTalProgress;
    public int progress;
}


public class GetAPKSizeResult
{
    public int toTalProgress;

    public float GetToTalProgress_M()
    {
        // Uses float division twice by 1024; for example, 5242880 becomes 5.0.
        return toTalProgress / 1024f / 1024f;
    }
}
