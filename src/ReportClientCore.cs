/*
 * Message types for client event reporting. The outgoing report carries an id, an event name and
 * string parameters, and the reply returns an id. ReportCoreDefine lists the event names used for
 * startup, server selection, login and payment logging.
 */
using System.Collections.Generic;

public class ClientReport2Client : MessageClassInterface
{
    public string id;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
public class ClientReport2Server
{
    public string id;
    public string eventName;
    /// <summary>
    /// This is created up front, so callers can add parameters straight away.
    /// </summary>
    public Dictionary<string, string> paramDatas = new Dictionary<string, string>();
}
public class ReportCoreDefine
{
    public const string Log_GetLocalIPGeolocation = "GetLocalIPGeolocation";
    public const string Log_SelectServerFinish = "SelectServerFinish";
    public const string Log_ShouldUpdateApp = "ShouldUpdateApp";
    public const string Log_ShouldUpdateAssets = "ShouldUpdateAssets";
    public const string Log_ConnectToGameServer = "ConnectToGameServer";
    public const string Log_ConnectToGameServerResult = "ConnectToGameServerResult";
    public const string Log_LoginToGameServer = "LoginToGameServer";
    public const string Log_PlayerLogin = "Player Login";
    public const string Log_PlayerLogout = "Player Logout";
    public const string Log_PlayerPayServerResult = "PlayerPayServerResult";
    public const string Log_PlayerPaySDKResult = "PlayerPaySDKResult";
}
