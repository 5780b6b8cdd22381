/*
 * Tracks the player's buildings: unlocking them, timing construction against wall-clock UTC,
 * confirming completion, and pricing each level. Init loads the building config list and hooks a
 * per-frame update that, once a second, sends progress ticks and marks builds finished.
 * ConfirmBuildingComplete then raises the stored level, grants civilization points and clears the
 * progress. Prices are cached per key and level, so the cache is cleared whenever a price input
 * changes, as the build and cost-effect methods do. Temporary output and cost multipliers are kept
 * per building and per source, and a timer can remove them later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 建筑信息管理器
/// </summary>
public class BuildingInfoManager
{
    private static BuildingInfoManager buildingInfoManager;

    /// <summary>
    /// Created lazily on first access; every caller shares this one instance with its caches and
    /// events.
    /// </summary>
    public static BuildingInfoManager Instance
    {
        get
        {
            if (buildingInfoManager == null)
                buildingInfoManager = new BuildingInfoManager();

            return buildingInfoManager;
        }
    }

    /// <summary>
    /// 建筑数据
    /// </summary>
    public static List<BuildDataGenerate> buildDataGenerates;

    /// <summary>
    /// 建筑价格表
    /// </summary>
    private Dictionary<string, Dictionary<int, BigNumber>> BuildingPrices = new Dictionary<string, Dictionary<int, BigNumber>>();

    /// <summary>
    /// 浮动性产出效果
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> flotageEffect_OutPut = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// 浮动性开销效果
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> flotageEffect_cost = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// 建造上限
    /// </summary>
    public const int c_maxBuildingNum = 100000000;

    /// <summary>
    /// 同时建造的最大数量
    /// </summary>
    public const int MaxBuildNumSameTime = 2;

    /// <summary>
    /// 建筑等级上限
    /// </summary>
    public const int MaxBuildLevel = 5;

    /// <summary>
    /// 解锁建筑
    /// </summary>
    public Action<BuildingInfo> OnUnlockBuildingEvent;

    /// <summary>
    /// 第一次建造建筑的回调 key 为建筑key
    /// </summary>
    public CallBack<string> FirstBuildingCallBack;

    /// <summary>
    /// 当建筑进行时 定时触发 1s1次
    /// </summary>
    public Action<BuildingInfo, int> OnBuildingProgressTicks;

    /// <summary>
    /// 建筑开始时的回调
    /// </summary>
    public Action<BuildingInfo> onBuildingStart;


    /// <summary>
    /// 建筑结束时的回调
    /// </summary>
    public Action<BuildingInfo> OnBuildFinished;


    /// <summary>
    /// 任务完成升级建筑的回调
    /// </summary>
    public Action<BuildingInfo> OnBuildComplete;

    /// <summary>
    /// Must run before GetBuildingIndex or GetNextBuilding, which read the static list loaded here.
    /// </summary>
    public void Init()
    {
        buildDataGenerates = DataGenerateManager<BuildDataGenerate>.GetAllDataList();
        
        InitBuildingEvent();
    }

    /// <summary>
    /// Seconds until the next progress check. It counts down in unscaled time, so changing the time
    /// scale does not slow the checks.
    /// </summary>
    private float tempTime = 0;
    private void InitBuildingEvent()
    {
        ApplicationManager.s_OnApplicationUpdate += OnApplicationUpdate;
    }
    private void OnApplicationUpdate()
    {
        // Throttles the scan to roughly once a second.
        if (tempTime > 0)
        {
            tempTime -= Time.unscaledDeltaTime;
            return;
        }
        tempTime = 1f;

        foreach (var item in PlayerInfoManager.Instance.PlayerInfo.buildingInfos)
        {
            // BuildingFinished stops repeat finish events. The build stays pending until
            // ConfirmBuildingComplete or CancelBuildingProgress clears its progress.
            if (item.BuildingProgress != null && !item.BuildingProgress.BuildingFinished)
            {
                var leftTime = GetBuildingLeftTime(item);
                OnBuildingProgressTicks?.Invoke(item, leftTime);
                if (leftTime == 0)
                {
                    item.BuildingProgress.BuildingFinished = true;
                    OnBuildFinished?.Invoke(item);
                    PlayerInfoManager.Instance.ReCalculateAddSpeed();
                }
            }
        }
    }

    /// <summary>
    /// 取消建造进度
    /// </summary>
    public void CancelBuildingProgress(BuildingInfo info)
    {
        info.BuildingProgress = null;
    }

    /// <summary>
    /// 确认建筑完毕 给玩家加建筑数量
    /// </summary>
    /// <param name="info"></param>
    public void ConfirmBuildingComplete(BuildingInfo info)
    {
        // Grants the config's civilization points, then raises the stored Num by one.
        // GetBuidingLevel reads that Num back as the level, so the achievement check sees the new
        // level.
        var build = DataGenerateManager<BuildDataGenerate>.GetData(info.Key);
        if (build.m_CivilizationPoint > 0)
        {
            EffectAddManager.AddEffect(EffectEnum.CivilizationPoint, build.m_CivilizationPoint.ToString());
        }
        PlayerInfoManager.Instance.AddBuildingNum(info.Key, +1);

        // 成就检测
        AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.BuildData, info.Key, GetBuidingLevel(info.Key), EraManager.Instance.NowEraType);

        // 建筑升级派发事件
        OnBuildComplete?.Invoke(info);

        // Clearing progress last takes this building out of the count in GetNowBuildingNum.
        info.BuildingProgress = null;
    }
    /// <summary>
    /// 获取建造完成的时间 s
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public int GetBuildingLeftTime(BuildingInfo info)
    {
        // Returns -1 when nothing is being built, which callers must tell apart from 0, meaning
        // done.
        if (info.BuildingProgress == null)
        {
            Debug.LogError("buildingProgress is null");
            return -1;
        }
        var buildTime = info.GetLevelUpCostTime();
        // The finish time is start plus build time, and speed-up seconds are added to now rather
        // than taken off the finish. Example: a 60 s build started 10 s ago with 20 s of speed-up
        // leaves 60 - 10 - 20 = 30 s. Both sides are UTC, matching StartBuilding.
        var serverFinishTime = info.BuildingProgress.StartBuildTime.AddSeconds(buildTime).Ticks;
        var speedFinishTime = System.DateTime.Now.ToUniversalTime().AddSeconds(info.BuildingProgress.SpeedUpTime).Ticks;
        var subTime = (serverFinishTime - speedFinishTime);
        if (subTime <= 0)
            return 0;
        // Integer division drops any partial second, so 30.7 s reads as 30.
        return (int)(subTime / TimeSpan.TicksPerSecond);
    }


    /// <summary>
    /// 加速建筑进度
    /// </summary>
    /// <param name="key"></param>
    public void BuildingSpeedUp(string key, int addTime)
    {
        // Adds the seconds to every in-progress entry with this key, and does nothing if none is
        // building.
        foreach (var item in PlayerInfoManager.Instance.PlayerInfo.buildingInfos)
        {
            if (item.Key == key && item.BuildingProgress != null)
            {
                item.BuildingProgress.SpeedUpTime += addTime;
            }

        }
    }

    /// <summary>
    /// Counts every entry with any progress, including builds already finished but not yet
    /// confirmed.
    /// </summary>
    public int GetNowBuildingNum()
    {
        var count = 0;
        foreach (var item in PlayerInfoManager.Instance.PlayerInfo.buildingInfos)
        {
            if (item.BuildingProgress != null)
            {
                count += 1;
            }
        }
        return count;
    }
    /// <summary>
    /// 是否到达该建筑的等级上限
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsBuildingMaxLevel(string key)
    {
        foreach (var item in PlayerInfoManager.Instance.PlayerInfo.buildingInfos)
        {
            // Num serves as the level, so this is true at level 5 or above.
            if (item.Key == key && item.Num >= MaxBuildLevel)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 是否正在建造该建筑
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsBuilding(string key)
    {
        foreach (var item in PlayerInfoManager.Instance.PlayerInfo.buildingInfos)
        {
            if (item.Key == key && item.BuildingProgress != null)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 开始建造
    /// </summary>
    /// <param name="key"></param>
    public void StartBuilding(string key)
    {
        // Replaces any existing progress with a new one whose start time is now.
        foreach (var item in PlayerInfoManager.Instance.PlayerInfo.buildingInfos)
        {
            if (item.Key == key)
            {
                item.BuildingProgress = new BuildingProgressInfo();
                item.BuildingProgress.StartBuildTime = System.DateTime.Now.ToUniversalTime();

                // 派发建筑开始事件
                onBuildingStart?.Invoke(PlayerInfoManager.Instance.GetBuildingInfo(key));
            }
        }
    }
    public void UpdateBuildPlan(float time, int lastTime)
    {
        var lst = PlayerInfoManager.Instance.PlayerInfo.buildingInfos;
        for (int i = 0; i < lst.Count; i++)
        {
            UpdateOneBuildList((int)time, lst[i], lastTime);
        }
    }

    public void UpdateOneBuildList(int time, BuildingInfo buildingInfo, int lastTime)
    {

    }

    /// <summary>
    /// 判断该建筑是否有出时代限制
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool JudgeBuildEra(string key)
    {
        return true;
    }
    /// <summary>
    /// 建造建筑
    /// </summary>
    /// <param name="key"></param>
    /// <param name="level"></param>
    public void CreatBuilding(string key, int level)
    {
        // Only unlocked buildings start building, but the price cache is cleared and the change
        // event is sent either way. The level argument only decides the first-build callback,
        // which fires when the stored level is 0 and level is positive.
        if (GetIsUnlock(key))
        {
            //建造该建筑
            if (PlayerInfoManager.Instance.GetBuildingLevel(key) == 0 && level > 0)
            {
                FirstBuildingCallBack?.Invoke(key);
            }
            StartBuilding(key);
        }
        ClearBuildingPrices(key);
        BuildingInfoChangeEvent.Dispatch(key);
    }

    /// <summary>
    /// 解锁新建筑（默认 1级）
    /// </summary>
    /// <param name="key"></param>
    public void UnlockBuilding(string key)
    {

        // A key already in buildingInfos is refused with an error log instead of being added
        // twice.
        if (GetIsUnlock(key))
        {
            Debug.LogError(key + "已经解锁了");
            return;
        }
        BuildingInfo info = new BuildingInfo(key, 1);
        PlayerInfoManager.Instance.PlayerInfo.buildingInfos.Add(info);
        Debug.Log(key + "解锁成功");
        OnUnlockBuildingEvent?.Invoke(info);
    }

    public void ChangeBuildingEffect_efficiency(string key, float value)
    {
        // Finds this building's effect record or creates one, so later reads stop falling back to
        // the default of 1.
        BuildingEffect buildingEffect = null;
        for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.buildingEffects.Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.buildingEffects[i].key == key)
            {
                buildingEffect = PlayerInfoManager.Instance.PlayerInfo.buildingEffects[i];
                break;
            }
        }
        if (buildingEffect == null)
        {
            buildingEffect = new BuildingEffect(key);
            PlayerInfoManager.Instance.PlayerInfo.buildingEffects.Add(buildingEffect);
        }

        buildingEffect.ChangeEfficiencyAdd(value);

        PlayerInfoManager.Instance.ReCalculateAddSpeed();
    }

    /// <summary>
    /// 获取 价格字符串
    /// </summary>
    /// <param name="key"></param>
    /// <param name="level"></param>
    public string GetBuildingPrice_Scientific(string key, int level = -1)
    {
        return GetBuildingPrice(key, level).ToScientificString();
    }

    /// <summary>
    /// 获取建筑的价格
    /// </summary>
    /// <param name="key"></param>
    /// <param name="level"></param>
    public BigNumber GetBuildingPrice(string key, int level = -1)
    {
        // Level -1 means the building's current level, which is 0 if it is not unlocked.
        if (level == -1) level = GetBuidingLevel(key);
        if (BuildingPrices.ContainsKey(key))
        {
            if (BuildingPrices[key].ContainsKey(level))
            {
                // The skill discount is applied on every read and never cached, so a change to
                // buildPriceCut needs no cache clear.
                var buildPriceCut = SkillManager.Instance.buildPriceCut;
                if (buildPriceCut != 0)
                    return (BuildingPrices[key][level] * (1 - buildPriceCut)).IntegerNumber;
                else
                    return BuildingPrices[key][level].IntegerNumber;
            }
        }
        else
        {
            BuildingPrices.Add(key, new Dictionary<int, BigNumber>());
        }
        BigNumber retPrice = new BigNumber(0);
        var data = DataGenerateManager<BuildDataGenerate>.GetData(key);

        // The price is m_Cost times m_LevelUpCost to the power of level, times the cost effect and
        // the migrate base cost for the building's config index. Example: m_Cost 100,
        // m_LevelUpCost 1.15, level 2 and both factors 1 give 132.25, and a 0.2 cut makes 105.8
        // before IntegerNumber.
        BigNumber building = new BigNumber(data.m_Cost) * new BigNumber(data.m_LevelUpCost).Power(level);

        retPrice += building;   //建筑建造费用
        var index = GetBuildingIndex(key);

        retPrice *= GetFlotageEffect_Cost(key);
        retPrice *= MigrateManager.Instance.GetBaseCost(index);



        // The unrounded value is cached; this and later calls return it as IntegerNumber.
        BuildingPrices[key].Add(level, retPrice);
        {
            var buildPriceCut = SkillManager.Instance.buildPriceCut;
            if (buildPriceCut != 0)
                return (retPrice * (1 - buildPriceCut)).IntegerNumber;
        }
        return retPrice.IntegerNumber;
    }
    public void ClearBuildingPrices(string key = null)
    {
        // Null or empty clears the cached prices of every building; an unknown key is ignored.
        if (string.IsNullOrEmpty(key))
        {
            BuildingPrices.Clear();
        }
        else if (BuildingPrices.ContainsKey(key))
        {
            BuildingPrices.Remove(key);
        }
    }
    /// <summary>
    /// 获取 某个建筑建造等级
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public int GetBuidingLevel(string key)
    {
        for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.buildingInfos.Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.buildingInfos[i].Key == key)
                return PlayerInfoManager.Instance.PlayerInfo.buildingInfos[i].Num;
        }
        // A building that is not unlocked counts as level 0.
        return 0;
    }

    /// <summary>
    /// 获取建筑的位置
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public int GetBuildingIndex(string key)
    {
        for (int i = 0; i < BuildingInfoManager.buildDataGenerates.Count; i++)
        {
            if (BuildingInfoManager.buildDataGenerates[i].m_key == key)
                return i;
        }

        // An unknown key also returns 0, the same as the first config entry.
        return 0;
    }
    /// <summary>
    /// 获取猫員数量上限
    /// </summary>
    /// <returns></returns>
    public BigNumber GetMaxWorkerNum(string key)
    {
        // A fixed base of 1e10, scaled by the player's ratio and this building's maxWorker effect,
        // which is 1 when there is no effect record.
        return new BigNumber("1.0E+10")*PlayerInfoManager.Instance.PlayerInfo.maxWorkerRatio*Instance.GetBuildingEffect_MaxWorker(key);
    }
    /// <summary>
    /// 获取对应建筑是否解锁
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool GetIsUnlock(string key)
    {
        var lst = PlayerInfoManager.Instance.PlayerInfo.buildingInfos;
        for (int i = 0; i < lst.Count; i++)
        {
            if (lst[i].Key == key)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 获取对应建筑的下一个建筑
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetNextBuilding(string key)
    {
        for (int i = 0; i < buildDataGenerates.Count; i++)
        {
            // Follows config order and returns null for the last entry or an unknown key.
            if (buildDataGenerates[i].m_key == key && i < buildDataGenerates.Count - 1)
            {
                return buildDataGenerates[i + 1].m_key;
            }
        }
        return null;
    }

    public float GetBuildingEffect_efficiency(string key)
    {

        for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.buildingEffects.Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.buildingEffects[i].key == key)
            {
                return PlayerInfoManager.Instance.PlayerInfo.buildingEffects[i].efficiency;
            }
        }

        // Buildings with no effect record use a neutral multiplier of 1.
        return 1f;
    }


    public float GetBuildingEffect_MaxWorker(string key)
    {

        for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.buildingEffects.Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.buildingEffects[i].key == key)
            {
                return PlayerInfoManager.Instance.PlayerInfo.buildingEffects[i].maxWorker;
            }
        }

        return 1f;
    }
    /// <summary>
    /// 增加浮动性效果
    /// </summary>
    /// <param name="build"></param>
    /// <param name="flotage"></param>
    /// <param name="value"></param>
    public void AddFlotageEffect_OutPut(string build, string flotage, int value, float removeTime = -1)
    {

        // Values from the same source add up, while different sources are multiplied together in
        // GetFlotageEffect_OutPut.
        if (!flotageEffect_OutPut.ContainsKey(build))
        {
            flotageEffect_OutPut.Add(build, new Dictionary<string, int>());
        }

        if (flotageEffect_OutPut[build].ContainsKey(flotage))
        {
            flotageEffect_OutPut[build][flotage] += value;
        }
        else
        {
            flotageEffect_OutPut[build].Add(flotage, value);
        }

        PlayerInfoManager.Instance.ReCalculateAddSpeed();
        BuildingInfoChangeEvent.Dispatch(build);

        // The timer removes the source's whole entry, including values added by later calls for
        // the same source.
        if (removeTime > 0)
        {
            Timer.DelayCallBack(removeTime, (o) =>
            {
                DecFlotageEffect_OutPut(build, flotage);
            });
        }


    }
    private void DecFlotageEffect_OutPut(string build, string flotage)
    {
        if (flotageEffect_OutPut.ContainsKey(build) && flotageEffect_OutPut[build].ContainsKey(flotage))
        {
            flotageEffect_OutPut[build].Remove(flotage);
        }

        // Speed and listeners are refreshed even when nothing was removed.
        PlayerInfoManager.Instance.ReCalculateAddSpeed();
        BuildingInfoChangeEvent.Dispatch(build);
    }


    /// <summary>
    /// Unlike the output version, this clears cached prices instead of recalculating speed, because
    /// this factor feeds GetBuildingPrice.
    /// </summary>
    public void AddFlotageEffect_Cost(string build, string flotage, int value, float removeTime = -1)
    {
        if (!flotageEffect_cost.ContainsKey(build))
        {
            flotageEffect_cost.Add(build, new Dictionary<string, int>());
        }

        if (flotageEffect_cost[build].ContainsKey(flotage))
        {
            flotageEffect_cost[build][flotage] += value;
        }
        else
        {
            flotageEffect_cost[build].Add(flotage, value);
        }

        if (removeTime > 0)
        {
            Timer.DelayCallBack(removeTime, (o) =>
            {
                DecFlotageEffect_Cost(build, flotage);
                BuildingInfoChangeEvent.Dispatch(build);
            });
        }

        // Cached prices hold the old cost factor, so they are cleared for any value.
        ClearBuildingPrices(build);

        BuildingInfoChangeEvent.Dispatch(build);
    }
    private void DecFlotageEffect_Cost(string build, string flotage)
    {
        if (flotageEffect_cost.ContainsKey(build) && flotageEffect_cost[build].ContainsKey(flotage))
        {
            flotageEffect_cost[build].Remove(flotage);
        }

        ClearBuildingPrices(build);
        BuildingInfoChangeEvent.Dispatch(build);
    }


    /// <summary>
    /// 获取浮动式效果
    /// </summary>
    /// <param name="build"></param>
    /// <returns></returns>
    public float GetFlotageEffect_OutPut(string build)
    {

        float result = 1;
        if (flotageEffect_OutPut.ContainsKey(build))
        {


            foreach (var flotage in flotageEffect_OutPut[build])
            {
                // Each source adds a percentage: 20 and 50 give 1.2 × 1.5 = 1.8.
                result *= (1 + flotage.Value / 100f);
            }

        }
        return result;
    }
    /// <summary>
    /// 获取开销效果
    /// </summary>
    /// <param name="build"></param>
    /// <returns></returns>
    public float GetFlotageEffect_Cost(string build)
    {

        float result = 1;
        if (flotageEffect_cost.ContainsKey(build))
        {


            foreach (var flotage in flotageEffect_cost[build])
            {
                // Each value is a percentage of the price, not an increase. 100 is neutral, 80 and
                // 50 give 0.8 × 0.5 = 0.4, and no entries give 1.
                result *= (flotage.Value / 100f);
            }

        }
        return result;
    }
}
