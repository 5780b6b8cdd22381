/// <summary>
/// A great cat or a thief rat was tapped; a guide step listing it in CustomEvent goes on.
/// </summary>
public class GuideCatClickEvent : IInputOperationEventBase
{
}
