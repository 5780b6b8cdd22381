/// <summary>
/// The info panel of a building slot (name, level, cost, output, build button, construction
/// shutters). BuildingItem drives every child of it through the UIBase helpers.
/// </summary>
public class BuildInfoItem : UIBase
{
}
