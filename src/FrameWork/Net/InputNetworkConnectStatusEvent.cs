public enum NetworkState
{
    Connected,
    FaildToConnect,
    ConnectBreak,
}

/// <summary>
/// Raised through InputManager on every change of the game server connection.
/// </summary>
public class InputNetworkConnectStatusEvent : IInputEventBase
{
    public NetworkState m_status;

    public InputNetworkConnectStatusEvent(NetworkState status)
    {
        m_status = status;
    }
}
