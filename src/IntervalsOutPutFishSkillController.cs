/*
 * Every five seconds, drops one fish at a random spot in a random active building and attaches a
 * produce effect to the fish's view, which is destroyed after three seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// 全自动产出鱼
/// </summary>
public class IntervalsOutPutFishSkillModel : IntervalSkillBaseModel
{

    protected override void InitModel()
    {
        SkillInterval = 5f;
    }
}

public class IntervalsOutPutFishSkillController : IntervalSkillBaseController<IntervalsOutPutFishSkillModel>
{

    protected override void DoSkill()
    {
        if (!BuildingWindow.GetActiveRandomBuildingItem(out BuildingItem item)) return;

        DropFishController fish = item.DropItemsController.DropFishByRandomPos();
        // 播放产出特效
        PlayDropEffect(fish);
    }

    //播放产出特效
    private void PlayDropEffect(DropFishController fish)
    {
        // Any exception while loading or instantiating the effect is only logged, so the fish drop
        // already made still stands.
        try
        {
            GameObject effect = GameObject.Instantiate(ResourceManager.Load<GameObject>("Effect_UI_produce"), fish.View.transform);
            GameObject.Destroy(effect, 3f);
        }
        catch (Exception ex)
        {
            Debug.LogError($"IntervalsOutPutFishSkillController play skill effect fail,\n Exception:{ex}");
        }
    }
}
