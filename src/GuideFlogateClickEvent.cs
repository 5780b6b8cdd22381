/// <summary>
/// A floating item was tapped; a guide step listing it in CustomEvent goes on.
/// </summary>
public class GuideFlogateClickEvent : IInputOperationEventBase
{
}
