/*
 * Init must run before any SDK answer can arrive: it creates the listener object, which survives
 * scene loads, points PlatformSDK.OnMessage at it and adds PlatformSDK.Update to the per-frame
 * update. Repeat calls do nothing. Outgoing calls return at once, and their results come later
 * through OnSDKCallBack. That method reads string fields from the message map and raises the
 * matching callback. The public callbacks are plain static delegate fields, so assigning one
 * replaces any earlier listener. AddOtherCallBackListener, by contrast, combines handlers per
 * function name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FrameWork.SDKManager
{
    /// <summary>
    /// The game's side of the platform SDK: calls go to the native SDK (PlatformSDK), whose answers
    /// come back as messages to the SDKCallBackListener object and are routed here by their
    /// "FunctionName": sign-in, ads, billing, or the listeners added by name.
    /// </summary>
    public static class SDKManager
    {
        const string c_propertiesConfig = "SDKProperties";

        /// <summary>Called once when the ad started by PlayAD ends.</summary>
        public static ADCallBack ADCallBack;
        /// <summary>Called for the start and the end of every ad.</summary>
        public static ADCallBack ADEventCallBack;
        public static CallBack<OnLoginInfo> LoginCallBack;
        public static CallBack<PayResult> PayCallBack;

        static bool s_isInit = false;
        /// <summary>
        /// Multicast delegates keyed by the message's FunctionName.
        /// </summary>
        static Dictionary<string, CallBack<OnOtherInfo>> s_otherCallBacks = new Dictionary<string, CallBack<OnOtherInfo>>();
        /// <summary>
        /// Filled by InitPay, keyed by goodsID.
        /// </summary>
        static Dictionary<string, LocalizedGoodsInfo> s_goodsInfos = new Dictionary<string, LocalizedGoodsInfo>();

        public static void Init()
        {
            if (s_isInit)
            {
                return;
            }
            s_isInit = true;
            GameObject listenerObject = new GameObject("SDKCallBackListener");
            UnityEngine.Object.DontDestroyOnLoad(listenerObject);
            SDKCallBackListener listener = listenerObject.AddComponent<SDKCallBackListener>();
            listener.sdkCallBack = OnSDKCallBack;
            PlatformSDK.OnMessage = listener.OnSDKCallBack;
            // From here on, PlatformSDK.Update runs on every application update.
            ApplicationManager.s_OnApplicationUpdate += PlatformSDK.Update;
        }

        /// <summary>
        /// A build property (config SDKProperties), or the default when the build does not set it.
        /// </summary>
        public static string GetProperties(string key, string defaultValue)
        {
            if (!ConfigManager.GetIsExistConfig(c_propertiesConfig))
            {
                return defaultValue;
            }
            SingleField field = ConfigManager.GetData(c_propertiesConfig, key);
            return field == null ? defaultValue : field.GetString();
        }

        public static List<string> GetLoginPlatformsBySDKTool(List<string> loginPlatforms)
        {
            return PlatformSDK.GetSupportLoginPlatforms(loginPlatforms);
        }

        /// <summary>Signs in with the platform's account; the answer comes to LoginCallBack.</summary>
        public static void Login(string loginPlatform)
        {
            PlatformSDK.Login(loginPlatform);
        }

        public static void Log(string eventName, Dictionary<string, string> data)
        {
            PlatformSDK.Log(eventName, JsonUtils.ToJson(data));
        }

        public static void LogPurchaseVirtualCurrency(string productID, int count, float price)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("productID", productID);
            data.Add("count", count.ToString());
            // Invariant culture keeps '.' as the decimal separator whatever the device locale, so
            // 4.99 is never sent as "4,99".
            data.Add("price", price.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Log("PurchaseVirtualCurrency", data);
        }

        public static bool ADIsLoaded(ADType adType, string tag)
        {
            // The ad type goes to the native side as its enum name, such as "Reward".
            return PlatformSDK.IsADLoaded(adType.ToString(), tag);
        }

        public static void PlayAD(ADType adType, string tag)
        {
            PlatformSDK.ShowAD(adType.ToString(), tag);
        }

        public static string GetNowADSDKName()
        {
            return PlatformSDK.c_adSDKName;
        }

        /// <summary>The goods the store sells, with their prices; GetGoodsInfo answers from them.</summary>
        public static void InitPay(List<LocalizedGoodsInfo> goodsInfos)
        {
            // Entries are merged: an existing goodsID is replaced, and earlier goods not in this
            // list stay.
            foreach (LocalizedGoodsInfo info in goodsInfos)
            {
                s_goodsInfos[info.goodsID] = info;
            }
        }

        public static LocalizedGoodsInfo GetGoodsInfo(string goodsID)
        {
            LocalizedGoodsInfo info;
            // Gives null for goods that InitPay never received.
            s_goodsInfos.TryGetValue(goodsID, out info);
            return info;
        }

        /// <summary>Buys the goods through the store; the answer comes to PayCallBack.</summary>
        public static void Pay(string goodsID)
        {
            PlatformSDK.Pay(goodsID);
        }

        public static void DownloadApk(string url = null)
        {
            PlatformSDK.DownloadApk(url);
        }

        public static void GetAPKSize()
        {
            PlatformSDK.GetAPKSize();
        }

        public static void AddOtherCallBackListener(string functionName, CallBack<OnOtherInfo> callBack)
        {
            CallBack<OnOtherInfo> callBacks;
            s_otherCallBacks.TryGetValue(functionName, out callBacks);
            // Adding to a null delegate yields the callback itself; adding the same callback twice
            // makes it run twice.
            s_otherCallBacks[functionName] = callBacks + callBack;
        }

        /// <summary>Opens the platform's real-name verification.</summary>
        public static void StartRealNameAttestation()
        {
            PlatformSDK.StartRealNameAttestation();
        }

        public static void QuitApplication()
        {
            Application.Quit();
        }

        static void OnSDKCallBack(Dictionary<string, string> data)
        {
            // The Dictionary indexer throws KeyNotFoundException when a field is missing; this
            // holds for every field read below.
            string functionName = data["FunctionName"];
            if (functionName == "Login")
            {
                OnLoginInfo info = new OnLoginInfo();
                // Only the exact text "true" counts as success.
                info.isSuccess = data["IsSuccess"] == "true";
                if (info.isSuccess)
                {
                    info.accountID = data["AccountID"];
                    info.token = data["Token"];
                }
                else
                {
                    // Enum.Parse is case-sensitive and throws on an unknown name; on success,
                    // error stays None.
                    info.error = (LoginErrorEnum)Enum.Parse(typeof(LoginErrorEnum), data["Error"]);
                }
                if (LoginCallBack != null)
                {
                    LoginCallBack(info);
                }
            }
            else if (functionName == "AD")
            {
                OnADInfo info = new OnADInfo();
                info.adType = (ADType)Enum.Parse(typeof(ADType), data["ADType"]);
                info.tag = data["Tag"];
                info.result = (ADResult)Enum.Parse(typeof(ADResult), data["Result"]);
                // ADCallBack skips Show_Start, so it hears only the end (finished or failed),
                // while ADEventCallBack hears all three results.
                if (info.result != ADResult.Show_Start && ADCallBack != null)
                {
                    ADCallBack(info);
                }
                if (ADEventCallBack != null)
                {
                    ADEventCallBack(info);
                }
            }
            else if (functionName == "Pay")
            {
                PayResult result = new PayResult();
                // int.Parse throws on text that is not a number.
                result.code = int.Parse(data["Code"]);
                result.goodsID = data["GoodsID"];
                if (PayCallBack != null)
                {
                    PayCallBack(result);
                }
            }
            else if (s_otherCallBacks.ContainsKey(functionName) && s_otherCallBacks[functionName] != null)
            {
                // Other function names reach their listeners with the whole map, FunctionName
                // included; names with no listener are ignored.
                OnOtherInfo info = new OnOtherInfo();
                info.functionName = functionName;
                info.data = data;
                s_otherCallBacks[functionName](info);
            }
        }
    }
}
