/// <summary>
/// Work run when a guide of EasyGuideManager starts or finishes.
/// </summary>
public interface GuideInvokFunctionInterface
{
    void Function(GuideContentData content);
}
