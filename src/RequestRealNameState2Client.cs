/// <summary>
/// 包含防沉迷状态的实名状态验证
/// </summary>
public class RequestRealNameState2Client : MessageClassInterface {
    /// <summary>
    /// 返回值
    /// -1 检查实名，无法进行后续游戏
    /// 0 检查实名成功，可以进行后续游戏
    /// 1 检查时长
    /// 2 无需检查
    /// </summary>
    public int code;
    /// <summary>
    /// 是否可玩，true可玩，false不可玩
    /// </summary>
    public bool canPlay = true;
    /// <summary>
    /// 是否成年，true成年，false未成年
    /// </summary>
    public bool adult = true;
    /// <summary>
    /// 玩家实名类型
    /// </summary>
    public RealNameStatus realNameStatus = RealNameStatus.NotNeed;

    /// <summary>
    /// 玩家累计线上时长
    /// 单位：分钟
    /// </summary>
    public long allPlayTime;
    /// <summary>
    /// 玩家当次登录线上时长
    /// 单位：分钟
    /// </summary>
    public int onlineTime;

    public bool night;

    /// <summary>
    /// Sends this object itself through GlobalEvent by its type; fields never set keep their
    /// defaults: playable, adult and NotNeed.
    /// </summary>
    public void DispatchMessage() {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
