/*
 * Path constants for the server-selection service, plus the request body sent to its choose-server
 * path: client IP, country code, channel, platform and app version.
 */
using UnityEngine;

public class GetServerDefine
{
    public const string ListenContext_clearCache = "/GetReloadConfigs";
    public const string ListenContext_getAllServers = "/GetAllServers";
    public const string ListenContext_getServer = "/GetChooseServer";
}

public class RequestClientChooseServerInfo
{
    public string clientIp;
    public string ipCountry_code;
    public string channel;
    public RuntimePlatform platform;
    public string clientVersion;
}
