/*
 * Shows one line of an exploration log. InitItem stores the reward and starts a short alpha tween,
 * and the tween's completion callback runs UpdateItem, so text and icon are filled when the tween
 * ends. UpdateItem colours the amount by comparing it with "0", looks up the event's description,
 * and caches a "type_number" string in reward_Num.
 */
using UnityEngine;
using FrameWork;
using UnityEngine.UI;
public class ExploreLogItem : UIBase
{
    private ExploreReward exploreReward;

    private Color color_Green = new Color(139f / 255, 173f / 255, 190f / 255);
    private Color color_Red = new Color(190f / 255, 125f / 255, 125f / 255);

    public string reward_Num;

    public void InitItem(ExploreReward l_exploreReward)
    {
        AnimSystem.StopAnim(gameObject);

        // UpdateItem is only reached through this callback and reads exploreReward, which is
        // assigned after this call.
        AnimSystem.UguiAlpha(gameObject, 1f, 1f, 0.01f, 0f, InterpType.Default, true, false, RepeatType.Once, callBack: o =>
             {
                 UpdateItem();
             });

        exploreReward = l_exploreReward;
    }

    public void UpdateItem()
    {
        CompareType compareType = exploreReward.rewardData.Compare("0");
        // Blue is only a starting colour; the More and Less branches overwrite it, and on Equal
        // the text is hidden.
        GetText("RewardNum").color = Color.blue;
        // A positive amount gets a "+" prefix in red; a negative one is shown as stored in green.
        // Zero hides both the icon and the number.
        if (compareType == CompareType.More)
        {
            GetText("RewardNum").color = color_Red;
            SetImageSprite("Icon", EffectAddManager.GetEffectIcon(exploreReward.GetRewardType()));
            SetText("RewardNum", "+" + exploreReward.rewardData.number);
        }
        else if (compareType == CompareType.Less)
        {
            GetText("RewardNum").color = color_Green;
            SetImageSprite("Icon", EffectAddManager.GetEffectIcon(exploreReward.GetRewardType()));
            SetText("RewardNum", exploreReward.rewardData.number);
        }

        SetActive("Icon", !(compareType == CompareType.Equal));
        SetActive("RewardNum", !(compareType == CompareType.Equal));

        // The description comes from the log table row for the event key, translated through its
        // m_Describe language key.
        string info = LanguageManager.GetContentByKey(DataGenerateManager<ExploreLogDataGenerate>.GetData(exploreReward.eventKey).m_Describe);

        SetText("Index", exploreReward.index.ToString() + ".");
        SetText("Info", info);

        reward_Num = exploreReward.rewardData.rewardType + "_" + exploreReward.rewardData.number;
    }
}
