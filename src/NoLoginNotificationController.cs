/*
 * Fetches notices without a login. It sends a GET whose query is the JSON of the request, then
 * parses the reply into a notice list and hands it to the caller. Init sets the base URI, and the
 * callback waits in a static field until the response arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NoLoginNotificationController
{
    private static string uri = "http://localhost:8182/GetNotificationInfo?";
    public static void Init(string nowUri)
    {

        uri = nowUri;
    }
    public static void GetNotifications(RequestNotificationInfo requestInfo, Action<string, List<NotificationInfo>> callBack)
    {
        string sendUri = uri + JsonUtils.ToJson(requestInfo);
        // Only one callback is stored, so a second request made before the first returns replaces
        // it, and both responses go to the newer callback.
        resCallBack = callBack;
        UnityWebRequestTool.Get(sendUri, OnRequestCallBack);
    }

    private static Action<string, List<NotificationInfo>> resCallBack;
    private static void OnRequestCallBack(string error, string res)
    {
        if (!string.IsNullOrEmpty(error))
        {
            if (resCallBack != null)
            {
                resCallBack(error, null);
                return;
            }
        }
        else
        {
            // A reply that has no error is parsed before the null check on the callback, so it is
            // parsed even when no one is listening.
            var notifications = JsonUtils.FromJson<List<NotificationInfo>>(res);
            if (resCallBack != null)
            {
                resCallBack(error, notifications);
            }
        }
    }
}
public class NotificationInfo
{
    public string title;
    public string content;
    public string startTime;
    public string endTime;
}
public class RequestNotificationInfo
{
    public SystemLanguage language = SystemLanguage.ChineseSimplified;
}
