/// <summary>
/// A server message carrying a result code: 0 is success; any other code is also raised as the
/// "ErrorCodeMessage" event.
/// </summary>
public abstract class CodeMessageBase : MessageClassInterface
{
    public int code;

    public abstract void DispatchMessage();
}
