/// <summary>
/// The top bar of the main screen: fish and their output, the time to the next fish, diamonds,
/// civilization points, rare metals, energy and era; the diamond counter opens the diamond shop,
/// a timed Eureka offer shows a button while it lasts, and the rank and settings buttons open theirs.
/// </summary>
public class PopuInfoWindow : UIWindowBase
{
    public override void OnOpen()
    {
        AddOnClickListener("Btn_Diamond", Btn_Diamond);
        AddOnClickListener("Btn_TimeReward", Btn_TimeReward);
        AddOnClickListener("Btn_Rank", Btn_Rank);
        AddOnClickListener("Btn_Setting", Btn_Setting);

        GlobalEvent.AddTypeEvent<PlayerInfoChangeEvent>(OnInfoChange);
        GlobalEvent.AddTypeEvent<DiamondChangeEvent>(OnInfoChange);
        GlobalEvent.AddTypeEvent<CivilizationChangeEvent>(OnInfoChange);
        GlobalEvent.AddTypeEvent<RareMetalChangeEvent>(OnInfoChange);
        GlobalEvent.AddTypeEvent<PhyChangeEvent>(OnInfoChange);
        EraManager.OnUnlockEra += OnUnlockEra;
        UpdateInfo();
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveTypeEvent<PlayerInfoChangeEvent>(OnInfoChange);
        GlobalEvent.RemoveTypeEvent<DiamondChangeEvent>(OnInfoChange);
        GlobalEvent.RemoveTypeEvent<CivilizationChangeEvent>(OnInfoChange);
        GlobalEvent.RemoveTypeEvent<RareMetalChangeEvent>(OnInfoChange);
        GlobalEvent.RemoveTypeEvent<PhyChangeEvent>(OnInfoChange);
        EraManager.OnUnlockEra -= OnUnlockEra;
    }

    void Update()
    {
        // The bar fills towards the next growth tick; the Eureka button shows while its offer lasts.
        GetSlider("Slider_Grow").value = 1 - ApplicationStatusManager.GetStatus<MainMenuStatus>().GetCurrentPopuGrowPercent();
        float offer = TimeRewardManager.Instance.GetHaveReward();
        SetActive("Btn_TimeReward", offer > 0);
        if (offer > 0)
        {
            GetSlider("Slider_TimeReward").value = offer;
        }
    }

    void OnInfoChange<T>(T e, params object[] args)
    {
        UpdateInfo();
    }

    void OnUnlockEra(Era era)
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        PlayerInfo info = PlayerInfoManager.Instance.PlayerInfo;
        SetText("txt_Population", info.population.ToScientificString());
        SetText("txt_Speed", "+" + PlayerInfoManager.Instance.GetPopuAddSpeedPerSecond().ToScientificString());
        SetText("txt_Diamond", info.diamond.ToString());
        SetText("txt_Civilization", info.civilizationPoint.ToString());
        SetText("txt_RareMetal", info.rareMetals.ToString());
        SetText("txt_Phy", PhyManager.Instance.GetPhy() + "/" + PhyManager.Instance.GetMaxPhy());
        SetText("txt_Era", LanguageManager.GetContentByKey(DataGenerateManager<EraDataGenerate>.GetData(EraManager.Instance.NowEra.ToString()).m_Name));
    }

    void Btn_Diamond(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        DiamondShopWindow.OpenDiamondShopWindow();
    }

    void Btn_TimeReward(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        // The offer waits while its window is open; the window lets it go on when it closes.
        TimeRewardManager.Instance.ReadySeeAD(true);
        ApplicationStatusManager.s_currentAppStatus.OpenUI<TimeReawradWindow>();
    }

    void Btn_Rank(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Rank);
    }

    void Btn_Setting(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        ApplicationStatusManager.s_currentAppStatus.OpenUI<SettingWindow>();
    }
}
