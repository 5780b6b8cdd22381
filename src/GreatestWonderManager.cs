/*
 * Lazily created singleton that keeps the keys of unlocked wonders, loaded from and saved through
 * Player.recordManager. UnlockWonder charges rare metals, records and saves the key at once,
 * applies the wonder's effect and raises OnWonderUnlock. The check and lookup methods compare that
 * list with the GreatestWonderDataGenerate table.
 */
using System.Collections.Generic;
using UnityEngine;


public class GreatestWonderManager
{
    private static GreatestWonderManager instance;
    public static GreatestWonderManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GreatestWonderManager();
                // Init runs on first access, so the record is loaded before any member uses the
                // list.
                instance.Init();
            }
            return instance;
        }
    }

    private List<string> greatestWonderData = new List<string>();

    private const string RecordFileName = "GreatestWonderRecord";
    private const string Key = "key";

    private void Init()
    {
        greatestWonderData = Player.recordManager.GetRecord<List<string>>(RecordFileName, Key, new List<string>());
        // Falls back to an empty list if the record manager returns null.
        if(greatestWonderData == null)
        {
            greatestWonderData = new List<string>();
        }
    }

    /// <summary>
    /// 重制数据
    /// </summary>
    public void Clear()
    {
        greatestWonderData.Clear();
        // Empties the in-memory list and deletes the stored record, so a later SaveFile starts a
        // new record.
        Player.recordManager.DeleteRecord(RecordFileName, true);
    }

    /// <summary>
    /// 保存文件
    /// </summary>
    public void SaveFile()
    {
        Player.recordManager.SaveRecord(RecordFileName, Key, greatestWonderData, true);
    }

    /// <summary>
    /// 获取所有已解锁奇迹名称
    /// </summary>
    /// <returns></returns>
    public List<string> GetUnlockedWonders()
    {
        // Returns a copy, so callers cannot change the internal list.
        return new List<string>(greatestWonderData);
    }

    public bool IsLock
    {
         get
        {
            // Wonders are open in Debug mode, or once the player has at least one migrant planet.
            if (ApplicationManager.AppMode == AppMode.Debug)
            {
                return false;
            }
            else if (PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum > 0)
            {
                return false;
            }
            return true;
        }
    }

    public GreatestWonderDataGenerate GetNextUnlockWonder()
    {
        // Returns the first table entry, in list order, that is not unlocked yet, or null when all
        // are unlocked.
        foreach (var item in DataGenerateManager<GreatestWonderDataGenerate>.GetAllDataList())
        {
            if (greatestWonderData.Contains(item.m_key) == false)
            {
                return item;
            }
        }
        return null;
    }

    public bool UnlockWonder(string key)
    {
        if (greatestWonderData.Contains(key))
        {
            return false;
        }
        GreatestWonderDataGenerate greatestWonderDataGenerate = DataGenerateManager<GreatestWonderDataGenerate>.GetData(key);
        // Returns false only for a key that is already unlocked; otherwise the cost is deducted
        // before the key is recorded and saved.
        PlayerInfoManager.Instance.ChangeRareMetalsUseful(-greatestWonderDataGenerate.m_UnlockUseRareMetals);

        greatestWonderData.Add(key);
        SaveFile();
        EffectAddManager.AddEffect(greatestWonderDataGenerate.m_Effect, greatestWonderDataGenerate.m_EffectNumber, greatestWonderDataGenerate.m_EffectParameter);
        if (OnWonderUnlock != null)
        {
            OnWonderUnlock(greatestWonderDataGenerate);
        }
        return true;

    }


    /// <summary>
    /// -1, 已解锁
    /// -2, 读取数据失败
    /// 0, 可以解锁
    /// </summary>
    /// <param name="key"></param>
    public int CheckCanUnlockWonder(string key)
    {
        if (greatestWonderData.Contains(key))
        {
            return -1;
        }

        try
        {
            DataGenerateManager<GreatestWonderDataGenerate>.GetData(key);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            // GetData throwing for an unknown key is turned into the -2 code.
            return -2;
        }
        return 0;
    }

    public System.Action<GreatestWonderDataGenerate> OnWonderUnlock;

    public float GetUnlockProbability()
    {
       // Multiplying by 1.0f forces float division, so 3 unlocked of 12 gives 0.25 rather than 0.
       return greatestWonderData.Count * 1.0f / DataGenerateManager<GreatestWonderDataGenerate>.GetAllData().Count;
    }
}
