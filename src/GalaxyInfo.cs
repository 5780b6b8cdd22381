/*
 * Holds the exploration state of one destination, identified by key: message counters, timers,
 * status and gathered rewards, with its settings read from the GalaxyDataGenerate table.
 * ChangeTime advances the timers while the destination is exploring or reorganizing and changes
 * the status when the remaining time reaches zero. Status changes and timer ticks are both
 * announced through ExploreChangeEvent. GetRandomReward picks one of the destination's reward
 * types and sizes a gain or loss so that the running total taken from ExploreManager stays between
 * the configured minimum and maximum, and it may flip the event type when it clamps. ExploreReward
 * and ExploreRewardData carry the results and keep amounts as strings, so that population can use
 * BigNumber and other types plain ints.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalaxyInfo
{
    public string key;
    public int seeIndex;//看过几条消息
    public int nowIndex;//现在到了第几条消息
    public bool seeDex;//是否看过图鉴
    /// <summary>
    /// Backing field for Data; every read of Data overwrites it with the table row.
    /// </summary>
    GalaxyDataGenerate data;
    public float exploreTime;//已探索时间
    public float residueExploreTime;//剩余探索时间
    public float allExploreTime;//总探索时间

    public List<ExploreReward> exploreRewards = new List<ExploreReward>();
    public ExploreStatus exploreStatus = ExploreStatus.CanExplore;

    public GalaxyInfo()
    {

    }

    public GalaxyInfo(string key)
    {
        this.key = key;
    }

    public GalaxyDataGenerate Data
    {
        get
        {
            // Reloads the row on every read, so a value given through the setter is replaced at
            // the next get.
            data = DataGenerateManager<GalaxyDataGenerate>.GetData(key);
            return data;
        }
        set
        {
            data = value;
        }
    }

    /// <summary>
    /// 是否解锁
    /// </summary>
    /// <returns></returns>
    public bool IsUnlock()
    {
        // Unlocked once the migrant planet count reaches the threshold; with m_Unlock 3, it
        // unlocks at 3 planets.
        return PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum >= Data.m_Unlock;
    }

    /// <summary>
    /// 是否有消息是没看的
    /// </summary>
    /// <returns></returns>
    public bool HaveNews()
    {
        // Counts as unread only while exploring or after success, and only when nowIndex is ahead
        // of seeIndex.
        return (exploreStatus == ExploreStatus.ExploreSuccess || exploreStatus == ExploreStatus.Exploring) && nowIndex> seeIndex;
    }

    /// <summary>
    /// 看过的消息设为index
    /// </summary>
    /// <param name="index"></param>
    public void SeeNews(int index)
    {
        seeIndex = index;
        // Each change is saved at once through ExploreManager.WriteInfo.
        ExploreManager.Instance.WriteInfo();
    }

    public void SeeDex()
    {
        seeDex = true;
        ExploreManager.Instance.WriteInfo();
    }

    public void ChangeStatus(ExploreStatus newStatus)
    {
        exploreStatus = newStatus;
        // Status changes dispatch with false, while plain timer ticks in ChangeTime dispatch with
        // true.
        ExploreChangeEvent.Dispatch(key, false);
    }

    /// <summary>
    ///  改变时间
    /// </summary>
    /// <param name="change">时间</param>
    public void ChangeTime(float change)
    {
        // In test builds or the editor, time runs 1000 times faster, so a 0.5 second step counts
        // as 500 seconds.
        if (FrameWork.SDKManager.SDKManager.GetProperties("IsTest", "false") == "true" || Application.isEditor)
        {
            change = change * 1000;
        }
        switch (exploreStatus)
        {
            case ExploreStatus.Exploring:
                exploreTime = exploreTime + change;
                // Explored time is capped at the configured total, and remaining time is floored
                // at 0; reaching 0 moves the status to ExploreSuccess.
                exploreTime = System.Math.Min(exploreTime, Data.m_Time);
     
                residueExploreTime = residueExploreTime - change;
                residueExploreTime = System.Math.Max(0,residueExploreTime);
                if (residueExploreTime <= 0)
                {
                    ChangeStatus(ExploreStatus.ExploreSuccess);
                }
                else
                {
                    ExploreChangeEvent.Dispatch(key, true);
                }
              
                break;
            // Reorganizing only counts down the remaining time and returns the status to
            // CanExplore at 0; all other statuses ignore ChangeTime.
            case ExploreStatus.Reorganize:
                residueExploreTime = residueExploreTime - change;
                residueExploreTime = System.Math.Max(0, residueExploreTime);
                if (residueExploreTime <= 0)
                {
                    ChangeStatus(ExploreStatus.CanExplore);
                }
                else
                {
                    ExploreChangeEvent.Dispatch(key, true);
                }

                break;
        }
    }

    /// <summary>
    /// 能不能得到这个类型的资源(目的地中得到资源)
    /// </summary>
    /// <param name="rewardType"></param>
    /// <returns></returns>
    public bool CanGetTheRewardType(string rewardType)
    {
        // A destination with no reward array offers no reward type.
        if (Data.m_Reward == null)
        {
            return false;
        }
        for (int i = 0; i < Data.m_Reward.Length; i++)
        {
            if (Data.m_Reward[i] == rewardType)
            {
                return true;
            }
        }
        return false;
    }

    public ExploreRewardData GetRandomReward(ref ExploreEventType exploreEventType)
    {
        ExploreRewardData exploreRewardData = new ExploreRewardData();
        // The same index is used for m_Reward, m_Minimum and m_Maximum, so those three arrays must
        // be parallel.
        int index = Random.Range(0, Data.m_Reward.Length);
        exploreRewardData.rewardType = Data.m_Reward[index];
        if (exploreRewardData.rewardType == EffectEnum.IncreasePopulation.ToString())
        {
            BigNumber residueNum;
            // Population amounts are scaled by the player's popuAddSpeed, so the minimum, the
            // maximum and the random target share one scale.
            BigNumber targetAdd = BigNumberExtend.RandomRange(new BigNumber(Data.m_Minimum[index]), new BigNumber(Data.m_Maximum[index]))* PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed;
            BigNumber minTotal = new BigNumber(Data.m_Minimum[index])* PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed;
            BigNumber maxTotal = new BigNumber(Data.m_Maximum[index])* PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed;
            BigNumber totalNum = new BigNumber(GetRewardNumByType(exploreRewardData.rewardType));
            BigNumber chaju = targetAdd;

            switch (exploreEventType)
            {
                case ExploreEventType.Damage:
                    {
                        chaju = -targetAdd;
                        // A loss that would take the total below the minimum is replaced by
                        // minTotal - totalNum, the change that lands exactly on the minimum; if
                        // that change is positive, the event becomes Income.
                        if (chaju + totalNum < minTotal)
                        {
                            residueNum = minTotal - totalNum;
                            exploreRewardData.number = BigNumberExtend.ToScientificString(residueNum);
                            if (residueNum >0)
                            {
                                exploreEventType = ExploreEventType.Income;
                            }
                        }
                        else
                        {
                            exploreRewardData.number = BigNumberExtend.ToScientificString(chaju);
                        }
                    }
                    break;
                case ExploreEventType.Income:
                    {
                        // A gain that would pass the maximum becomes a loss of the target amount,
                        // or of the whole current total when the target is larger, and the event
                        // becomes Damage.
                        if (chaju + totalNum > maxTotal)//如果超过了探索目的地最大收益
                        {
                            if (chaju <= totalNum)
                            {
                                exploreRewardData.number = BigNumberExtend.ToScientificString(-chaju);
                            }
                            else
                            {
                                exploreRewardData.number = BigNumberExtend.ToScientificString(-totalNum);
                            }

                            exploreEventType = ExploreEventType.Damage;
                        }
                        else
                        {
                            exploreRewardData.number = BigNumberExtend.ToScientificString(targetAdd);
                        }
                    }
                    break;
                case ExploreEventType.Process:
                    {
                        exploreRewardData.number = "0";
                    }
                    break;
                case ExploreEventType.Stop:
                    {
                        exploreRewardData.number = "0";
                    }
                    break;
            }
        }
        else
        {
            //先验证当前的值能获取多少余量 超过后  
            int max = int.Parse(Data.m_Maximum[index]);
            // Random.Range with ints excludes the upper bound, so it is given max + 1; for min 2
            // and max 5 it yields 2 to 5.
            int targetAdd = Random.Range(int.Parse(Data.m_Minimum[index]), max + 1);
            int minTotal = int.Parse(Data.m_Minimum[index]);
            int maxTotal = int.Parse(Data.m_Maximum[index]);
            // The running total is rebuilt from ExploreManager's end rewards on every call.
            int totalNum = int.Parse(GetRewardNumByType(exploreRewardData.rewardType));
            int chaju = targetAdd;
            switch (exploreEventType)
            {
                case ExploreEventType.Damage:
                    {
                        chaju = -targetAdd;
                        // With min 2: a Damage target of 5 at a total of 4 gives -1 < 2, so the
                        // amount is 2 - 4 = -2 and the event stays Damage; at a total of 1 it
                        // gives 1 and becomes Income.
                        if (chaju + totalNum < minTotal)
                        {
                            int residueNum = minTotal - totalNum;
                            exploreRewardData.number = (minTotal - totalNum).ToString();
                            if (residueNum > 0)
                            {
                                exploreEventType = ExploreEventType.Income;
                            }
                        }
                        else
                        {
                            exploreRewardData.number = chaju.ToString();
                        }
                    }
                    break;
                case ExploreEventType.Income:
                    {
                        // With max 10 and a target of 5, a total of 3 gives 8, so the amount is 5;
                        // a total of 7 gives 12, so the amount is -5 and the event becomes Damage.
                        if (chaju + totalNum > maxTotal)//如果超过了探索目的地最大收益
                        {

                            if (chaju <= totalNum)
                            {
                                exploreRewardData.number = (-chaju).ToString();
                            }
                            else
                            {
                                exploreRewardData.number = (-totalNum).ToString();
                            }
                            exploreEventType = ExploreEventType.Damage;
                        }
                        else
                        {
                            exploreRewardData.number = targetAdd.ToString();
                        }
                    }
                    break;
                case ExploreEventType.Process:
                    {
                        exploreRewardData.number = "0";
                    }
                    break;
                case ExploreEventType.Stop:
                    {
                        exploreRewardData.number = "0"; ;
                    }
                    break;
            }
        }

        // The reason is always "Explore", whichever branch ran.
        exploreRewardData.reason = "Explore";
        return exploreRewardData;
    }

    /// <summary>
    /// 根据类型返回奖励的下标(目的地中获得的资源)
    /// </summary>
    /// <param name="rewardType"></param>
    /// <returns></returns>
    public int GetRewardIndex(string rewardType)
    {
        // Reading Data refreshes the data field that the loop compares against. An absent type
        // also returns 0, which cannot be told apart from the first slot.
        for (int i = 0; i < Data.m_Reward.Length; i++)
        {
            if (rewardType == data.m_Reward[i])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据类型返回获取到的数量(目的地中获得的资源)
    /// </summary>
    /// <param name="rewardType"></param>
    /// <returns></returns>
    public string GetRewardNumByType(string rewardType)
    {
        // Returns the gathered amount for that type, or "0" when the end rewards do not contain
        // it.
        List<ExploreRewardData> endReward = ExploreManager.Instance.GetEndReward(this, true);

        for (int i = 0; i < endReward.Count; i++)
        {
            if (endReward[i].rewardType == rewardType)
            {
                return endReward[i].number;
            }
        }
        return "0";
    }


}

public class ExploreReward
{
    public int index;//第几条消息
    public int time;//获取的奖励的数量
    public string eventKey;
    public ExploreRewardData rewardData;
    public EffectEnum GetRewardType()
    {
        // rewardType must name an EffectEnum member, or Enum.Parse throws.
        return (EffectEnum)System.Enum.Parse(typeof(EffectEnum), rewardData.rewardType);
    }
}

public class ExploreRewardData
{
    public string rewardType;
    public string key;

    public string number = "0";
    public string reason;//目的地中返回的事件

    public ExploreRewardData()
    {

    }

    /// <summary>
    /// Copies all four fields, so the new object can be changed without touching the source object.
    /// </summary>
    public ExploreRewardData(ExploreRewardData oldExploreRewardData)
    {
        this.rewardType = oldExploreRewardData.rewardType;
        key = oldExploreRewardData.key;
        number = oldExploreRewardData.number;
        reason = oldExploreRewardData.reason;
    }

    /// <summary>
    /// 对比
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public CompareType Compare(string value)
    {
        // Compares this amount with value: population through BigNumber, other types through
        // int.Parse.
        CompareType compareType = CompareType.Less;
        if (rewardType == EffectEnum.IncreasePopulation.ToString())
        {
            BigNumber num1 = new BigNumber(number);
            BigNumber num2 = new BigNumber(value);
            if (num1 > num2)
            {
                compareType = CompareType.More;
            }
            else if (num1 == num2)
            {
                compareType = CompareType.Equal;
            }
            else
            {
                compareType = CompareType.Less;
            }
        }
        else
        {
            int num1 = int.Parse(number);
            int num2 = int.Parse(value);
            if (num1 > num2)
            {
                compareType = CompareType.More;
            }
            else if (num1 == num2)
            {
                compareType = CompareType.Equal;
            }
            else
            {
                compareType = CompareType.Less;
            }

        }
        return compareType;
    }
}
