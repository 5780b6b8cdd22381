/// <summary>
/// Event carrying a read-only change amount; Dispatch defaults the amount to 0 and sends it through
/// GlobalEvent.DispatchTypeEvent.
/// </summary>
public class RareMetalChangeEvent
{
    public int ChangeNum { get; private set; }

    public RareMetalChangeEvent(int changeNum)
    {
        ChangeNum = changeNum;
    }

    public static void Dispatch(int changeNum = 0)
    {
        GlobalEvent.DispatchTypeEvent(new RareMetalChangeEvent(changeNum));
    }
}
