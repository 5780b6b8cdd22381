/// <summary>
/// Sends the local save version; the server answers with its own version and, when newer, its files.
/// </summary>
public class CheckRecord2Server
{
    public int localRecordVesion;
}

/// <summary>
/// One save file of the server (dataType = file name, value = base64, a trailing "$" when zipped);
/// the message with completeUpdateState ends the download.
/// </summary>
public class CheckRecord2Client : MessageClassInterface
{
    public int localRecordVesion;
    public string dataType;
    public string value;
    public bool completeUpdateState;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
