/// <summary>
/// Dispatch fills playerInfo from PlayerInfoManager.Instance.PlayerInfo at send time and sends the
/// event.
/// </summary>
public class PlayerInfoChangeEvent
{
    public PlayerInfo playerInfo;

    public static void Dispatch()
    {
        GlobalEvent.DispatchTypeEvent(new PlayerInfoChangeEvent() { playerInfo = PlayerInfoManager.Instance.PlayerInfo });
    }
}
