/// <summary>
/// Finds a guide entity's object when it is first needed.
/// </summary>
public abstract class GuideEntityObjectGetterBase
{
    public abstract object GetEntityObject();
}
