using FrameWork.SDKManager;
using UnityEngine;

/// <summary>
/// Logs in to the game server: the account channel sends its key and password directly, every
/// other channel signs in through the SDK first and sends the SDK's account id and token.
/// </summary>
public static class LoginGameController
{
    public static bool IsLogin = false;

    public static CallBack<UserLogin2Client> OnUserLogin;
    public static CallBack<OnLoginInfo> OnSDKLoginCallBack;
    public static CallBack<AskUserUseActivationCode2Client> OnAskUseActivationCode;
    public static CallBack<UserLogout2Client> OnUserLogout;

    /// <summary>
    /// The last login, repeated with the activation code when the server asks for one.
    /// </summary>
    private static UserLogin2Server s_lastLogin;

    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        GlobalEvent.AddTypeEvent<UserLogin2Client>(OnUserLogin2Client);
        GlobalEvent.AddTypeEvent<AskUserUseActivationCode2Client>(OnAskUserUseActivationCode2Client);
        GlobalEvent.AddTypeEvent<UserLogout2Client>(OnUserLogout2Client);
        SDKManager.LoginCallBack += OnSDKLogin;
    }

    public static void Login(LoginPlatform platform, string account, string password, string activationCode)
    {
        s_lastLogin = new UserLogin2Server()
        {
            loginType = platform,
            account = account,
            password = password,
            activationCode = activationCode
        };
        if (platform == LoginPlatform.AccountLogin)
        {
            NetClientManager.SendMessage(s_lastLogin);
        }
        else
        {
            SDKManager.Login(platform.ToString());
        }
    }

    /// <summary>
    /// Sends the last login again with the activation code the player typed.
    /// </summary>
    public static void UseActivationCode(string activationCode)
    {
        s_lastLogin.activationCode = activationCode;
        NetClientManager.SendMessage(s_lastLogin);
    }

    private static void OnSDKLogin(OnLoginInfo info)
    {
        if (info.isSuccess && s_lastLogin != null)
        {
            s_lastLogin.account = info.accountID;
            s_lastLogin.password = info.token;
            NetClientManager.SendMessage(s_lastLogin);
        }
        if (OnSDKLoginCallBack != null)
        {
            OnSDKLoginCallBack(info);
        }
    }

    private static void OnUserLogin2Client(UserLogin2Client e, params object[] args)
    {
        IsLogin = e.code == 0;
        if (OnUserLogin != null)
        {
            OnUserLogin(e);
        }
    }

    private static void OnAskUserUseActivationCode2Client(AskUserUseActivationCode2Client e, params object[] args)
    {
        if (OnAskUseActivationCode != null)
        {
            OnAskUseActivationCode(e);
        }
    }

    private static void OnUserLogout2Client(UserLogout2Client e, params object[] args)
    {
        IsLogin = false;
        if (OnUserLogout != null)
        {
            OnUserLogout(e);
        }
    }
}
