/// <summary>
/// Event carrying a change amount that is read-only after construction; Dispatch wraps the given
/// number and sends it through GlobalEvent.DispatchTypeEvent.
/// </summary>
public class CivilizationChangeEvent
{
    public int ChangeNum { get; private set; }

    public CivilizationChangeEvent(int changeNum)
    {
        ChangeNum = changeNum;
    }

    public static void Dispatch(int changeNum)
    {
        GlobalEvent.DispatchTypeEvent(new CivilizationChangeEvent(changeNum));
    }
}
