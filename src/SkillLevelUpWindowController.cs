/// <summary>
/// Fills SkillLevelUpWindow for one skill: its icon and name, its state, the effect of the current
/// and the next level, and the price of the next level in fish with its civilization condition.
/// Unlocking (level 1) and every later level are bought the same way; short of fish, the ad offer
/// for five minutes of output is shown. The window is refreshed twice a second while open.
/// </summary>
public class SkillLevelUpWindowController
{
    /// <summary>
    /// Seconds between automatic refreshes while the window is open; Update counts down from this.
    /// </summary>
    private const float c_refreshTime = 0.5f;

    /// <summary>
    /// Set by OpenSkillLevelUpView; until then Update does nothing.
    /// </summary>
    private SkillLevelUpWindow m_Window;
    private string m_SkillKey;
    private float m_RefreshTimer;

    public void OpenSkillLevelUpView(string mainKey)
    {
        m_SkillKey = mainKey;
        m_Window = ApplicationStatusManager.s_currentAppStatus.OpenUI<SkillLevelUpWindow>();
        // The timer is reset and the view filled at once, so the first automatic refresh comes
        // half a second after opening.
        m_RefreshTimer = c_refreshTime;
        UpdateView();
    }

    public void Update(float deltaTime)
    {
        if (m_Window == null)
        {
            return;
        }
        m_RefreshTimer -= deltaTime;
        // Only one refresh runs per Update even when deltaTime exceeds the interval, and the timer
        // restarts at the full interval rather than carrying the overshoot.
        if (m_RefreshTimer <= 0)
        {
            m_RefreshTimer = c_refreshTime;
            UpdateView();
        }
    }

    /// <summary>
    /// Gives 0 for a skill that SkillManager does not know or has not unlocked, otherwise its
    /// stored level; the rest of the class treats 0 as locked.
    /// </summary>
    private int GetLevel(out SkillInfo skillInfo)
    {
        if (SkillManager.Instance.GetSkillInfo(m_SkillKey, out skillInfo) && skillInfo.unlock)
        {
            return skillInfo.level;
        }
        return 0;
    }

