/*
 * Keeps the two lists of migration offers (planet "Move" and interstellar "Space") in a saved
 * record, rerolls them on daily or weekly schedules or after a diamond purchase, and carries out a
 * chosen migration. Offers are built by weighted random draws over data tables. A migration resets
 * the player's progress state, applies the offer's effects through EffectAddManager, and then
 * rerolls the list. Init must run before the list or update methods, because they dereference
 * migrateData, which is null until ReadMigrateInfo runs. Cost and output figures come from the
 * player's migrated-planet count and a per-count cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork;
using FrameWork.SDKManager;
using UnityEngine;

public class MigrateManager
{
    public const Era c_moveEra = Era.Renaissance;
    public const Era c_spaceEra = Era.Space;
    private static MigrateManager instance;

    public static MigrateManager Instance
    {
        get
        {
            // Lazy creation also subscribes to diamond results, so only the getter's first use
            // registers the handler. An instance assigned through the setter is not subscribed
            // here.
            if (instance == null)
            {
                instance = new MigrateManager();
                instance.AddNetEvent();
            }

            return instance;
        }
        set => instance = value;
    }

    private const int c_MoveCount = 3;
    private const int c_SpaceCOunt = 3;
    private const string c_randomString = "ABCDEFGHIGKLMNOPQRSTUVWXYZ";
    private const string c_spaceNameAdd = "-";

    private const int c_maxMoveEffectNum = 2;
    private const float c_moveEffectRatio = 0.5f;
    private const int c_spaceCostIndex = 40;
    /// <summary>
    /// Per-planet base value. GetBaseOutput raises it to the power of the migrated-planet count.
    /// </summary>
    private readonly BigNumber c_baseCost = new BigNumber("7.09E+51");

    MigrateData migrateData = null;

    /// <summary>
    /// Cache keyed by migrated-planet count, so Power runs once per distinct count.
    /// </summary>
    private Dictionary<int, BigNumber> SpaceBaseOutput = new Dictionary<int, BigNumber>();
    private Dictionary<string, BigNumber> MigrantCost = new Dictionary<string, BigNumber>();

    public void Init()
    {
        ReadMigrateInfo();
    }

    /// <summary>
    /// 读市迁移信息
    /// </summary>
    public void ReadMigrateInfo()
    {
        // With no saved record, a fresh MigrateData starts with zero refresh ticks. That makes the
        // first UpdateMoveList and UpdateSpaceList calls see a very old refresh date and reroll.
        migrateData = Player.recordManager.GetRecord<MigrateData>("MigrateData", "MigrateData", null);
        if (migrateData == null)
        {
            migrateData = new MigrateData();
        }
    }

    /// <summary>
    /// 写市迁移信息
    /// </summary>
    public void WriteMigrateInfo()
    {
        Player.recordManager.SaveRecord("MigrateData", "MigrateData", migrateData, true);
    }

    void AddNetEvent()
    {
        GlobalEvent.AddTypeEvent<DiamondChange2Client>(OnDiamondChange);
    }

    void OnDiamondChange(DiamondChange2Client e, object[] args)
    {
        // A nonzero code means the purchase failed, so a hint is shown and neither list is
        // rerolled. On success the reason string selects which list to reroll.
        if (e.code != 0)
        {
            HintWindow.ShowHint(
                LanguageManager.GetContentByKey("UI/HintWindow/NoDiamond"));
            return;
        }

        if (e.reason == "Migrate_Move")
        {
            RandomMoveList();
        }
        else if (e.reason == "Migrate_Space")
        {
            RandomSpaceList();
        }
    }

    /// <summary>
    /// 获取可选的移民列表
    /// </summary>
    /// <returns></returns>
    public List<MigrateInfo> GetMoveList()
    {
        // Returns the live list held in the saved record, so changes by callers are persisted on
        // the next write.
        return migrateData.migrateInfos_Move;
    }
    
    public List<MigrateInfo> GetSpaceList()
    {
        return migrateData.migrateInfos_Space;
    }

    /// <summary>
    /// 获取是否可以移民
    /// </summary>
    /// <returns></returns>
    public bool CanMove()
    {
        // Outside Release mode both this check and CanSpace always pass, so the gates apply only
        // in release builds.
        if (ApplicationManager.AppMode == AppMode.Release)
        {
            if (!EraManager.Instance.NowEraIsReach(Era.Renaissance))
            {
                return false;
            }
        }

        return true;
    }

    public bool CanSpace()
    {
        if (ApplicationManager.AppMode == AppMode.Release)
        {
            if (PlayerInfoManager.Instance.GetBuildingInfo("Starship").Num <= 0)
            {
                return false;
            }
        }

        return true;
    }

    public bool CanExplore(string key = null)
    {
        // With no galaxy key the threshold is 2 migrated planets. Otherwise the galaxy row's
        // m_Unlock is used, and exploring is allowed once migrantPlanetsNum reaches it.
        int unlockCount = 2;
        if (!String.IsNullOrEmpty(key))
        {
            var data = DataGenerateManager<GalaxyDataGenerate>.GetData(key);
            unlockCount = data.m_Unlock;
        }

        if (PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum < unlockCount)
        {
            return false;
        }

        return true;
    }

    public BigNumber GetBaseCost(int index)
    {
        // Base output multiplied by the player's stored migrant cost. GetDevelopTreeBaseCost
        // computes the same product.
        return GetBaseOutput() * GetMigrantCost(index);
    }

    /// <summary>
    /// 获取科技树成本
    /// </summary>
    /// <returns></returns>
    public BigNumber GetDevelopTreeBaseCost(int index)
    {
        return GetBaseOutput() * GetMigrantCost(index);
    }

    /// <summary>
    /// 计算银河星泪基础产出
    /// </summary>
    /// <returns></returns>
    public BigNumber GetBaseOutput()
    {
        var migratePlanetNum = PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum;

        if (!SpaceBaseOutput.ContainsKey(migratePlanetNum))
        {
            // For a count of 2 the cached value is c_baseCost.Power(2). The count only changes in
            // GoSpace, so a migration moves on to a new cache entry.
            SpaceBaseOutput.Add(migratePlanetNum, c_baseCost.Power(migratePlanetNum));
        }

        return (SpaceBaseOutput[migratePlanetNum]);
    }

    public BigNumber GetMigrantCost(int index)
    {
        return PlayerInfoManager.Instance.PlayerInfo.migrantCost;
    }

    public void UpdateMoveList()
    {
        DateTime refreshDateTime = new DateTime(migrateData.refreshMoveDay);

        DateTime nowDateTime = TimeManager.Instance.GetNowTimeDay();

        // isRandom tests the current day against the last refresh, and isNewDay tests it against
        // the day after. A refresh happens at any hour once the later test passes, but only after
        // 5 o'clock local time when just the first passes.
        bool isRandom = TimeManager.Instance.GreaterDay(nowDateTime, refreshDateTime);
        bool isNewDay = TimeManager.Instance.GreaterDay(nowDateTime, refreshDateTime.AddDays(1));

        Debug.LogWarning("上次刷新迁移时间" + refreshDateTime.ToLongDateString());

        if (isNewDay || (isRandom && (nowDateTime.ToLocalTime()).Hour > 5))
        {
            RandomMoveList();

            // The refresh day is stored only when a reroll happens. The record is written either
            // way.
            migrateData.refreshMoveDay = nowDateTime.Ticks;
        }

        WriteMigrateInfo();
    }

    /// <summary>
    /// 随机迁移时间： 周二到周六
    /// </summary>
    public void UpdateSpaceList()
    {
        DateTime refreshDateTime = new DateTime(migrateData.refreshSpaceDay);

        DateTime nowDateTime = TimeManager.Instance.GetNowTimeDay();
        //在周六前都是上次刷新的日期
        DateTime nextRefreshDateTime = refreshDateTime;
        // DayOfWeek counts Sunday as 0, so this moves to the next Sunday. A Wednesday refresh (3)
        // adds 4 days, and a Sunday refresh adds 7. The list stays fixed until the current day
        // passes that Sunday.
        nextRefreshDateTime = nextRefreshDateTime.AddDays(7 - (int) nextRefreshDateTime.DayOfWeek);
        Debug.LogWarning("下次刷新外星移民日期大于" + nextRefreshDateTime.ToLongDateString());
        //当今日期 大于 上次刷新时间，刷新
        if (TimeManager.Instance.GreaterDay(nowDateTime, nextRefreshDateTime))
        {
            //非周日且晚于 5点，或者 周二至周六
            if ((nowDateTime.ToLocalTime().Hour > 5 && (int) nowDateTime.DayOfWeek > 0) ||
                (int) nowDateTime.DayOfWeek > 1)
            {
                // The condition passes on Monday after 5 o'clock local time or at any hour from
                // Tuesday to Saturday, and never on Sunday. So a missed Sunday or early Monday
                // waits rather than rerolling.
                RandomSpaceList();
                migrateData.refreshSpaceDay = nowDateTime.Ticks;
            }
        }

        WriteMigrateInfo();
    }

    public void RandomMoveList()
    {
        // Each of the three offers draws a name and a postfix uniformly, then one or two effects
        // by weight.
        var migrateNames = DataGenerateManager<MigrateNameDataGenerate>.GetAllDataList();
        var migrateNamePostfixs = DataGenerateManager<MigrateNamePostfixDataGenerate>.GetAllDataList();
        var migrateEffects = DataGenerateManager<MigrateEffectDataGenerate>.GetAllDataList();
        float allMigrateEffectWeight = 0.0f;
        // 计算总权重
        for (int i = 0; i < migrateEffects.Count; i++)
        {
            allMigrateEffectWeight += migrateEffects[i].m_Weight;
        }

        migrateData.migrateInfos_Move.Clear();
        for (int i = 0; i < c_MoveCount; i++)
        {
            var nameIndex = UnityEngine.Random.Range(0, migrateNames.Count);
            var namePostfixIndex = UnityEngine.Random.Range(0, migrateNamePostfixs.Count);

            var migrateName = migrateNames[nameIndex].m_key;
            var migrateNamePostfix = migrateNamePostfixs[namePostfixIndex].m_key;


            MigrateInfo migrateInfo = new MigrateInfo(MigrateType.Move, migrateName, migrateNamePostfix);
            // 最多有c_maxMoveEffect个effect
            for (int j = 0; j < c_maxMoveEffectNum; j++)
            {
                migrateInfo.effectKey.Add(GetMoveEffect(allMigrateEffectWeight, migrateEffects));

                if (IsPase(c_moveEffectRatio))
                {
                    break;
                }
            }

            migrateData.migrateInfos_Move.Add(migrateInfo);
        }

        // RefreshWindow writes the record as well, then the explicit write follows.
        RefreshWindow();
        WriteMigrateInfo();
    }

    public void RandomSpaceList()
    {
        var migrateNames = DataGenerateManager<SpaceMigrationNameDataGenerate>.GetAllDataList();
        var migrateEffects = DataGenerateManager<SpaceMigrationEffectDataGenerate>.GetAllDataList();

        float maxWeight = 0.0f;
        // 计算总权重
        for (int i = 0; i < migrateEffects.Count; i++)
        {
            maxWeight += migrateEffects[i].m_Weight;
        }

        var livables = DataGenerateManager<LivableDataGenerate>.GetAllDataList();
        float maxWeightLivable = 0.0f;
        for (int i = 0; i < livables.Count; i++)
        {
            maxWeightLivable += livables[i].m_Weight;
        }

        migrateData.migrateInfos_Space.Clear();
        for (int i = 0; i < c_SpaceCOunt; i++)
        {
            //使用累加概率 选择星际移民
            var effectWeight = UnityEngine.Random.Range(0.0f, maxWeight);

            var nameIndex = UnityEngine.Random.Range(0, migrateNames.Count);

            float curWeight = 0;
            for (int j = 0; j < migrateEffects.Count; j++)
            {
                curWeight += migrateEffects[j].m_Weight;
                // If every weight is zero the roll is 0 and no sum exceeds it, so no offer is
                // added for this pass and the list can end up shorter than three.
                if (curWeight > effectWeight)
                {
                    //不使用累加选择星球
                    var namePostfix = GetRandomLetter() + c_spaceNameAdd + GetRandomNum();
                    var migrateName = migrateNames[nameIndex].m_key;

                    var migrateInfo = new MigrateInfo(MigrateType.Space, migrateName, namePostfix);

                    migrateInfo.effectKey.Add(migrateEffects[j].m_key);
                    migrateData.migrateInfos_Space.Add(migrateInfo);

                    // The livable roll uses the int overload, so the total weight is truncated and
                    // the upper bound is exclusive. Livable weights 2.5 and 2.5 give a total of 5
                    // and rolls 0–4, so the first row takes 0–2 and the second takes 3–4.
                    var randomLivable = UnityEngine.Random.Range(0, (int) maxWeightLivable);
                    float livableCurWeight = 0;
                    for (int k = 0; k < livables.Count; k++)
                    {
                        livableCurWeight += livables[k].m_Weight;
                        if (livableCurWeight > randomLivable)
                        {
                            migrateInfo.livableKey = livables[k].m_key;
                            break;
                        }
                    }

                    break;
                }
            }
        }

        RefreshWindow();
        WriteMigrateInfo();
    }

    public void RefreshWindow()
    {
        // The window is refreshed only if it is currently open. The record is saved regardless.
        var window = UIManager.GetUI<MigrateWindow>();
        if (window != null)
        {
            window.RefreshItems();
        }

        WriteMigrateInfo();
    }

    /// <summary>
    /// 去往星球
    /// </summary>
    /// <param name="migrateInfo"> 迁移 </param>
    public void GoMove(MigrateInfo migrateInfo)
    {
        // Analytics payload with one entry per effect key, effectKey0, effectKey1 and so on.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("name", migrateInfo.nameKey);
        dic.Add("index", migrateInfo.nameKey);
        for (int i = 0; i < migrateInfo.effectKey.Count; i++)
        {
            dic.Add($"effectKey{i}", migrateInfo.effectKey[i]);
        }

        SDKManager.Log("Game_Migrate", dic);
        // The reset runs before population is set. The migrated-planet count is unchanged by a
        // Move, so the population uses the same base output as before.
        PublicClear();
        PlayerInfoManager.Instance.PlayerInfo.population =
            PlayerInfo.afterMigrationPopulation * GetBaseOutput();

        // Current rare metals are credited to the useful pool, then the same amount is subtracted,
        // which moves the whole balance across.
        PlayerInfoManager.Instance.ChangeRareMetalsUseful(PlayerInfoManager.Instance.PlayerInfo.rareMetals);
        PlayerInfoManager.Instance.ChangeRareMetals(-PlayerInfoManager.Instance.PlayerInfo.rareMetals);

        // Effects are applied after the reset so they land on the cleared state.
        GetAward(migrateInfo);
        AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.Migrate,
            new string[] { migrateInfo.name });
        // The used offer is replaced by a fresh roll of all three Move offers.
        RandomMoveList();
        WriteMigrateInfo();
    }

    /// <summary>
    /// 去往星球
    /// </summary>
    /// <param name="migrateInfo"> 迁移 </param>
    public void GoSpace(MigrateInfo migrateInfo)
    {
        SkillManager.Instance.ClearAllSkill();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("name", migrateInfo.nameKey);
        dic.Add("index", migrateInfo.nameKey);
        for (int i = 0; i < migrateInfo.effectKey.Count; i++)
        {
            dic.Add($"effectKey{i}", migrateInfo.effectKey[i]);
        }

        dic.Add("livableKey", migrateInfo.livableKey);

        SDKManager.Log("Game_SpaceMigrate", dic);

        // The count is raised before the new record is built, so the copy below and later
        // GetBaseOutput calls use the new count.
        PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum++;


        // A fresh PlayerInfo keeps only the fields copied below. Everything else starts from its
        // defaults, which resets the player.
        var playerInfo = new PlayerInfo();


        playerInfo.lookedOutlineAD = PlayerInfoManager.Instance.PlayerInfo.lookedOutlineAD;
        playerInfo.startTime = PlayerInfoManager.Instance.PlayerInfo.startTime;

        playerInfo.diamond = PlayerInfoManager.Instance.GetDiamond();

        playerInfo.rareMetalsUseful = PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful;

        // Unspent rare metals carry over into the useful pool and the spendable balance starts at
        // zero, the same transfer GoMove performs.
        playerInfo.rareMetalsUseful += PlayerInfoManager.Instance.PlayerInfo.rareMetals;
        playerInfo.rareMetals = 0;

        playerInfo.population = PlayerInfoManager.Instance.PlayerInfo.population;

        playerInfo.migrantPlanetsNum = PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum;

        // The chosen livable row sets the new migrant cost. This needs livableKey to be set, which
        // RandomSpaceList does.
        playerInfo.migrantCost = DataGenerateManager<LivableDataGenerate>.GetData(migrateInfo.livableKey).m_LevelCost;
        // Reads the outgoing record's migrantCost before the swap and scales the fresh record's
        // starting migrantSpaceCost by it.
        playerInfo.migrantSpaceCost *= PlayerInfoManager.Instance.PlayerInfo.migrantCost;

        playerInfo.buildingOutPutByGreatCat = PlayerInfoManager.Instance.PlayerInfo.buildingOutPutByGreatCat;
        playerInfo.flotageOutputByGreatPeople = PlayerInfoManager.Instance.PlayerInfo.flotageOutputByGreatPeople;
        playerInfo.miaoMiaoPupuByGreatCat = PlayerInfoManager.Instance.PlayerInfo.miaoMiaoPupuByGreatCat;
        playerInfo.phy = PlayerInfoManager.Instance.PlayerInfo.phy;

        playerInfo.increaseAllProduction = PlayerInfoManager.Instance.PlayerInfo.increaseAllProduction;

        // The list is copied so the new record does not share it with the discarded one.
        playerInfo.rewardByReadBuildingDescription = new List<string>(PlayerInfoManager.Instance.PlayerInfo.rewardByReadBuildingDescription);

        PlayerInfoManager.Instance.PlayerInfo = playerInfo;

        // Announces the zeroed rare-metal balance to listeners. PublicClear then clears the newly
        // installed record.
        RareMetalChangeEvent.Dispatch(0);
        PublicClear();

        GetAward(migrateInfo);

        // Sends the replaced player state before the achievement check and the reroll.
        LocalRecordController.SendPlayerState();
        AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.SpaceMigration,
            new string[] { migrateInfo.name });
        RandomSpaceList();
        WriteMigrateInfo();
    }

    /// <summary>
    /// Shared reset for both migration types. It operates on whatever PlayerInfo is current at call
    /// time, so GoSpace calls it after swapping in the new record.
    /// </summary>
    private void PublicClear()
    {
        SkillManager.Instance.ClearAllSkill();
        PlayerInfoManager.Instance.PlayerInfo.flotageBuffAdd.Clear();
        PlayerInfoManager.Instance.PlayerInfo.buildingEffects.Clear();
        PlayerInfoManager.Instance.PlayerInfo.buildingInfos.Clear();
        // The miaoMiaoPupu value restarts at 15.
        PlayerInfoManager.Instance.PlayerInfo.miaoMiaoPupu = new BigNumber(15);
        BuildingInfoManager.Instance.ClearBuildingPrices();

        DevelopTreeManager2.allItemCost.Clear();
        EraManager.Instance.ClearEra();
        DevelopTreeManager2.Clear();
        // Production speed is recomputed after buildings, era and tree are cleared, so it reflects
        // the emptied state.
        PlayerInfoManager.Instance.ReCalculateAddSpeed();
        MainWindow mainWindow = UIManager.GetUI<MainWindow>();
        if (mainWindow != null)
        {
            mainWindow.UpdateSpaceBtn(true);
        }

        BuildingWindow buildingWindow = UIManager.GetUI<BuildingWindow>();
        if (buildingWindow)
        {
            buildingWindow.ClearAllItems();
        }
    }

    void GetAward(MigrateInfo migrateInfo)
    {
        var effectnameKeys = migrateInfo.effectKey;
        for (int i = 0; i < effectnameKeys.Count; i++)
        {
            EffectEnum effect;
            string effectNumber = "";
            string effectParameter = "";
            // Effect keys resolve against the table matching the offer type, so keys from one list
            // are not looked up in the other table.
            if (migrateInfo.migrateType == MigrateType.Move)
            {
                var migrateEffect = DataGenerateManager<MigrateEffectDataGenerate>.GetData(migrateInfo.effectKey[i]);
                effect = migrateEffect.m_Effect;
                effectNumber = migrateEffect.m_EffectNumber;
                effectParameter = migrateEffect.m_EffectParameter;
            }
            else
            {
                var migrateEffect =
                    DataGenerateManager<SpaceMigrationEffectDataGenerate>.GetData(migrateInfo.effectKey[i]);
                effect = migrateEffect.m_Effect;
                effectNumber = migrateEffect.m_EffectNumber;
                effectParameter = migrateEffect.m_EffectParameter;
            }

            EffectAddManager.AddEffect(effect, effectNumber, effectParameter);
        }
    }

    private string GetRandomNum()
    {
        // The int overload excludes the upper bound, giving 1 to 9.
        return UnityEngine.Random.Range(1, 10).ToString();
    }

    private string GetRandomLetter()
    {
        // Reads the letter pool from localization. If the entry is missing or empty, the letter
        // part is empty and the postfix starts with "-".
        string upperCaseWord = LanguageManager.GetContentByKey("UI/MigrateWindow/NameRandomString");
        if (!string.IsNullOrEmpty(upperCaseWord))
        {
            int letterIndex = UnityEngine.Random.Range(0, upperCaseWord.Length);
            return upperCaseWord.Substring(letterIndex, 1);
        }

        return "";
    }

    private string GetMoveEffect(float allEffectWeight, List<MigrateEffectDataGenerate> allMigrateEffect)
    {
        // Same cumulative-weight pick as the Space effects. If the total weight is zero, nothing
        // exceeds the roll and null is added as an effect key.
        var effectWeight = UnityEngine.Random.Range(0.0f, allEffectWeight);
        float curWeight = 0;
        for (int i = 0; i < allMigrateEffect.Count; i++)
        {
            curWeight += allMigrateEffect[i].m_Weight;
            if (curWeight > effectWeight)
            {
                return allMigrateEffect[i].m_key;
            }
        }

        return null;
    }

    private bool IsPase(float value)
    {
        float max = 1000f;
        // Draws in the range 0 to 1000 and compares against value × 1000. A value of 0.5 passes
        // when the roll is below 500, about half the time.
        if (UnityEngine.Random.Range(0, max) < max * value)
        {
            return true;
        }

        return false;
    }
}


#region 数据结构
//迁移数据
[Serializable]
public class MigrateData
{
    //刷新移民的时间(备注:防止倒流中上线刷新数据)
    public long refreshMoveDay = 0;

    //刷新空间站的时间(备注:防止倒流中上线刷新数据)
    public long refreshSpaceDay = 0;

    //有什么移民星球
    public List<MigrateInfo> migrateInfos_Move = new List<MigrateInfo>();

    //有什么空间站
    public List<MigrateInfo> migrateInfos_Space = new List<MigrateInfo>();
}

//迁移信息
[Serializable]
public class MigrateInfo
{
    public MigrateType migrateType;
    /// <summary>
    /// nameKey is a name-table key. For Move offers nameKey2 is a postfix-table key, and for Space
    /// offers it is the generated postfix text itself.
    /// </summary>
    public string nameKey;
    public string nameKey2;
    public string name;
    /// <summary>
    /// Set only for Space offers, by the livable draw.
    /// </summary>
    public string livableKey;
    public List<string> effectKey = new List<string>();

    public MigrateInfo() { }

    public MigrateInfo(MigrateType migrateType,string nameKey,string nameKey2)
    {
        this.migrateType = migrateType;
        this.nameKey = nameKey;
        this.nameKey2 = nameKey2;

        // The display name is fixed at construction from localized text, so it does not follow a
        // later language change.
        if (migrateType == MigrateType.Move)//星球
        {
            name = LanguageManager.GetContentByKey(DataGenerateManager<MigrateNameDataGenerate>.GetData(nameKey).m_Name);
            name += LanguageManager.GetContentByKey(DataGenerateManager<MigrateNamePostfixDataGenerate>.GetData(nameKey2).m_Name);
        }
        else//空间站
        {
            name = LanguageManager.GetContentByKey(DataGenerateManager<SpaceMigrationNameDataGenerate>.GetData(nameKey).m_Name);
            name += nameKey2;
        }
    }
}
#endregion
