/*
 * Keeps one combined UICallBack per UIEvent: RegisterAllUIEvent adds each callback to it, and
 * Dispatch calls them all in registration order with the window and objs, doing nothing for an
 * event with none registered.
 */
using System.Collections.Generic;

/// <summary>
/// Callbacks raised for every window when one of the UIEvent moments happens.
/// </summary>
public static class UISystemEvent
{
    private static Dictionary<UIEvent, UICallBack> s_allUIEvents = new Dictionary<UIEvent, UICallBack>();

    public static void RegisterAllUIEvent(UIEvent uiEvent, UICallBack callBack)
    {
        UICallBack callBacks;
        s_allUIEvents.TryGetValue(uiEvent, out callBacks);
        // TryGetValue leaves callBacks null for a new event, and null plus a delegate gives that
        // delegate, so the first registration needs no special case.
        s_allUIEvents[uiEvent] = callBacks + callBack;
    }

    public static void Dispatch(UIWindowBase UI, UIEvent uiEvent, params object[] objs)
    {
        UICallBack callBacks;
        if (s_allUIEvents.TryGetValue(uiEvent, out callBacks) && callBacks != null)
        {
            callBacks(UI, objs);
        }
    }
}