    private void UpdateView()
    {
        SkillInfo skillInfo;
        int level = GetLevel(out skillInfo);
        SkillDataGenerate curConfig;
        SkillDataGenerate nextConfig;
        // A locked skill still reads its level-1 row so that its icon and name can be shown; the
        // next level is always level + 1, which for a locked skill is the unlock.
        SkillManager.Instance.GetSkillConfig(m_SkillKey, level > 0 ? level : 1, out curConfig);
        bool hasNext = SkillManager.Instance.GetSkillConfig(m_SkillKey, level + 1, out nextConfig);

        m_Window.SetSkillItemInfo(curConfig.m_Icon, LanguageManager.GetContentByKey(curConfig.m_Name));
        m_Window.SetSkillStateInfo(GetStateText(skillInfo, level));

        m_Window.SetCurLvEffectInfoVisible(level > 0);
        if (level > 0)
        {
            m_Window.SetCurLvEffectInfo(level, GetEffectText(curConfig), GetTimeText(curConfig));
        }

        m_Window.SetNextLvEffectInfoVisible(hasNext);
        // With no config for level + 1 the skill is at its maximum: price, condition and ad offer
        // are skipped and the ad button is hidden.
        if (!hasNext)
        {
            m_Window.SetViewState(SkillLevelUpWindow.LevelUpViewState.Max);
            m_Window.SetAdsButton(false, () => { });
            return;
        }
        m_Window.SetNextLvEffectInfo(level + 1, GetEffectText(nextConfig), GetTimeText(nextConfig));

        // Example: price 1000 with population 800 and enough civilization gives isFit true and
        // canPay false, so the view is Disable and the ad offer is shown; the ad offer appears
        // only when the civilization condition is met but fish are short.
        BigNumber price = new BigNumber(nextConfig.m_LevelUpCost);
        bool isFit = PlayerInfoManager.Instance.PlayerInfo.civilizationPoint >= nextConfig.m_NeedCivilizationGreater;
        bool canPay = price <= PlayerInfoManager.Instance.PlayerInfo.population;
        m_Window.SetButtonInfo(price.ToScientificString(),
            LanguageManager.GetContentByKey(level > 0 ? "UI/SkillLevelUpWindow/LevelUp" : "UI/SkillLevelUpWindow/Unlock"),
            OnClickLevelUp);
        m_Window.SetCondition(LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/NeedCivilization", nextConfig.m_NeedCivilizationGreater), isFit);
        if (!isFit || !canPay)
        {
            m_Window.SetViewState(SkillLevelUpWindow.LevelUpViewState.Disable);
        }
        else
        {
            // NeedUnlock marks the purchase of level 1; every later level uses Normal.
            m_Window.SetViewState(level > 0 ? SkillLevelUpWindow.LevelUpViewState.Normal : SkillLevelUpWindow.LevelUpViewState.NeedUnlock);
        }
        m_Window.SetAdsButton(isFit && !canPay, () =>
        {
            NotEnoughADWindowController.Instance.OpenWindow_Get5MinReward(price, ADTagEnum.Get5MinutesReward, ReportInfo.c_AD_SkillLvUpNotEnoughFish);
        });
    }

    /// <summary>
    /// Order matters: an active skill reports its remaining duration even if a cooldown is also
    /// set, and the cooldown shows only once usefulTime is 0.
    /// </summary>
    private string GetStateText(SkillInfo skillInfo, int level)
    {
        if (level <= 0)
        {
            return LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/Locked");
        }
        if (skillInfo.usefulTime > 0)
        {
            return LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/Active", TimeManager.Instance.GetHMS((int)skillInfo.usefulTime));
        }
        if (skillInfo.cdTime > 0)
        {
            return LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/Cooldown", TimeManager.Instance.GetHMS((int)skillInfo.cdTime));
        }
        return LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/Ready");
    }

    private string GetEffectText(SkillDataGenerate config)
    {
        return LanguageManager.GetContentByKey(config.m_EffectDescription, config.m_EffectNumber + config.m_EfxNumNote);
    }

    private string GetTimeText(SkillDataGenerate config)
    {
        return LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/DurationCooldown",
            TimeManager.Instance.GetHMS((int)config.m_Duration), TimeManager.Instance.GetHMS((int)config.m_Cooldown));
    }

    /// <summary>
    /// Pays the next level's price in fish and raises the skill one level (the first level
    /// unlocks it), then grants the level's civilization award.
    /// </summary>
    private void OnClickLevelUp()
    {
        SkillInfo skillInfo;
        int level = GetLevel(out skillInfo);
        SkillDataGenerate nextConfig;
        // Every check is repeated at click time because the view can be up to half a second old.
        if (!SkillManager.Instance.GetSkillConfig(m_SkillKey, level + 1, out nextConfig))
        {
            return;
        }
        if (PlayerInfoManager.Instance.PlayerInfo.civilizationPoint < nextConfig.m_NeedCivilizationGreater)
        {
            return;
        }
        BigNumber price = new BigNumber(nextConfig.m_LevelUpCost);
        if (price > PlayerInfoManager.Instance.PlayerInfo.population)
        {
            NotEnoughADWindowController.Instance.OpenWindow_Get5MinReward(price, ADTagEnum.Get5MinutesReward, ReportInfo.c_AD_SkillLvUpNotEnoughFish);
            return;
        }

        // Fish are deducted only after SkillManager accepts the level-up, so a refused level-up
        // costs nothing.
        if (!SkillManager.Instance.SkillLevelUp(m_SkillKey))
        {
            return;
        }
        PlayerInfoManager.Instance.ChangePopulation(-price);
        if (nextConfig.m_CivilizationAward > 0)
        {
            EffectAddManager.AddEffect(EffectEnum.CivilizationPoint, nextConfig.m_CivilizationAward.ToString(), "SkillLevelUp");
        }
        // level was read before the level-up, so 0 here means this click was the unlock.
        if (level > 0)
        {
            m_Window.PlayButtonEffect();
        }
        else
        {
            m_Window.PlayUnlockEffect();
        }
        // Refreshes at once instead of waiting for the timer, so the new level and the next price
        // show immediately.
        UpdateView();
    }
}
