/*
 * Records game milestones as achievement events and saves both the event list and a queue of
 * events waiting to be shown. Table-described types go through the key/value/era overloads of
 * CheckAchievement. These match history rows, drop rows already recorded, pick one row per tag and
 * queue the rest with a delay. Other types use the string-array overload, which records the event
 * at once under a generated key. Init must run first: it loads both records, enables save flagging
 * and hooks the frame update that writes dirty records and advances the queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
    /// <summary>
    /// Holds every recorded event; the duplicate checks and the key numbering both read this list.
    /// </summary>
    public static List<AchievementEventData> achievementRecords = new List<AchievementEventData>();

    /// <summary>
    /// Raised with the new event and its history table row, or with null when the event has no row.
    /// </summary>
    public static CallBack<AchievementEventData, AchievementHistoryDataGenerate> OnAchievementHistory;

    private const string RecordFileName = "AchievementRecord";

    private const string Key = "key";

    /// <summary>
    /// Stays false until Init finishes, and SetSaveDirty ignores every call made before then.
    /// </summary>
    private static bool isInit = false;

    #region 成就大事件触发队列

    /// <summary>
    /// A pending event, its remaining delay in seconds, and the key of the history row that is
    /// looked up when the event fires.
    /// </summary>
    public class AchievementEventQueueItemData
    {
        public AchievementEventData m_Data;

        public float m_TriggerDelayTime;

        public string m_AchievementKey;

        public AchievementEventQueueItemData()
        {
        }

        public AchievementEventQueueItemData(AchievementEventData data, float triggerDelayTime, string m_AchievementKey)
        {
            m_Data = data;
            m_TriggerDelayTime = triggerDelayTime;
            this.m_AchievementKey = m_AchievementKey;
        }
    }

    /// <summary>
    /// 大事件触发队列
    /// 进入游戏时先把记录在匮中的数据放入队列
    /// 之后触发大事件时在放入队列
    /// 队列会依次执行事件 并删除已经完成的数据
    /// </summary>
    private static Queue<AchievementEventQueueItemData> m_queueAchievements = new Queue<AchievementEventQueueItemData>();

    private const string QueueRecordFileName = "AchievementEventQueueRecord";

    private const string QueueKey = "key";

    #endregion

    #region 延迟触发大事件数据

    /// <summary>
    /// Set when the queue changes; the next frame update writes the queue record.
    /// </summary>
    private static bool queueSaveDirty = false;
    #endregion 

    /// <summary>
    /// Set by SetSaveDirty; the next frame update writes the event list.
    /// </summary>
    private static bool saveDirty = false;


    public static void Init()
    {
        // Replaces the list with the stored one, falling back to an empty list when nothing comes
        // back.
        achievementRecords = Player.recordManager.GetRecord<List<AchievementEventData>>(RecordFileName, Key, new List<AchievementEventData>());
        if (achievementRecords == null)
        {
            achievementRecords = new List<AchievementEventData>();
        }
        // The queue is loaded before isInit is set, and the update hook is added last. So no save
        // or queue step runs before both records are in memory.
        LoadQueueAchievementEventData();
        isInit = true;
        AddEvents();
    }
    public static void Clear()
    {
        // Empties the list in memory and deletes the stored event file; the pending queue and its
        // file are left as they are.
        achievementRecords.Clear();
        Player.recordManager.DeleteRecord(RecordFileName);
    }

    public static void SaveFile()
    {
        Player.recordManager.SaveRecord(RecordFileName, Key, achievementRecords);
    }

    /// <summary>
    /// 检测表格类型是否可以通过表格数据描述成就
    /// 特殊对待的类型
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns>true为可以通过表格生成描述</returns>
    public static bool CanFindDesFromTable(TableEnum tableName)
    {
        // Only these five types can be described from the history table; every other type, None
        // included, returns false.
        if (tableName == TableEnum.BuildData
            || tableName == TableEnum.CultureData
            || tableName == TableEnum.EconomyData
            || tableName == TableEnum.ScienceData
            || tableName == TableEnum.EraData)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 以特定类型触发成就
    /// 不能使用 CheckAchievement触发的类型则使用此方法 
    /// CheckAchievement方法会直接报错并返回
    /// </summary>
    /// <param name="time"></param>
    /// <param name="tableName">类型</param>
    /// <param name="describParameter">描述参数</param>
    public static void CheckAchievement(long time, TableEnum tableName, string[] describParameter, string otherKey = null)
    {
        // This overload serves the remaining types, so table types and None are rejected with an
        // error log.
        if (CanFindDesFromTable(tableName) || tableName == TableEnum.None)
        {
            Debug.LogError("tableName :" + tableName + " 不能使用该方法存储大事件");
            return;
        }

        //防止重复记录
        foreach (AchievementEventData item in achievementRecords)
        {
            // An event with the same type, equal parameter arrays and the same otherKey counts as
            // already recorded, so the call stops.
            if (item.achiveType == tableName && CheckArrayIsEquip(item.describParameter, describParameter) && item.otherKey == otherKey)
            {
                Debug.Log("重复获得：" + tableName + " key:" + otherKey);
                return;
            }
        }


        //找出最大的数量
        int maxNum = 0;
        // Keys made by this overload have the form type_number, and the highest number already
        // used for this type is found here. Records ending in _1 and _3 give maxNum 3, so the new
        // key ends in _4.
        foreach (AchievementEventData achievementRecordsData in achievementRecords)
        {
            if (achievementRecordsData.achievementTableKey.Contains(tableName.ToString()))
            {
                var token = achievementRecordsData.achievementTableKey.Split('_');
                // The Contains test also matches keys of other types whose names contain this one,
                // so the first token must equal the type name exactly.
                if (token.Length > 1 && token[0] == tableName.ToString())
                {
                    int nowNum = int.Parse(token[1]);
                    if (nowNum > maxNum)
                    {
                        maxNum = nowNum;
                    }
                }
            }
        }
        // This path records the event at once, without the delay queue; the property setters above
        // have already flagged a save.
        AchievementEventData eventData = new AchievementEventData(time, tableName + "_" + (maxNum + 1), "");
        eventData.achiveType = tableName;
        eventData.describParameter = describParameter;
        eventData.otherKey = otherKey;
        achievementRecords.Add(eventData);

        //发送成就完成事件
        if (OnAchievementHistory != null)
        {
            OnAchievementHistory(eventData, null);
        }
    }

    /// <summary>
    /// Two null arrays are equal and a single null is not. Otherwise the lengths, then each element
    /// in order, are compared with ordinal string equality.
    /// </summary>
    private static bool CheckArrayIsEquip(string[] arr0, string[] arr1)
    {
        if (arr0 == null && arr1 == null)
        {
            return true;
        }
        if (arr0 == null && arr1 != null)
        {
            return false;
        }
        if (arr1 == null && arr0 != null)
        {
            return false;
        }
        if (arr0.Length != arr1.Length)
        {
            return false;
        }
        for (int i = 0; i < arr0.Length; i++)
        {
            if (arr0[i] != arr1[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 触发成就 提供通用接口以Era为
    /// 如果存取的类型生成描述方法和 table1 存取方式相同则不能使用该方法存储数据 CheckAchievement内部会报错并返回
    /// </summary>
    /// <param name="time"></param>
    /// <param name="tableName">类型</param>
    /// <param name="key">以key 为变化值</param>
    public static void CheckAchievement(long time, TableEnum tableName, string key)
    {
        CheckAchievement(time, tableName, key, 0, Era.None);
    }


    /// <summary>
    /// 触发成就 提供通用接口以Era为
    /// 如果存取的类型生成描述方法和 table1 存取方式相同则不能使用该方法存储数据 CheckAchievement内部会报错并返回
    /// </summary>
    /// <param name="time"></param>
    /// <param name="tableName">类型</param>
    /// <param name="key">以key 为变化值</param>
    /// <param name="value">以value 为变化值默认为0</param>
    public static void CheckAchievement(long time, TableEnum tableName, string key, int value)
    {
        CheckAchievement(time, tableName, key, value, Era.None);
    }
    /// <summary>
    /// 触发成就 提供通用接口以Era为
    /// 如果存取的类型生成描述方法和 table1 存取方式相同则不能使用该方法存储数据 CheckAchievement内部会报错并返回
    /// </summary>
    /// <param name="time"></param>
    /// <param name="tableName">类型</param>
    /// <param name="key">以key 为变化值</param>
    /// <param name="value">以value 为变化值默认为0</param>
    /// <param name="era">以Era 为变化值默认为Era.None</param>

    public static void CheckAchievement(long time, TableEnum tableName, string key, int value, Era era)
    {
        // Only table-described types are allowed here, the reverse of the string-array overload.
        if (!CanFindDesFromTable(tableName))
        {
            Debug.LogError("tableName :" + tableName + " 不能使用该方法存储大事件");
            return;
        }
        Dictionary<string, AchievementHistoryDataGenerate> allHistoryData = DataGenerateManager<AchievementHistoryDataGenerate>.GetAllData();
        //符合条件的数据
        List<AchievementHistoryDataGenerate> matchedList = new List<AchievementHistoryDataGenerate>();
        foreach (AchievementHistoryDataGenerate item in allHistoryData.Values)
        {
            // A row matches on key and table type, on an era that is None or equal to era, and on
            // a value that passes CheckNumber against m_UnlockValue.
            if (item.m_TableKey == key && item.m_TableName == tableName && CheckEra(item, era) && CheckNumber(item.m_UnlockValue, value))
            {
                matchedList.Add(item);
            }
        }
        if (matchedList.Count > 0)
        {
            // Removes every match whose key is already recorded, or whose non-empty tag a recorded
            // event shares, so a tag unlocks only once. The scan stops early once no matches are
            // left.
            foreach (AchievementEventData history in achievementRecords)
            {
                // Matches are collected first and removed afterwards, because matchedList cannot
                // be changed while it is being enumerated.
                List<AchievementHistoryDataGenerate> recordedList = new List<AchievementHistoryDataGenerate>();
                foreach (AchievementHistoryDataGenerate item in matchedList)
                {
                    if (history.achievementTableKey == item.m_key || (!string.IsNullOrEmpty(item.m_Tag) && history.tag == item.m_Tag))
                    {
                        recordedList.Add(item);
                    }
                }
                foreach (AchievementHistoryDataGenerate item in recordedList)
                {
                    matchedList.Remove(item);
                }
                if (matchedList.Count <= 0)
                {
                    break;
                }
            }
            if (matchedList.Count > 0)
            {
                //把重复的tag去掉 
                var achievements = CreateAchievement(matchedList);
                TriggerAchievement(time, achievements);
            }
        }
    }

    /// <summary>
    /// Debug使用 以0为时间触发不可重复的成就
    /// </summary>
    public static void TiggerAllEvent()
    {
        // Queues every history row with time 0. A row is skipped only when an equal item is
        // already queued, not when it is already recorded.
        TriggerAchievement(0, DataGenerateManager<AchievementHistoryDataGenerate>.GetAllDataList());
    }

    /// <summary>
    /// 触发成就大事件
    /// </summary>
    /// <param name="time"></param>
    /// <param name="list"></param>
    private static void TriggerAchievement(long time, List<AchievementHistoryDataGenerate> list)
    {
        foreach (AchievementHistoryDataGenerate item in list)
        {
            // Each row becomes an event with a non-null tag. The 4-second delay passed here is
            // replaced by the row's m_ShowDelayTime in AddAchievementTriggerData.
            string tag = string.IsNullOrEmpty(item.m_Tag) ? "" : item.m_Tag;
            AddAchievementTriggerData(new AchievementEventData(time, item.m_key, tag) { achiveType = item.m_TableName }, 4.0f, item);
        }
    }

    #region 成就延迟触发机制

    private static void LoadQueueAchievementEventData()
    {
        // A missing or empty stored queue leaves the current queue as it is.
        List<AchievementEventQueueItemData> list = Player.recordManager.GetRecord<List<AchievementEventQueueItemData>>(QueueRecordFileName, QueueKey, new List<AchievementEventQueueItemData>());
        if (list != null && list.Count > 0)
        {
            //添加到目前队列中
            m_queueAchievements = new Queue<AchievementEventQueueItemData>(list);
        }
    }
    private static void SaveQueueAchievementEventData()
    {
        // Stores a snapshot array of the queue in order, so reloading restores the same order and
        // the saved delays.
        Player.recordManager.SaveRecord(QueueRecordFileName, QueueKey, m_queueAchievements.ToArray());
    }

    private static void AddAchievementTriggerData(AchievementEventData data, float triggerDelayTime, AchievementHistoryDataGenerate dataGenerate)
    {
        //如果队列里面有相同的则不添加
        foreach (AchievementEventQueueItemData item in m_queueAchievements)
        {
            AchievementEventData _data = item.m_Data;
            // Same type, parameters, otherKey and history key (or non-empty tag) counts as already
            // queued, so one tag is unlocked only once.
            if (_data.achiveType == data.achiveType && CheckArrayIsEquip(_data.describParameter, data.describParameter) && _data.otherKey == data.otherKey && (_data.achievementTableKey == data.achievementTableKey || (!string.IsNullOrEmpty(data.tag) && _data.tag == data.tag)))
            {
                return;
            }
        }
        string key = null;
        // With a table row, its key is kept for lookup when the event fires, and its
        // m_ShowDelayTime replaces the delay passed in. Without a row, the passed delay stands and
        // the key stays null.
        if (dataGenerate != null)
        {
            key = dataGenerate.m_key;
            triggerDelayTime = dataGenerate.m_ShowDelayTime;
        }
        AchievementEventQueueItemData newData = new AchievementEventQueueItemData(data, triggerDelayTime, key);
        // A delay of zero or less skips the queue and records the event right away.
        if (newData.m_TriggerDelayTime <= 0)
        {
            NowTriggerAchievementEvent(newData);
        }
        else
        {
            m_queueAchievements.Enqueue(newData);
            queueSaveDirty = true;
        }
    }

    /// <summary>
    /// 延迟触发成就事件
    /// </summary>
    private static void DelayTriggerAchievementData()
    {
        // Only the head of the queue counts down, so each delay starts once its item reaches the
        // front. At most one event fires per frame.
        if (m_queueAchievements.Count == 0)
        {
            return;
        }
        AchievementEventQueueItemData achievementEventQueueItemData = m_queueAchievements.Peek();
        if (achievementEventQueueItemData.m_TriggerDelayTime <= 0)
        {
            m_queueAchievements.Dequeue();
            NowTriggerAchievementEvent(achievementEventQueueItemData);
            queueSaveDirty = true;
        }
        else
        {
            // The countdown does not flag a save, so the stored queue keeps the delays from its
            // last write.
            achievementEventQueueItemData.m_TriggerDelayTime -= Time.deltaTime;
        }
    }

    private static void NowTriggerAchievementEvent(AchievementEventQueueItemData data)
    {
        AchievementHistoryDataGenerate achievementHistoryDataGenerate = null;
        // Events with no history key reach listeners with a null row.
        if (!string.IsNullOrEmpty(data.m_AchievementKey))
        {
            achievementHistoryDataGenerate = DataGenerateManager<AchievementHistoryDataGenerate>.GetData(data.m_AchievementKey);
        }
        // The event joins the recorded list only now, and from then on the table duplicate check
        // can see it.
        achievementRecords.Add(data.m_Data);
        //触发成就事件记录
        if (OnAchievementHistory != null)
        {
            OnAchievementHistory(data.m_Data, achievementHistoryDataGenerate);
        }
        SetSaveDirty();
    }

    #endregion

    /// <summary>
    /// 创造成就 
    /// 已经过滤过的ads
    /// </summary>
    /// <param name="ads"></param>
    private static List<AchievementHistoryDataGenerate> CreateAchievement(List<AchievementHistoryDataGenerate> ads)
    {
        //把ads 安装tag分类
        Dictionary<string, List<AchievementHistoryDataGenerate>> allData = new Dictionary<string, List<AchievementHistoryDataGenerate>>();
        // Groups the rows by tag, putting empty and null tags together under "".
        foreach (AchievementHistoryDataGenerate item in ads)
        {
            List<AchievementHistoryDataGenerate> modList = null;
            string key = string.IsNullOrEmpty(item.m_Tag) ? "" : item.m_Tag;
            if (allData.ContainsKey(key))
            {
                modList = allData[key];
            }
            else
            {
                modList = new List<AchievementHistoryDataGenerate>();
                allData.Add(key, modList);
            }
            modList.Add(item);
        }

        //从ads 随机出一个值
        List<AchievementHistoryDataGenerate> achievements = new List<AchievementHistoryDataGenerate>();
        foreach (KeyValuePair<string, List<AchievementHistoryDataGenerate>> item in allData)
        {
            // Untagged rows, and rows tagged with the literal text "null", are all kept. A tag
            // group of several rows gives one row at random, so three rows tagged A yield one of
            // them.
            if (string.IsNullOrEmpty(item.Key) || item.Key == "null")
            {
                achievements.AddRange(item.Value);
            }
            else
            {
                if (item.Value.Count > 1)
                {
                    int index = UnityEngine.Random.Range(0, item.Value.Count);
                    achievements.Add(item.Value[index]);
                }
                else
                {
                    achievements.AddRange(item.Value);
                }
            }
        }
        return achievements;
    }

    /// <summary>
    /// 比较文明
    /// </summary>
    /// <param name="data"></param>
    /// <param name="era"></param>
    /// <returns></returns>
    private static bool CheckEra(AchievementHistoryDataGenerate data, Era era)
    {
        if (data.m_Era == Era.None)
        {
            return true;
        }
        if (data.m_Era == era)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 比较存储的值是否超过配置值
    /// </summary>
    /// <param name="config"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    private static bool CheckNumber(int config, int num)
    {
        // A config of 0 always passes. A positive config needs at least that value, so 5 accepts 5
        // and up. A negative config needs a value below its size, so -5 accepts 4 but not 5.
        if (config == 0)
        {
            return true;
        }
        if (config > 0)
        {
            if (num >= config)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (num < -config)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Applies the same rule as the int version, for float values.
    /// </summary>
    private static bool CheckNumber(float config, float num)
    {
        if (config == 0)
        {
            return true;
        }
        if (config > 0)
        {
            if (num >= config)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (num < -config)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private static void AddEvents()
    {
        // Makes OnApplicationUpdate run on each application update.
        ApplicationManager.s_OnApplicationUpdate += new ApplicationVoidCallback(OnApplicationUpdate);
    }

    public static void SetSaveDirty()
    {
        if (!isInit)
        {
            return;
        }
        saveDirty = true;
    }

    /// <summary>
    /// Each frame writes whichever records are dirty, clearing the flag before writing, then
    /// advances the delay queue.
    /// </summary>
    private static void OnApplicationUpdate()
    {
        if (saveDirty)
        {
            saveDirty = false;
            SaveFile();
        }
        if (queueSaveDirty)
        {
            queueSaveDirty = false;
            SaveQueueAchievementEventData();
        }

        DelayTriggerAchievementData();
    }
}
