/// <summary>
/// A store item's price and description in the player's currency. InitPay keeps these by goodsID
/// for GetGoodsInfo. The constructor leaves localizedPriceString unset.
/// </summary>
public enum GoodsType
{
    NORMAL,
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
