/// <summary>
/// Kind of unlock carried in UnlockFunction2Client.type.
/// </summary>
public enum UnlockFunctionType
{
    Head,
    GiantCat,
}
