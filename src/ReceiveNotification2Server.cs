/// <summary>
/// Takes the reward of a notification; the server answers with the notification marked received
/// (GameNotificationData2Client) and the reward (GameRewardDataChange2Client).
/// </summary>
public class ReceiveNotification2Server
{
    public string notificationType;
    public string nid;
}
