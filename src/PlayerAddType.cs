/// <summary>
/// Sources of an output bonus listed in the player bonus window (language key UI/MigrateWindow/PlayerAddType_name).
/// </summary>
public enum PlayerAddType
{
    Migration,
    Event,
    RareMetals,
    Wonder,
    Friend,
    GreatCat,
}
