/*
 * Network messages for first-purchase rewards. The two client-bound types raise themselves on
 * GlobalEvent by their type when dispatched. GetFirstBuyAward2Server carries an award id, and
 * SendMsg sends it to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstBuyInfo2Client : MessageClassInterface
{
    public List<string> firstBuyDouble = new List<string>();
    public List<string> firstChargeAward = new List<string>();

    public FirstChargeAwardType firstChargeAwardStatus;
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

public class GetFirstBuyAward2Client : CodeMessageBase
{
    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

public class GetFirstBuyAward2Server : MessageClassInterface
{
    public string awardID;
    public GetFirstBuyAward2Server(string awardID)
    {
        this.awardID = awardID;
    }

    /// <summary>
    /// Builds the request from the award id and hands it to NetClientManager in a single call.
    /// </summary>
    public static void SendMsg(string awardID)
    {
        NetClientManager.SendMessage(new GetFirstBuyAward2Server(awardID));
    }

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
