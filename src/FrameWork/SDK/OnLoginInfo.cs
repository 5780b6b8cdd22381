public enum LoginErrorEnum
{
    None,
    GameCenterNotOpen,
    NoInstallApp,
}

/// <summary>
/// The platform's sign-in answer: on success the account and its token.
/// </summary>
public class OnLoginInfo
{
    public bool isSuccess;
    public LoginErrorEnum error;
    public string accountID;
    public string token;
}
