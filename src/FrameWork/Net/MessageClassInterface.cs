/// <summary>
/// A message from the server: NetClientManager fills it from the JSON and calls DispatchMessage.
/// </summary>
public interface MessageClassInterface
{
    void DispatchMessage();
}
