/// <summary>
/// 支付限额检查结果
/// </summary>
public class CheckPayLimitResultEvent
{
    public int payAmount;//实际支付的金额（防沉迷后）

    public PayLimitType payLimitType;//限额类型

    public CheckPayLimitResultEvent(int payAmount, PayLimitType l_payLimitType)
    {
        this.payAmount = payAmount;
        payLimitType = l_payLimitType;
    }

    /// <summary>
    /// Builds a result event from the amount and limit type and dispatches it through
    /// GlobalEvent.DispatchTypeEvent in one call.
    /// </summary>
    public static void Dispatch(int l_payAmount, PayLimitType l_payLimitType)
    {
        GlobalEvent.DispatchTypeEvent(new CheckPayLimitResultEvent(l_payAmount, l_payLimitType));
    }
}
