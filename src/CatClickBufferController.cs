/*
 * Watches the cat-click rate for auto-clicker use and throttles clicks once it is detected.
 * TakeClickSample counts each click and, at the first click 20 or more seconds after the last
 * analysis, checks whether that window held at least 170 clicks. If so it raises ErrorTimes, sets
 * a 0.2 second delay, shows a warning dialog and logs an SDK event; from then on IfClickEnable
 * accepts at most one click per delay.
 */
using FrameWork;
using UnityEngine;

public class CatClickBufferModel
{
    /// <summary>每分析周期猫咪被点击次数</summary>
    public int ClickAmountPerProfile { get; set; }
    /// <summary>一个分析周期持续的时间</summary>
    public float ProfileLimitClickDuration { get; } = 20;
    /// <summary>达到极限的单位时间点击次数</summary>
    public float ProfileLimitClickTimes { get; } = 170;
    /// <summary>上一次分析时间</summary>
    public float LastAnasyTime { get; set; }
    /// <summary>
    /// Once above zero, throttling stays on; nothing here lowers it.
    /// </summary>
    public int ErrorTimes { get; set; }
    public float BufferClickLastTime { get; set; }
    public float BufferClickNeedTimeDelay { get; set; }
}

public class CatClickBufferController : Singleton<CatClickBufferController>
{
    public void TakeClickSample()
    {
        m_Model.ClickAmountPerProfile++;
        ClickProfiler();
    }

    /// <summary>点击是否允许</summary>
    public bool IfClickEnable()
    {
        if (m_Model.ErrorTimes <= 0)
        {
            return true;
        }

        // With delay 0.2 and the last accepted click at 10.0, a click at 10.15 is refused and one
        // at 10.2 is accepted and becomes the new last time; refused clicks leave it unchanged.
        if (Time.time - m_Model.BufferClickNeedTimeDelay >= m_Model.BufferClickLastTime)
        {
            m_Model.BufferClickLastTime = Time.time;
            return true;
        }

        return false;
    }

    /// <summary>点击分析</summary>
    private void ClickProfiler()
    {
        if (Time.time - m_Model.LastAnasyTime >= m_Model.ProfileLimitClickDuration)
        {
            //分析
            m_Model.LastAnasyTime = Time.time;

            if (m_Model.ClickAmountPerProfile >= m_Model.ProfileLimitClickTimes)
            {
                m_Model.ErrorTimes += 1;
                m_Model.BufferClickNeedTimeDelay = 0.2f;
                ShowErrorHint();
                SendReport();
            }
            m_Model.ClickAmountPerProfile = 0;
        }
    }

    private void ShowErrorHint()
    {
        DialogWindow.OpenDialog("由于检测到您使用连点器，您的账号已经被记录，为了维持良好的游戏环境，我们将有可能封禁您的账号",
            ()=> { },null);
    }

    private void SendReport()
    {

        var dict = new System.Collections.Generic.Dictionary<string, string>();

        dict["key"] = "fastClick";
        FrameWork.SDKManager.SDKManager.Log("Game_UserCheatClick", dict);
    }

    private CatClickBufferModel m_Model = new CatClickBufferModel();
}
