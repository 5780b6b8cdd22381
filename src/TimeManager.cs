/*
 * Works out the game clock in whole seconds from a server timestamp and the time the app has been
 * running. It also formats durations and dates. TimeManager never sets serverUpdateTime or
 * gameStartLoginTime itself; the clock reads them on every call. The player's startTime is
 * recorded once by Init and is the origin of "cat time", in which one real hour equals one cat
 * year counted from year 1. That cat year is split into 12 months and each month into days on a
 * 365-day scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeManager
{
    static TimeManager instance = null;
    
    /// <summary>
    /// 服务器时间
    /// </summary>
    public long serverUpdateTime = 0;
    /// <summary>
    /// 游戏开始运行的时间
    /// </summary>
    public int gameStartLoginTime;

    /// <summary>
    /// The instance is created lazily, and there is no setter.
    /// </summary>
    public static TimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TimeManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// 第一次获得服务器时间和记住时间戳
    /// </summary>
    public void Init()
    {
        // startTime is written only while it is still 0, so later calls keep the first recorded
        // start.
        if (GetStartGameTime() == 0)
        {
            PlayerInfoManager.Instance.PlayerInfo.startTime = GetNowTime();
        }
    }
    
    //获得当前时间(游戏内时间)
    public int GetNowTime()
    {
        // Truncates the seconds since startup before summing. For example, with serverUpdateTime
        // 1,000,000, realtimeSinceStartup 125.7 and gameStartLoginTime 20, the result is
        // 1,000,105. The long sum is cast to int.
        return (int) ( serverUpdateTime + (int)Time.realtimeSinceStartup - gameStartLoginTime);
    }

    //获得当前日期
    public DateTime GetNowTimeDay()
    {
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Treats game time as seconds since the 1970 epoch and applies no time-zone conversion.
        // For example, 86,400 gives one day after the epoch start.
        return new DateTime(time.Ticks + GetNowTime() * TimeSpan.TicksPerSecond);
        
    }

    /// <summary>
    /// Compares only the calendar date and ignores the time of day. The same day returns false, as
    /// does any earlier date.
    /// </summary>
    public bool GreaterDay(DateTime a,DateTime b)
    {
        bool ret = false;
        if (a.Year > b.Year)
        {
            ret = true;
        }
        else if (a.Year == b.Year)
        {
            if (a.Month > b.Month)
            {
                ret = true;
            }
            else if (a.Month == b.Month)
            {
                if (a.Day > b.Day)
                {
                    ret = true;
                }
            }
        }

        return ret;
    }

    //获得开始游戏的时间
    public int GetStartGameTime()
    {
        return PlayerInfoManager.Instance.PlayerInfo.startTime;
    }

    public void SaveOffLineTimeToPlayerInfo()
    {
        PlayerInfoManager.Instance.PlayerInfo.offLineTime = GetNowTime();
    }

    public string GetRealTime(int second)
    {
        // The TimeSpan's Hours is the 0–23 component, so whole days are dropped. For example, 3725
        // gives "1小时 2分钟 5秒", and 90,061 seconds gives the same text as 3,661.
        TimeSpan ts = new TimeSpan(0, 0, second);
        string str = "";
        if (ts.Hours > 0)
        {
            str = ts.Hours.ToString() + "小时 " + ts.Minutes.ToString() + "分钟 " + ts.Seconds + "秒";
        }

        if (ts.Hours == 0 && ts.Minutes > 0)
        {
            str = ts.Minutes.ToString() + "分钟 " + ts.Seconds + "秒";
        }

        if (ts.Hours == 0 && ts.Minutes == 0)
        {
            str = ts.Seconds + "秒";
        }

        return str;
    }

    public string GetHMS(int second)
    {
        // Hours appear only when above 0, and days are dropped. For example, 65 gives "01:05" and
        // 3725 gives "01:02:05".
        TimeSpan ts = new TimeSpan(0, 0, second);
        string str = "";
        if (ts.Hours > 0)
        {
            if (ts.Hours < 10)
            {
                str += "0";
            }

            str += System.Convert.ToString(ts.Hours) + ":";
        }

        if (ts.Minutes < 10)
        {
            str += "0";
        }

        str += System.Convert.ToString(ts.Minutes) + ":";
        if (ts.Seconds < 10)
        {
            str += "0";
        }

        str += System.Convert.ToString(ts.Seconds);
        return str;
    }
    
    /// <summary>
    /// 获得当前是一天之中的几点钟
    /// </summary>
    /// <returns></returns>
    public int GetTodayHour() {
        // Uses the device's local clock, not the server-based game time.
        return DateTime.Now.Hour;
    }
    
    #region 猫时间
    
    //获得当前猫时间
    public float GetNowMTime()
    {
        return ToMTime(GetNowTime());
    }

    //转换为猫时间
    public float ToMTime(int second)
    {
        int start = GetStartGameTime();
        // One hour after startTime is one cat year, and the count starts at year 1. For example,
        // 5400 seconds after the start gives 2.5.
        return (second - start) / 3600f + 1;
    }

    //获得猫时间的字符串
    public string GetMTimeString(int second)
    {
        var mtime = ToMTime(second);
        string str = LanguageManager.GetContentByKey("UI/Public/CatTime");
        // The month comes from the fraction of the year times 12, and the day from the fraction
        // left over times 365, so days run from 1 to 31. For example, 2.5 gives year 2, month 7,
        // day 1.
        int year = (int) mtime;
        int month = ((int) ((mtime - (int) mtime) * 12) + 1);
        int day = ((int) ((mtime - year - (month - 1) / 12f) * 365) + 1);

        if (LanguageManager.CurrentLanguageIsChinese())
        {
            // Year 1 is shown with the "UI/Public/TimeYuan" text instead of the number. The
            // non-Chinese branch puts each unit label before its number.
            if (year == 1)
            {
                str += LanguageManager.GetContentByKey("UI/Public/TimeYuan");
            }
            else
            {
                str += (int) mtime;
            }

            str += LanguageManager.GetContentByKey("UI/Public/Year");
            str += ((int) ((mtime - (int) mtime) * 12) + 1);
            str += LanguageManager.GetContentByKey("UI/Public/Month");
            str += day;
            str += LanguageManager.GetContentByKey("UI/Public/Day");
        }
        else
        {
            if (year == 1)
            {
                str += LanguageManager.GetContentByKey("UI/Public/TimeYuan");
                str += LanguageManager.GetContentByKey("UI/Public/Year");
            }
            else
            {
                str += LanguageManager.GetContentByKey("UI/Public/Year");
                str += (int) mtime;
            }

            str += LanguageManager.GetContentByKey("UI/Public/Month");
            str += ((int) ((mtime - (int) mtime) * 12) + 1);
            str += LanguageManager.GetContentByKey("UI/Public/Day");
            str += day;
        }

        return str;
    }

    public string GetMTTimeSimplify(int second)
    {
        var mtime = ToMTime(second);
        string str = "";
        int year = (int) mtime;
        int month = ((int) ((mtime - (int) mtime) * 12) + 1);
        int day = ((int) ((mtime - year - (month - 1) / 12f) * 365) + 1);
        
        // Both branches print the year number, so this produces output such as "2. 7. 1" for cat
        // time 2.5.
        if (year == 1)
        {
            str += (int) mtime;
        }
        else
        {
            str += (int) mtime;
        }
        str += ". ";
        str += ((int) ((mtime - (int) mtime) * 12) + 1);
        str += ". ";
        str += day;
        str = str ?? "";
        return str;
    }
    
    //获得猫实际的时间
    public string GetMTime(int second)
    {
        // Formats a duration rather than a date, so the month starts at 0 while the day starts at
        // 1. For example, 5400 gives 1.5, which is year 1, month 6, day 1. A year or month of 0 is
        // left out, so 0 seconds gives just day 1.
        float daySecond = second / 3600f;
        int year = (int) daySecond;
        int month = ((int) ((daySecond - (int) daySecond) * 12));
        int day = ((int) ((daySecond - year - (month) / 12f) * 365) + 1);
        string str = "";
        if (year > 0)
        {
            str += year;
            str += LanguageManager.GetContentByKey("UI/Public/Year");
        }

        if (month > 0)
        {
            str += month.ToString();
            str += LanguageManager.GetContentByKey("UI/Public/Month");
        }

        str += day.ToString();
        str += LanguageManager.GetContentByKey("UI/Public/Day");
        
        return str;
    }
    #endregion
}
