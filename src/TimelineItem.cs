/*
 * Shows one timeline achievement entry, with its time, description, icon, background and a claim
 * button. Table-backed types, meaning those AchievementManager.CanFindDesFromTable accepts plus
 * DiplomacyReward, read their reward from an AchievementHistoryDataGenerate row. Other types
 * hard-code the reward per achievement type. UpdateItem loads that row before anything that calls
 * GetEffectEnum, and Btn_Get pays the reward once, marks it claimed, redraws the entry and
 * dispatches ClaimAchevementAwardEvent.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
public class TimelineItem : UIBase
{
	/// <summary>
	/// This field is static, so one grey material is shared by every TimelineItem and loaded on
	/// first use only.
	/// </summary>
	private static Material mat_gray;
	
	private Text Text_Time;
	private GameObject EmptyState;
	private GameObject HaveState;
	private GameObject Left_EmptyState;
	private GameObject Right_EmptyState;
	private Text Text_Talk_Left;
	private Text Text_Talk_Right;

	private AchievementHistoryDataGenerate historyData;
	private AchievementEventData achievementEventData;
	public void Init(AchievementEventData data)
	{		
		achievementEventData = data;	
		
		// Removing the listener before adding it keeps a second Init on the same item down to a
		// single Btn_Get handler.
		GetButton("Btn_Get").onClick.RemoveListener(Btn_Get);
		GetButton("Btn_Get").onClick.AddListener(Btn_Get);

		EmptyState = GetGameObject("EmptyState");
		HaveState = GetGameObject("HaveState");
		EmptyState.SetActive(false);
		HaveState.SetActive(true);
			
		UpdateItem();
	}

	

	public void UpdateItem()
	{
		SetText("txt_Time",TimeManager.Instance.GetMTTimeSimplify((int)achievementEventData.time));
		// The row must be loaded here first because SetGetButton and SetRewardInfo call
		// GetEffectEnum, which reads historyData for table-backed types.
		if(AchievementManager.CanFindDesFromTable(achievementEventData.achiveType) || achievementEventData.achiveType == TableEnum.DiplomacyReward)
		{
			historyData = DataGenerateManager<AchievementHistoryDataGenerate>.GetData(achievementEventData.achievementTableKey);
		}

		SetText("txt_Describe", achievementEventData.GetDescription());
		SetIcon();
		SetGetButton();
		SetRewardInfo();
		SetBg();
	}
	
	
	private void SetBg()
	{
		var bgIcon = GetItemBGName(achievementEventData);
		SetImageSprite(GetImage("BgColor"),bgIcon);
	}
	
	public void Btn_Get()
	{
		if (!achievementEventData.getReward)
		{
			if (AchievementManager.CanFindDesFromTable(achievementEventData.achiveType) || achievementEventData.achiveType == TableEnum.DiplomacyReward)
			{
				// For diamond rewards, the row's extra is replaced by "TimeLineReward_" plus the
				// row key.
				var extra = historyData.m_Extra;
				if (historyData.m_Effect == EffectEnum.GiveDiamond)
				{
					extra = "TimeLineReward_" + historyData.m_key;
				}
				EffectAddManager.AddEffect(historyData.m_Effect,historyData.m_EffectNumber,extra);//具体参考EffectAddManager
			}
			else if (achievementEventData.achiveType == TableEnum.AddFriend)
			{
				EffectAddManager.AddEffect(GetEffectEnum(),"5","AddFriend");
			}
			else if (achievementEventData.achiveType == TableEnum.AddFriendNumReward)
			{
				// The first describe parameter is the key into the friend-count reward table; an
				// unknown key grants nothing but the entry is still marked claimed.
				var key = achievementEventData.describParameter[0];
				if (DataGenerateManager<AddFriendNumRewardGenerate>.GetExistKey(key))
				{
					var data = DataGenerateManager<AddFriendNumRewardGenerate>.GetData(key);
					EffectAddManager.AddEffect(GetEffectEnum() ,data.m_GiveDiamond.ToString(),"AddFriendNumReward");
				}
			}
			else if (achievementEventData.achiveType == TableEnum.FindFamousPerson)
			{
				var effect = GetEffectEnum();
				// Before the Renaissance this pays one diamond tagged with the type name; after
				// it, one rare metal with a null extra.
				EffectAddManager.AddEffect(effect,"1",effect == EffectEnum.GiveDiamond ? achievementEventData.achiveType.ToString() : null);
			}
			else if (achievementEventData.achiveType == TableEnum.DevelopScience)
			{
				var effect = GetEffectEnum();
				EffectAddManager.AddEffect(effect,"1",effect == EffectEnum.GiveDiamond ? achievementEventData.achiveType.ToString() : null);
			}
			else
			{
				// Migrate asks for a "Migration" head, SpaceMigration for a "Planet" head, and any
				// other type asks with an empty head type.
				var headType = "";
				if (achievementEventData.achiveType == TableEnum.Migrate)
				{
					headType = "Migration";
				}
				if (achievementEventData.achiveType == TableEnum.SpaceMigration)
				{
					headType = "Planet";
				}

				var headKey = HeadManager.Instance.GetLockHead(headType);
				// When no locked head is left, 5 diamonds are given in its place.
				if (string.IsNullOrEmpty(headKey))
				{
					EffectAddManager.AddEffect(EffectEnum.GiveDiamond,"5","RepeatHead");//重複數據
				}
				else
				{
					EffectAddManager.AddEffect(EffectEnum.HeadPortrait,null,headKey);
				}
			}

			achievementEventData.getReward = true;
			// The redraw after setting getReward switches the button to the claimed look.
			UpdateItem();
			ClaimAchevementAwardEvent.Dispatch(historyData);
		}
	}

	private Material GetGrayMaterial()
	{
		if (mat_gray == null)
		{
			mat_gray = ResourceManager.Load<Material>("Mat_UIGray");
		}

		return mat_gray;
	}

	private void SetIcon() {
		var icon = GetIcon(achievementEventData);
		if (!string.IsNullOrEmpty(icon))
		{
			SetImageSprite(GetImage("Icon"), icon);
		}
	}
	
	/// <summary>
	/// Any type not listed falls back to the Greatness background.
	/// </summary>
	public static string GetItemBGName(AchievementEventData achievementEventData)
	{
		var itemBg = "CLT_TimeLine_Bg_Greatness";
		switch (achievementEventData.achiveType) {
			case TableEnum.AddFriend:
			case TableEnum.AddFriendNumReward:
				itemBg = "CLT_TimeLine_Bg_Friend";
				break;
			case TableEnum.Migrate:
				itemBg = "CLT_TimeLine_Bg_Migrate";
				break;
			case TableEnum.EraData:
				itemBg = "CLT_TimeLine_Bg_Era";
				break;
			case TableEnum.SpaceMigration:
				itemBg = "CLT_TimeLine_Bg_Space";
				break;
			case TableEnum.CultureData:
			case TableEnum.EconomyData:
			case TableEnum.ScienceData:
			case TableEnum.DevelopScience:
				itemBg = "CLT_TimeLine_Bg_Develop";
				break;
		}

		return itemBg;
	}

	public static string GetIcon(AchievementEventData achievementEventData)
	{
		var icon = "";
		AchievementHistoryDataGenerate achiveHisData = null;
		if (AchievementManager.CanFindDesFromTable(achievementEventData.achiveType) || achievementEventData.achiveType == TableEnum.DiplomacyReward)
		{
			achiveHisData = DataGenerateManager<AchievementHistoryDataGenerate>.GetData(achievementEventData.achievementTableKey);
		}
		
		// The switch uses the row's table name, not the achievement type; table names not listed,
		// such as DiplomacyReward, give an empty icon.
		if (AchievementManager.CanFindDesFromTable(achievementEventData.achiveType) || achievementEventData.achiveType == TableEnum.DiplomacyReward)
		{
			switch (achiveHisData.m_TableName)
			{
				case TableEnum.BuildData:
					icon = DataGenerateManager<BuildDataGenerate>.GetData(achiveHisData.m_TableKey).m_Image;
					break;
				case TableEnum.CultureData:
					icon = DataGenerateManager<CultureDataGenerate>.GetData(achiveHisData.m_TableKey).m_Image;
					break;
				case TableEnum.EconomyData:
					icon = DataGenerateManager<EconomyDataGenerate>.GetData(achiveHisData.m_TableKey).m_Image;
					break;
				case TableEnum.EraData:
					icon = $"CLT_TimeLine_Era{achiveHisData.m_TableKey}";
					break;
				case TableEnum.ScienceData:
					icon = DataGenerateManager<ScienceDataGenerate>.GetData(achiveHisData.m_TableKey).m_Image;
					break;
			}
		}
		else
		{
			switch (achievementEventData.achiveType)
			{
				case TableEnum.AddFriend:
				case TableEnum.AddFriendNumReward:
					icon = "CLT_TimeLine_Friend";
					break;
				case TableEnum.Migrate:
					icon = "CLT_TimeLine_Move";
					break;
				case TableEnum.SpaceMigration:
					icon = "CLT_TimeLine_Space";
					break;
				case TableEnum.FindFamousPerson:
					icon = PlayerInfoManager.Instance.GetCatpoepleHead(achievementEventData.otherKey,true);
					break;
				case TableEnum.DevelopScience:
					try
					{
						// otherKey is expected as "<DevelopTreeType>_<itemId>"; for example
						// "Science_12" reads icon data from the science table with key "12". A
						// missing '_' or an unknown type name is caught and logged, and the icon
						// stays empty, so SetIcon leaves the old sprite in place.
						var otherLists = achievementEventData.otherKey.Split('_');
						var itemId = otherLists[1];
						var type = (DevelopTreeType) Enum.Parse(typeof(DevelopTreeType), otherLists[0]);
						switch (type)
						{
							case DevelopTreeType.Culture:
								icon = DataGenerateManager<CultureDataGenerate>.GetData(itemId).m_Image;
								break;
							case DevelopTreeType.Science:
								icon = DataGenerateManager<ScienceDataGenerate>.GetData(itemId).m_Image;
								break;
							case DevelopTreeType.Economy:
								icon = DataGenerateManager<EconomyDataGenerate>.GetData(itemId).m_Image;
								break;
							default:
								break;
						}
					}
					catch (Exception e)
					{
						Debug.LogError($"achievementEventData.otherKey:{achievementEventData.otherKey}\n{e}");
					}
					break;
			}
		}

		return icon;
	}

	private void SetGetButton()
	{
		if (achievementEventData.getReward)//领取
		{
			SetText("txt_Get",LanguageManager.GetContentByKey("UI/TimelineWindow/Geted"));
			SetActive("GiftBg",false);
			// A claimed entry gets the shared grey material, the gift background hidden and grey
			// text.
			GetImage("Btn_Get").material = GetGrayMaterial();
			GetText("txt_Get").color = new Color();
			GetText("txt_Get").color = new Color(0.345f, 0.345f, 0.345f);
		}
		else
		{
			SetText("txt_Get",LanguageManager.GetContentByKey("UI/TimelineWindow/Get"));
			SetActive("GiftBg",true);
			GetImage("Btn_Get").material = null;
			GetText("txt_Get").color = new Color(0.388f, 0.2f, 0.14f);
		}


		var giftIcon = "";
		var effect = GetEffectEnum();
		// Head rewards and any effect not listed get fixed timeline icons; the four resource
		// effects take their icon from EffectAddManager.
		switch (effect)
		{
			case EffectEnum.HeadPortrait:
				giftIcon = "CLT_TimeLine_RewardHead";
				break;
			case EffectEnum.Enargy:
			case EffectEnum.RareMetals:
			case EffectEnum.GiveDiamond:
			case EffectEnum.CivilizationPoint:
				giftIcon = EffectAddManager.GetEffectIcon(effect);
				break;
			default:
				giftIcon = "CLT_TimeLine_RewardDevelop";
				break;
		}
		if (!string.IsNullOrEmpty(giftIcon))
		{
			SetImageSprite(GetImage("GiftIcon"), giftIcon);
		}
	}

	private void SetRewardInfo()
	{
		// The reward line is shown only for effects without their own gift icon, and only when a
		// history row exists to describe them.
		switch (GetEffectEnum())
		{
			case EffectEnum.HeadPortrait:
				SetActive("RewardBg", false);
				break;
			case EffectEnum.GiveDiamond:
				SetActive("RewardBg", false);
				break;
			case EffectEnum.RareMetals:
				SetActive("RewardBg", false);
				break;
			case EffectEnum.Enargy:
				SetActive("RewardBg", false);
				break;
			default:
				if (historyData != null)
				{
					SetActive("RewardBg", true);
					SetText("txt_Reward",
						EffectAddManager.GetEffectDescription(historyData.m_Effect, historyData.m_EffectNumber,
							historyData.m_Extra));
				}
				else
				{
					SetActive("RewardBg", false);
				}

				break;
		}
	}

	private EffectEnum GetEffectEnum()
	{
		var effect = EffectEnum.None;
		
		// For table-backed types the effect comes straight from the loaded row, so UpdateItem must
		// have set historyData first.
		if (AchievementManager.CanFindDesFromTable(achievementEventData.achiveType) || achievementEventData.achiveType == TableEnum.DiplomacyReward)
		{
			effect = historyData.m_Effect;
		}
		else
		{
			switch (achievementEventData.achiveType)
			{
				case TableEnum.AddFriend:
				case TableEnum.AddFriendNumReward:
					effect = EffectEnum.GiveDiamond;
					break;
				case TableEnum.Migrate:
					effect = EffectEnum.HeadPortrait;
					break;
				case TableEnum.SpaceMigration:
					effect = EffectEnum.HeadPortrait;
					break;
				case TableEnum.FindFamousPerson:
				case TableEnum.DevelopScience:
					// FindFamousPerson and DevelopScience switch from diamonds to rare metals once
					// the current era reaches the Renaissance.
					if (EraManager.Instance.NowEraIsReach(Era.Renaissance))
					{
						effect = EffectEnum.RareMetals;
					}
					else
					{
						effect = EffectEnum.GiveDiamond;
					}
					break;
				default:
					break;
			}
		}

		return effect;
	}
	public void Init(int index)
	{
               
	}
}
