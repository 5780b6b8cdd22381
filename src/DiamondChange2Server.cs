/// <summary>
/// Asks the server to change the diamond total by changeNum (negative spends); the reply is
/// DiamondChange2Client with the same reason.
/// </summary>
public class DiamondChange2Server
{
    public int changeNum;
    public string reason;

    public static void ChangeDiamond(int changeNum, string reason)
    {
        DiamondChange2Server msg = new DiamondChange2Server();
        msg.changeNum = changeNum;
        msg.reason = reason;
        NetClientManager.SendMessage(msg);
    }
}

/// <summary>
/// The server's answer to a diamond change: its new total, the change and the reason it was asked
/// for; a non-zero code means the change was refused.
/// </summary>
public class DiamondChange2Client : CodeMessageBase
{
    public int nowDiamond;
    public int changeNum;
    public string reason;

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
