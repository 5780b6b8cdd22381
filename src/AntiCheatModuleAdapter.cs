/*
 * Creates a scene object carrying a time-scale cheat detector, gives it the endpoint read from URL
 * config, and turns each detection into an analytics event holding the measured time difference.
 */
using System.Collections.Generic;
using UnityEngine;

public class AntiCheatModuleAdapter : LogicModuleBase
{
    public override void OnInit()
    {
        var detectorObject = new GameObject("[ AntiCheat ]");
        var tsCheat = detectorObject.AddComponent<TimeScaleCheatingDetector>();
        // This replaces the field's default value and is null when the config has no such key.
        requestUrl_TimeScaleCheating = URLManager.GetURL("TimeScaleCheating");
        tsCheat.SetRequestUrl(requestUrl_TimeScaleCheating);
        tsCheat.OnDetectTimeScaleCheat += OnDetectTimeScaleCheat;
    }
    private void OnDetectTimeScaleCheat(double diffTime)
    {
        var EventDayaData = new Dictionary<string, string>();
        EventDayaData.Add("DifferenceTime", diffTime.ToString());
        ReportController.ReportEvent(FrameworkReportEvent.AntiCheat_TimeScaleChange, EventDayaData);
    }

    public string requestUrl_TimeScaleCheating = "https://www.baidu.com";
}
