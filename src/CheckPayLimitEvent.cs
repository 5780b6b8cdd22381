/// <summary>
/// 支付限额检查
/// </summary>
public class CheckPayLimitEvent
{
    /// <summary>
    /// Amount to be checked against the pay limit.
    /// </summary>
    public int payAmount;

    public CheckPayLimitEvent(int payAmount)
    {
        this.payAmount = payAmount;
    }

    /// <summary>
    /// Wraps the amount in a new event and sends it through GlobalEvent.DispatchTypeEvent.
    /// </summary>
    public static void Dispatch(int l_payAmount)
    {
        GlobalEvent.DispatchTypeEvent(new CheckPayLimitEvent(l_payAmount));
    }
}
