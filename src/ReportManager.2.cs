using UnityEngine;

// 汇报
public class BaseReportInfo
{
    /// <summary>
    /// Times are stored as int. Each public field and its property share the same storage.
    /// </summary>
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
    /// <summary>
    /// Adds the building key and count to the base report.
    /// </summary>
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
    /// <summary>
    /// Adds the key and level to the base report.
    /// </summary>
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
    /// <summary>
    /// Adds the population change to the base report.
    /// </summary>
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
