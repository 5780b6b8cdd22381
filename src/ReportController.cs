/*
 * Init registers both handlers at load. ReportEvent logs to the SDK, then keys a
 * ClientReport2Server by a fresh GUID in s_pendingReports. The ClientReport2Client handler removes
 * entries by that id, and on each Connected status every entry still left is sent again, so one
 * report may go out several times before its confirmation arrives.
 */
using System;
using System.Collections.Generic;
using FrameWork.SDKManager;
using UnityEngine;

/// <summary>
/// Reports game events to the SDK log and to the server; a report stays pending until the server
/// confirms it, and pending reports are sent again on the next connection.
/// </summary>
public static class ReportController
{
    public enum ADState
    {
        Play,
        Success,
        Bonus,
    }

    private static Dictionary<string, ClientReport2Server> s_pendingReports = new Dictionary<string, ClientReport2Server>();

    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        GlobalEvent.AddTypeEvent<ClientReport2Client>(OnClientReport);
        InputManager.AddListener<InputNetworkConnectStatusEvent>(OnNetworkConnectStatus);
    }

    public static void ReportEvent(string eventName, Dictionary<string, string> data)
    {
        SDKManager.Log(eventName, data);

        ClientReport2Server report = new ClientReport2Server();
        report.id = Guid.NewGuid().ToString();
        report.eventName = eventName;
        foreach (var item in data)
        {
            // A null value becomes an empty string, so every parameter is sent as a string.
            report.paramDatas[item.Key] = item.Value ?? "";
        }
        // Stored before sending, so a report made while offline waits for the next Connected
        // event.
        s_pendingReports.Add(report.id, report);
        if (NetClientManager.IsConnect)
        {
            NetClientManager.SendMessage(report);
        }
    }

    /// <summary>
    /// Builds the map for an AD report; for example, Success with isSuccess true gives ADState
    /// "Success" and IsSuccess "True".
    /// </summary>
    public static Dictionary<string, string> BuildADEventData(string adName, ADState state, bool isSuccess, string sdkName)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("ADName", adName);
        data.Add("ADState", state.ToString());
        data.Add("IsSuccess", isSuccess.ToString());
        data.Add("SDKName", sdkName);
        return data;
    }

    private static void OnClientReport(ClientReport2Client e, params object[] args)
    {
        s_pendingReports.Remove(e.id);
    }

    private static void OnNetworkConnectStatus(InputNetworkConnectStatusEvent e)
    {
        if (e.m_status != NetworkState.Connected)
        {
            return;
        }
        foreach (var report in s_pendingReports.Values)
        {
            NetClientManager.SendMessage(report);
        }
    }
}
