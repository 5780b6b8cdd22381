/// <summary>
/// Holds a diamond change amount and a reason text; it has no Dispatch helper.
/// </summary>
public class DiamondChangeEvent
{
    public int changeNum;
    public string reason;

    public DiamondChangeEvent(int changeNum, string reason)
    {
        this.changeNum = changeNum;
        this.reason = reason;
    }
}
