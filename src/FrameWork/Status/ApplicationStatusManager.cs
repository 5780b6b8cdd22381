/*
 * Runs the game's stages one at a time. Every public entry turns its argument into a Type and goes
 * through the private EnterStatus. That method leaves the current status, gets the target from the
 * cache (creating it on first use), makes it current, calls OnEnterStatus and then raises
 * OnStatusChangeCallBack. AppUpdate and AppOnGUI pass the per-frame calls only to the current
 * status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ApplicationStatusManager
{
    public static IApplicationStatus s_currentAppStatus;
    public static CallBack<IApplicationStatus> OnStatusChangeCallBack;

    private static Dictionary<Type, IApplicationStatus> s_statusDict = new Dictionary<Type, IApplicationStatus>();

    /// <summary>
    /// Leaves the current status (closing its windows, pooled ones too, when isCloseUI is set) and enters T.
    /// </summary>
    public static void EnterStatus<T>(bool isCloseUI = true) where T : IApplicationStatus
    {
        EnterStatus(typeof(T), isCloseUI);
    }

    public static void EnterStatus(string statusName, bool isCloseUI)
    {
        EnterStatus(GetStatusType(statusName), isCloseUI);
    }

    /// <summary>
    /// The entry used outside Release mode: the status is entered the same way, with a log line
    /// saying it is the test entry.
    /// </summary>
    public static void EnterTestModel(string statusName)
    {
        Debug.Log("ApplicationStatusManager: test mode entry to " + statusName);
        EnterStatus(GetStatusType(statusName), true);
    }

    public static T GetStatus<T>() where T : IApplicationStatus
    {
        return (T)GetStatus(typeof(T));
    }

    public static void AppUpdate()
    {
        if (s_currentAppStatus != null)
        {
            s_currentAppStatus.OnUpdate();
        }
    }

    public static void AppOnGUI()
    {
        if (s_currentAppStatus != null)
        {
            s_currentAppStatus.OnGUI();
        }
    }

    private static void EnterStatus(Type statusType, bool isCloseUI)
    {
        // Entering the status that is already current still runs OnExitStatus and then
        // OnEnterStatus on the same cached object.
        IApplicationStatus last = s_currentAppStatus;
        if (last != null)
        {
            if (isCloseUI)
            {
                // Closing without animation happens first, so pooled windows land in the pool at
                // once and the following DestroyPoolUI destroys them too.
                last.CloseAllUI(false);
                UIManager.DestroyPoolUI();
            }
            last.OnExitStatus();
        }

        IApplicationStatus status = GetStatus(statusType);
        // This is set before OnEnterStatus, so an EnterStatus called from inside OnEnterStatus
        // exits this status rather than the previous one.
        s_currentAppStatus = status;
        Debug.Log("EnterStatus " + statusType.Name);
        status.OnEnterStatus();

        if (OnStatusChangeCallBack != null)
        {
            OnStatusChangeCallBack(status);
        }
    }

    private static IApplicationStatus GetStatus(Type statusType)
    {
        IApplicationStatus status;
        if (!s_statusDict.TryGetValue(statusType, out status))
        {
            // Needs a public parameterless constructor.
            status = (IApplicationStatus)Activator.CreateInstance(statusType);
            s_statusDict.Add(statusType, status);
            status.OnCreate();
        }
        return status;
    }

    private static Type GetStatusType(string statusName)
    {
        // Needs the full type name and searches only the assembly that declares
        // IApplicationStatus.
        Type type = typeof(IApplicationStatus).Assembly.GetType(statusName);
        if (type == null || !type.IsSubclassOf(typeof(IApplicationStatus)))
        {
            throw new Exception("ApplicationStatusManager: no status named " + statusName);
        }
        return type;
    }
}
