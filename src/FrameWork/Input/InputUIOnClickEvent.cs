public class InputUIOnClickEvent : InputEvent
{
    public InputUIOnClickEvent(string UIName, string compName)
    {
        m_name = UIName;
        m_compName = compName;
    }
}
