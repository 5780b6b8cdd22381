using System.Collections.Generic;
using FrameWork.SDKManager;

/// <summary>
/// Store purchases: registers the goods with the store at login, starts a purchase and hands its
/// result to OnPayCallBack once. The server credits the diamonds of a paid purchase.
/// </summary>
public static class StorePayController
{
    public static CallBack<PayResult> OnPayCallBack;

    public static void Init(List<LocalizedGoodsInfo> goodsInfos)
    {
        SDKManager.InitPay(goodsInfos);
        SDKManager.PayCallBack = OnPayResult;
    }

    public static void Pay(string goodsID)
    {
        SDKManager.Pay(goodsID);
    }

    private static void OnPayResult(PayResult payResult)
    {
        if (OnPayCallBack != null)
        {
            OnPayCallBack(payResult);
        }
    }
}
