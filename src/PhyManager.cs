/*
 * Manages player stamina ("phy") through the PlayerInfo record held by PlayerInfoManager, and
 * keeps no state of its own apart from a lazily created singleton. Reads go straight to
 * PlayerInfo, and changes are forwarded to PlayerInfoManager. UpdatePhyTimer counts phyTimer down
 * by frame time and grants phyAdd when the countdown runs out. GetOutLinePhy grants stamina for
 * the time elapsed since offLineTime.
 */
using UnityEngine;
public class PhyManager
{

    static PhyManager instance = null;

    public static PhyManager Instance
    {
        get
        {
            // Created on first read; the setter can replace or clear it, and the next read then
            // builds a new one.
            if (instance == null)
            {
                instance = new PhyManager();
            }

            return instance;
        }

        set
        {
            instance = value;
        }
    }

    public int GetMaxPhy()
    {
        return PlayerInfoManager.Instance.PlayerInfo.maxPhy;
    }

    public int GetPhy()
    {
        int phy = (int) (PlayerInfoManager.Instance.PlayerInfo.phy);
        // Reading also repairs stored state: a negative phy is written back as 0.
        if (phy < 0)
        {
            PlayerInfoManager.Instance.PlayerInfo.phy = 0;
            phy = 0;
        }

        return phy;
    }

    public void ChangePhy(int value, bool canGreater = false)
    {
        PlayerInfoManager.Instance.ChangePhy(value, canGreater);
    }

    /// <summary>
    /// 增加体力值上限
    /// </summary>
    public void ChangeMaxPhy(int value)
    {
        PlayerInfoManager.Instance.ChangeMaxPhy(value);
    }

    /// <summary>
    /// 清除玩家自增体力信息   方便自检
    /// </summary>
    public void ClaerInfo()
    {
        PlayerInfoManager.Instance.PlayerInfo.maxRouletteMul = 5;
        PlayerInfoManager.Instance.PlayerInfo.phyStep = 300;
        PlayerInfoManager.Instance.PlayerInfo.phyAdd = 1;
        PlayerInfoManager.Instance.PlayerInfo.phy = 3;
        PlayerInfoManager.Instance.PlayerInfo.maxPhy = 3;
    }

    /// <summary>
    /// 自增体力
    /// </summary>
    public void UpdatePhyTimer()
    {
        // While stamina is at or above max, the countdown is held at a full phyStep, so
        // regeneration waits one full step after stamina drops.
        if (IsMaxPhy())
        {
            PlayerInfoManager.Instance.PlayerInfo.phyTimer = PlayerInfoManager.Instance.PlayerInfo.phyStep;
            return;
        }

        if (PlayerInfoManager.Instance.PlayerInfo.phyTimer > 0)
        {
            PlayerInfoManager.Instance.PlayerInfo.phyTimer -= Time.deltaTime;
            PhyChangeEvent.Dispatch();
        }
        else
        {
            // The timer is reset before the grant, so the next cycle starts from a full step.
            PlayerInfoManager.Instance.PlayerInfo.phyTimer = PlayerInfoManager.Instance.PlayerInfo.phyStep;
            ChangePhyTimer(PlayerInfoManager.Instance.PlayerInfo.phyAdd);
        }
    }

    /// <summary>
    /// 改变自增体力 仅供Update调用
    /// </summary>
    public void ChangePhyTimer(float count)
    {
        PlayerInfoManager.Instance.ChangePhy(count, false);
    }

    /// <summary>
    /// 计算离线补的体力
    /// </summary>
    public void GetOutLinePhy()
    {
        int outLinePhyTime = (int)(TimeManager.Instance.GetNowTime() - PlayerInfoManager.Instance.PlayerInfo.offLineTime);
        if (outLinePhyTime > 0)
        {
            // Each whole phyStep of elapsed time is worth phyAdd, with canGreater false as in
            // timer regeneration.
            ChangePhyTimer(outLinePhyTime / PlayerInfoManager.Instance.PlayerInfo.phyStep * PlayerInfoManager.Instance.PlayerInfo.phyAdd);
        }
        else
        {
            Debug.Log("GetOutLinePhy" + outLinePhyTime);
        }
    }

    public bool IsMaxPhy()
    {
        return PlayerInfoManager.Instance.PlayerInfo.phy >= PhyManager.Instance.GetMaxPhy();
    }
}
