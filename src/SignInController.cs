/*
 * Handles daily sign-in. GetSignInData asks the server for the current state, and ConfirmSignIn
 * signs in one day index, optionally as a makeup sign-in and with a reward multiplier. Replies
 * arrive as SignInData2Client through GlobalEvent, so Init must run first. The handler caches the
 * data and passes it on to OnReceiveSignInData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


#region 发送机制
public class ReplySendSMS2Client : CodeMessageBase
{
    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
public class ConfirmSignIn2Server
{
    /// <summary>
    /// 签到下标
    /// </summary>
    public int signInIndex;
    /// <summary>
    /// 是否以补签的方式签到
    /// </summary>
    public bool retroactiveState;
    /// <summary>
    /// 领取翻倍加成 默认1
    /// </summary>
    public int rewardAddMultiple=1;
}
/// <summary>
/// Empty request body: sending this message type is itself the request for sign-in data.
/// </summary>
public class GetSignInData2Server
{
}
#endregion
public class SignInController
{
    public static SignInData data;
    public static Action<SignInData> OnReceiveSignInData;
    public static void Init()
    {
        GlobalEvent.AddTypeEvent<SignInData2Client>(OnSignInData);
    }

    private static void OnSignInData(SignInData2Client e, object[] args)
    {
        // The data is cached before the listener runs, so SignInController.data is already current
        // inside the callback.
        data = e.data;
        if (OnReceiveSignInData!=null)
        {
            OnReceiveSignInData(e.data);
        }
    }

    public static void ConfirmSignIn(int signInIndex, bool retroactiveState,int rewardAddMultiple=1)
    {
        NetClientManager.SendMessage<ConfirmSignIn2Server>(new ConfirmSignIn2Server()
        {
            signInIndex = signInIndex,
            retroactiveState= retroactiveState,
            rewardAddMultiple= rewardAddMultiple
        });
    }
    public static void GetSignInData()
    {
        NetClientManager.SendMessage<GetSignInData2Server>(new GetSignInData2Server());
    }
}
[Serializable]
public class SignInData
{
    /// <summary>
    /// 签到批次
    /// </summary>
    public int batchIndex;
    /// <summary>
    /// 签到内容项目
    /// </summary>
    public List<SignInItemData> itemDatas = new List<SignInItemData>();
    /// <summary>
    /// 本批次已签到次数
    /// </summary>
    public int batchSignInTimes;
    /// <summary>
    /// 今日签到页面下标
    /// </summary>
    public int todaySignInIndex;
    /// <summary>
    /// 定期签到本批次补签总次数
    /// </summary>
    public int batchTotalRetroactiveTimes;
    /// <summary>
    /// 本批次已补签次数
    /// </summary>
    public int batchNowRetroactiveTimes;
    /// <summary>
    /// 数据包含了下次签到间隔 单位秒
    /// </summary>
    public int leftTimeNextSign;
    /// <summary>
    /// Values are JSON strings stored by key and read back through GetExtraObjectData.
    /// </summary>
    public Dictionary<string, string> extraData = new Dictionary<string, string>();
    /// <summary>
    /// A missing key leaves jsonValue null, and null or empty strings are skipped, so both cases
    /// return default(T), such as null for a class or 0 for an int. Any other string is
    /// deserialized as T.
    /// </summary>
    public T GetExtraObjectData<T>(string key)
    {
        T value = default(T);
        string jsonValue = "";
        extraData.TryGetValue(key, out jsonValue);
        if (!string.IsNullOrEmpty(jsonValue))
        {
            value = JsonUtils.FromJson<T>(jsonValue);
        }
        return value;
    }
}
[Serializable]
public class SignInItemData
{
    /// <summary>
    /// 当前日期下标值
    /// </summary>
    public int index;
    public GameRewardData rewardData;
    /// <summary>
    /// 已签到内容派对了此数据为领取状态且可补签
    /// </summary>
    public bool hasRetroactive;
    /// <summary>
    /// 只作为容器使用
    /// 子类可以添加扩展数据
    /// 自行序列号
    /// </summary>
    public Dictionary<string, string> extraData = new Dictionary<string, string>();
    /// <summary>
    /// Same lookup as SignInData.GetExtraObjectData, applied to this item's own extras.
    /// </summary>
    public T GetExtraObjectData<T>(string key)
    {
        T value = default(T);
        string jsonValue = "";
        extraData.TryGetValue(key, out jsonValue);
        if (!string.IsNullOrEmpty(jsonValue))
        {
            value = JsonUtils.FromJson<T>(jsonValue);
        }
        return value;
    }
}
/// <summary>
/// Server reply carrying the sign-in state; once Init has registered the type, dispatching it
/// reaches OnSignInData.
/// </summary>
public class SignInData2Client : MessageClassInterface
{
    public SignInData data;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
