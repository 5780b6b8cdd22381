/// <summary>
/// Store messages from the server; each class re-dispatches itself through GlobalEvent, keyed by
/// its own type, so typed listeners receive it.
/// </summary>
public class StoreBuyGoods2Client : MessageClassInterface
{
    public int code;
    public string id;
    public int number;
    public bool repeatReceipt;
    public string receipt;
    public StoreName storeName;
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
public class StoreInfo2Client : MessageClassInterface
{
    public bool storeOpenState;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
