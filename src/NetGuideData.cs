using System.Collections.Generic;

/// <summary>
/// The saved guide record: the guides passed (their StartPoint keys) and the last one started.
/// </summary>
public class NetGuideData
{
    public List<string> GuidePassData = new List<string>();
    public string CurrentRunKey;
    public List<string> TriggerGuideKeys = new List<string>();
}
