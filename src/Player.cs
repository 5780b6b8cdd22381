/*
 * Static session-wide state: account and user data, the save manager used by
 * LocalRecordController, rank and friend data, notification and purchase lists, and a clock that
 * prefers network time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static BigNumber;

public class Player
{
    public static UserData userData;
    //关于公众号奖励的变量
    public static FirstChargeAwardType firstChargeAwardStatus;

    /// <summary>
    /// 本地存档版本
    /// </summary>
    public static int localRecordVesion;

    public static PlayerFriendsData frendsData = new PlayerFriendsData();
    public static RankData rankData = new RankData();
    // 账户相关信息
    public static User user;
    /// <summary>
    /// LocalRecordController uses this for the MD5 check and for the version and last-upload
    /// records.
    /// </summary>
    public static MirrorSaveManager recordManager;

    //真实时间管理
    public static RealTimeManager timeManager;

    /// <summary>
    /// 获取当前时间，优先获取真实网络时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetNowRealTime()
    {
        // With no time manager, local device time is returned.
        if (timeManager == null) return DateTime.Now;

        if (timeManager.TryGetRealUTCTime(out DateTime utcTime))
        {
            // Network time is UTC shifted by a fixed 8 hours, so 00:00 UTC gives 08:00. The
            // fallback is device local time, and the two agree only on devices set to UTC+8.
            return utcTime.AddHours(8);
        }
        else
        {
            return DateTime.Now;
        }
    }

    #region 首次购买相关属性
    public static List<string> firstBuyDouble = new List<string>();
    #endregion

    /// <summary>
    /// 通知数据储存
    /// </summary>
    public static Dictionary<string, Dictionary<string, Dictionary<string, NotificationData>>> allNotificationData = new Dictionary<string, Dictionary<string, Dictionary<string, NotificationData>>>();

    /// <summary>
    /// 审核状态
    /// </summary>
    public static bool isExamine = false;

    public static GiantCatLogicInfo giantCatLogicInfo = new GiantCatLogicInfo();
}
