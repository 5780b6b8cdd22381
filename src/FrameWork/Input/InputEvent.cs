/// <summary>
/// Base of the UI input events: which view (m_name, its UIEventKey) and which object in it
/// (m_compName) the player touched.
/// </summary>
public abstract class InputEvent : IInputEventBase
{
    public string m_name;
    public string m_compName;
}
