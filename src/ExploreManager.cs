using System.Collections.Generic;
using FrameWork.SDKManager;
using UnityEngine;

/// <summary>
/// Galaxy expeditions: runs their time (online every frame, offline in one step), writes a log
/// entry at each node time of the galaxy, and pays the summed log when the expedition is collected.
/// The first log entry is written when the expedition sets out, so nowIndex is the position of the
/// newest entry and seeIndex the position of the newest one the player has read.
/// </summary>
public class ExploreManager
{
    private const string c_recordName = "AllGalaxyInfo";

    private static ExploreManager instance;

    public static ExploreManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ExploreManager();
            }
            return instance;
        }
    }

    private AllGalaxyInfo allGalaxyInfo = new AllGalaxyInfo();
    private bool isInit;
    private float saveTimer;

    public void Init()
    {
        allGalaxyInfo = Player.recordManager.GetRecord<AllGalaxyInfo>(c_recordName, c_recordName, null);
        if (allGalaxyInfo == null)
        {
            allGalaxyInfo = new AllGalaxyInfo();
        }
        if (!isInit)
        {
            isInit = true;
            ApplicationManager.s_OnApplicationUpdate += OnUpdate;
        }
    }

    public void WriteInfo()
    {
        Player.recordManager.SaveRecord(c_recordName, c_recordName, allGalaxyInfo, true);
    }

    public GalaxyInfo GetGalaxyInfo(string key)
    {
        GalaxyInfo info = allGalaxyInfo.galaxyInfoList.Find(x => x.key == key);
        if (info == null)
        {
            info = new GalaxyInfo(key);
            allGalaxyInfo.galaxyInfoList.Add(info);
        }
        return info;
    }

    private void OnUpdate()
    {
        bool running = false;
        for (int i = 0; i < allGalaxyInfo.galaxyInfoList.Count; i++)
        {
            running |= PassTime(allGalaxyInfo.galaxyInfoList[i], Time.deltaTime);
        }
        // The remaining times are saved once a second, not every frame.
        saveTimer += Time.deltaTime;
        if (running && saveTimer >= 1)
        {
            saveTimer = 0;
            Player.recordManager.SaveRecord(c_recordName, c_recordName, allGalaxyInfo);
        }
    }

    /// <summary>
    /// Time away from the game counts for every expedition under way.
    /// </summary>
    public void OfflineTime(int seconds)
    {
        if (seconds <= 0)
        {
            return;
        }
        for (int i = 0; i < allGalaxyInfo.galaxyInfoList.Count; i++)
        {
            PassTime(allGalaxyInfo.galaxyInfoList[i], seconds);
        }
        WriteInfo();
    }

    private bool PassTime(GalaxyInfo galaxyInfo, float time)
    {
        if (galaxyInfo.exploreStatus != ExploreStatus.Exploring && galaxyInfo.exploreStatus != ExploreStatus.Reorganize)
        {
            return false;
        }
        ExploreStatus oldStatus = galaxyInfo.exploreStatus;
        galaxyInfo.ChangeTime(time);

        bool addLog = false;
        if (oldStatus == ExploreStatus.Exploring)
        {
            int[] nodes = galaxyInfo.Data.m_Node;
            // One entry is already the departure, so the entry count less one is the nodes passed.
            while (nodes != null && galaxyInfo.exploreRewards.Count - 1 < nodes.Length
                && nodes[galaxyInfo.exploreRewards.Count - 1] <= galaxyInfo.exploreTime)
            {
                // Income, Damage or Process; Stop is only written by StopExplore.
                AddLog(galaxyInfo, (ExploreEventType)Random.Range(0, 3), nodes[galaxyInfo.exploreRewards.Count - 1]);
                addLog = true;
            }
        }
        if (addLog || oldStatus != galaxyInfo.exploreStatus)
        {
            WriteInfo();
            ExploreChangeEvent.Dispatch(galaxyInfo.key, false);
        }
        return true;
    }

    private void AddLog(GalaxyInfo galaxyInfo, ExploreEventType eventType, int time)
    {
        ExploreReward reward = new ExploreReward();
        reward.rewardData = galaxyInfo.GetRandomReward(ref eventType);
        reward.index = galaxyInfo.exploreRewards.Count + 1;
        reward.time = time;
        List<ExploreLogDataGenerate> logs = DataGenerateManager<ExploreLogDataGenerate>.GetAllDataListByMatch(x => x.m_BelongTo == galaxyInfo.key && x.m_ExploreEventType == eventType);
        reward.eventKey = logs[Random.Range(0, logs.Count)].m_key;
        galaxyInfo.exploreRewards.Add(reward);
        galaxyInfo.nowIndex = galaxyInfo.exploreRewards.Count - 1;
    }

    public void StartExplore(GalaxyInfo galaxyInfo)
    {
        galaxyInfo.exploreRewards.Clear();
        galaxyInfo.seeIndex = 0;
        galaxyInfo.nowIndex = 0;
        galaxyInfo.exploreTime = 0;
        galaxyInfo.residueExploreTime = galaxyInfo.Data.m_Time;
        AddLog(galaxyInfo, ExploreEventType.Process, 0);
        galaxyInfo.ChangeStatus(ExploreStatus.Exploring);
        WriteInfo();

        Dictionary<string, string> mapArgs = new Dictionary<string, string>();
        mapArgs.Add("galaxy", galaxyInfo.key);
        SDKManager.Log("ExploreStart", mapArgs);
    }

    /// <summary>
    /// A recalled expedition brings nothing home and the crew reorganizes for the galaxy's Decline
    /// seconds before it can set out again.
    /// </summary>
    public void StopExplore(GalaxyInfo galaxyInfo)
    {
        AddLog(galaxyInfo, ExploreEventType.Stop, (int)galaxyInfo.exploreTime);
        galaxyInfo.residueExploreTime = galaxyInfo.Data.m_Decline;
        galaxyInfo.ChangeStatus(ExploreStatus.Reorganize);
        WriteInfo();

        Dictionary<string, string> mapArgs = new Dictionary<string, string>();
        mapArgs.Add("galaxy", galaxyInfo.key);
        SDKManager.Log("ExploreStop", mapArgs);
    }

    public void GetExploreReward(GalaxyInfo galaxyInfo)
    {
        List<ExploreRewardData> rewards = GetEndReward(galaxyInfo);
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].Compare("0") == CompareType.More)
            {
                EffectAddManager.AddEffect(GetRewardType(rewards[i].rewardType), rewards[i].number, "Explore");
            }
        }
        galaxyInfo.ChangeStatus(ExploreStatus.CanExplore);
        WriteInfo();
    }

    /// <summary>
    /// Sum of the log per reward type, in the order the types first appear. With isAll every reward
    /// type of the galaxy is listed, the ones not yet in the log as "0".
    /// </summary>
    public List<ExploreRewardData> GetEndReward(GalaxyInfo galaxyInfo, bool isAll = false)
    {
        List<ExploreRewardData> sums = new List<ExploreRewardData>();
        if (isAll && galaxyInfo.Data.m_Reward != null)
        {
            for (int i = 0; i < galaxyInfo.Data.m_Reward.Length; i++)
            {
                ExploreRewardData data = new ExploreRewardData();
                data.rewardType = galaxyInfo.Data.m_Reward[i];
                data.reason = "Explore";
                sums.Add(data);
            }
        }
        for (int i = 0; i < galaxyInfo.exploreRewards.Count; i++)
        {
            ExploreRewardData rewardData = galaxyInfo.exploreRewards[i].rewardData;
            ExploreRewardData sum = sums.Find(x => x.rewardType == rewardData.rewardType);
            if (sum == null)
            {
                sum = new ExploreRewardData(rewardData);
                sums.Add(sum);
                continue;
            }
            if (sum.rewardType == EffectEnum.IncreasePopulation.ToString())
            {
                sum.number = (new BigNumber(sum.number) + new BigNumber(rewardData.number)).ToScientificString();
            }
            else
            {
                sum.number = (int.Parse(sum.number) + int.Parse(rewardData.number)).ToString();
            }
        }
        return sums;
    }

    public bool CanGetTheReward(GalaxyInfo galaxyInfo, ExploreReward reward)
    {
        return galaxyInfo.CanGetTheRewardType(reward.rewardData.rewardType);
    }

    public static EffectEnum GetRewardType(string rewardType)
    {
        return (EffectEnum)System.Enum.Parse(typeof(EffectEnum), rewardType);
    }
}
