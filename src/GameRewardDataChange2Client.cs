using System.Collections.Generic;

/// <summary>
/// Rewards granted by the server (mail and announcement rewards).
/// </summary>
public class GameRewardDataChange2Client : MessageClassInterface
{
    public List<GameRewardData> rewardDatas = new List<GameRewardData>();

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
