/*
 * Chooses game servers at startup. Start looks up the device's IP location, records and reports
 * it, then sends a GET carrying the client's IP, country, channel, platform and version as JSON to
 * the selection service. A failed request is retried for up to three attempts in total. Every path
 * ends in SelectServerFinish, which stores the result in selectServerInfos, raises
 * OnSelectServerEnd and reports a selection event. SetServerUrl must be called before Start, or
 * the flow ends at once with an error.
 */
using FrameWork.SDKManager;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class SelectNetworkController
{
    /// <summary>
    /// This is the base address of the selection service and stays null until SetServerUrl runs.
    /// </summary>
    private static string url = null;
    public static System.Action<string, SelectServerAllData> OnSelectServerEnd;
    public static void SetServerUrl(string serverUrl)
    {
        url = serverUrl;
    }
    /// <summary>
    /// Holds the last selection result: null after a failure, and replaced every time a selection
    /// finishes.
    /// </summary>
    public static SelectServerAllData selectServerInfos = null;

    public static void Start()
    {
        IPGeolocationManager.GetIPGeolocation(ReciveIPDetail);

    }
    /// <summary>
    /// PlayerPrefs key for a saved country code, which takes precedence over the IP-derived one.
    /// </summary>
    private const string P_Country_Code = "country_Code";
    private static void ReciveIPDetail(IPGeolocationDetail detail)
    {
        if (detail==null)
        {
            Debug.LogError("IPGeolocationDetail is null");
            // A blank detail keeps the flow going, so the report and the server request below
            // still run, using its default fields.
            detail = new IPGeolocationDetail();
        }
        Debug.Log("IP地区：" + detail.ipv4 + " 国家:" + detail.country);
        ApplicationInfoCollecter.AddNetworkStateInfoValue("DeviceIP", detail.ipv4);
        ApplicationInfoCollecter.AddNetworkStateInfoValue("DeviceIPCountry", detail.country);
        ApplicationInfoCollecter.AddNetworkStateInfoValue("DeviceIPCountryCode", detail.country_code);
        {
            //日志
            var evenName = ReportCoreDefine.Log_GetLocalIPGeolocation;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("DeviceIP", detail.ipv4);
            parameters.Add("DeviceIPCountry", detail.country);
            parameters.Add("DeviceIPCountryCode", detail.country_code);
            ReportController.ReportEvent(evenName, parameters);
        }
        // The geolocated code is used only when no non-empty code has been saved.
        string coutryCode = PlayerPrefs.GetString(P_Country_Code, "");
        if (string.IsNullOrEmpty(coutryCode))
        {
            coutryCode = detail?.country_code;
        }
        GetSupportServer(detail.ipv4, coutryCode);
    }

    private static void GetSupportServer(string clientIp, string ipCountry_code)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("URI is null!");
            SelectServerFinish("URI is null!", null);

            return;
        }

        string defaultChannel = "GameCenter";
        string channel = SDKManager.GetProperties("ChannelName", defaultChannel);
        ApplicationInfoCollecter.AddNetworkStateInfoValue("渠道", channel);
        RequestClientChooseServerInfo requestInfo = new RequestClientChooseServerInfo();
        requestInfo.clientIp = clientIp;
        requestInfo.ipCountry_code = ipCountry_code;
        requestInfo.channel = channel;
        requestInfo.platform = Application.platform;
        requestInfo.clientVersion = Application.version;
        // The request JSON is appended directly after "?", giving url + "/GetChooseServer?" + the
        // JSON.
        var sendUri = url + GetServerDefine.ListenContext_getServer + "?" + JsonUtils.ToJson(requestInfo);
        // Resets the attempt budget for this selection; LoopRequest decrements it before each
        // send.
        requestTimes = 3;

        // Read through IsRequesting, and cleared when the final attempt fails or when any response
        // without an error arrives.
        isRequesting = true;
        Debug.Log(" Send Http :" + sendUri);
        LoopRequest(sendUri);
    }

    public static bool IsRequesting { get => isRequesting;}

    private static bool isRequesting = false;
    private static int requestTimes = 3;
    private static void LoopRequest(string uri)
    {
        // Because the count drops before sending, a budget of 3 gives three attempts. Failures see
        // 2, then 1, then 0, and only 0 stops the retries.
        requestTimes--;

        UnityWebRequestTool.Get(uri, (error, data) => {
            Debug.Log("返回 http post");
            SelectServerAllData netData = null;
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError(uri + "\nrequestTimes:" + requestTimes + "\n Error :" + error+"\n"+data);
                if (requestTimes > 0)
                {
                    LoopRequest(uri);
                }
                else
                {
                    isRequesting = false;
                    SelectServerFinish(error, null);
                }
                return;
            }
            isRequesting = false;
            Debug.Log("选服返回：" + data);
            // An empty body counts as success with no servers, so selectServerInfos becomes an
            // empty result rather than null.
            if (string.IsNullOrEmpty(data))
            {
                netData= new SelectServerAllData();

            }
            else
            {
                try
                {
                    netData = JsonUtils.FromJson<SelectServerAllData>(data);
                    foreach (var serverInfo in netData.serverInfos)
                    {
                        // Server description names arrive URL-escaped and are decoded in place.
                        serverInfo.serverDescriptionName = UnityWebRequest.UnEscapeURL(serverInfo.serverDescriptionName);
                    }
                }
                catch (System.Exception e)
                {
                    // A body that is not the expected JSON (an error page) ends the selection as a failure.
                    error = e.Message;
                    netData = null;
                }
            }

            // On a parse failure, error now holds the exception message and netData is null.
            SelectServerFinish(error, netData);
        });
    }

    private static void SelectServerFinish(string error,SelectServerAllData netData)
    {
        // The result is stored before listeners run, so they can read selectServerInfos as well as
        // the argument.
        selectServerInfos = netData;
        if (OnSelectServerEnd != null)
        {
            OnSelectServerEnd(error, netData);
        }
        // The report is wrapped so that an exception while building it is only logged and does not
        // reach the request callback.
        try
        {
            string hotUpdatePath = "";
            string updateAppPath = "";
            SelectServerInfo firstSelectServerInfo = null;

            if (netData != null)
            {
                hotUpdatePath = netData.hotUpdatePath;
                updateAppPath = netData.updateAppPath;
                // An empty serverInfos list throws here; the catch logs it, and no selection event
                // is reported.
                firstSelectServerInfo = netData.serverInfos[0];
            }
            else
            {
                // A blank entry lets the failure report still be built; its port then reports as
                // 0.
                firstSelectServerInfo = new SelectServerInfo();
            }

            var evenName = ReportCoreDefine.Log_SelectServerFinish;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("SelectServerURL", url);
            // This is null on success, and holds the parse message when the body was not valid
            // JSON.
            parameters.Add("error", error);
            parameters.Add("hotUpdatePath", hotUpdatePath);
            parameters.Add("updateAppPath", updateAppPath);
            parameters.Add("ip", firstSelectServerInfo.ip);
            parameters.Add("port", firstSelectServerInfo.port.ToString());
            parameters.Add("serverName", firstSelectServerInfo.serverName);
            parameters.Add("serverDescriptionName", firstSelectServerInfo.serverDescriptionName);
            ReportController.ReportEvent(evenName, parameters);
        }
        catch (System.Exception e)
        {

            Debug.LogError(e);
        }
    }
}
public class SelectServerAllData
{
    public string hotUpdatePath = "";
    public string updateAppPath = "";
    public List<SelectServerInfo> serverInfos = new List<SelectServerInfo>();
}
public class SelectServerInfo
{
    public string serverName;
    public string serverDescriptionName;
    public int status;
    public string ip;
    public int port;
    public Dictionary<string, string> tag;
}
