/*
 * Once per second, adds up the fish from every active building's drop controller and destroys
 * them. If the total is positive, it shows a fly-text reward effect with that amount, using the
 * screen centre as the click position.
 */
using UnityEngine;

public class AutoCollectFishSkillModel : IntervalSkillBaseModel
{

    protected override void InitModel()
    {
        SkillInterval = 1f;
    }
}

public class AutoCollectFishSkillController : IntervalSkillBaseController<AutoCollectFishSkillModel>
{
    protected override void DoSkill()
    {
        BigNumber fishAmount = new BigNumber(0);
        foreach (BuildingItem item in BuildingWindow.GetActiveBuildingItemList())
        {
            fishAmount += item.DropItemsController.GetAllFishAmount();
            item.DropItemsController.DestroyAllFish();
        }
        if (fishAmount > 0)
        {
            //飞字
            FlotageItem.clickPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            EffectAddManager.AddEffect(EffectEnum.FlyTextAndRewardPopulatio, fishAmount.ToString());
        }
    }
}
