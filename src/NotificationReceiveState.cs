/// <summary>
/// Whether the reward of a notification has been taken; anything but None counts as taken.
/// </summary>
public enum NotificationReceiveState
{
    None,
    Received
}
