using System.Collections.Generic;
using FrameWork.SDKManager;

public delegate void ADCallBack(OnADInfo info);

public enum ADType
{
    Reward,
}

public class OnADInfo
{
    public ADType adType;
    public string tag;
    public ADResult result;
}

public enum LoginErrorEnum
{
    None,
    GameCenterNotOpen,
    NoInstallApp,
}

/// <summary>
/// The platform's sign-in answer: on success the account and its token.
/// </summary>
public class OnLoginInfo
{
    public bool isSuccess;
    public LoginErrorEnum error;
    public string accountID;
    public string token;
}

/// <summary>
/// An SDK answer routed by name to the listeners of AddOtherCallBackListener.
/// </summary>
public class OnOtherInfo
{
    public string functionName;
    public Dictionary<string, string> data;
}

/// <summary>
/// A purchase answer: code 0 is paid.
/// </summary>
public class PayResult
{
    public int code;
    public string goodsID;
}

public enum GoodsType
{
    NORMAL,
}

public enum StoreName
{
    None,
    AppStore,
    GooglePlay,
}

public class LocalizedGoodsInfo
{
    public string goodsID;
    public GoodsType goodsType;
    public double localizedPrice;
    public string isoCurrencyCode;
    public string localizedDescription;
    public string localizedPriceString;

    public LocalizedGoodsInfo(string goodsID, GoodsType goodsType, double localizedPrice, string isoCurrencyCode, string localizedDescription)
    {
        this.goodsID = goodsID;
        this.goodsType = goodsType;
        this.localizedPrice = localizedPrice;
        this.isoCurrencyCode = isoCurrencyCode;
        this.localizedDescription = localizedDescription;
    }
}

public static class SDKManagerNew
{
    /// <summary>
    /// A repackaged build (build property IsRePackage) shows every login channel.
    /// </summary>
    public static bool isRePackage
    {
        get { return FrameWork.SDKManager.SDKManager.GetProperties("IsRePackage", "false") == "true"; }
    }
}

/// <summary>
/// Reads the SDK's message text (a flat JSON map) into the given type. The flag is the one YAML
/// deserializers take for unmatched members; members the type lacks are always skipped.
/// </summary>
public class Deserializer
{
    public Deserializer(bool ignoreUnmatched)
    {
    }

    public T Deserialize<T>(string text)
    {
        return JsonUtils.FromJson<T>(text);
    }
}
