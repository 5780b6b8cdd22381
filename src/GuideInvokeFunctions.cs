/// <summary>
/// The functions GuideData rows name in their GuideInvokeFunction column: the first runs when the
/// step shows, the second when it clears.
/// </summary>
public static class GuideInvokeFunctions
{
    /// <summary>
    /// Once the first building stands, the recruit guide waits for the building window: great
    /// cats come only after it is passed.
    /// </summary>
    public static void AddSolicitACatGuide()
    {
        GuideSyetem.Instance.AddTriggerGuideByStartKey("SolicitACat");
    }
}
