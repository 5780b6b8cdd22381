/// <summary>
/// A reward the server grants: rewardType is an EffectEnum name, key its parameter, reason the
/// source the diamond change is booked under.
/// </summary>
public class GameRewardData
{
    public string rewardType;
    public string key;
    public string reason;
    public int number;
}
