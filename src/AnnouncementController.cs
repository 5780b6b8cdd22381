/*
 * Forwards each announcement message from the global type events to one settable callback. The
 * handler is registered once at load, before any listener sets OnAnnouncementMessage.
 */
using UnityEngine;

/// <summary>
/// Hands each announcement the server pushes to OnAnnouncementMessage.
/// </summary>
public static class AnnouncementController
{
    public static CallBack<AnnouncementContent2Client> OnAnnouncementMessage;

    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        GlobalEvent.AddTypeEvent<AnnouncementContent2Client>(OnAnnouncementContent);
    }

    private static void OnAnnouncementContent(AnnouncementContent2Client e, params object[] args)
    {
        // Announcements that arrive while no callback is set are dropped.
        if (OnAnnouncementMessage != null)
        {
            OnAnnouncementMessage(e);
        }
    }
}
