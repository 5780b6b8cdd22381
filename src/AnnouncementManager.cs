/*
 * Queues announcements received from the server and shows them one window at a time. It also
 * applies reward changes pushed by the server. Init must run first: it creates the list and
 * subscribes to announcements, login replies and reward changes. Once StartShow is called, each
 * new arrival or ShowNext call opens the oldest waiting announcement, unless one is already open.
 * When the list is empty, the end event is dispatched instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公告管理
/// </summary>
public class AnnouncementManager
{
    private static AnnouncementManager instance;

    private List<AnnouncementContent2Client> allAnnouncementContent;
    private bool isStartShow;

    /// <summary>
    /// 是登录/重新登录状态
    /// </summary>
    private bool isReLogin = false;

    public static AnnouncementManager Instance
    {
        get { if (instance == null) { instance = new AnnouncementManager(); } return instance; }
        set { instance = value; }
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    public void Init()
    {
        allAnnouncementContent = new List<AnnouncementContent2Client>();
        AnnouncementController.OnAnnouncementMessage += new CallBack<AnnouncementContent2Client>(OnGetAnnouncementMessage);
        LoginGameController.OnUserLogin += OnUserLogin;
        GlobalEvent.AddTypeEvent<GameRewardDataChange2Client>(OnGetAnnouncementGoods, false);

    }
    /// <summary>
    /// 收到登录回复
    /// </summary>
    /// <param name="t"></param>
    private void OnUserLogin(UserLogin2Client t)
    {
        // Set from each login reply, so it reflects the latest login.
        isReLogin = t.reloginState;
    }
    /// <summary>
    /// 收到邮件奖励信息
    /// </summary>
    /// <param name="e"></param>
    /// <param name="args"></param>
    private void OnGetAnnouncementGoods(GameRewardDataChange2Client e, params object[] args)
    {
        GiveAwards(e.rewardDatas);
    }
    /// <summary>
    /// 开始展示公告信息
    /// </summary>
    public void StartShow(bool start = true)
    {
        isStartShow = start;
        if (start)
        {
            ShowNext();
        }
    }
    /// <summary>
    /// 获取公告信息
    /// </summary>
    /// <param name="t"></param>
    public void OnGetAnnouncementMessage(AnnouncementContent2Client t)
    {
        // During a relogin, incoming announcements are not stored at all.
        if (isReLogin)
        {
            return;
        }
        allAnnouncementContent.Add(t);
        //如果当前已经开始展示则继续展示
        if (isStartShow)
        {
            ShowNext();
        }
    }
    /// <summary>
    /// 展示下一条公告，没有公告数据时派发公告结束事件
    /// </summary>
    public void ShowNext()
    {
        // An open announcement window blocks the next one, and nothing more is shown until
        // ShowNext is called again.
        if (ApplicationStatusManager.s_currentAppStatus.GetUI<AnnouncementWindow>() != null)
        {
            return;
        }
        if (allAnnouncementContent.Count > 0)
        {
            AnnouncementContent2Client data = allAnnouncementContent[0];
            ApplicationStatusManager.s_currentAppStatus.OpenUI<AnnouncementWindow>().InitData(data);
            allAnnouncementContent.RemoveAt(0);
        }
        else
        {
            AnnouncementEndEvent.Dispatch();
        }
    }
    /// <summary>
    /// 发奖励
    /// </summary>
    /// <param name="gameRewardDatas"></param>
    private void GiveAwards(List<GameRewardData> gameRewardDatas)
    {
        if (gameRewardDatas != null)
        {
            for (int i = 0; i < gameRewardDatas.Count; i++)
            {
                try
                {
                    // rewardType must be an EffectEnum member name. A bad name throws, is logged,
                    // and only that reward is skipped.
                    EffectEnum effect = (EffectEnum)Enum.Parse(typeof(EffectEnum), gameRewardDatas[i].rewardType);
                    string rewardkey = gameRewardDatas[i].key;
                    // Diamond rewards pass the reason field as the effect key instead of key.
                    if (effect == EffectEnum.GiveDiamond)
                    {
                        rewardkey = gameRewardDatas[i].reason;
                    }
                    EffectAddManager.AddEffect(effect, gameRewardDatas[i].number.ToString(), rewardkey);
                }
                catch (Exception e)
                {
                    Debug.LogError("GiveAwards:" + e);
                    continue;
                }
            }
        }
    }
}
