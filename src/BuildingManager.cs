/*
 * Holds per-building data. BuildingEffect carries a building key with an efficiency multiplier and
 * a worker capacity. BuildingInfo pairs a key with a count (Num), loads its config row on first
 * use, and reads or sets the description-reward flag through the shared player info list.
 * BuildingProgressInfo records a construction in progress.
 */
using System;
using UnityEngine;

/// <summary>
/// 建筑相关
/// </summary>
public class BuildingEffect
{
    // 建筑唯一key
    public string key;

    // 效率
    public float efficiency = 1.0f;

    // 建筑最大可容纳人数
    public float maxWorker = 1;

    /// <summary>
    /// Only the key is set here; efficiency starts at 1.0 and maxWorker at 1.
    /// </summary>
    public BuildingEffect(string l_key)
    {
        key = l_key;
    }

    /// <summary>
    /// 改变效率
    /// </summary>
    /// <param name="value"></param>
    public void ChangeEfficiencyAdd(float value)
    {
        // The change is additive, not a multiplier: 1.0 plus 0.2 gives 1.2, and a negative value
        // lowers it.
        efficiency += value;
    }
}

public class BuildingInfo
{
    private string key;

    private BuildDataGenerate data;

    private int num;

    public BuildingInfo() { }

    public BuildingInfo(string key, int num)
    {
        Num = num;
        Key = key;
    }

    //获取建筑升级的倒计时
    public int GetLevelUpCostTime()
    {
        // Num is used as an index into the upgrade time array. When Num is at or past the end, for
        // example Num 5 on a five-entry array, -1 is returned instead of a time.
        if (Data.m_LevelUpCostTime.Length > Num)
        {
            return Data.m_LevelUpCostTime[Num];
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 是否已经领取了阅读介绍的奖励
    /// </summary>
    [NotJsonSerialized]
    public bool IsRewardByReadDescription
    {
        get { return PlayerInfoManager.Instance.PlayerInfo.rewardByReadBuildingDescription.Contains(Key); }
        set
        {
            // Setting true adds the key only once, because of the Contains check. Setting false
            // never removes it.
            if (value && !IsRewardByReadDescription)
            {
                PlayerInfoManager.Instance.PlayerInfo.rewardByReadBuildingDescription.Add(Key);
            }
        }
    }

    public int Num
    {
        get
        {
            return num;
        }

        set
        {
            num = value;
        }
    }

    /// <summary>
    /// Stays null until a construction is started and this is assigned.
    /// </summary>
    public BuildingProgressInfo BuildingProgress { get; set; } = null;

    [NotJsonSerialized]
    public BuildDataGenerate Data
    {
        get
        {
            // The row is fetched once from Key and then cached. Setting Key later does not clear
            // data, so the old row is kept after the first read.
            if (data == null)
            {
                // With no key, a warning is logged and null is returned. data stays null, so the
                // next read tries again.
                if (key == null)
                {
                    Debug.LogWarning("Init BuildData is Null!");
                }
                else
                {
                    data = DataGenerateManager<BuildDataGenerate>.GetData(key);
                }
            }
            return data;
        }
    }

    public string Key
    {
        get
        {
            return key;
        }

        set
        {
            key = value;
        }
    }
}

public class BuildingProgressInfo
{
    public DateTime StartBuildTime { get; set; }

    public int SpeedUpTime { get; set; } = 0;

    public bool BuildingFinished { get; set; } = false;
}
