/// <summary>
/// Behaviour-free row that the friend window places ahead of recommended players.
/// </summary>
public class RecommendLineItem : UIBase
{
}
