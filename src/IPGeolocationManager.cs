using System;

/// <summary>
/// Looks up the device's public address and country at the "IPGeolocation" URL of URLConfig; the
/// answer is null when no URL is set or the lookup fails.
/// </summary>
public static class IPGeolocationManager
{
    private const string c_urlKey = "IPGeolocation";

    public static void GetIPGeolocation(Action<IPGeolocationDetail> callBack)
    {
        string url = URLManager.GetURL(c_urlKey);
        if (string.IsNullOrEmpty(url))
        {
            callBack(null);
            return;
        }
        UnityWebRequestTool.Get(url, (error, text) =>
        {
            if (!string.IsNullOrEmpty(error) || string.IsNullOrEmpty(text))
            {
                callBack(null);
                return;
            }
            callBack(JsonUtils.FromJson<IPGeolocationDetail>(text));
        });
    }
}

public class IPGeolocationDetail
{
    public string ipv4;
    public string country;
    public string country_code;
}
