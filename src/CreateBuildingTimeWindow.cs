/// <summary>
/// Opened by tapping the plate of a building under construction: shows the time left, counting
/// down, and offers an ad that finishes the construction. Closes itself when the build is done.
/// </summary>
public class CreateBuildingTimeWindow : UIWindowBase
{
    private BuildingInfo m_BuildingInfo;

    public override void OnOpen()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_SpeedUpAD", Btn_SpeedUpAD);
        BuildingInfoManager.Instance.OnBuildingProgressTicks += OnBuildingProgressTicks;
        BuildingInfoManager.Instance.OnBuildFinished += OnBuildFinished;
    }

    public override void OnClose()
    {
        BuildingInfoManager.Instance.OnBuildingProgressTicks -= OnBuildingProgressTicks;
        BuildingInfoManager.Instance.OnBuildFinished -= OnBuildFinished;
    }

    public override void OnRefresh()
    {
    }

    public void Init(BuildingInfo info)
    {
        m_BuildingInfo = info;
        SetText("Txt_Name", LanguageManager.GetContentByKey(info.Data.m_Name));
        SetText("Txt_Level", LanguageManager.GetContentByKey("UI/BuildingWindow/BuildingItemLevel", info.Num + 1));
        ShowLeftTime(BuildingInfoManager.Instance.GetBuildingLeftTime(info));
        SetActive("Btn_SpeedUpAD", ADManager.Instance.CanSee(ADTagEnum.BuildingSpeedUp.ToString()));
    }

    private void ShowLeftTime(int leftTime)
    {
        SetText("Txt_LeftTime", TimeManager.Instance.GetHMS(leftTime < 0 ? 0 : leftTime));
    }

    private void OnBuildingProgressTicks(BuildingInfo info, int leftTime)
    {
        if (info == m_BuildingInfo)
        {
            ShowLeftTime(leftTime);
        }
    }

    private void OnBuildFinished(BuildingInfo info)
    {
        if (info == m_BuildingInfo)
        {
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        }
    }

    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    private void Btn_SpeedUpAD(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        BuildingInfo info = m_BuildingInfo;
        // The ad takes the whole time left off the build; the next construction tick finishes it.
        ADManager.WatchAdsByTemplate(ADTagEnum.BuildingSpeedUp, ReportInfo.c_AD_BuildingSpeedUp, null, () =>
        {
            BuildingInfoManager.Instance.BuildingSpeedUp(info.Key, BuildingInfoManager.Instance.GetBuildingLeftTime(info));
        });
    }
}
