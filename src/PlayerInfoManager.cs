/*
 * Holds the single PlayerInfo and routes changes to it through small setters, some of which
 * dispatch an event so listeners can refresh. PlayerInfo stays null until InitData or the setter
 * assigns it, so members that read it need one of those first. Population grows from popuAddSpeed,
 * which is kept as popuAddSpeed_NoBuild plus a share for each building from GetBuildingAddNum;
 * ReCalculateAddSpeed rebuilds that sum, while AddBuildingNum adds one building's share at a time.
 * The offline reward flows from GetOutLineTimes through GetOutLineRewardNumber into
 * TryGetOutLinePopu. The remaining getters expose the multiplier fields that the building, flotage
 * and miaoMiao output formulas combine.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfoManager
{
    /// <summary>
    /// Each point of rareMetalsUseful adds 0.1 to the building, flotage and miaoMiao multipliers;
    /// for example, 5 points add 0.5.
    /// </summary>
    public const float c_RareMetalsEff = 0.1f;

    private static PlayerInfoManager playerInfoManager;
    /// <summary>
    /// Created on first read; the new instance has no PlayerInfo until InitData runs.
    /// </summary>
    public static PlayerInfoManager Instance
    {
        get
        {
            if (playerInfoManager == null)
                playerInfoManager = new PlayerInfoManager ();
            return playerInfoManager;
        }
    }
    private PlayerInfo playerInfo;
    public PlayerInfo PlayerInfo
    {
        get => playerInfo;
        set => playerInfo = value;
    }

    /// <summary>
    /// Caches each building key's m_Output from BuildDataGenerate as a BigNumber, so
    /// GetBuildingAddNum does not re-read config data on every call; entries are only ever added.
    /// </summary>
    private Dictionary<string, BigNumber> buildingBaseOutput = new Dictionary<string, BigNumber>();
    /// <summary>
    /// Loads PlayerInfo before calling BuildingInfoManager.Init, so the player data is already in
    /// place when that runs.
    /// </summary>
    public void InitData ()
    {
        PlayerInfo = PlayerDataManager.s_PlayerDataManager.ReadPlayerInfo ();
        BuildingInfoManager.Instance.Init ();
    }

    void DispatchDiamondChange(int changeNum, string reason)
    {
        GlobalEvent.DispatchTypeEvent<DiamondChangeEvent> (new DiamondChangeEvent (changeNum, reason));
    }

    /// <summary>
    /// Static, so the value is shared across instances; while it is true, TryGetOutLinePopu leaves
    /// OutlineRewardWindow open.
    /// </summary>
    static bool isPlayAD;
    public void ChangeIsPlayAdTag(bool isPlay)
    {
        isPlayAD = isPlay;
    }

    /// <summary>
    /// Adds seconds to maxOutLineTime, the cap that GetOutLineRewardNumber applies to elapsed
    /// offline time, then notifies listeners.
    /// </summary>
    public void ChangeOutLineMaxTime(int secound){
        Debug.LogWarning("离线" + secound);
        PlayerInfo.maxOutLineTime += secound;
        OutLineTimeMaxEvent.Dispatch();
    }

    /// <summary>
    /// Scales the cap by a percent: mul 20 on 3600 gives (1 + 0.2) * 3600 = 4320. The int cast
    /// drops any fraction, and a mul of -100 sets the cap to 0.
    /// </summary>
    public void ChangeOutLineMaxTimeMul(float mul){
        PlayerInfo.maxOutLineTime  = (int)((1f + mul/100f) * PlayerInfo.maxOutLineTime);
        OutLineTimeMaxEvent.Dispatch();
    }

    /// <summary>
    /// Applies the change, clamps population at zero and returns the requested change rather than
    /// the amount actually applied. For example, population 5 with change -8 ends at 0 but returns
    /// -8.
    /// </summary>
    public BigNumber ChangePopulation (BigNumber change)
    {
        PlayerInfo.population += change;
        if (PlayerInfo.population < 0)
        {
            PlayerInfo.population = 0;
        }
        PlayerInfoChangeEvent.Dispatch ();
        return change;
    }

    /// <summary>
    /// Adds one second of online growth: the online speed first goes through
    /// SkillManager.GetFishBySkill, then mul is applied and the result is added to population.
    /// </summary>
    public BigNumber PopuStorageGrowUpBySecondSpeed (float mul = 1f)
    {
        BigNumber addPopu = GetPopuAddSpeedPerSecond ();
        addPopu = SkillManager.Instance.GetFishBySkill (addPopu);

        return ChangePopulation (addPopu * mul);
    }

    /// <summary>
    /// Online speed is popuAddSpeed times onlineRevenueAdditionByMigration; GetPopuAddSpeedOffline
    /// below uses offlineRevenueAdditionByMigration instead.
    /// </summary>
    public BigNumber GetPopuAddSpeedPerSecond ()
    {
        return PlayerInfo.popuAddSpeed *  PlayerInfo.onlineRevenueAdditionByMigration;
    }

    public BigNumber GetPopuAddSpeedOffline ()
    {
        return PlayerInfo.popuAddSpeed * PlayerInfo.offlineRevenueAdditionByMigration;
    }

    /// <summary>
    /// Adds second seconds of online growth and returns the amount added; unlike
    /// PopuStorageGrowUpBySecondSpeed, no skill adjustment is applied.
    /// </summary>
    public BigNumber AddPopuBySecond (int second)
    {
        BigNumber addPopu = GetPopuByTime (second);
        ChangePopulation (addPopu);
        return addPopu;
    }

    /// <summary>
    /// Caps elapsed offline time at maxOutLineTime, turns it into whole minutes, scales by mul and
    /// truncates, then multiplies by the offline speed. For example, 7500 elapsed with a 7200 cap
    /// gives 7200 / 60 = 120, and mul 2 gives 240 times the offline speed.
    /// </summary>
    public BigNumber GetOutLineRewardNumber(float mul = 1f){
        GetOutLineTimes ();
        int offlineTime = (int)GetOutLineTimes ();
        offlineTime = Mathf.Min (offlineTime, PlayerInfoManager.Instance.PlayerInfo.maxOutLineTime);
        offlineTime = (int)(offlineTime / 60f);
        return GetPopuByTimeOffline ((int)( offlineTime * mul));
    }

    /// <summary>
    /// Computes the offline reward and passes it to TryGetOutLinePopu, which decides whether it is
    /// actually paid.
    /// </summary>
    public void GetOutLinePopu(float mul = 1f,bool shortOutLine = false){
        BigNumber addPopu = GetOutLineRewardNumber (mul);
        TryGetOutLinePopu (addPopu, shortOutLine);
    }

    /// <summary>
    /// An offLineTime of -1 skips everything. Once getOutLineReward is true, later calls also
    /// return early, so the payout and the build-plan update happen at most once until the flag
    /// goes back to false.
    /// </summary>
    public void TryGetOutLinePopu (BigNumber value, bool shortOutLine = false)
    {
        if (PlayerInfo.offLineTime == -1)
            return;
        
        if (PlayerInfoManager.Instance.PlayerInfo.getOutLineReward)
            return;
        
        // The flag is set before any payout, so a nested call made during the steps below also
        // returns early.
        PlayerInfoManager.Instance.PlayerInfo.getOutLineReward = true;
        int offlineTime = (int)GetOutLineTimes ();
        // This elapsed time is not capped, unlike the reward, so build plans advance for the whole
        // time away.
        if (offlineTime > 0)
        {
            BuildingInfoManager.Instance.UpdateBuildPlan (offlineTime, (int)PlayerInfo.offLineTime);
        }
        if (value > 0)
        {
            PlayerInfoManager.Instance.ChangePopulation (value);
            // shortOutLine suppresses the RewardWindow popup but still pays the population.
            if(!shortOutLine)RewardWindow.OpenWindow (EffectEnum.IncreasePopulation,
                BigNumberExtend.ToScientificString (value));
        }

        // When no ad is playing, an open OutlineRewardWindow is closed; while isPlayAD is true it
        // stays open.
        if (!isPlayAD)
        {
            if (UIManager.GetUI<OutlineRewardWindow> () != null)
            {
                ApplicationStatusManager.s_currentAppStatus.CloseUI<OutlineRewardWindow> (true);
            }
        }
    }

    /// <summary>
    /// Runs the return-from-offline updates in this order: ad data, skills, phy, the diamond ad
    /// timer, then explore progress using the uncapped elapsed time.
    /// </summary>
    public void UpdateOnLineInfo ()
    {
        ADManager.Instance.ReadData ();
        SkillManager.Instance.OnOnline ();
        PhyManager.Instance.GetOutLinePhy ();
        PlayerInfoManager.Instance.SetOutLineAdTime ();
        int offlineTime = (int)GetOutLineTimes ();
        ExploreManager.Instance.OfflineTime (offlineTime);
    }

    /// <summary>
    /// Counts diamondAdTime down by the real time spent offline and floors it at zero. For example,
    /// 300 remaining and 120 offline leaves 180, while 500 offline leaves 0.
    /// </summary>
    public void SetOutLineAdTime ()
    {
        int lastOutLineTimeReal = (int)(TimeManager.Instance.GetNowTime () - PlayerInfoManager.Instance.PlayerInfo.offLineTime);
        float diamondAdTime = PlayerInfoManager.Instance.GetDiamondAdTime () - lastOutLineTimeReal;
        diamondAdTime = Mathf.Max (0f, diamondAdTime);
        PlayerInfoManager.Instance.SetDiamondAdTime (diamondAdTime);
    }



    /// <summary>
    /// Raises the base miaoMiaoPupu value that GetMiaoMiaoPopu multiplies; listeners are told both
    /// through the typed GlobalEvent and through PlayerInfoChangeEvent.Dispatch.
    /// </summary>
    public void AddClickAddSpeed (BigNumber num)
    {
        playerInfo.miaoMiaoPupu += num;
        GlobalEvent.DispatchTypeEvent<PlayerInfoChangeEvent> (new PlayerInfoChangeEvent () { playerInfo = PlayerInfo });
        PlayerInfoChangeEvent.Dispatch ();
    }

    /// <summary>
    /// Scales all of popuAddSpeed but not popuAddSpeed_NoBuild, so the next ReCalculateAddSpeed
    /// discards this scaling.
    /// </summary>
    public void MulAddSpeed (float num)
    {
        playerInfo.popuAddSpeed *= num;
        PlayerInfoChangeEvent.Dispatch ();
    }

    /// <summary>
    /// Non-building sources also go into popuAddSpeed_NoBuild so ReCalculateAddSpeed keeps them;
    /// building amounts (isBuild true) are instead recomputed there from buildingInfos.
    /// </summary>
    public void MulAddSpeed (BigNumber addSpeed, bool isBuild = false)
    {
        if (!isBuild)
        {
            playerInfo.popuAddSpeed_NoBuild += addSpeed;
        }
        playerInfo.popuAddSpeed += addSpeed;
        PlayerInfoChangeEvent.Dispatch ();
    }

    /// <summary>
    /// Rebuilds popuAddSpeed from scratch as popuAddSpeed_NoBuild plus GetBuildingAddNum for each
    /// building's current count. This picks up multiplier changes made since the incremental
    /// additions.
    /// </summary>
    public void ReCalculateAddSpeed ()
    {
        playerInfo.popuAddSpeed = new BigNumber (0);
        playerInfo.popuAddSpeed += playerInfo.popuAddSpeed_NoBuild;
        for (int i = 0; i < playerInfo.buildingInfos.Count; i++)
        {
            BigNumber addSpeedBuilding = GetBuildingAddNum (playerInfo.buildingInfos[i].Key, playerInfo.buildingInfos[i].Num);
            playerInfo.popuAddSpeed += addSpeedBuilding;
        }
        PlayerInfoChangeEvent.Dispatch ();
    }


    /// <summary>
    /// Only an existing buildingInfos entry is updated; an unknown key changes no count or speed.
    /// The added speed is GetBuildingAddNum for just the num new buildings at the current
    /// multipliers, and a negative num subtracts output the same way.
    /// </summary>
    public void AddBuildingNum (string key, int num)
    {
        if (string.IsNullOrEmpty (key))
        {
            Debug.LogError ("非法建筑数目改变" + key);
            return;
        }
        for (int i = 0; i < PlayerInfo.buildingInfos.Count; i++)
        {
            if (PlayerInfo.buildingInfos[i].Key == key)
            {
                PlayerInfo.buildingInfos[i].Num += num;
                BigNumber addSpeed = GetBuildingAddNum (key, num);

                MulAddSpeed (addSpeed, true);
                break;
            }
        }
        // The Starship guide trigger fires for this key even when no entry matched.
        if (key == "Starship")
        {
            GuideSyetem.Instance.AddTriggerGuideByStartKey ("TheMigrationPlanet");
        }
    }

    /// <summary>
    /// Output is base output times num, times the flotage output effect plus GetFlotageBuffAdd
    /// (only when that effect exceeds 1), then times each multiplier group. The groups are
    /// efficiency plus event and great-cat bonuses, migration plus rare metals, 1 plus wonders, 1
    /// plus friends, and MigrateManager's base output. For example, base 10, num 3, efficiency 1.2,
    /// migration 1, 5 rare metals and everything else neutral give 10 * 3 * 1.2 * 1.5 = 54.
    /// </summary>
    public BigNumber GetBuildingAddNum (string key, int num)
    {
        BigNumber addSpeed = GetBuildingBaseOutput (key);
        addSpeed *= num;
        if (BuildingInfoManager.Instance.GetFlotageEffect_OutPut (key) > 1)
        {
            addSpeed *= BuildingInfoManager.Instance.GetFlotageEffect_OutPut (key) + PlayerInfoManager.Instance.GetFlotageBuffAdd (key);
        }
        addSpeed *= GetBuildOutPut (key) + GetEfficiencyByEvent () + GetBuildingOutPutByGreatCat ();
        addSpeed *= GetMigrationAdd () + GetRareMetalsUseful () * c_RareMetalsEff;
        addSpeed *= 1 + GetIncreaseAllProduction ();
        addSpeed *= 1 + GetFriendOutoutAdd ();
        addSpeed *= MigrateManager.Instance.GetBaseOutput ();
        return addSpeed;
    }

    /// <summary>
    /// The first call for a key reads m_Output from BuildDataGenerate and caches it; later calls
    /// return the cached value.
    /// </summary>
    public BigNumber GetBuildingBaseOutput (string key)
    {
        if (!buildingBaseOutput.ContainsKey (key))
        {
            buildingBaseOutput.Add (key, new BigNumber(DataGenerateManager<BuildDataGenerate>.GetData (key).m_Output));
        }
        return buildingBaseOutput[key];
    }

    public void ChangeCivilizationPoint (int changeValue)
    {
        playerInfo.civilizationPoint += changeValue;
        CivilizationChangeEvent.Dispatch (changeValue);
    }

    public void ChangeBuildingOutPutByGreatCat (float changeNum)
    {
        PlayerInfo.buildingOutPutByGreatCat += changeNum;
    }

    public void ChangeEfficiencyByEvent (float changeNum)
    {
        PlayerInfo.efficiencyByEvent += changeNum;
    }

    public void ChangeBuildReport (List<BuildReportInfo> buildingInfos)
    {
        PlayerInfo.buildReportInfo = buildingInfos;
    }

    public void ChangeDevelopReport (List<DevelopReportInfo> developReportInfos)
    {
        PlayerInfo.developReportInfos = developReportInfos;

    }

    public void ChangePopuReport (PopulationReportInfo populationReportInfo)
    {
        PlayerInfo.populationReportInfo = populationReportInfo;
    }

    /// <summary>
    /// Compounds rather than adds: two calls of 0.1 on a ratio of 1 give 1.1, then 1.21.
    /// </summary>
    public void ChangeMaxWorkerRatio (float ratio)
    {
        PlayerInfo.maxWorkerRatio *= (1 + ratio);
    }

    public void ChangeMigrationAdd (float value)
    {
        PlayerInfo.buildEff_migration += value;
    }

    public void ChangeMaxProjectNum (int add)
    {
        PlayerInfo.maxWorkingProject += add;
    }

    public void ChangeProjectNum (int num)
    {
        PlayerInfo.workingProject += num;
    }

    /// <summary>
    /// Replaces rouletteMul outright instead of adding to it.
    /// </summary>
    public void ChangeRouletteMul (int value)
    {
        PlayerInfo.rouletteMul = value;
    }

    /// <summary>
    /// Adds changeNum to the balance with no bound check, then reports it together with reason
    /// through DiamondChangeEvent.
    /// </summary>
    public void ChangeDiamond (int nowDiamond, int changeNum, string reason){
        playerInfo.diamond += changeNum;
        DispatchDiamondChange (changeNum, reason);
    }

    public void SetDiamondAdTime (float time)
    {
        PlayerInfo.diamondAdTime = time;
    }


    /// <summary>
    /// Without canGreater, phy at or above GetMaxPhy can only fall, and phy below the max moves up
    /// or down but is capped at the max. With max 100: phy 90 plus 20 gives 100, phy 120 plus 5
    /// stays 120, and phy 120 minus 5 gives 115. With canGreater, value is added with no cap.
    /// </summary>
    public void ChangePhy (float value, bool canGreater = false)
    {
        float phyRealValue = PlayerInfo.phy + value;
        if (!canGreater)
        {
            if (PlayerInfo.phy >= PhyManager.Instance.GetMaxPhy ())
            {
                if (PlayerInfo.phy > phyRealValue)
                {
                    PlayerInfo.phy = phyRealValue;
                }
            }
            else
            {
                PlayerInfo.phy = Mathf.Min(phyRealValue, PhyManager.Instance.GetMaxPhy ());
            }
        }
        else
        {
            Debug.Log ("改变体力" + value);
            PlayerInfo.phy += value;
        }
        PhyChangeEvent.Dispatch ();
    }

    /// <summary>
    /// Changes the stored maxPhy and notifies listeners; ChangePhy reads its cap from
    /// PhyManager.GetMaxPhy instead.
    /// </summary>
    public void ChangeMaxPhy (int value)
    {
        PlayerInfo.maxPhy = PlayerInfo.maxPhy + value;
        PhyChangeEvent.Dispatch ();

    }

    /// <summary>
    /// Each call also fires the RareMetal guide trigger; ChangeRareMetalsUseful changes
    /// rareMetalsUseful, the count the multipliers read, and only fires the change event.
    /// </summary>
    public void ChangeRareMetals (int value)
    {
        PlayerInfo.rareMetals += value;
        RareMetalChangeEvent.Dispatch (value);
        GuideSyetem.Instance.AddTriggerGuideByStartKey ("RareMetal");
    }

    public void ChangeRareMetalsUseful (int value)
    {
        PlayerInfo.rareMetalsUseful += value;
        RareMetalChangeEvent.Dispatch (value);
    }

    /// <summary>
    /// A new key starts at 1 + value, so the stored number acts as a multiplier; an existing key
    /// just adds value. For example, two calls of 0.2 give 1.2, then 1.4.
    /// </summary>
    public void ChangeFlotageRewardSum (string buildingKey, float value)
    {
        if (PlayerInfo.flotageRewardMul.ContainsKey (buildingKey))
        {
            PlayerInfo.flotageRewardMul [buildingKey] += value;
        }
        else
        {
            PlayerInfo.flotageRewardMul.Add (buildingKey, 1 + value);
        }
    }

    public void ChangeFlotageRewardByMigration (float value)
    {
        PlayerInfo.flotageRewardByMigration += value;
    }

    public void ChangeFlotageByGreatCat (float value)
    {
        PlayerInfo.flotageOutputByGreatPeople += value;
    }

    /// <summary>
    /// Unlike flotageRewardMul, a new key starts at value with no base of 1, because
    /// GetBuildingAddNum adds it onto the flotage effect.
    /// </summary>
    public void ChangeFlotageBuffAdd (string buildingKey, float value)
    {
        if (PlayerInfo.flotageBuffAdd.ContainsKey (buildingKey))
            PlayerInfo.flotageBuffAdd [buildingKey] += value;
        else
            PlayerInfo.flotageBuffAdd.Add (buildingKey, value);
    }

    /// <summary>
    /// Keeps a count per key in UnlockedCatPeople. OnUnlockCat stage 1 fires when the count leaves
    /// zero with a positive num, and stage 2 fires when the count first reaches m_Unlock2Num. With
    /// m_Unlock2Num 3, count 0 plus num 3 fires both stages, while count 2 plus num 1 fires only
    /// stage 2. Stage 1 also logs Game_UnlockGreatCat.
    /// </summary>
    public void UnlockCatpoeple (string key, int num)
    {
        bool LogFirstUnlock = false;

        GiantCatLogicInfo giantCatLogicInfo = Player.giantCatLogicInfo;
        if(giantCatLogicInfo.UnlockedCatPeople.ContainsKey(key))
        {
            //进度0->1
            if (giantCatLogicInfo.UnlockedCatPeople [key] == 0 && num > 0)
            {
                LogFirstUnlock = true;
                OnUnlockCat (key, 1);
            }

            //进度1->2
            int unLock2Num = DataGenerateManager<PeopleDataGenerate>.GetData (key).m_Unlock2Num;
            // Stage 2 fires only on the call that crosses the threshold, so a count already at or
            // past m_Unlock2Num never repeats it.
            if(giantCatLogicInfo.UnlockedCatPeople[key] < unLock2Num 
               && giantCatLogicInfo.UnlockedCatPeople[key] + num >= unLock2Num)
            {
                OnUnlockCat(key, 2);
            }

            // The count is updated after both checks because they compare against the old value.
            giantCatLogicInfo.UnlockedCatPeople [key] += num;
            giantCatLogicInfo.SetDirty ();
        }
        else
        {
            int unLock2Num = DataGenerateManager<PeopleDataGenerate>.GetData (key).m_Unlock2Num;

            giantCatLogicInfo.UnlockedCatPeople.Add (key, num);
            giantCatLogicInfo.SetDirty ();

            //进度1->2
            if (giantCatLogicInfo.UnlockedCatPeople[key] - num < unLock2Num
                && giantCatLogicInfo.UnlockedCatPeople[key] >= unLock2Num)
            {
                OnUnlockCat(key, 2);
            }

            if (num > 0)
            {
                LogFirstUnlock = true;
                OnUnlockCat (key, 1);
            }
        }

        if (LogFirstUnlock)
        {
            Dictionary<string, string> log = new Dictionary<string, string> ();
            log.Add ("key", key);
            FrameWork.SDKManager.SDKManager.Log ("Game_UnlockGreatCat", log);
        }
    }

    public void ChangeFlotageOutputByEvent (float value)
    {
        PlayerInfo.flotageOutputByEvent += value;
    }

    public void ChangMiaoMiaoPupuByGreatCat (float value)
    {
        PlayerInfo.miaoMiaoPupuByGreatCat += value;
    }

    public void ChangeMiaoMiaoPupuByMigration (float value)
    {
        PlayerInfo.miaoMiaoPupuByMigration += value;
    }

    public void ChangeMiaoMiaoPupuByEvent (float value)
    {
        PlayerInfo.miaoMiaoPupuByEvent += value;
    }

    public void ChangeIncreaseAllProduction (float value)
    {
        PlayerInfo.increaseAllProduction += value;
    }

    public void SetFriendOutputAdd (float value)
    {
        PlayerInfo.friendOutoutAdd = value;
    }

    /// <summary>
    /// Resets increaseAllProduction and sums each owned wonder's m_EffectNumber as a percent;
    /// wonders with 10 and 5 give 0.15. float.Parse throws on an entry that is not a number.
    /// </summary>
    public void ReCalculateWonderAdd ()
    {
        playerInfo.increaseAllProduction = 0;
        for (int i = 0; i < Player.userData.greatestWonderData.Count; i++)
        {
            GreatestWonderDataGenerate greatestWonderDataGenerate = DataGenerateManager<GreatestWonderDataGenerate>.GetData (Player.userData.greatestWonderData[i]);

            Instance.ChangeIncreaseAllProduction (float.Parse (greatestWonderDataGenerate.m_EffectNumber) / 100);
        }
    }

    /// <summary>
    /// energy1 has no cap here; ChangeRouletteEnergy1To2 spends it in whole c_rouletteEnergy1Max
    /// steps.
    /// </summary>
    public int ChangeRouletteEnergy1 (int value)
    {
        PlayerInfo.rouletteEnergy1 += value;
        return PlayerInfo.rouletteEnergy1;
    }

    /// <summary>
    /// energy2 is clamped to c_rouletteEnergy2Max, and anything above the cap is dropped.
    /// </summary>
    public int ChangeRouletteEnergy2 (int value)
    {
        PlayerInfo.rouletteEnergy2 += value;
        PlayerInfo.rouletteEnergy2 = Mathf.Min (PlayerInfo.rouletteEnergy2, PlayerInfo.c_rouletteEnergy2Max);
        return PlayerInfo.rouletteEnergy2;
    }

    /// <summary>
    /// Converts one full c_rouletteEnergy1Max of energy1 into one energy2 and keeps the remainder;
    /// energy1 is spent even when energy2 is already at its cap.
    /// </summary>
    public bool ChangeRouletteEnergy1To2 ()
    {
        if (PlayerInfo.rouletteEnergy1 >= PlayerInfo.c_rouletteEnergy1Max)
        {
            PlayerInfo.rouletteEnergy1 -= PlayerInfo.c_rouletteEnergy1Max;
            ChangeRouletteEnergy2 (1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the time elapsed since offLineTime on TimeManager's clock, with no cap; callers
    /// apply maxOutLineTime themselves where needed.
    /// </summary>
    public double GetOutLineTimes ()
    {
        return TimeManager.Instance.GetNowTime () - PlayerInfoManager.Instance.PlayerInfo.offLineTime;
    }

    public BigNumber GetPopuByTime (int second)
    {
        return GetPopuAddSpeedPerSecond () * second;
    }

    public BigNumber GetPopuByTimeOffline (int second)
    {
        return GetPopuAddSpeedOffline () * second;
    }

    public bool GetIsPlayAdTag()
    {
        return isPlayAD;
    }
    /// <summary>
    /// Returns the building's Num, or -1 when buildingInfos is null or the key is absent, so -1
    /// tells a missing building apart from a count of 0.
    /// </summary>
    public int GetBuildingLevel(string key){
        if (PlayerInfo.buildingInfos == null)
            return -1;
        for(int i=0;i<PlayerInfo.buildingInfos.Count;i++){
            if (PlayerInfo.buildingInfos[i].Key == key)
                return PlayerInfo.buildingInfos[i].Num;
        }
        return -1;
    }

    /// <summary>
    /// A hit returns the stored entry itself. A miss returns a fresh BuildingInfo that is not in
    /// buildingInfos, so changes made to it are not kept.
    /// </summary>
    public BuildingInfo GetBuildingInfo (string key)
    {
        if (string.IsNullOrEmpty (key))
        {
            Debug.LogError ("获取建筑ID is null");
            return new BuildingInfo ();
        }
        for (int i = 0; i < PlayerInfo.buildingInfos.Count; i++)
        {
            if (PlayerInfo.buildingInfos[i].Key == key)
            {
                return PlayerInfo.buildingInfos[i];
            }
        }
        return new BuildingInfo ();
    }

    /// <summary>
    /// Falls back to the first configured era's key when none is stored; that default is not
    /// written back to PlayerInfo.
    /// </summary>
    public string GetPlayerInfoEra ()
    {
        string key = PlayerInfo.era;
        if(key == null)
            key = DataGenerateManager<EraDataGenerate>.GetAllDataList ()[0].m_key;
        return key;
    }

    public float GetBuildOutPut (string key)
    {
        return BuildingInfoManager.Instance.GetBuildingEffect_efficiency (key);
    }

    public float GetMigrationAdd ()
    {
        return PlayerInfo.buildEff_migration;
    }

    public int GetMaxProjectNum ()
    {
        return PlayerInfo.maxWorkingProject;
    }

    public int GetNowProjectNum ()
    {
        return PlayerInfo.workingProject;
    }

    /// <summary>
    /// True only while workingProject is strictly below maxWorkingProject.
    /// </summary>
    public bool CanStartNewProject ()
    {
        return GetNowProjectNum () < GetMaxProjectNum ();
    }

    public int GetDiamond ()
    {
        return playerInfo.diamond;
    }

    public float GetDiamondAdTime ()
    {
        return PlayerInfo.diamondAdTime;
    }


    public int GetRareMetals ()
    {
        return PlayerInfo.rareMetals;
    }

    public int GetRareMetalsUseful ()
    {
        return PlayerInfo.rareMetalsUseful;
    }
 
    /// <summary>
    /// Multiplies the base flotageReward by 1 plus each of the great-people, migration, rare-metal,
    /// wonder and friend bonuses, then by the base output. For example, reward 100 with only 0.2
    /// migration, 5 rare metals and base output 1 gives 100 * 1.2 * 1.5 = 180.
    /// </summary>
    public BigNumber GetFlotageReward ()
    {
        return playerInfo.flotageReward * (1 + playerInfo.flotageOutputByGreatPeople) * (1 + playerInfo.flotageRewardByMigration) * (1 + GetRareMetalsUseful() * c_RareMetalsEff) * (1 + GetIncreaseAllProduction ()) * (1 + GetFriendOutoutAdd ()) * MigrateManager.Instance.GetBaseOutput ();
    }

    public float GetFlotageBuffAdd (string buildingKey)
    {
        if (PlayerInfo.flotageBuffAdd.ContainsKey (buildingKey))
        {
            return PlayerInfo.flotageBuffAdd [buildingKey];
        }
        return 0;
    }



    /// <summary>
    /// Returns the index of the second-to-last entry, next to GetMinLockBuilding, which returns the
    /// last entry; the result is -1 for a one-entry list and -2 for an empty one.
    /// </summary>
    public int GetMaxUnlockBuildingIndex ()
    {
        return PlayerInfo.buildingInfos.Count - 2;
    }

    public BuildingInfo GetMinLockBuilding ()
    {
        if (PlayerInfo.buildingInfos.Count > 0)
            return PlayerInfoManager.Instance.PlayerInfo.buildingInfos [PlayerInfo.buildingInfos.Count - 1];
        else
            return null;
    }

    /// <summary>
    /// Only builds a resource name from key, with a half or full prefix; nothing is looked up.
    /// </summary>
    public string GetCatpoepleHead (string key, bool isHalf = false)
    {
        if(isHalf) return "CLT_GreatnessHalf_" + key;
        return "CLT_Greatness_" + key;
    }

    public float GetFlotageRewardByMigration ()
    {
        return PlayerInfo.flotageRewardByMigration;
    }

    public float GetEfficiencyByEvent ()
    {
        return PlayerInfo.efficiencyByEvent;
    }

    public float GetBuildingOutPutByGreatCat ()
    {
        return PlayerInfo.buildingOutPutByGreatCat;
    }

    public float GetFlotageOutputByEvent ()
    {
        return PlayerInfo.flotageOutputByEvent;
    }

    public float GetFlotageOutputByGreatPeople ()
    {
        return PlayerInfo.flotageOutputByGreatPeople;
    }

    public float GetMiaoMiaoPupuByMigration ()
    {
        return PlayerInfo.miaoMiaoPupuByMigration;
    }

    public float GetMiaoMiaoPupuByGreatCat ()
    {
        return PlayerInfo.miaoMiaoPupuByGreatCat;
    }

    public float GetMiaoMiaoPupuByEvent ()
    {
        return PlayerInfo.miaoMiaoPupuByEvent;
    }

    /// <summary>
    /// Multiplies miaoMiaoPupu by 1 plus GetAllRouletteOutPutAdd, by the base output and by 1 plus
    /// the skill multiplier. For example, 50 with a 0.3 total add, base output 2 and skill 0.1
    /// gives 50 * 1.3 * 2 * 1.1 = 143.
    /// </summary>
    public BigNumber GetMiaoMiaoPopu ()
    {

        Debug.Log ("喵喵机 " +
        "\n基础数值" + PlayerInfo.miaoMiaoPupu +
        " \n迁移加成" + GetMigrationAdd () +
        " \n稀有金属加成 " + GetRareMetalsUseful () * c_RareMetalsEff +
        " \n大事件加成 " + GetMiaoMiaoPupuByEvent () +
        " \n移民加成 " + GetMiaoMiaoPupuByMigration () +
        " \n伟人猫加成" + GetMiaoMiaoPupuByGreatCat () +
        " \n宇宙常数 " + MigrateManager.Instance.GetBaseOutput () +
        " \n奇观加成 " + GetIncreaseAllProduction () +
        " \n技能加成" + SkillManager.Instance.miaoMiaoOutPutMul);
            return PlayerInfo.miaoMiaoPupu * (1 + GetAllRouletteOutPutAdd ()) * MigrateManager.Instance.GetBaseOutput () * (1 + SkillManager.Instance.miaoMiaoOutPutMul);
    }

    public float GetIncreaseAllProduction ()
    {
        return PlayerInfo.increaseAllProduction;
    }

    /// <summary>
    /// Sums the additive bonuses as fractions, where 0 means no bonus; GetMiaoMiaoPopu adds 1 to
    /// this sum before multiplying.
    /// </summary>
    public float GetAllRouletteOutPutAdd ()
    {
        return
            0
            + GetMiaoMiaoPupuByMigration ()
            + GetMiaoMiaoPupuByEvent ()
            + GetRareMetalsUseful () * c_RareMetalsEff 
            + GetFriendOutoutAdd () 
            + GetIncreaseAllProduction () 
            + GetMiaoMiaoPupuByGreatCat ();
    }

    /// <summary>
    /// Adds the flotage bonuses together as fractions; GetPlayerAdd3 turns the sum into a percent.
    /// </summary>
    public float GetAllFloatgeOutPutAdd ()
    {
        return
            0
            + GetFlotageRewardByMigration ()
            + GetFlotageOutputByEvent ()
            + GetRareMetalsUseful () * c_RareMetalsEff
            + GetIncreaseAllProduction ()
            + GetFriendOutoutAdd ()
            + GetFlotageOutputByGreatPeople ();
    }

    public float GetFriendOutoutAdd ()
    {
        return PlayerInfo.friendOutoutAdd;
    }

    /// <summary>
    /// Turns a bonus sum into a percent. For Building, the migration factor counts only the part
    /// above 1, and 0.0001 is added before scaling by 100. A Building sum of 0.25 returns 25.01,
    /// and an unmatched type returns 0.01.
    /// </summary>
    public float GetPlayerAdd3 (PlayerInfoType playerInfoType)
    {
        float total = 0;
        switch (playerInfoType)
        {
            case PlayerInfoType.Building:
                total += PlayerInfoManager.Instance.GetMigrationAdd () - 1 +
                    PlayerInfoManager.Instance.GetEfficiencyByEvent () +
                    GetBuildingOutPutByGreatCat () +
                    PlayerInfoManager.Instance.GetRareMetalsUseful () * c_RareMetalsEff +
                    PlayerInfoManager.Instance.GetFriendOutoutAdd () +
                    PlayerInfoManager.Instance.GetIncreaseAllProduction ();
                break;
            case PlayerInfoType.Floatge:
                total += PlayerInfoManager.Instance.GetAllFloatgeOutPutAdd ();
                break;
            case PlayerInfoType.MiaoMiao:
                total += PlayerInfoManager.Instance.GetAllRouletteOutPutAdd ();
                break;
            default:
                break;
        }
        total += 0.0001f;
        total *= 100;
        return total;
    }

    public int GetRouletteEnergy1 ()
    {
        return PlayerInfo.rouletteEnergy1;
    }

    public int GetRouletteEnergy2 ()
    {
        return PlayerInfo.rouletteEnergy2;
    }

    /// <summary>
    /// Stage 1 applies the cat's first effect set and, when HeadManager returns a head for "giant_"
    /// plus the key, grants it as a HeadPortrait effect. Stage 2 applies the second effect set, and
    /// any other index does nothing.
    /// </summary>
    void OnUnlockCat (string catKey, int index)
    {
        PeopleDataGenerate peopleData = DataGenerateManager<PeopleDataGenerate>.GetData (catKey);
        if (index == 1)
        {
            EffectAddManager.AddEffect (peopleData.m_Effect, peopleData.m_EffectNumber, peopleData.m_EffectParameter);

            string head = HeadManager.Instance.GetLockHead ("giant_" + peopleData.m_key);
            if(!string.IsNullOrEmpty(head))
                 EffectAddManager.AddEffect (EffectEnum.HeadPortrait, "", head);
        }
        if (index == 2)
        {
            EffectAddManager.AddEffect (peopleData.m_Effect2, peopleData.m_EffectNumber2, peopleData.m_EffectParameter2);
        }
    }
}
