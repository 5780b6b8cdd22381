/// <summary>
/// A purchase answer: code 0 is paid.
/// </summary>
public class PayResult
{
    public int code;
    public string goodsID;
}

public enum StoreName
{
    None,
    AppStore,
    GooglePlay,
}
