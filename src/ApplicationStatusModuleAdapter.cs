/*
 * Library module that enters the first application status, the one chosen in m_Status, once module
 * initialisation ends. It also forwards update and GUI ticks to ApplicationStatusManager.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ApplicationStatusModuleAdapter : LibraryModuleBase
{
    /// <summary>
    /// The attribute names GetAllStatusNames as the source of the choices.
    /// </summary>
    [ShowGUIName("启动场景", "第一个启动的场景", "GetAllStatusNames")]
    public string m_Status = "";


    public override void OnInit()
    {
        // Adds the handler each time OnInit runs, and nothing here removes it.
        ApplicationManager.s_OnApplicationModuleInitEnd += OnApplicationModuleInitEnd;
        
    }

    void OnApplicationModuleInitEnd()
    {
        // Any mode other than Release starts in test mode with the chosen status.
        if (BootConfig.appMode != AppMode.Release)
        {
            ApplicationStatusManager.EnterTestModel(m_Status);
        }
        else
        {
            ApplicationStatusManager.EnterStatus(m_Status, true);
        }
    }

    /// <summary>
    /// Collects the names of all subclasses of IApplicationStatus in Assembly-CSharp, and adds
    /// "None" when there are none so the list is never empty.
    /// </summary>
    static List<string> GetAllStatusNames()
    {
        List<string> allNames = new List<string>();
        Assembly ass = Assembly.Load("Assembly-CSharp");
        Type[] types = ass.GetTypes();
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i].IsSubclassOf(typeof(IApplicationStatus)))
            {
                allNames.Add((types[i]).Name);
            }
        }
        if (allNames.Count == 0)
        {
            allNames.Add("None");
        }
        return allNames;
    }

    public override void OnUpdate()
    {
        ApplicationStatusManager.AppUpdate();
    }

    public override void OnGUIUpdate()
    {
        ApplicationStatusManager.AppOnGUI();
    }
}
