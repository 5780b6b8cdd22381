using System.Collections.Generic;

/// <summary>
/// Head portraits the player owns. Default heads are owned from the start; the others are
/// unlocked one by one and kept in the HeadInfo record. A head won in a particular way has a key
/// starting with that way ("giant_" + cat key, "Migration", "Planet", "Roulette").
/// </summary>
public class HeadManager
{
    private const string c_recordName = "HeadInfo";
    private const string c_rouletteHead = "Roulette";

    private static HeadManager instance;

    public static HeadManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HeadManager();
                instance.ReadInfo();
            }
            return instance;
        }
    }

    private HeadInfo headInfo;

    private void ReadInfo()
    {
        headInfo = Player.recordManager.GetRecord<HeadInfo>(c_recordName, c_recordName, null);
        if (headInfo == null)
        {
            headInfo = new HeadInfo();
        }
    }

    private void WriteInfo()
    {
        Player.recordManager.SaveRecord(c_recordName, c_recordName, headInfo, true);
    }

    /// <summary>
    /// An empty or unknown key (a friend who never chose one) gives the first default head.
    /// </summary>
    public HeadPortraitDataGenerate GetHeadByKey(string key)
    {
        if (!string.IsNullOrEmpty(key) && DataGenerateManager<HeadPortraitDataGenerate>.GetExistKey(key))
        {
            return DataGenerateManager<HeadPortraitDataGenerate>.GetData(key);
        }
        return DataGenerateManager<HeadPortraitDataGenerate>.GetAllDataList().Find(x => x.m_IsDefault);
    }

    public bool IsUnlock(string key)
    {
        if (string.IsNullOrEmpty(key) || !DataGenerateManager<HeadPortraitDataGenerate>.GetExistKey(key))
        {
            return false;
        }
        return DataGenerateManager<HeadPortraitDataGenerate>.GetData(key).m_IsDefault || headInfo.unlockHeads.Contains(key);
    }

    public void UnlockHead(string key)
    {
        if (IsUnlock(key) || !DataGenerateManager<HeadPortraitDataGenerate>.GetExistKey(key))
        {
            return;
        }
        headInfo.unlockHeads.Add(key);
        WriteInfo();
        HeadChangeEvent.Dispatch();
    }

    /// <summary>
    /// The first head of that kind still locked, or null when all of them are owned.
    /// </summary>
    public string GetLockHead(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return null;
        }
        foreach (var head in DataGenerateManager<HeadPortraitDataGenerate>.GetAllDataList())
        {
            if (head.m_key.StartsWith(type) && !IsUnlock(head.m_key))
            {
                return head.m_key;
            }
        }
        return null;
    }

    public List<HeadPortraitDataGenerate> GetAllRoletteHead()
    {
        return DataGenerateManager<HeadPortraitDataGenerate>.GetAllDataListByMatch(x => x.m_key.StartsWith(c_rouletteHead));
    }
}
