/*
 * Sends a redeem code to the server and forwards the server's reply, with its reward list, to
 * OnUserRemeedCode. Init must run first so that the reply type is registered with GlobalEvent.
 */
using System.Collections.Generic;


public static class RemeedCodeController
{
    public static CallBack<RemeedCodeUse2Client> OnUserRemeedCode;
    public static void Init()
    {
        GlobalEvent.AddTypeEvent<RemeedCodeUse2Client>(OnRemeedCodeUse);
    }

    private static void OnRemeedCodeUse(RemeedCodeUse2Client e, object[] args)
    {
        // With no listener set, the reply is dropped.
        if (OnUserRemeedCode != null)
        {
            OnUserRemeedCode(e);
        }
    }

    public static void UseRemeedCode(string code)
    {
        NetClientManager.SendMessage(new RemeedCodeUse2Server()
        {
            code=code
        });
    }
}
public class RemeedCodeUse2Client : CodeMessageBase
{
    public List<GameRewardData> rewardDatas = new List<GameRewardData>();

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
public class RemeedCodeUse2Server
{
    public string code;
}
