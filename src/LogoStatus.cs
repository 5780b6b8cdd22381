using System;
using UnityEngine;

public class LogoStatus : IApplicationStatus
{
    public static bool openHealthWindow;

    public override void OnCreate()
    {
        Debug.Log("LogoStatus OnCreate ");
        try
        {
            // The health window opens unless the property is set to anything other than "false".
            openHealthWindow = FrameWork.SDKManager.SDKManager.GetProperties("CloseHealthGamePact", "false") == "false";
            // A non-boolean IsExamine value throws FormatException, is logged, and leaves
            // Player.isExamine unchanged; the health-window flag is already set.
            Player.isExamine = bool.Parse(FrameWork.SDKManager.SDKManager.GetProperties("IsExamine", "false"));
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public override void OnEnterStatus()
    {
        Debug.Log("LogoStatus OnEnterStatus ");
        ApplicationStatusManager.s_currentAppStatus.OpenUI<LogoWindow>();
        Debug.Log("LogoStatus OpenUI ");
    }
}
