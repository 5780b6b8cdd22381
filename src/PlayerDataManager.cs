/*
 * Loads and saves the player's PlayerInfo record through a lazily created single instance. Reading
 * falls back to a fresh record when none is saved. Writing saves whatever PlayerInfoManager
 * currently holds, including a record swapped in by a migration.
 */
using UnityEngine;
using FrameWork;
using FrameWork.SDKManager;
/// <summary>
/// 写信息管理者
/// </summary>
public class PlayerDataManager
{
    static PlayerDataManager playerDataManager;

    public static PlayerDataManager s_PlayerDataManager
    {
        get
        {
            if (playerDataManager == null)
            {
                playerDataManager = new PlayerDataManager();
            }

            return playerDataManager;
        }
    }

    /// <summary>
    /// 读取信息
    /// </summary>
    /// <returns></returns>
    public PlayerInfo ReadPlayerInfo()
    {
        PlayerInfo playerInfo = Player.recordManager.GetRecord<PlayerInfo>("PlayerInfo", "PlayerInfo", null);
        if (playerInfo == null)
        {
            playerInfo = new PlayerInfo();
        }

        // Cleared on every load, whatever value was saved.
        playerInfo.getOutLineReward = false;
        return playerInfo;
    }

    /// <summary>
    /// 写信息
    /// </summary>
    public void WritePlayerInfo()
    {
        PlayerInfo playerInfo = PlayerInfoManager.Instance.PlayerInfo;
        Player.recordManager.SaveRecord("PlayerInfo", "PlayerInfo", playerInfo, true);
        
    }

}
