/// <summary>
/// What a guide entity object is: a prefab or an object already running in the scene.
/// </summary>
public enum GuideEntityType
{
    Prefab,
    RuntimeObject,
}
