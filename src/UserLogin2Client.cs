/// <summary>
/// Login request: the channel, its account and password (an SDK channel sends the SDK's account id
/// and token), and the activation code when the server asked for one.
/// </summary>
public class UserLogin2Server
{
    public LoginPlatform loginType;
    public string account;
    public string password;
    public string activationCode;
}

/// <summary>
/// Login reply; code 0 is success. reloginState is set when the same session logs in again.
/// </summary>
public class UserLogin2Client : CodeMessageBase
{
    public User user;
    public bool reloginState;

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

/// <summary>
/// The server wants an activation code before it lets this account in.
/// </summary>
public class AskUserUseActivationCode2Client : MessageClassInterface
{
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
