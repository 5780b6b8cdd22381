/// <summary>
/// Reads the time from the Date header of a log server's GET reply.
/// </summary>
public class RealTimeHttpLogServerParser : RealTimeHttpHeadParser
{
    public RealTimeHttpLogServerParser(string url) : base(url)
    {
    }

    public override HttpRequestMethod RequestMethod
    {
        get
        {
            return HttpRequestMethod.Get;
        }
    }
}
