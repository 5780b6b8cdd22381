/// <summary>
/// The eras of the civilization, declared in era order (None first), so values compare by order.
/// Every EraData key is a member name.
/// </summary>
public enum Era
{
    None,
    Ancient,
    Classical,
    Medieval,
    Renaissance,
    Industrial,
    Modern,
    Space,
}
