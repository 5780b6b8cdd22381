/// <summary>
/// Holds event-name constants for framework analytics reports.
/// </summary>
public class FrameworkReportEvent
{
	public const string AntiCheat_TimeScaleChange = "AntiCheat_TimeScaleChange";
}
