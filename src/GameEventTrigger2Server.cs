/// <summary>
/// Tells the server of a game event (first building, era change) with its value.
/// </summary>
public class GameEventTrigger2Server
{
    public string eventName;
    public string value;

    public static void Send2Server(string eventName, string value)
    {
        GameEventTrigger2Server msg = new GameEventTrigger2Server();
        msg.eventName = eventName;
        msg.value = value;
        NetClientManager.SendMessage(msg);
    }
}
