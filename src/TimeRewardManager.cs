/*
 * Runs a recurring timed reward. A countdown of 180 to 1080 seconds is drawn at random, and when
 * it runs out a 20-second claim window opens. Init must run first, because Update does nothing
 * until it has. GetRewardResult picks either a population payout or a random unlocked development
 * item, storing the choice for GetRewardDevelop and GetReward to read. GetReward then grants it,
 * closes the window and starts a new countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeRewardManager
{

	private static TimeRewardManager instance;

	/// <summary>
	/// Created lazily on first read; the setter can replace or clear it, and a cleared instance is
	/// rebuilt on the next read.
	/// </summary>
	public static TimeRewardManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TimeRewardManager();
			}
			return instance;
		}

		set => instance = value;
	}

	//最大奖励时间，固定值：每隔*分钟会出现一次
	private const float c_maxRewardTime = 1080f;

	//最小奖励时间，固定值：每隔*分钟至少会出现一次
	private const float c_minRewardTime = 180;

	//普通奖励概率(0-1)
	private const float c_popuRewardRatio = 0.3f;

	//当前最大奖励时间,
	private float maxRewardTime = 0;

	//目前剩余奖励时间
	private float rewardTimer = 0;

	//当前剩余时间
	private float surplusTime = 0;

	//最大奖励剩余时间
	private const float c_maxSurplusTime = 20;

	private bool isInit = false;

	/// <summary>
	/// While true, Update stops draining surplusTime, so an open window neither expires nor
	/// restarts the countdown.
	/// </summary>
	public bool isReadySeeAD = false;

	public bool isTimeResult;

	/// <summary>
	/// Index into the unlocked, not-maxed item list, held as a float and cast back to int when
	/// used.
	/// </summary>
	public float rewardResult = 0;

	public int lunchTime;

	public static int c_rewardTime = 100;

	public void Init()
	{
		lunchTime = RecordManager.GetIntRecord("LunchTime", "lunchTime", 0);
		// Counts launches in a saved record; on the first launch the value becomes 1, which
		// lengthens the first countdown.
		lunchTime ++;
		RecordManager.SaveRecord("LunchTime", "lunchTime", lunchTime);
		ReStartRewardTimer();
		isInit = true;
	}
	public void Update()
	{
		if (!isInit)
		{
			return;
		}
		// The countdown ticks only while in range; once it falls below zero, the else branch opens
		// a 20-second window if none is running.
		if (rewardTimer >= 0 && rewardTimer < 9999999)
		{
			rewardTimer -= Time.deltaTime;
		}
		else if (surplusTime <= 0) {
			surplusTime = c_maxSurplusTime;
		}

		// When the window drains unclaimed, a fresh countdown starts; rewardTimer is back in
		// range, so the window is not reopened.
		if (surplusTime > 0 && !isReadySeeAD)
		{
			surplusTime -= Time.deltaTime;
			if (surplusTime <= 0)
			{
				ReStartRewardTimer();
			}
		}
	}

	public float GetHaveReward()
	{
		// Fraction of the window left, e.g. 10 of 20 seconds gives 0.5.
		return surplusTime / c_maxSurplusTime;
	}
	public float GetLimTime()
	{
		// Runs from 1 toward 0, since maxRewardTime holds the countdown's starting value.
		return rewardTimer / maxRewardTime;
	}

	public void ReadySeeAD(bool ready)
	{
		isReadySeeAD = ready;
	}

	public void GetRewardResult()
	{
		List<DevelopTreeItemLevelUpData2> items = DevelopTreeManager2.GetUnlockAndNoLevelUpMaxItems();
		int random = UnityEngine.Random.Range(0, 1000);
		// Draws 0 to 999, so 0 to 299 gives about a 30% population reward; an empty item list
		// forces it, as no index could be chosen.
		isTimeResult = random < 300 || items.Count == 0;
		if (!isTimeResult)
		{
			rewardResult = UnityEngine.Random.Range(0, items.Count);
		}
		Debug.LogWarning("随机奖励结果" + isTimeResult.ToString() + "----" + rewardResult);
	}

	public void GetReward()
	{
		// Zeroing closes the window, so Update reopens it only after the next countdown ends.
		surplusTime = 0;
		Debug.LogWarning("获得奖励结果" + isTimeResult.ToString() + "----" + rewardResult);
		List<DevelopTreeItemLevelUpData2> items = DevelopTreeManager2.GetUnlockAndNoLevelUpMaxItems();

		if (isTimeResult)
		{
			RewardWindow.OpenWindow(EffectEnum.IncreasePopulation, BigNumberExtend.ToScientificString(PlayerInfoManager.Instance.GetPopuByTime(c_rewardTime)), "");
			PlayerInfoManager.Instance.AddPopuBySecond(c_rewardTime);
			Debug.LogWarning("随机奖励结果鱼干" + c_rewardTime);
		}
		else 
		{
			// Depends on rewardResult having been chosen by GetRewardResult against this same
			// list.
			DevelopTreeItemLevelUpData2 item = items[(int)rewardResult];
			Debug.LogWarning("随机奖励结果" + rewardResult);
			DevelopTreeManager2.LevelUp(item, false);
			string content = "";
			string image = "";
			switch (item.DevelopTreeType)
			{
				case DevelopTreeType.Culture:
					content = LanguageManager.GetContentByKey("UI/Public/Acquire") + LanguageManager.GetContentByKey(DataGenerateManager<CultureDataGenerate>.GetData(item.Key).m_Name) + LanguageManager.GetContentByKey("UI/RouletteADWindow/Level") + item.Level;
					image = DataGenerateManager<CultureDataGenerate>.GetData(item.Key).m_Image;
					break;
				case DevelopTreeType.Economy:
					content = LanguageManager.GetContentByKey("UI/Public/Acquire") + LanguageManager.GetContentByKey(DataGenerateManager<EconomyDataGenerate>.GetData(item.Key).m_Name) + LanguageManager.GetContentByKey("UI/RouletteADWindow/Level") + item.Level;
					image = DataGenerateManager<EconomyDataGenerate>.GetData(item.Key).m_Image;
					break;
				case DevelopTreeType.Science:
					content = LanguageManager.GetContentByKey("UI/Public/Acquire") + LanguageManager.GetContentByKey(DataGenerateManager<ScienceDataGenerate>.GetData(item.Key).m_Name) + LanguageManager.GetContentByKey("UI/RouletteADWindow/Level") + item.Level;
					image = DataGenerateManager<ScienceDataGenerate>.GetData(item.Key).m_Image;
					break;
			}
			RewardWindow.OpenWindow(image, content, RewardTyppe.Normal);
		}
		ReStartRewardTimer();
	}

	public string GetRewardDevelop()
	{
		DevelopTreeItemLevelUpData2 item = DevelopTreeManager2.GetUnlockAndNoLevelUpMaxItems()[(int)rewardResult];
		switch (item.DevelopTreeType)
		{
			case DevelopTreeType.Culture:
				// Previews the level the item will reach, Level + 1.
				return LanguageManager.GetContentByKey(DataGenerateManager<CultureDataGenerate>.GetData(item.Key).m_Name) + LanguageManager.GetContentByKey("UI/RouletteADWindow/Level") + (item.Level + 1);
			case DevelopTreeType.Economy:
				return LanguageManager.GetContentByKey(DataGenerateManager<EconomyDataGenerate>.GetData(item.Key).m_Name) + LanguageManager.GetContentByKey("UI/RouletteADWindow/Level") + (item.Level + 1);
			case DevelopTreeType.Science:
				return LanguageManager.GetContentByKey(DataGenerateManager<ScienceDataGenerate>.GetData(item.Key).m_Name) + LanguageManager.GetContentByKey("UI/RouletteADWindow/Level") + (item.Level + 1);
		}
		return null;
	}

	public void ReStartRewardTimer()
	{
		// Float Range includes both ends, 180 to 1080 seconds; on the first launch 300 is added,
		// e.g. 600 becomes 900.
		rewardTimer = Random.Range(c_minRewardTime, c_maxRewardTime);
		if (lunchTime == 1)
		{
			rewardTimer += 300;
		}
		maxRewardTime = rewardTimer;
	}
}
