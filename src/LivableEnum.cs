/// <summary>
/// How livable a planet offered for migration is (LivableData.Livable).
/// </summary>
public enum LivableEnum
{
    Poor,
    Fair,
    Good,
    Excellent,
}
