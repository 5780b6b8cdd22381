/// <summary>
/// Raised for an object listened to with AddLongPressListener, both when it is held (LongPress)
/// and when it is only tapped (OnClick).
/// </summary>
public class InputUILongPressEvent : InputEvent
{
    public InputUIEventType m_type;

    public InputUILongPressEvent(string UIName, string compName, InputUIEventType type)
    {
        m_name = UIName;
        m_compName = compName;
        m_type = type;
    }
}
