/*
 * Fills a research detail dialog for one develop-tree item and pays a one-time diamond reward for
 * reading its description. Init decides whether to hide details and fills the icon, texts, era and
 * level badge from DevelopTreeManager2. It also shows the reward button only while the reward is
 * unclaimed. The click handler reads the same record-first claimed flag that Init checked, then
 * grants the diamond and hides the button. OnClose removes the listeners that Init attached.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShowResearchInfoDialog : UIBase
{
	private GameObject Root_RewardDiamod;

	private DevelopTreeItemLevelUpData2 developData;

	public void Init(DevelopTreeItemLevelUpData2 item, bool fromDevelop)
	{
		// Details are hidden only for a locked item opened from somewhere other than the develop
		// tree; a locked item opened from the tree still shows everything.
		var hideDetails = item.IsLock && !fromDevelop;
		developData = item;
		SetActive("Image_Icon_Lock", hideDetails);
		SetActive("Image_Icon", !hideDetails);
		SetActive("Image_Effect", !hideDetails);
		
		var recordItems = DevelopTreeManager2.GetRecordItems(item.DevelopTreeType, item.Key);
		// The level badge needs an existing record and visible details, though Text_Level is still
		// written whenever a record exists.
		SetActive("Image_LevelBG", recordItems != null && !hideDetails);
		if (recordItems != null)
		{
			SetText("Text_Level", recordItems.Level.ToString());
		}

		var icon = "";
		var effect = "";
		var name = "";
		var content = "";
		var maxLevel = 0;
		var color = Color.white;
		var civilizationPoint = 0;
		DevelopTreeManager2.GetDatasByDevelopTree(item, out icon, out effect, out name, out content, out maxLevel, out color, out civilizationPoint);
		// The era comes from the record key rather than from the item itself.
		DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(item.DevelopTreeType, item.Key), out var era);
		SetText("Text_Era", LanguageManager.GetContentByKey("Game/EraName/" + era));
			     
		Root_RewardDiamod = GetGameObject("RewardDiamodRoot");
		// Returning here leaves the reward button without a listener, so a hidden item can never
		// be claimed from this dialog.
		if (hideDetails)
		{
			SetText("Text_Name", "????");
			SetText("Text_Description", "??????");
			Root_RewardDiamod.gameObject.SetActive(false);
			return;
		}

		SetText("Text_Name", name);
		SetText("Text_Effect", effect);
		SetText("Text_Description", content);
		// The literal text "null" counts as no icon, just like an empty string, and the existing
		// sprite is kept.
		if (!string.IsNullOrEmpty(icon) && icon != "null")
		{
			SetImageSprite(GetImage("Image_Icon"), icon, false);
		}

		var recordAchievementDatas = DevelopTreeManager2.GetRecordAchievementDatas(item.GetRecordKey());
		// A stored record's flag wins over the item's own flag, matching the order used in
		// OnButton_RewardDiamod.
		var isRewarded = recordAchievementDatas == null ? item.IsRewardByReadDescription : recordAchievementDatas.IsRewardByReadDescription;
		Root_RewardDiamod.gameObject.SetActive(!isRewarded);
		AddOnClickListener("Button_RewardDiamod", OnButton_RewardDiamod);
	}


	private void OnButton_RewardDiamod(InputUIOnClickEvent inputEvent)
	{
		// 优先级：研究记录中是否有；研究记录中没有 看新研究的看研究中是否存在，不存在就用新的
		var achievementDatas = DevelopTreeManager2.GetRecordAchievementDatas(developData.GetRecordKey());
		var dataItem = developData;
		if (achievementDatas != null)
		{
			dataItem = achievementDatas;
		}

		// The flag is set before the grant, so a second click in the same session finds it true
		// and gives nothing more.
		if (!dataItem.IsRewardByReadDescription)
		{
			dataItem.IsRewardByReadDescription = true;
			EffectAddManager.AddEffect(EffectEnum.GiveDiamond, "1", "ResearchReadDescription");
		}

		DevelopTreeManager2.AddToRecord(developData);
		Root_RewardDiamod.gameObject.SetActive(false);
	}


	public void OnClose()
	{
		RemoveAllListener();
	}
}
