/*
 * Static helpers for the cat output: the base output from player info, power scaled by an Economy
 * develop-tree level, and a default economy key.
 */
using UnityEngine;

public static class MiaoMiaoOutPutManager
{
    //基础产量
    public static BigNumber GetMiaoMiaoOutPut()
    {
        return PlayerInfoManager.Instance.PlayerInfo.catDropFish;
    }

    public static int GetMiaoMiaoPower(string key, int power)
    {
        if (string.IsNullOrEmpty(key))
        {
            return power;
        }
        DevelopTreeItemLevelUpData2 levelUpData = DevelopTreeManager2.GetRecordItems(DevelopTreeType.Economy, key);
        if (levelUpData != null)
        {
            int level = levelUpData.Level;
            if (level > 0)
            {
                // Power is multiplied by the node level: power 5 at level 3 gives 15; level 0 or
                // no record leaves it unchanged.
                power = power * level;
            }
            return power;
        }
        return power;
    }

    public static string GetEconomyKey(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            // An empty key defaults to "Gather".
            return "Gather";
        }
        return key;
    }
}
