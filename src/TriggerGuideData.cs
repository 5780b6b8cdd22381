/// <summary>
/// A guide waiting for its window to be on top, with the caller's extra start check (or null).
/// </summary>
public class TriggerGuideData
{
    public GuideDataGenerate configData;
    public CallBackR<bool> checkCanStartGuide;
}
