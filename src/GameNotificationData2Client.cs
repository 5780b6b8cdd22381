using System.Collections.Generic;

/// <summary>
/// Notifications of one type and day (recordTime in DateTime ticks); action 0 adds or replaces them
/// by nid, any other action removes them.
/// </summary>
public class GameNotificationData2Client : MessageClassInterface
{
    public long recordTime;
    public string notificationType;
    public int action;
    public List<NotificationData> datas = new List<NotificationData>();

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
