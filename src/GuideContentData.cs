using System.Collections.Generic;

/// <summary>
/// 引导内容数据
/// </summary>
public class GuideContentData
{
    /// <summary>
    /// 引导Key
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// 引导描述
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// 引导开始调用功能集合
    /// </summary>
    public List<GuideInvokFunctionInterface> GuideStartInvokeFunctions { get; set; }

    /// <summary>
    /// 触发条件集合
    /// </summary>
    public List<GuideTriggerConditionInterface> TriggerConditions { get; set; }

    /// <summary>
    /// 引导对象集合
    /// </summary>
    public List<GuideObject> GuideObjects { get; set; }

    /// <summary>
    /// 引导结束调用功能集合
    /// </summary>
    public List<GuideInvokFunctionInterface> GuideFinishInvokeFunctions { get; set; }

    /// <summary>
    /// 运行引导开始调用功能
    /// </summary>
    public void RunGuideStartInvokeFunctions()
    {
        RunInvokFunctions(GuideStartInvokeFunctions);
    }

    /// <summary>
    /// 运行引导完成调用功能
    /// </summary>
    public void RunGuideFinishInvokeFunctions()
    {
        RunInvokFunctions(GuideFinishInvokeFunctions);
    }

    /// <summary>
    /// A null list is skipped. Functions run in list order and receive this content.
    /// </summary>
    private void RunInvokFunctions(List<GuideInvokFunctionInterface> functions)
    {
        if (functions == null)
        {
            return;
        }

        foreach (GuideInvokFunctionInterface function in functions)
        {
            function.Function(this);
        }
    }
}
