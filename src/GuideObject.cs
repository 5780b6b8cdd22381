using System.Collections.Generic;

/// <summary>
/// 引导对象
/// </summary>
public class GuideObject
{
    /// <summary>
    /// 引导key
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// 实体对象
    /// </summary>
    public GuideEntityObject EntityObject { get; set; }

    /// <summary>
    /// 实体行为集合
    /// </summary>
    public Dictionary<int, List<GuideEntityBehaviorBase>> EntityObjectBehaviors { get; set; }
}
