using System;

/// <summary>
/// One notification on the help tab: what happened and when, with a button to take its reward
/// until it has been taken.
/// </summary>
public class ShowNotificationItem : UIBase
{
    public NotificationData data;
    private string notificationType;

    public void Init(string l_notificationType, NotificationData l_data)
    {
        notificationType = l_notificationType;
        data = l_data;
        RemoveAllListener();
        AddOnClickListener("Btn_Get", Btn_Get);
        SetText("txt_Info", LanguageManager.GetContentByKey("UI/FriendWindow/Notification_" + notificationType));
        SetText("txt_Time", new DateTime(data.time).ToString("yyyy-MM-dd HH:mm"));
        SetActive("Btn_Get", data.receiveState == NotificationReceiveState.None);
        SetActive("Received", data.receiveState != NotificationReceiveState.None);
    }

    private void Btn_Get(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        NetClientManager.SendMessage(new ReceiveNotification2Server() { notificationType = notificationType, nid = data.nid });
    }
}
