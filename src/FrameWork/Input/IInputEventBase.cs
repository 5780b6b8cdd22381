/// <summary>
/// Base of every input event handed out by InputManager. Listeners are found by EventKey: the
/// event's class name unless the event was given a key of its own.
/// </summary>
public abstract class IInputEventBase
{
    protected string m_eventKey;

    public virtual string EventKey
    {
        get { return m_eventKey ?? GetType().Name; }
        set { m_eventKey = value; }
    }
}
