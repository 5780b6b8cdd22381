/// <summary>
/// Prize kind of a roulette slot (the "Effect" column of the RouletteData table).
/// </summary>
public enum RouletteData
{
    Diamond,
    Population,
    RareMetals,
    Enargy,
    HeadPortrait,
    Encounter,
    People,
    Eureka,
    CivilizationPoint
}
