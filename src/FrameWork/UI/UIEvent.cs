/// <summary>
/// Window events that UISystemEvent reports for every window.
/// </summary>
public enum UIEvent
{
    OnCompleteEnterAnim,
    OnClose,
}
