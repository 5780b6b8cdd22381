/// <summary>
/// A fish lying on a building was picked up; a guide step listing it in CustomEvent goes on.
/// </summary>
public class GuideFishClickEvent : IInputOperationEventBase
{
}
