// Stand-in for the time-scale cheat detector plug-in API: compares the game's real-time clock with the Date header of a server.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class TimeScaleCheatingDetector : MonoBehaviour
{
    const float c_CheckInterval = 60;
    const float c_AllowedDifference = 10;
    public event Action<double> OnDetectTimeScaleCheat;

    string m_RequestUrl;
    double m_BaseServerTime = -1;
    float m_BaseLocalTime;

    public void SetRequestUrl(string url) { m_RequestUrl = url; }

    void Start() { StartCoroutine(Check()); }

    IEnumerator Check()
    {
        while (true)
        {
            if (!string.IsNullOrEmpty(m_RequestUrl))
            {
                var request = UnityWebRequest.Head(m_RequestUrl);
                request.timeout = 10;
                yield return request.SendWebRequest();
                DateTime date;
                string header = request.GetResponseHeader("Date");
                if (!request.isNetworkError && header != null && DateTime.TryParse(header, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date))
                {
                    double server = (date - DateTime.UnixEpoch).TotalSeconds;
                    float local = Time.realtimeSinceStartup;
                    if (m_BaseServerTime >= 0)
                    {
                        double diff = (local - m_BaseLocalTime) - (server - m_BaseServerTime);
                        if (Math.Abs(diff) > c_AllowedDifference) OnDetectTimeScaleCheat?.Invoke(diff);
                    }
                    m_BaseServerTime = server;
                    m_BaseLocalTime = local;
                }
            }
            yield return new WaitForSecondsRealtime(c_CheckInterval);
        }
    }
}
