/// <summary>
/// Two plain data holders: a counter wrapper, and a friend entry with its user data and two help
/// flags.
/// </summary>
public class DebugInfo
{
    public int SNum;
    public DebugInfo()
    {
    }
}

/// <summary>
/// 好友信息
/// </summary>
public class FriendInfoData
{
    public UserData userData;

    //是否已经帮助
    public bool sendHelp;

    public bool beHelped;
}
