/// <summary>
/// A condition a waiting guide needs before EasyGuideManager starts it.
/// </summary>
public interface GuideTriggerConditionInterface
{
    bool CheckCondition(GuideContentData content);
}
