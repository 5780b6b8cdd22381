/*
 * Keeps an intimacy record for each friend, keyed by user ID and stored through
 * Player.recordManager, and turns intimacy points into levels and claimable rewards. Init loads
 * the stored dictionary and enables saving; until then SetSaveDirty and SaveFile do nothing.
 * Changes only set a dirty flag, and the application update hook writes the data on the next tick,
 * once however many changes came before it. InteractingWithFriends adds points and runs
 * CheckLevelUp, which carries surplus points into higher levels and queues each reached level for
 * a reward. Reward later pays one queued level per call. Static events report level-ups, point
 * changes and finished rewards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好友亲密度管理器
/// </summary>
public class FriendIntimacyManager
{
    /// <summary>
    /// Starts empty and is replaced by LoadFile, so lookups made before Init see no records.
    /// </summary>
    private static Dictionary<string, FriendIntimacyData> friendIntimacyDatas = new Dictionary<string, FriendIntimacyData>();

    public static System.Action<FriendIntimacyData> OnIntimacyLevelUp;
    public static System.Action<FriendIntimacyData> OnDegreeOfIntimacyChange;
    public static System.Action<FriendIntimacyData> OnRewardEnd;

    private const string RecordFileName = "FridendIntimacyRecord";
    private const string SaveKey = "SaveKey";

    /// <summary>
    /// Gates saving so that an empty dictionary, present before LoadFile runs, cannot be written
    /// over the stored record.
    /// </summary>
    private static bool isInit = false;
    public static void Init()
    {
        LoadFile();
        isInit = true;
    }

    /// <summary>
    /// Lets several changes in one frame collapse into a single SaveFile call on the next
    /// application update.
    /// </summary>
    private static bool saveDirty = false;

    /// <summary>
    /// Unity calls this automatically when the runtime loads, so the save hook exists before Init;
    /// it does no work until Init has made SetSaveDirty effective.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void AddEvents()
    {
        ApplicationManager.s_OnApplicationUpdate += OnApplicationUpdate;
    }

    public static void SetSaveDirty()
    {
        if (!isInit)
            return;
        saveDirty = true;
        Debug.Log("科技SetSaveDirty");
    }

    private static void OnApplicationUpdate()
    {
        if (saveDirty)
        {
            // The flag is reset before saving, so each tick saves at most once and any later
            // change sets it again.
            saveDirty = false;
            SaveFile();
        }
    }

    private static void SaveFile()
    {
        if (!isInit)
            return;
        Player.recordManager.SaveRecord(RecordFileName, SaveKey, friendIntimacyDatas, true);
    }

    private static void LoadFile()
    {
        // The empty dictionary passed here is the value used when no record has been stored yet.
        friendIntimacyDatas = Player.recordManager.GetRecord(RecordFileName, SaveKey, new Dictionary<string, FriendIntimacyData>());
    }

    /// <summary>
    /// On a miss, first syncs with the current friend list by creating an empty record for every
    /// friend who lacks one, then looks again; an ID that is still absent logs an error and yields
    /// null, so callers must handle null.
    /// </summary>
    public static FriendIntimacyData GetFriendIntimacyData(string userID)
    {
        if (friendIntimacyDatas.ContainsKey(userID))
        {
            return friendIntimacyDatas[userID];
        }

        foreach (FriendInfoData friend in Player.frendsData.myFriends)
        {
            if (!friendIntimacyDatas.ContainsKey(friend.userData.ID))
            {
                AddFriend(friend.userData.ID);
                SetSaveDirty();
            }
        }

        if (friendIntimacyDatas.ContainsKey(userID))
        {
            return friendIntimacyDatas[userID];
        }
        else
        {
            Debug.LogError("GetFriendIntimacyData is null :" + userID);
            return null;
        }
    }

    public static void DeleteFridend(string userID)
    {
        if (friendIntimacyDatas.ContainsKey(userID))
        {
            friendIntimacyDatas.Remove(userID);
            SetSaveDirty();
        }
    }

    /// <summary>
    /// Does nothing for an ID already present, so existing points and levels are never reset; a new
    /// record starts at level 1 with 0 points.
    /// </summary>
    public static void AddFriend(string userID)
    {
        if (!friendIntimacyDatas.ContainsKey(userID))
        {
            FriendIntimacyData friendIntimacyData = new FriendIntimacyData();
            friendIntimacyData.userID = userID;
            friendIntimacyDatas.Add(userID, friendIntimacyData);
            SetSaveDirty();
        }
    }

    /// <summary>
    /// 与好友互动
    /// </summary>
    /// <param name="userID"></param>
    public static void InteractingWithFriends(string userID,int addDegreeOfIntimacy = 1)
    {
        // Unknown IDs are ignored without creating a record. Points are added before CheckLevelUp,
        // so the analytics log and the change event see the values after any level-up, where
        // degreeOfIntimacy is only the remainder within the current level.
        if (friendIntimacyDatas.ContainsKey(userID))
        {
            FriendIntimacyData friendIntimacyData = friendIntimacyDatas[userID];
            friendIntimacyData.degreeOfIntimacy +=addDegreeOfIntimacy;

            CheckLevelUp(friendIntimacyData);

            var dict = new Dictionary<string, string>();
            dict.Add("degreeOfIntimacy", friendIntimacyData.degreeOfIntimacy.ToString());
            dict.Add("levelOfIntimacy", friendIntimacyData.levelOfIntimacy.ToString());
            FrameWork.SDKManager.SDKManager.Log("FriendIntimacy", dict);

            if (OnDegreeOfIntimacyChange != null)
            {
                OnDegreeOfIntimacyChange(friendIntimacyData);
            }
            SetSaveDirty();
        }
    }

    /// <summary>
    /// 好友亲密度检查
    /// </summary>
    /// <param name="friendIntimacyData">Friend intimacy data.</param>
    private static void CheckLevelUp(FriendIntimacyData friendIntimacyData)
    {
        // Walks the level table, whose keys are level numbers as strings, one level per loop. With
        // level 1 needing 10, level 2 needing 15 and 27 points at level 1: 27 >= 10 queues level 1
        // and leaves 17 points at level 2; 17 >= 15 queues level 2 and leaves 2 points at level 3;
        // the loop then stops at the first unmet requirement.
        string key = friendIntimacyData.levelOfIntimacy.ToString();
        while (DataGenerateManager<FriendIntimacyLevelDataGenerate>.GetExistKey(key))
        {
            FriendIntimacyLevelDataGenerate data = DataGenerateManager<FriendIntimacyLevelDataGenerate>.GetData(key);
            string nextKey = (friendIntimacyData.levelOfIntimacy + 1).ToString();
            if (friendIntimacyData.degreeOfIntimacy >= data.m_degreeOfIntimacy)
            {
                // A level is queued only if it is neither queued nor paid yet, so repeated checks
                // at the top level add no duplicates.
                if (!friendIntimacyData.canRewardLevels.Contains(friendIntimacyData.levelOfIntimacy) 
                    && !friendIntimacyData.rewardLevels.Contains(friendIntimacyData.levelOfIntimacy) )
                {
                    friendIntimacyData.canRewardLevels.Add(friendIntimacyData.levelOfIntimacy);
                }

                if (DataGenerateManager<FriendIntimacyLevelDataGenerate>.GetExistKey(nextKey))
                {
                    // The requirement is subtracted, so degreeOfIntimacy counts progress toward
                    // the next level rather than a lifetime total.
                    friendIntimacyData.degreeOfIntimacy =friendIntimacyData.degreeOfIntimacy - data.m_degreeOfIntimacy;

                    friendIntimacyData.levelOfIntimacy = friendIntimacyData.levelOfIntimacy + 1;
                    
                    Debug.Log(" 亲密度等级提升：" + friendIntimacyData.degreeOfIntimacy + " 当前等级:" + friendIntimacyData.levelOfIntimacy);

               
                    if (OnIntimacyLevelUp != null)
                    {
                        OnIntimacyLevelUp(friendIntimacyData);
                    }
                }
                else
                {
                    // At the last level in the table, meeting the requirement queues its reward,
                    // but the points are kept and the level stays the same.
                    break;
                }
            }
            else
            {
                break;
            }
            key = nextKey;
        }

    }

    /// <summary>
    /// Checks levels from the current one down to 1 and ignores queued entries above the current
    /// level or below 1. An unknown ID yields false.
    /// </summary>
    public static bool CanReward(string userID)
    {
        if (friendIntimacyDatas.ContainsKey(userID))
        {
            FriendIntimacyData friendIntimacyData = friendIntimacyDatas[userID];
            for (int i = friendIntimacyData.levelOfIntimacy; i>0; i--)
            {
                if (friendIntimacyData.canRewardLevels.Contains(i))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Pays at most one level per call: the first entry in the table's list order that is queued
    /// and not yet paid. Each table key must parse as an int, or int.Parse throws here.
    /// </summary>
    public static void  Reward(string userID)
    {
        if (!CanReward(userID))
        {
            return;
        }
        List<FriendIntimacyLevelDataGenerate> datas = DataGenerateManager<FriendIntimacyLevelDataGenerate>.GetAllDataList();
        FriendIntimacyData friendIntimacyData = friendIntimacyDatas[userID];
        bool changeData = false;
        foreach (var item in datas)
        {
            int level =int.Parse(item.m_key);
            if (friendIntimacyData.canRewardLevels.Contains(level) && !friendIntimacyData.rewardLevels.Contains(level))
            {
                // The level is moved to the paid list before any effect runs, so if an effect
                // throws, the catch below only logs it and the level is not offered again.
                friendIntimacyData.rewardLevels.Add(level);
                friendIntimacyData.canRewardLevels.Remove(level);
                
                try
                {
                    var dict = new Dictionary<string, string>();
                    EffectEnum effectType = EffectEnum.None;
                    string effectNum = "";
                    
                    if (item.m_Enargy>0)
                    {
                        // Looks up the EffectEnum member by its name; a missing name throws and
                        // falls into the catch.
                        effectType = (EffectEnum)System.Enum.Parse(typeof(EffectEnum), "Enargy");
                        effectNum = item.m_Enargy.ToString();
                        EffectAddManager.AddEffect(effectType, effectNum);
                        dict.Add(effectType.ToString(), effectNum);
                    }                    
	
                    if (item.m_GiveDiamond>0)
                    {
                        effectType = (EffectEnum)System.Enum.Parse(typeof(EffectEnum), "GiveDiamond");
                        effectNum = item.m_GiveDiamond.ToString();
                        // Diamonds are the only grant here that passes "FriendIntimacy" as a third
                        // argument to AddEffect.
                        EffectAddManager.AddEffect(effectType, effectNum, "FriendIntimacy");
                        dict.Add(effectType.ToString(), effectNum);
                    }                    
	
                    if (item.m_RareMetals>0)
                    {
                        effectType = (EffectEnum)System.Enum.Parse(typeof(EffectEnum), "RareMetals");
                        effectNum = item.m_RareMetals.ToString();
                        EffectAddManager.AddEffect(effectType, effectNum);
                        dict.Add(effectType.ToString(), effectNum);
                    }                    
	
                    if (item.m_IncreaseOfflineRevenueTime>0)
                    {
                        effectType = (EffectEnum)System.Enum.Parse(typeof(EffectEnum), "IncreaseOfflineRevenueTime");
                        effectNum = item.m_IncreaseOfflineRevenueTime.ToString();
                        EffectAddManager.AddEffect(effectType, effectNum);
                        dict.Add(effectType.ToString(), effectNum);
                    }

                    // Logs every granted effect and its amount as one analytics event.
                    FrameWork.SDKManager.SDKManager.Log("FriendIntimacyReward", dict);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
                
                changeData = true;
                // Stops after one level, so a caller that wants every queued reward must call
                // Reward again while CanReward is true.
                break;
            }
        }


        if (changeData)
        {
            if (OnRewardEnd != null)
            {
                OnRewardEnd(friendIntimacyData);
            }
        }

        // Runs even when no entry matched, in which case nothing changed but a save is still
        // scheduled.
        SetSaveDirty();
    }
}

/// <summary>
/// 好友亲密度数据
/// </summary>
public class FriendIntimacyData
{
    //全部数据
    public string userID;
    /// <summary>
    /// Progress within the current level; CheckLevelUp subtracts each level's requirement as it is
    /// passed.
    /// </summary>
    public int degreeOfIntimacy = 0;
    /// <summary>
    /// Starts at 1, the lowest level that CanReward checks.
    /// </summary>
    public int levelOfIntimacy = 1;
    /// <summary>
    /// Levels reached but not yet paid out; Reward moves them to rewardLevels.
    /// </summary>
    public List<int> canRewardLevels = new List<int>();
    public List<int> rewardLevels = new List<int>();
}
