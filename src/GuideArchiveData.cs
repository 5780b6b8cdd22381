/*
 * Keeps the list of completed guide keys, each stamped with the local time as text when it is
 * added. EasyGuideManager checks the list before queuing a guide and appends to it when a guide
 * finishes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 引导存档数据
/// </summary>
public class GuideArchiveData
{
    /// <summary>
    /// 已完成引导
    /// </summary>
    private List<GuideArchiveDetailItem> m_passedGuide = new List<GuideArchiveDetailItem>();

    /// <summary>
    /// 已完成引导
    /// </summary>
    public List<GuideArchiveDetailItem> PassedGuide
    {
        get
        {
            return m_passedGuide;
        }
        // Replaces the whole list reference, so later lookups and additions use the assigned list.
        set
        {
            m_passedGuide = value;
        }
    }

    /// <summary>
    /// 是否完成引导
    /// </summary>
    /// <param name="key">引导key</param>
    public bool IsPassedGuide(string key)
    {
        // Linear scan that compares keys exactly.
        foreach (GuideArchiveDetailItem archive in PassedGuide)
        {
            if (archive.Key == key)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 添加完成引导项
    /// </summary>
    /// <param name="key">引导key</param>
    public void AddPassedItem(string key)
    {
        // No duplicate check is made; adding the same key twice stores two items, which
        // IsPassedGuide treats the same as one.
        GuideArchiveDetailItem archive = new GuideArchiveDetailItem(key);
        PassedGuide.Add(archive);
    }
}

/// <summary>
/// 引导存档详细项
/// </summary>
public class GuideArchiveDetailItem
{
    /// <summary>
    /// 引导key
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// 存档时间
    /// </summary>
    public string SaveTime { get; set; }

    /// <summary>
    /// Leaves Key and SaveTime null.
    /// </summary>
    public GuideArchiveDetailItem()
    {

    }

    public GuideArchiveDetailItem(string key)
    {
        Key = key;
        // Stores local time as year-month-day and 24-hour hours:minutes:seconds text.
        SaveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
