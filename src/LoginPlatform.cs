/// <summary>
/// Login channels; the names are the loginName column of LoginConfigData and the type sent to the server.
/// </summary>
public enum LoginPlatform
{
    AccountLogin,
    GameCenter,
    WeChat,
}
