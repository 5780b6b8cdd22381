using System;

/// <summary>
/// One notification of the friend help list; sorted newest first.
/// </summary>
public class NotificationData : IComparable<NotificationData>
{
    public string nid;
    public string notificationType;
    public NotificationReceiveState receiveState;
    /// <summary>
    /// DateTime ticks of the notification.
    /// </summary>
    public long time;

    public int CompareTo(NotificationData other)
    {
        return other.time.CompareTo(time);
    }
}
