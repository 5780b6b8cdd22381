using System.Collections.Generic;

/// <summary>
/// Gives EasyGuideManager the guides it can run.
/// </summary>
public interface GuideConfigControllerInterface
{
    List<GuideContentData> LoadConfigData();
}
