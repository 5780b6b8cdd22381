/*
 * Reads the player's saved tutorial order and finds the mission config whose key string equals a
 * given order; the first match is returned, or false with null when none match.
 */
using UnityEngine;

public class AllTutorialMissionModel
{
    public int GetCurPlayerMissionOrder()
    {
        return PlayerInfoManager.Instance.PlayerInfo.tutorialOrder;
    }

    public bool FindConfigByOrder(int order, out TutorialMissionGenerate config)
    {
        config = null;
        var result = DataGenerateManager<TutorialMissionGenerate>.GetAllDataListByMatch(x => x.m_key == order.ToString());
        if (result == null || result.Count == 0)
        {
            return false;
        }
        config = result[0];
        return true;
    }
}
