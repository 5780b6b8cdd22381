/// <summary>
/// Game objects report player operations (a tapped cat, fish or floating item) through here; the
/// listeners are those added to InputManager under eventName.
/// </summary>
public static class InputOperationEventProxy
{
    public static void DispatchInputOperationEvent(IInputOperationEventBase inputEvent, string eventName)
    {
        inputEvent.EventKey = eventName;
        InputManager.Dispatch(inputEvent);
    }
}
