/*
 * Tracks the fish, diamond and civilization pickups dropped on one building and turns fish back
 * into reward. Each Drop call builds a controller bound to the owning BuildingItem, starts its
 * data or animation, and appends it to a per-type list. Fish leave their list in three ways: a
 * thief takes one by horizontal distance, a tap collects every fish inside a radius, or
 * CollectAllFish takes them all. The collect paths pass the summed BigNumber through the skill
 * modifier before showing a fly-text reward.
 */
using System.Collections.Generic;
using FrameWork;
using FrameWork.SDKManager;
using UnityEngine;
/// <summary>
/// 负责管理BuildingItem的Drop相关控制器
/// </summary>
public class BuildingItemDropItemsController
{
    private BuildingItem m_BuildingItem;

    private List<DropFishController> m_Fishes = new List<DropFishController>();
    private List<DropDiamondController> m_Diamond = new List<DropDiamondController>();
    private List<DropCivillzationController> m_Civillzation = new List<DropCivillzationController>();

    public BuildingItemDropItemsController(BuildingItem buildingItem)
    {
        m_BuildingItem = buildingItem;
    }

    public void Update(float deltaTime)
    {
    }

    #region 随机生成一个掉落减速带位置建筑的物品
    public Vector2 GetBuildingRandomDropPos()
    {
        // X comes from a fixed band of -324 to 324 whatever the building, while y is the
        // building's world y lowered by 150, so a building at y 400 drops the fish at y 250.
        float randomX = RandomService.Range(-324, 324);
        float y = m_BuildingItem.transform.position.y - 150f;
        return new Vector2(randomX, y);
    }
    public DropFishController DropFishByRandomPos()
    {
        Vector2 pos = GetBuildingRandomDropPos();
        // The same point is passed as both start and end of the drop.
        return DropFish(pos, pos);
    }

    public void DropFish(SingleCatBaseController cat)
    {
        Vector2 from = cat.Model.GetNowSelfDropPosition();
        // Unity's integer Random.Range excludes its maximum, so the fish appears 50 to 99 units
        // below the cat's current drop position.
        from.y -= Random.Range(50, 100);

        DropFish(from, from);
    }

    #endregion

    public DropFishController DropFish(Vector3 startPos, Vector3 endPos)
    {
        // The worth of each fish is read from the player's catDropFish value at the moment of the
        // drop, not supplied by the caller.
        DropFishController fishCtrl = new DropFishController(m_BuildingItem);

        //1. 初始化掉落数量
        fishCtrl.SetData(PlayerInfoManager.Instance.PlayerInfo.catDropFish);
        //2. 播放View
        fishCtrl.PlayDropAnim(startPos, endPos);

        // Only fish in this list can be stolen, collected or counted by the methods below.
        m_Fishes.Add(fishCtrl);

        return fishCtrl;
    }

    public void DropDiamond(int amount, SingleCatBaseController cat)
    {
        // Cat drops start at the cat's current drop position and end at its fixed drop position,
        // whereas the cat fish overload uses one point for both.
        DropDiamond(amount, cat.Model.GetNowSelfDropPosition(), cat.Model.GetFixedDropPosition());
    }

    public void DropDiamond(int amount, Vector3 startPos, Vector3 endPos)
    {
        DropDiamondController diamondCtrl = new DropDiamondController(m_BuildingItem);
        diamondCtrl.SetData(amount, startPos, endPos);

        m_Diamond.Add(diamondCtrl);
    }

    public void DropCivillzation(int amount, SingleCatBaseController cat)
    {
        DropCivillzation(amount, cat.Model.GetNowSelfDropPosition(), cat.Model.GetFixedDropPosition());
    }

    public void DropCivillzation(int amount, Vector3 startPos, Vector3 endPos)
    {
        DropCivillzationController civillzationCtrl = new DropCivillzationController(m_BuildingItem);
        civillzationCtrl.SetData(amount, startPos, endPos);

        m_Civillzation.Add(civillzationCtrl);
    }

    /// <summary>
    /// Passing true makes any call to this member a compile error, so callers must choose DropFish,
    /// DropDiamond or DropCivillzation themselves.
    /// </summary>
    [System.Obsolete("需要掉什么类型的东西，由调用者决定", true)]
    public void DropWithType(GreatCatEffectEnum greatCatEffectEnum, int amount, SingleCatBaseController catCtrl)
    {
    }

