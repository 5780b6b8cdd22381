/*
 * Runs one rewarded video ad for the app: Init starts the ads SDK, creates a RewardedAd and hooks
 * its events, and the closed handler swaps the used ad for a new, loaded one. Callers load through
 * LoadRewardAd and show through PlayRewardAd. The rewardedAd field is shared by every method, so
 * CreatRewardAd must run before AddCallback, LoadRewardAd or PlayRewardAd, which all use it.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;


public class AdMobManager 

{
    #region admobid
    /// <summary>
    /// android 测试 app id =ca-app-pub-3940256099942544~3347511713
    /// </summary>
    private const string c_appID_android = "ca-app-pub-0000000000000000~0000000000";
    /// <summary>
    /// ios 测试 app id = ca-app- pub-3940256099942544~1458002511
    /// </summary>
    private const string c_appID_ios = "ca-app-pub-0000000000000000~0000000000";
    /// <summary>
    /// admob 奖励视频广告测试id
    /// </summary>
    private const string c_testID_rewardedAd = "ca-app-pub-3940256099942544/5224354917";
    /// <summary>
    /// 真实奖励广告
    /// </summary>
    private const string c_adID_reward_1 = "ca-app-pub-0000000000000000/0000000000";
    #endregion
    private static AdMobManager instance;

    /// <summary>
    /// Builds the shared instance on its first read. The setter can replace it, and setting null
    /// makes the next read build a new one.
    /// </summary>
    public static AdMobManager Instance
    {
        get
        {
            if (instance == null)
                instance = new AdMobManager();
            return instance;
        }
        set { instance = value; }
    }

    #region admob
    public RewardedAd rewardedAd;
    #endregion

    /// <summary>
    /// 初始化 admob
    /// </summary>
    public void Init()
    {
        MobileAds.Initialize(c_appID_android);
        CreatRewardAd(c_adID_reward_1);

        AddCallback();

    }

    #region addCallback
    /// <summary>
    /// 添加回调事件
    /// </summary>
    private void AddCallback()
    {
        // Attaches to whichever rewardedAd is current. An ad made later by CreatRewardAd gets no
        // handlers until this runs again.
        rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
        rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        rewardedAd.OnAdOpening += HandleRewardedAdOpening;
        rewardedAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        rewardedAd.OnAdClosed += HandleRewardedAdClosed;

    }

    private void HandleRewardedAdClosed(object sender, EventArgs e)
    {
        // A shown RewardedAd is used up and cannot load again: a new one is created, given the
        // handlers and loaded, so the next PlayRewardAd finds a loaded ad.
        CreatRewardAd(c_adID_reward_1);
        AddCallback();
        LoadRewardAd();
        Debug.LogWarning("广告关闭成功");
    }
    private void HandleUserEarnedReward(object sender, Reward e)
    {
        Debug.LogWarning("广告交互成功" + e.Amount);


    }

    private void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs e)
    {
        Debug.LogWarning("广告播播放失败" + e.Message);

    }

    private void HandleRewardedAdOpening(object sender, EventArgs e)
    {
        Debug.LogWarning("广告打开成功");
    }

    private void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs e)
    {
        Debug.LogWarning("广告播加载失败" + e.Message);

    }

    private void HandleRewardedAdLoaded(object sender, EventArgs e)
    {
        // Reads the field rather than the sender, so it reports on the current ad.
        Debug.LogWarning("广告加载成功" + rewardedAd.IsLoaded().ToString());


    }



    #endregion


    #region VideoAd

    public void CreatRewardAd(string adId)
    {
        // In Debug mode the passed id is ignored and the test rewarded ad id is used.
        if (ApplicationManager.AppMode == AppMode.Debug)
            adId = c_testID_rewardedAd;
        rewardedAd = new RewardedAd(adId);


    }
    public void LoadRewardAd()
    {
        Debug.LogWarning("admob Load ad");
        // An empty builder gives a request with no extra options.
        AdRequest request = new AdRequest.Builder().Build();
        rewardedAd.LoadAd(request);

    }

    public void PlayRewardAd()
    {
        Debug.LogWarning("playAd" + rewardedAd.IsLoaded().ToString());
        // If the ad is still loading or failed to load, nothing is shown, and no new load is
        // started here.
        if (rewardedAd.IsLoaded())
            rewardedAd.Show();

    }

    #endregion

}
