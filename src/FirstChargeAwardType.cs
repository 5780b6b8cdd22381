/// <summary>
/// State of the first-purchase award, as the server reports it.
/// </summary>
public enum FirstChargeAwardType
{
    NotEnough,
    CanGet,
    Geted,
}
