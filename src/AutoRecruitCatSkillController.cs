/*
 * Every five seconds, picks a random active building and creates a cat in it; the tick does
 * nothing when no active building is returned.
 */
using UnityEngine;

/// <summary>
/// 自动招募猫
/// </summary>
//技能参数
public class AutoRecruitCatSkillModel : IntervalSkillBaseModel
{

    protected override void InitModel()
    {
        SkillInterval = 5f;
    }
}

//技能控制器
public class AutoRecruitCatSkillController : IntervalSkillBaseController<AutoRecruitCatSkillModel>
{

    protected override void DoSkill()
    {
        if (!BuildingWindow.GetActiveRandomBuildingItem(out BuildingItem item)) return;
        item.CatCtonroller.CreatCat();
    }
}
