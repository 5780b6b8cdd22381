using System.Collections.Generic;

/// <summary>
/// A player (a friend, or this one) came online or went offline, with the state saved last.
/// </summary>
public class PlayerOnlineState2Client : MessageClassInterface
{
    public string playerID;
    public bool onlineState;
    public Era era;
    public string population;
    public string popuAddSpeed;
    public int migrantPlanetsNum;
    public List<string> greatestWonderData = new List<string>();

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
