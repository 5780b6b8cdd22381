/// <summary>
/// Event carrying a float cooldown change; Dispatch wraps the value and sends it through
/// GlobalEvent.DispatchTypeEvent.
/// </summary>
public class FlotageCDChangeEvent
{
    public float cdChange;

    public FlotageCDChangeEvent(float cdChange)
    {
        this.cdChange = cdChange;
    }

    public static void Dispatch(float l_cdChange)
    {
        GlobalEvent.DispatchTypeEvent(new FlotageCDChangeEvent(l_cdChange));
    }
}
