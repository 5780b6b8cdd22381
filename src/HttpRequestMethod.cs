/// <summary>
/// Request verb a time parser sends; RealTimeHttpLogServerParser picks Get.
/// </summary>
public enum HttpRequestMethod
{
    Get,
    Head,
}
