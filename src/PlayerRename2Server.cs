/// <summary>
/// Asks the server to rename the player; the reply is PlayerRename2Client.
/// </summary>
public class PlayerRename2Server
{
    public string newName;

    public static void Rename(string newName)
    {
        PlayerRename2Server msg = new PlayerRename2Server();
        msg.newName = newName;
        NetClientManager.SendMessage(msg);
    }
}
