/// <summary>
/// Request state of a great cat: Normal shows its show effect, Request offers a story step,
/// Unclick waits for the answer to come due, Reply can be completed and ReplyTimeOut has missed
/// its reply window.
/// </summary>
public enum CatStatusEnum
{
    Normal,
    Request,
    Unclick,
    Reply,
    ReplyTimeOut,
}
