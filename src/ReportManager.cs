/*
 * Keeps the pending build, develop and population reports in memory: Init loads them from
 * PlayerInfo, hooks WriteData to application quit and hooks Update to the per-frame update. Build
 * reports merge by key, develop reports pile up in a list, and the population report is a single
 * slot that the newest one overwrites. Update checks about once a second and keeps MainWindow's
 * new-report mark in step with whether any report exists. WriteData hands the current lists back
 * to PlayerInfoManager and writes nothing to storage itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReportManager
{
    /// <summary>
    /// Seconds between the MainWindow checks in Update.
    /// </summary>
    private const float c_updateStep = 1f;

    private List<BuildReportInfo> buildingInfos = new List<BuildReportInfo> ();
    private List<DevelopReportInfo> developReportInfos = new List<DevelopReportInfo> ();
    private PopulationReportInfo populationReportInfo;

    private static ReportManager instance;
    public static ReportManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ReportManager ();
            }

            return instance;
        }
        set { instance = value; }
    }

    public void Init ()
    {
        ReadData ();
        ApplicationManager.s_OnApplicationQuit += WriteData;
        ApplicationManager.s_OnApplicationUpdate += Update;
    }

    float m_updateTimer;

    /// <summary>
    /// Every c_updateStep seconds MainWindow's new-report mark follows whether any report is kept.
    /// </summary>
    void Update ()
    {
        m_updateTimer -= Time.deltaTime;
        MainWindow mainWindow = UIManager.GetUI<MainWindow> ();
        // The timer keeps counting down while MainWindow is absent, so the check runs on the first
        // frame the window appears.
        if (m_updateTimer > 0 || mainWindow == null)
        {
            return;
        }
        m_updateTimer = c_updateStep;
        if (mainWindow.GetNewReport () != HaveNewReport ())
        {
            mainWindow.ShowNewReport (HaveNewReport ());
        }
    }

    bool HaveNewReport ()
    {
        return buildingInfos.Count > 0 || populationReportInfo != null || (developReportInfos != null && developReportInfos.Count > 0);
    }

    #region Build
    /// <summary>
    /// Returns null for an index past the end; a negative index is not checked, and the List
    /// indexer throws for it.
    /// </summary>
    public BuildReportInfo GetBuildReport (int index)
    {
        if (index < buildingInfos.Count)
        {
            return buildingInfos[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// An index past the end is ignored.
    /// </summary>
    public void RemoveBuildReport (int index)
    {
        if (index < buildingInfos.Count)
        {
            buildingInfos.RemoveAt (index);
        }

    }

    /// <summary>
    /// A report whose Key matches an existing one is folded into it: Num adds up, EndTime and
    /// ReportTime take the newest values, Worker becomes a new BigNumber built from the incoming
    /// one, and StartTime stays from the first. For example, reports of 2 and then 3 for the same
    /// key leave one entry with Num 5. An unmatched report is appended as given.
    /// </summary>
    public void AddBuildingReport (BuildReportInfo buildReportInfo)
    {
        bool isMerged = false;
        for (int i = 0; i < buildingInfos.Count; i++)
        {
            if (buildReportInfo.Key == buildingInfos [i].Key)
            {
                buildingInfos [i].Num += buildReportInfo.Num;
                buildingInfos [i].EndTime = buildReportInfo.EndTime;
                buildingInfos [i].ReportTime = buildReportInfo.ReportTime;
                buildingInfos [i].Worker = new BigNumber (buildReportInfo.Worker);
                isMerged = true;
                break;
            }
        }

        if (!isMerged)
        {
            buildingInfos.Add (buildReportInfo);
        }
    }
    #endregion

    public PopulationReportInfo GetPopuReport ()
    {
        return populationReportInfo;
    }

    public void ClearPopuReport ()
    {
        populationReportInfo = null;
    }

    /// <summary>
    /// Replaces any existing population report rather than merging with it.
    /// </summary>
    public void AddPopuReportInfo (PopulationReportInfo l_populationReportInfo)
    {
        populationReportInfo = l_populationReportInfo;
    }

    /// <summary>
    /// Develop reports are never merged, so equal keys produce separate entries.
    /// </summary>
    public void AddDevelopReport (DevelopReportInfo developReportInfo)
    {
        if (developReportInfos == null)
        {
            developReportInfos = new List<DevelopReportInfo> ();
        }

        developReportInfos.Add (developReportInfo);
    }

    public DevelopReportInfo GetDevelopReport (int index)
    {
        if (developReportInfos != null && index < developReportInfos.Count)
        {
            return developReportInfos [index];
        }
        else
        {
            return null;
        }
    }

    public void RemoveDevelopReport (int index)
    {
        if (developReportInfos != null && index < developReportInfos.Count)
        {
            developReportInfos.RemoveAt (index);
        }
    }

   
    #region 存储
    void WriteData ()
    {
        PlayerInfoManager.Instance.ChangeBuildReport (buildingInfos);
        PlayerInfoManager.Instance.ChangePopuReport (populationReportInfo);
        PlayerInfoManager.Instance.ChangeDevelopReport (developReportInfos);
    }

    /// <summary>
    /// developReportInfos may stay null when none are saved; AddDevelopReport creates it, and
    /// GetDevelopReport and RemoveDevelopReport check it.
    /// </summary>
    void ReadData ()
    {
        // Takes PlayerInfo's own list rather than a copy, so adds and removals here show up in
        // PlayerInfo at once. A missing list is replaced by a new one, which only reaches
        // PlayerInfo through WriteData.
        buildingInfos = PlayerInfoManager.Instance.PlayerInfo.buildReportInfo;
        if (buildingInfos == null)
        {
            buildingInfos = new List<BuildReportInfo> ();
        }

        populationReportInfo = PlayerInfoManager.Instance.PlayerInfo.populationReportInfo;

        developReportInfos = PlayerInfoManager.Instance.PlayerInfo.developReportInfos;

    }

    #endregion
}

// 汇报
public class BaseReportInfo
{
    public int startTime;//开始时间
    public int endTime;//结束时间
    public int reportTime;//现在时间
    public BigNumber worker;//到达的人数

    public int StartTime
    {
        get
        {
            return startTime;
        }

        set
        {
            startTime = value;
        }
    }

    public int EndTime
    {
        get
        {
            return endTime;
        }

        set
        {
            endTime = value;
        }
    }

    public int ReportTime
    {
        get
        {
            return reportTime;
        }

        set
        {
            reportTime = value;
        }
    }

    public BigNumber Worker
    {
        get
        {
            return worker;
        }

        set
        {
            worker = value;
        }
    }
}

// 建筑汇报
public class BuildReportInfo : BaseReportInfo
{
    public string key;
    public int num;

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
}

//研发部
public class DevelopReportInfo : BaseReportInfo
{
    public string key;
    public int level;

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

    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }
}

// 人口
public class PopulationReportInfo : BaseReportInfo
{
    public BigNumber changeNum;

    public BigNumber ChangeNum
    {
        get
        {
            return changeNum;
        }

        set
        {
            changeNum = value;
        }
    }
}
