// Stand-in for the native platform SDK (account sign-in, rewarded ads, store billing, APK download, analytics).
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Answers the game through OnMessage, as the native side's UnitySendMessage would: a flat JSON map
/// of strings naming its "FunctionName". Answers go out in Update (one call a frame), never inside
/// the call that asked. Sign-in succeeds with an account named after the platform; a rewarded ad is
/// always loaded and plays to its end (Show_Start, then Show_Finished a frame later); billing answers
/// unpaid unless a test sets s_pays; the APK download reports its progress over several frames.
/// </summary>
public static class PlatformSDK
{
    public const string c_adSDKName = "StandInAds";
    public const int c_unpaidCode = 20200;
    public const int c_apkSize = 52428800;
    const int c_apkDownloadSteps = 4;

    public static Action<string> OnMessage;

    /// <summary>Billing answers paid only while a test sets this.</summary>
    public static bool s_pays = false;

    /// <summary>A LoginErrorEnum name a test sets to make sign-in fail; null signs in.</summary>
    public static string s_signInError = null;

    /// <summary>The analytics events received ("name json" each) and the platform screens opened.</summary>
    public static List<string> s_loggedEvents = new List<string>();

    static List<Dictionary<string, string>> s_queue = new List<Dictionary<string, string>>();

    public static List<string> GetSupportLoginPlatforms(List<string> loginPlatforms)
    {
        return new List<string>(loginPlatforms);
    }

    public static void Login(string loginPlatform)
    {
        if (s_signInError != null)
        {
            Send("Login", "IsSuccess", "false", "Error", s_signInError);
        }
        else
        {
            Send("Login", "IsSuccess", "true", "AccountID", loginPlatform + "_Player", "Token", loginPlatform + "_Token");
        }
    }

    public static bool IsADLoaded(string adType, string tag)
    {
        return true;
    }

    public static void ShowAD(string adType, string tag)
    {
        Send("AD", "ADType", adType, "Tag", tag, "Result", "Show_Start");
    }

    public static void Pay(string goodsID)
    {
        Send("Pay", "GoodsID", goodsID, "Code", s_pays ? "0" : c_unpaidCode.ToString());
    }

    public static void DownloadApk(string url)
    {
        Send("DownloadAPK", "TotalProgress", c_apkSize.ToString(), "Progress", "0");
    }

    public static void GetAPKSize()
    {
        Send("GetAPKSize", "Size", c_apkSize.ToString());
    }

    public static void StartRealNameAttestation()
    {
        s_loggedEvents.Add("RealNameAttestation");
    }

    public static void Log(string eventName, string json)
    {
        s_loggedEvents.Add(eventName + " " + json);
    }

    /// <summary>
    /// Delivers the answers queued before this frame; an ad's start and a download's step queue
    /// their next answer for the frame after.
    /// </summary>
    public static void Update()
    {
        List<Dictionary<string, string>> due = s_queue;
        s_queue = new List<Dictionary<string, string>>();
        foreach (Dictionary<string, string> message in due)
        {
            if (OnMessage != null)
            {
                OnMessage(ToJson(message));
            }
            if (message["FunctionName"] == "AD" && message["Result"] == "Show_Start")
            {
                Send("AD", "ADType", message["ADType"], "Tag", message["Tag"], "Result", "Show_Finished");
            }
            else if (message["FunctionName"] == "DownloadAPK" && message["Progress"] != message["TotalProgress"])
            {
                int progress = Math.Min(c_apkSize, int.Parse(message["Progress"]) + c_apkSize / c_apkDownloadSteps);
                Send("DownloadAPK", "TotalProgress", c_apkSize.ToString(), "Progress", progress.ToString());
            }
        }
    }

    static void Send(string functionName, params string[] pairs)
    {
        Dictionary<string, string> message = new Dictionary<string, string>();
        message["FunctionName"] = functionName;
        for (int i = 0; i < pairs.Length; i += 2)
        {
            message[pairs[i]] = pairs[i + 1];
        }
        s_queue.Add(message);
    }

    static string ToJson(Dictionary<string, string> message)
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in message)
        {
            builder.Append(builder.Length == 0 ? "{\"" : ",\"").Append(Escape(pair.Key)).Append("\":\"").Append(Escape(pair.Value)).Append('"');
        }
        return builder.Append('}').ToString();
    }

    static string Escape(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in text)
        {
            if (c == '"' || c == '\\')
            {
                builder.Append('\\').Append(c);
            }
            else if (c < ' ')
            {
                builder.Append("\\u").Append(((int)c).ToString("x4"));
            }
            else
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }
}
