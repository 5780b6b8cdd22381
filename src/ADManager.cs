/*
 * Tracks how many rewarded ads each ad key may still be watched today, and plays them through the
 * SDK. The saved ADInfo holds a count per key, which ResetTime refills from the ad table when it
 * sees a new day. CanSee checks that count and whether the ad is loaded, and See spends one view
 * and saves. WatchAdsByTemplate ties these together: it checks, registers a one-shot SDK callback,
 * sets the play-ad tag and starts the ad.
 */
using FrameWork.SDKManager;
using System;
using UnityEngine;

public class ADManager
{
    private static ADManager instance;

    private ADInfo aDInfo;

    public bool isOpenAD = true;

    /// <summary>
    /// The first access builds the manager, loads or creates its record, refreshes the daily limits
    /// and reads the ad switch. An instance assigned through the setter skips all of these steps.
    /// </summary>
    public static ADManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ADManager();
                instance.ReadData();
                instance.DecideIsOpenAD();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public void ReadData()
    {
        aDInfo = Player.recordManager.GetRecord<ADInfo>("ADInfo", "ADInfo");
        if (aDInfo == null)
        {
            aDInfo = new ADInfo();
        }
        instance.ResetTime();
    }

    /// <summary>
    /// 时间不同则重置
    /// </summary>
    public void ResetTime()
    {
        // Compares today with the stored day ticks; a fresh record has day 0, so the last reset
        // day is the tick-0 date. When GreaterDay reports a newer day, the limits are refilled and
        // saved at once.
        DateTime time = TimeManager.Instance.GetNowTimeDay();
        DateTime lastResetDay = new DateTime(aDInfo.day);
        if (TimeManager.Instance.GreaterDay(time, lastResetDay))
        {
            aDInfo.day = time.Ticks;
            aDInfo.seeTime = aDInfo.maxTime;
            aDInfo.ReSet();
            WriteData();
        }
    }
    public void WriteData()
    {
        Player.recordManager.SaveRecord("ADInfo", "ADInfo", aDInfo);
    }
    /// <summary>
    /// A tracked key returns the smaller of its remaining count and its table maximum, so 3 left
    /// with m_Max 5 gives 3. A key missing from adLimit falls back to maxTime.
    /// </summary>
    public int GetSeeTime(string key)
    {
        if (aDInfo.adLimit.ContainsKey(key))
        {
            return Math.Min(aDInfo.adLimit[key], GetMaxTime(key));
        }
        else
        {
            return aDInfo.maxTime;
        }

    }
    public int GetMaxTime(string key)
    {
        if (DataGenerateManager<ADDataGenerate>.GetExistKey(key))
        {
            return DataGenerateManager<ADDataGenerate>.GetData(key).m_Max;
        }
        return aDInfo.maxTime;
    }
    public bool CanSee(string key)
    {
        if (Application.isEditor)
        {
            return true;
        }
        return GetSeeTime(key) > 0 && SDKManager.ADIsLoaded(ADType.Reward, key);
    }
    /// <summary>
    /// Only keys tracked in adLimit are decremented, but the record is saved on every call.
    /// </summary>
    public void See(string key)
    {
        if (aDInfo.adLimit.ContainsKey(key))
        {
            aDInfo.adLimit[key]--;
        }
        instance.WriteData();
    }
    public void Update()
    {
        if (PlayerInfoManager.Instance.PlayerInfo.diamondAdTime > 0)
        {
            PlayerInfoManager.Instance.PlayerInfo.diamondAdTime -= Time.deltaTime;
        }
    }

    public void DecideIsOpenAD()
    {
        // Ads stay on only when the property text is exactly "false"; any other value turns them
        // off.
        isOpenAD = SDKManager.GetProperties("HideAllAD", "false") == "false";
    }

    /// <summary>
    /// onReady runs as soon as PlayAD is requested, before any result arrives. onComplete runs only
    /// on Show_Finished, after one view has been spent. A key that cannot be shown only brings up a
    /// hint.
    /// </summary>
    public static void WatchAdsByTemplate(ADTagEnum seeAdsType, string gameAnalyseStr, Action onReady, Action onComplete)
    {
        bool success = false;
        if (Instance.CanSee(seeAdsType.ToString()))
        {
            Debug.LogWarning($"WatchAds : seeAdsType={seeAdsType},gameAnalyseStr={gameAnalyseStr}");
            // Clearing first makes this handler the only listener. The handler clears the callback
            // again after its first result, so later results are not handled here.
            SDKManager.ADCallBack = null;
            SDKManager.ADCallBack += (state) =>
            {
                if (state.result == ADResult.Show_Finished)
                {
                    success = true;
                    ADManager.Instance.See(seeAdsType.ToString());
                    onComplete?.Invoke();
                }
                else
                {
                    success = false;
                }
                var properties = ReportController.BuildADEventData(gameAnalyseStr, ReportController.ADState.Play, success, SDKManager.GetNowADSDKName());
                SDKManager.Log(gameAnalyseStr, properties);
                PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
                SDKManager.ADCallBack = null;
            };
            PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
            SDKManager.PlayAD(ADType.Reward, seeAdsType.ToString());
            onReady?.Invoke();
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/ADIsLoading"));
        }
    }
}

public class ADInfo
{
    public long day;

    public int seeTime;

    public int maxTime = 10000;

    public System.Collections.Generic.Dictionary<string, int> adLimit = new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>
    /// Rebuilds the limits from the table, tracking only rows with a positive m_Max; other keys
    /// fall back to maxTime in GetSeeTime.
    /// </summary>
    public void ReSet()
    {
        var rows = DataGenerateManager<ADDataGenerate>.GetAllDataList();
        adLimit.Clear();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].m_Max > 0)
            {
                adLimit.Add(rows[i].m_key, rows[i].m_Max);
            }
        }
    }
}
