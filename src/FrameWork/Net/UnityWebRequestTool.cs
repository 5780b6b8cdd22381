/*
 * Requests and their callbacks sit in two parallel lists at the same index. Get appends to both,
 * and Update, hooked to the application update on first use, polls them each frame. A finished
 * request is taken out of both lists before its callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// HTTP GET whose answer (error or null, text) comes back on a later frame.
/// </summary>
public static class UnityWebRequestTool
{
    static List<UnityWebRequest> s_requests = new List<UnityWebRequest>();
    static List<Action<string, string>> s_callBacks = new List<Action<string, string>>();
    static bool s_isInit = false;

    public static void Get(string url, Action<string, string> callBack)
    {
        if (!s_isInit)
        {
            s_isInit = true;
            ApplicationManager.s_OnApplicationUpdate += Update;
        }
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SendWebRequest();
        s_requests.Add(request);
        s_callBacks.Add(callBack);
    }

    static void Update()
    {
        for (int i = 0; i < s_requests.Count; i++)
        {
            UnityWebRequest request = s_requests[i];
            if (!request.isDone)
            {
                continue;
            }
            Action<string, string> callBack = s_callBacks[i];
            // Removing at i and stepping back keeps the next entry from being skipped.
            s_requests.RemoveAt(i);
            s_callBacks.RemoveAt(i);
            i--;
            // The error is set only for network or HTTP errors; the text is read before Dispose
            // even when there is an error.
            string error = request.isNetworkError || request.isHttpError ? request.error : null;
            string text = request.downloadHandler.text;
            request.Dispose();
            if (callBack != null)
            {
                callBack(error, text);
            }
        }
    }
}
