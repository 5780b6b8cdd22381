/*
 * Test component that starts a RealTimeManager on one log-server parser, logs each network time
 * beside local UTC, and shows the current estimate on screen.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RealTimeGetTest : MonoBehaviour
{
    public string url = "https://google.com";
    public string url1 = "http://logserver.example/time";
    public float updateDelayTime;
    RealTimeManager manager;
    private void Start()
    {
        manager = RealTimeManager.Create(updateDelayTime, new RealTimeParseBase[] { new RealTimeHttpLogServerParser(url1) });
        manager.OnTimeUpdate += OnTimeUpdate;
    }

    private void OnTimeUpdate(System.Uri uri, System.DateTime time)
    {
        Debug.Log("网络时间：" + time.ToString("yyyy-MM-dd HH:mm:ss") + "\n本地时间:" + System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    private void OnGUI()
    {
        GUI.skin.box.fontSize = 40;
        System.DateTime time;
        // Until the first update arrives, this yields local UtcNow, and the false result is
        // ignored.
        manager.TryGetRealUTCTime(out time);
        GUILayout.Box("时间:" + time.ToString("yyyy-MM-dd HH:mm:ss"));
    }
}