    #region 鱼干设定

    /// <summary>
    /// Takes at most one fish: the first in list order whose x lies within stealRange of uiPos.x,
    /// ignoring y. With uiPos.x 100 and stealRange 35, a fish at x 120 is taken and one at 140 is
    /// not. Returns true only when a fish was taken.
    /// </summary>
    public bool RemoveFishAtPos(Vector2 uiPos, float stealRange, bool magnetAnimation)
    {
        float x = uiPos.x;

        for (int i = 0; i < m_Fishes.Count; i++)
        {
            DropFishController fish = m_Fishes[i];
            if (System.Math.Abs(x - fish.Model.Pos.x) < stealRange)
            {
                //能吸走
                fish.MarkToDestroy();
                if (magnetAnimation)
                {
                    // With the magnet animation the fish arcs over 0.5 seconds from its anchored
                    // position to 150 below uiPos, bent through a point 80 above the midpoint, and
                    // is destroyed only when the move ends.
                    Vector2 stealRatStart = fish.View.GetComponent<RectTransform>().anchoredPosition;
                    Vector2 stealRatEnd = uiPos + Vector2.down * 150;
                    AnimSystem.BezierMove(
                        fish.View.gameObject,
                        stealRatStart,
                        stealRatEnd,
                        new[] { (Vector3)((stealRatStart + uiPos) * 0.5f + Vector2.up * 80f) },
                        0.5f,
                        0f,
                        RepeatType.Once,
                        -1,
                        InterpType.Default,
                        true,
                        PathType.Bezier2,
                        null,
                        new AnimCallBack((args) =>
                        {
                            fish?.Destroy();
                        }));
                }
                else
                {
                    fish.Destroy();
                }
                // The fish leaves the list at once, even while its animation plays, so it cannot
                // be stolen twice or collected; returning here keeps the loop off the changed
                // list.
                m_Fishes.Remove(fish);
                return true;
            }
        }
        return false;
    }

    public void DestroyAllFish()
    {
        for (int i = 0; i < m_Fishes.Count; i++)
        {
            m_Fishes[i].Destroy();
        }
        m_Fishes.Clear();
    }

    /// <summary>
    /// Sums every fish and destroys each view but leaves the list intact; CollectAllFish empties it
    /// through the following DestroyAllFish call.
    /// </summary>
    public BigNumber GetAllFishAmount()
    {
        BigNumber amount = new BigNumber();
        for (int i = 0; i < m_Fishes.Count; i++)
        {
            amount += m_Fishes[i].Model.fishNumber;
            m_Fishes[i].Destroy();
        }
        return amount;
    }

    public void CollectAllFish()
    {
        BigNumber amount = GetAllFishAmount();
        DestroyAllFish();
        // A zero total skips both the skill adjustment and the reward effect.
        if (amount > 0)
        {
            amount = SkillManager.Instance.GetFishBySkill(amount);

            EffectAddManager.AddEffect(EffectEnum.FlyTextAndRewardPopulatio, amount.ToString());
        }
    }

    /// <summary>
    /// 根据玩点击位置查看范围内是否有鱼
    /// </summary>
    public void CollectAllFishAtRange(Vector2 uiPos, float widthRange)
    {
        BigNumber amount = new BigNumber(0);
        List<DropFishController> fishesInRange = new List<DropFishController>();
        for (int i = 0; i < m_Fishes.Count; i++)
        {
            // Unlike RemoveFishAtPos this uses full 2D distance, so the collected area is a circle
            // of radius widthRange around the tap.
            if (Vector2.Distance(uiPos, m_Fishes[i].Model.Pos) < widthRange)
            {
                amount += m_Fishes[i].Model.fishNumber;
                fishesInRange.Add(m_Fishes[i]);
            }
        }
        // Removal waits until after the scan so the index loop above never runs over a shrinking
        // list.
        foreach (DropFishController item in fishesInRange)
        {
            item.Destroy();
            m_Fishes.Remove(item);
        }

        if (amount > 0)
        {
            amount = SkillManager.Instance.GetFishBySkill(amount);

            EffectAddManager.AddEffect(EffectEnum.FlyTextAndRewardPopulatio, amount.ToString());
        }
    }

    #endregion

}
