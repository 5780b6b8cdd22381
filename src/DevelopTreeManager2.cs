/*
 * Init reads both record files, then builds one item list per tree from the data tables, reusing
 * the saved object for any researched key so that a level change on an item is also a change to
 * its record. All state is static and shared: allItems feeds the UI queries, records and
 * achievementRecords are written back whole after each change, and allItemCost caches per-level
 * prices. LevelUp charges population, raises the level, saves, applies the row's effect and
 * civilization points, then raises OnLevelUp. Clear deletes the level file and rebuilds the items
 * from empty records.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Culture, Science and Economy research trees: their items in table order, the levels bought
/// with population, and two records. The level record is dropped by Clear (a new planet); the
/// record of read-description rewards is kept.
/// </summary>
public class DevelopTreeManager2
{
    /// <summary>
    /// Raised by LevelUp after the level is saved and the effects applied, with the row's era and
    /// the item.
    /// </summary>
    public static CallBack<Era, DevelopTreeItemLevelUpData2> OnLevelUp;

    /// <summary>
    /// Raised by AddToRecord only after the achievement file has been written.
    /// </summary>
    public static CallBack<DevelopTreeItemLevelUpData2> OnRewardByReadDescription;

    /// <summary>
    /// Cost of one level, by "recordKey_level". It holds the migration base cost, so it is cleared
    /// when that changes.
    /// </summary>
    public static Dictionary<string, BigNumber> allItemCost = new Dictionary<string, BigNumber>();

    /// <summary>
    /// Both files store their list of items under the same Key entry, and ReadRecord turns either
    /// one back into a dictionary by record key.
    /// </summary>
    private const string RecordFileName = "DevelopTreeRecord";
    private const string AchievementRecordFileName = "DevelopTreeAchievementRecord";
    private const string Key = "key";

    /// <summary>
    /// None is left out, so loops over the trees touch only the three tables.
    /// </summary>
    private static readonly DevelopTreeType[] treeTypes = { DevelopTreeType.Culture, DevelopTreeType.Science, DevelopTreeType.Economy };

    /// <summary>
    /// Saved levels by record key. For researched keys it holds the same objects as allItems, which
    /// is why LevelUp changes both at once.
    /// </summary>
    private static Dictionary<string, DevelopTreeItemLevelUpData2> records = new Dictionary<string, DevelopTreeItemLevelUpData2>();

    /// <summary>
    /// Claimed read-description rewards by record key; only AddToRecord adds to it, and Clear
    /// leaves it as it is.
    /// </summary>
    private static Dictionary<string, DevelopTreeItemLevelUpData2> achievementRecords = new Dictionary<string, DevelopTreeItemLevelUpData2>();

    /// <summary>
    /// One list per tree in table order; an item's position in its list is the index GetLevelCost
    /// passes for the migration base cost.
    /// </summary>
    private static Dictionary<DevelopTreeType, List<DevelopTreeItemLevelUpData2>> allItems = new Dictionary<DevelopTreeType, List<DevelopTreeItemLevelUpData2>>();

    /// <summary>
    /// The columns the three tree tables share.
    /// </summary>
    private class ItemRow
    {
        /// <summary>
        /// Base price as a string; GetLevelCost parses it with BigNumber.
        /// </summary>
        public string Cost;
        public string Name;
        public string Description;
        public Era Era;
        public EffectEnum Effect;
        public string EffectNumber;
        public string EffectParameter;
        /// <summary>
        /// Growth factor per level: level n costs Cost times LevelUpCost to the power n.
        /// </summary>
        public float LevelUpCost;
        /// <summary>
        /// LevelUp stops at this level, so a row with 0 never levels.
        /// </summary>
        public int MaxLevel;
        public string Image;
        public int CivilizationPoint;
    }

    public static void Init()
    {
        // Records must be read before CreateItems, which reuses their objects for researched keys.
        records = ReadRecord(RecordFileName);
        achievementRecords = ReadRecord(AchievementRecordFileName);
        CreateItems();
    }

    /// <summary>
    /// Drops every level (a new planet). The read-description rewards stay claimed.
    /// </summary>
    public static void Clear()
    {
        // Emptying records first makes CreateItems build fresh Level 0 objects. The cost cache is
        // dropped and the level file deleted, while achievementRecords is kept.
        records.Clear();
        allItemCost.Clear();
        Player.recordManager.DeleteRecord(RecordFileName);
        CreateItems();
    }

    public static string GetRecordKey(DevelopTreeType type, string key)
    {
        // The enum name is joined to the key, e.g. Science and "k1" give "Science_k1". This is the
        // key of both records and the prefix of cost cache keys.
        return type + "_" + key;
    }

    public static TableEnum DevelopTreeType2TableEnum(DevelopTreeType type)
    {
        switch (type)
        {
            case DevelopTreeType.Culture:
                return TableEnum.CultureData;
            case DevelopTreeType.Science:
                return TableEnum.ScienceData;
            case DevelopTreeType.Economy:
                return TableEnum.EconomyData;
        }
        // None and any other value map to TableEnum.None.
        return TableEnum.None;
    }

    /// <summary>
    /// The items of one tree grouped by era, in table order, with IsLock set for eras not reached.
    /// </summary>
    public static Dictionary<Era, List<DevelopTreeItemLevelUpData2>> GetDevelopTreeItemByType(DevelopTreeType type)
    {
        Dictionary<Era, List<DevelopTreeItemLevelUpData2>> ret = new Dictionary<Era, List<DevelopTreeItemLevelUpData2>>();
        // For None, or before CreateItems has run, there is no list, so the result is empty.
        if (!allItems.ContainsKey(type))
        {
            return ret;
        }
        foreach (DevelopTreeItemLevelUpData2 item in allItems[type])
        {
            Era era = GetRow(item).Era;
            // Each call refreshes IsLock on the shared item objects, which
            // GetUnlockAndNoLevelUpMaxItems relies on.
            item.IsLock = !EraManager.Instance.NowEraIsReach(era);
            // Eras are added in the order they are first met, and items keep table order within an
            // era.
            if (!ret.ContainsKey(era))
            {
                ret.Add(era, new List<DevelopTreeItemLevelUpData2>());
            }
            ret[era].Add(item);
        }
        return ret;
    }

    /// <summary>
    /// The item of a record key (see GetRecordKey) and its era, or null and Era.None.
    /// </summary>
    public static DevelopTreeItemLevelUpData2 GetDevelopTreeItemLevelUpData(string recordKey, out Era era)
    {
        // A linear search across all trees; the first item whose record key matches wins.
        foreach (List<DevelopTreeItemLevelUpData2> list in allItems.Values)
        {
            foreach (DevelopTreeItemLevelUpData2 item in list)
            {
                if (item.GetRecordKey() == recordKey)
                {
                    era = GetRow(item).Era;
                    return item;
                }
            }
        }
        era = Era.None;
        return null;
    }

    /// <summary>
    /// The researched state of an item, or null while it has no level.
    /// </summary>
    public static DevelopTreeItemLevelUpData2 GetRecordItems(DevelopTreeType type, string key)
    {
        DevelopTreeItemLevelUpData2 item;
        // A record with Level 0 counts as not researched and gives null.
        if (records.TryGetValue(GetRecordKey(type, key), out item) && item.Level > 0)
        {
            return item;
        }
        return null;
    }

    /// <summary>
    /// The saved item holding the read-description reward, or null before it is claimed.
    /// </summary>
    public static DevelopTreeItemLevelUpData2 GetRecordAchievementDatas(string recordKey)
    {
        DevelopTreeItemLevelUpData2 item;
        // On a miss TryGetValue leaves item null, and that null is the result.
        achievementRecords.TryGetValue(recordKey, out item);
        return item;
    }

    public static void AddToRecord(DevelopTreeItemLevelUpData2 item)
    {
        // A second claim for the same key replaces the stored object instead of adding one. The
        // whole dictionary is then written before the event is raised.
        achievementRecords[item.GetRecordKey()] = item;
        Player.recordManager.SaveRecord(AchievementRecordFileName, Key, new List<DevelopTreeItemLevelUpData2>(achievementRecords.Values));
        if (OnRewardByReadDescription != null)
        {
            OnRewardByReadDescription(item);
        }
    }

    /// <summary>
    /// Not researched yet: shown grey in the research collection.
    /// </summary>
    public static bool IsShowGrayUI(DevelopTreeItemLevelUpData2 item)
    {
        return item.Level <= 0;
    }

    public static void GetDatasByDevelopTree(DevelopTreeItemLevelUpData2 item, out string icon, out string effectDescription, out string name, out string description, out int maxLevel, out Color nameColor, out int civilizationPoint)
    {
        ItemRow row = GetRow(item);
        icon = row.Image;
        // Name and description are language keys resolved here; the effect text also receives the
        // item key.
        effectDescription = EffectAddManager.GetEffectDescription(row.Effect, row.EffectNumber, row.EffectParameter, item.Key);
        name = LanguageManager.GetContentByKey(row.Name);
        description = LanguageManager.GetContentByKey(row.Description);
        maxLevel = row.MaxLevel;
        civilizationPoint = row.CivilizationPoint;
        // The name colour depends only on the tree; None gets white.
        switch (item.DevelopTreeType)
        {
            case DevelopTreeType.Culture:
                nameColor = new Color(0.89f, 0.45f, 0.33f);
                break;
            case DevelopTreeType.Science:
                nameColor = new Color(0.29f, 0.56f, 0.85f);
                break;
            case DevelopTreeType.Economy:
                nameColor = new Color(0.89f, 0.7f, 0.2f);
                break;
            default:
                nameColor = Color.white;
                break;
        }
    }

    /// <summary>
    /// Population cost of the next `levels` levels: Cost * LevelUpCost^level for each level, times
    /// the migration base cost.
    /// </summary>
    public static BigNumber GetAllItemCost(DevelopTreeItemLevelUpData2 item, int levels)
    {
        BigNumber cost = new BigNumber(0);
        // Sums from the current level to levels later. For example, at Level 2 with levels 2, Cost
        // "100" and LevelUpCost 1.5, the levels 2 and 3 cost 225 and 337.5, each multiplied by the
        // base cost. Zero or negative levels give 0.
        for (int level = item.Level; level < item.Level + levels; level++)
        {
            cost += GetLevelCost(item, level);
        }
        // LevelUp both compares this IntegerNumber with population and charges it.
        return cost.IntegerNumber;
    }

    /// <summary>
    /// Pays one level (unless payCost is false, a free reward), raises the level, applies the
    /// item's effect and civilization points, saves and raises OnLevelUp. Nothing happens at max
    /// level or when the population is short.
    /// </summary>
    public static void LevelUp(DevelopTreeItemLevelUpData2 item, bool payCost = true)
    {
        ItemRow row = GetRow(item);
        // Checked before any payment, so a maxed item costs nothing.
        if (item.Level >= row.MaxLevel)
        {
            return;
        }
        if (payCost)
        {
            // The item is priced before its level rises, because the cost comes from the current
            // level: at Level 0 it is Cost times the base cost.
            BigNumber cost = GetAllItemCost(item, 1);
            // The method returns unless cost <= population, so an exactly equal population still
            // pays.
            if (!(cost <= PlayerInfoManager.Instance.PlayerInfo.population))
            {
                return;
            }
            PlayerInfoManager.Instance.ChangePopulation(cost * -1);
        }
        // The item is the record object, so raising the level and storing it by key keep the
        // record and the list in step. A first level adds the item to records here.
        item.Level++;
        item.StartTime = TimeManager.Instance.GetNowTime();
        records[item.GetRecordKey()] = item;
        // Saved before the effects and the event run.
        SaveFile();

        // Skipped for EffectEnum.None; zero civilization points are skipped below in the same way.
        if (row.Effect != EffectEnum.None)
        {
            EffectAddManager.AddEffect(row.Effect, row.EffectNumber, row.EffectParameter);
        }
        if (row.CivilizationPoint != 0)
        {
            PlayerInfoManager.Instance.ChangeCivilizationPoint(row.CivilizationPoint);
        }
        if (OnLevelUp != null)
        {
            // Listeners get the era of the item's row, not the current era.
            OnLevelUp(row.Era, item);
        }
    }

    /// <summary>
    /// Any reachable item below max level whose next level the population can pay.
    /// </summary>
    public static bool AnyCanLevelUpItem()
    {
        // Returns at the first affordable item. The list call also refreshes IsLock on every item.
        foreach (DevelopTreeItemLevelUpData2 item in GetUnlockAndNoLevelUpMaxItems())
        {
            // Uses the same price as LevelUp with payCost, so true means such a LevelUp would pass
            // its checks.
            if (GetAllItemCost(item, 1) <= PlayerInfoManager.Instance.PlayerInfo.population)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Items whose era is reached and that are below max level, tree by tree.
    /// </summary>
    public static List<DevelopTreeItemLevelUpData2> GetUnlockAndNoLevelUpMaxItems()
    {
        List<DevelopTreeItemLevelUpData2> ret = new List<DevelopTreeItemLevelUpData2>();
        foreach (DevelopTreeType type in treeTypes)
        {
            foreach (List<DevelopTreeItemLevelUpData2> list in GetDevelopTreeItemByType(type).Values)
            {
                foreach (DevelopTreeItemLevelUpData2 item in list)
                {
                    // IsLock was just set by GetDevelopTreeItemByType during this call.
                    if (!item.IsLock && item.Level < GetRow(item).MaxLevel)
                    {
                        ret.Add(item);
                    }
                }
            }
        }
        return ret;
    }

    private static void SaveFile()
    {
        // Writes every record each time, not only the changed one.
        Player.recordManager.SaveRecord(RecordFileName, Key, new List<DevelopTreeItemLevelUpData2>(records.Values));
    }

    private static Dictionary<string, DevelopTreeItemLevelUpData2> ReadRecord(string fileName)
    {
        Dictionary<string, DevelopTreeItemLevelUpData2> ret = new Dictionary<string, DevelopTreeItemLevelUpData2>();
        // A missing record gives the empty default list; null is still checked.
        List<DevelopTreeItemLevelUpData2> list = Player.recordManager.GetRecord<List<DevelopTreeItemLevelUpData2>>(fileName, Key, new List<DevelopTreeItemLevelUpData2>());
        if (list != null)
        {
            foreach (DevelopTreeItemLevelUpData2 item in list)
            {
                // A key that appears twice keeps its last item.
                ret[item.GetRecordKey()] = item;
            }
        }
        return ret;
    }

    /// <summary>
    /// One item per table row; a researched item is its record object, so both show one level.
    /// </summary>
    private static void CreateItems()
    {
        // Items from an earlier build are not reused; only record objects are.
        allItems.Clear();
        foreach (DevelopTreeType type in treeTypes)
        {
            List<DevelopTreeItemLevelUpData2> list = new List<DevelopTreeItemLevelUpData2>();
            foreach (string key in GetKeys(type))
            {
                DevelopTreeItemLevelUpData2 item;
                // A researched key reuses its saved object. Other keys start at Level 0 and
                // StartTime 0.
                if (!records.TryGetValue(GetRecordKey(type, key), out item))
                {
                    item = new DevelopTreeItemLevelUpData2();
                    item.Key = key;
                    item.DevelopTreeType = type;
                }
                list.Add(item);
            }
            allItems.Add(type, list);
        }
    }

    private static List<string> GetKeys(DevelopTreeType type)
    {
        List<string> keys = new List<string>();
        // None gives an empty key list.
        switch (type)
        {
            case DevelopTreeType.Culture:
                foreach (CultureDataGenerate data in DataGenerateManager<CultureDataGenerate>.GetAllDataList()) keys.Add(data.m_key);
                break;
            case DevelopTreeType.Science:
                foreach (ScienceDataGenerate data in DataGenerateManager<ScienceDataGenerate>.GetAllDataList()) keys.Add(data.m_key);
                break;
            case DevelopTreeType.Economy:
                foreach (EconomyDataGenerate data in DataGenerateManager<EconomyDataGenerate>.GetAllDataList()) keys.Add(data.m_key);
                break;
        }
        return keys;
    }

    private static BigNumber GetLevelCost(DevelopTreeItemLevelUpData2 item, int level)
    {
        // For example "Culture_k1_3" is the key for level 3; each level is cached separately.
        string cacheKey = item.GetRecordKey() + "_" + level;
        BigNumber cost;
        if (!allItemCost.TryGetValue(cacheKey, out cost))
        {
            ItemRow row = GetRow(item);
            // The item's position in its tree's table order, or 0 when the tree has no list.
            int index = allItems.ContainsKey(item.DevelopTreeType) ? allItems[item.DevelopTreeType].IndexOf(item) : 0;
            // Cost times LevelUpCost to the power level, then multiplied by the base cost for that
            // index.
            cost = new BigNumber(row.Cost) * new BigNumber(row.LevelUpCost).Power(level);
            cost *= MigrateManager.Instance.GetDevelopTreeBaseCost(index);
            // The price stays cached until allItemCost is cleared.
            allItemCost.Add(cacheKey, cost);
        }
        return cost;
    }

    private static ItemRow GetRow(DevelopTreeItemLevelUpData2 item)
    {
        // A new row is copied from the table row on every call; None leaves default values (Era
        // None, MaxLevel 0).
        ItemRow row = new ItemRow();
        switch (item.DevelopTreeType)
        {
            case DevelopTreeType.Culture:
                {
                    CultureDataGenerate data = DataGenerateManager<CultureDataGenerate>.GetData(item.Key);
                    row.Cost = data.m_Cost; row.Name = data.m_Name; row.Description = data.m_Description; row.Era = data.m_Era;
                    row.Effect = data.m_Effect; row.EffectNumber = data.m_EffectNumber; row.EffectParameter = data.m_EffectParameter;
                    row.LevelUpCost = data.m_LevelUpCost; row.MaxLevel = data.m_MaxLevel; row.Image = data.m_Image; row.CivilizationPoint = data.m_CivilizationPoint;
                    break;
                }
            case DevelopTreeType.Science:
                {
                    ScienceDataGenerate data = DataGenerateManager<ScienceDataGenerate>.GetData(item.Key);
                    row.Cost = data.m_Cost; row.Name = data.m_Name; row.Description = data.m_Description; row.Era = data.m_Era;
                    row.Effect = data.m_Effect; row.EffectNumber = data.m_EffectNumber; row.EffectParameter = data.m_EffectParameter;
                    row.LevelUpCost = data.m_LevelUpCost; row.MaxLevel = data.m_MaxLevel; row.Image = data.m_Image; row.CivilizationPoint = data.m_CivilizationPoint;
                    break;
                }
            case DevelopTreeType.Economy:
                {
                    EconomyDataGenerate data = DataGenerateManager<EconomyDataGenerate>.GetData(item.Key);
                    row.Cost = data.m_Cost; row.Name = data.m_Name; row.Description = data.m_Description; row.Era = data.m_Era;
                    row.Effect = data.m_Effect; row.EffectNumber = data.m_EffectNumber; row.EffectParameter = data.m_EffectParameter;
                    row.LevelUpCost = data.m_LevelUpCost; row.MaxLevel = data.m_MaxLevel; row.Image = data.m_Image; row.CivilizationPoint = data.m_CivilizationPoint;
                    break;
                }
        }
        return row;
    }
}
