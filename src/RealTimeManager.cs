/*
 * Estimates real UTC time from HTTP time sources queried in rounds. Create builds a persistent
 * GameObject carrying the component. Each period, Update starts one GetRealTime coroutine per
 * parser, which sends the request and lets the parser turn the response into a time.
 * ApplyUpdateTime stores the first result of a round together with the realtimeSinceStartup at
 * which it arrived. TryGetRealUTCTime then adds the real seconds elapsed since that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RealTimeManager : MonoBehaviour
{
    private float updateDelayTime;
    List<RealTimeParseBase> realTimeParseList = new List<RealTimeParseBase>();
    List<UnityWebRequest> roundRequests = new List<UnityWebRequest>();

    public Action<Uri, DateTime> OnTimeUpdate;

    /// <summary>
    /// 创建时间管理器
    /// </summary>
    /// <param name="updateDelayTime"></param>
    /// <param name="parses"></param>
    /// <returns></returns>
    public static RealTimeManager Create(float updateDelayTime, RealTimeParseBase[] parses)
    {
        // Returns null without creating anything when no parsers are given, so callers must check
        // the result.
        if (parses == null || parses.Length == 0)
        {
            Debug.LogError("时间解析类不能为空");
            return null;
        }
        GameObject go = new GameObject("[RealTimeManager]");
        DontDestroyOnLoad(go);
        RealTimeManager manager = go.AddComponent<RealTimeManager>();
        manager.realTimeParseList.AddRange(parses);
        manager.updateDelayTime = updateDelayTime;
        // Enforces a minimum period: a requested 2 becomes 5 seconds, while 30 stays 30.
        if (manager.updateDelayTime < 5) manager.updateDelayTime = 5;
        return manager;
    }
    float tempTimer;
    bool canUpdateTime;
    private float lastUpdateSinceStartup = -1;
    private DateTime lastUpdateUTCTime;

    private void Update()
    {
        // tempTimer starts at 0, so the first round fires on the first frame; after that it counts
        // down by frame time.
        if (tempTimer <= 0)
        {
            tempTimer = updateDelayTime;
            // Drops unfinished requests from the last round, releases all of that round's requests
            // and reopens the gate for this one.
            StopAllCoroutines();
            foreach (var request in roundRequests) request.Dispose();
            roundRequests.Clear();
            canUpdateTime = true;
            foreach (var timeParse in realTimeParseList)
            {
                StartCoroutine(GetRealTime(timeParse));
            }
        }
        else
        {
            tempTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 获取时间
    /// </summary>
    /// <param name="timeParse"></param>
    /// <returns></returns>
    IEnumerator GetRealTime(RealTimeParseBase timeParse)
    {
        // A parser whose URL could not be parsed has a null URI and is skipped.
        if (timeParse.GetTimeFromURI == null) yield break;
        UnityWebRequest request = UnityWebRequest.Get(timeParse.GetTimeFromURI);
        // Tracked so the next round can dispose it even if this coroutine is stopped mid-request.
        roundRequests.Add(request);
        switch (timeParse.RequestMethod)
        {
            case HttpRequestMethod.Head:
                request.method = "HEAD";
                break;
            case HttpRequestMethod.Get:
                request.method = "GET";
                break;
        }
        // Timeout is in seconds and matches the minimum round period set in Create.
        request.timeout = 5;
        yield return request.SendWebRequest();
        // A failed request ends quietly; it is still disposed at the next round.
        if (request.isHttpError || request.isNetworkError) yield break;

        try
        {
            DateTime time;
            if (timeParse.Pase2UTCTime(request, out time))
            {
                ApplyUpdateTime(timeParse.GetTimeFromURI, time);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("解析失败:" + timeParse.GetTimeFromURI + "\n" + e);
            yield break;
        }
    }

    private void ApplyUpdateTime(Uri getTimeFromURI, DateTime realUTCTime)
    {
        // canUpdateTime is reopened each round, so only the first parser to succeed in a round
        // sets the time and fires OnTimeUpdate.
        if (!canUpdateTime) return;
        canUpdateTime = false;
        lastUpdateSinceStartup = Time.realtimeSinceStartup;
        lastUpdateUTCTime = realUTCTime;
        OnTimeUpdate?.Invoke(getTimeFromURI, realUTCTime);
    }

    /// <summary>
    /// 获取当前的真实UTC时间
    /// </summary>
    /// <param name="utcTime"></param>
    /// <returns>
    /// true：计算真实时间成功
    /// false：计算真实时间失败
    /// </returns>
    public bool TryGetRealUTCTime(out DateTime utcTime)
    {
        if (lastUpdateSinceStartup == -1)
        {
            utcTime = DateTime.UtcNow;
            return false;
        }
        else
        {
            // Example: the last update came 100.0 s after startup with 12:00:00; at 103.5 s this
            // returns 12:00:03.5.
            float passTime = Time.realtimeSinceStartup - lastUpdateSinceStartup;
            utcTime = lastUpdateUTCTime.AddSeconds(passTime);
            return true;
        }
    }
}
