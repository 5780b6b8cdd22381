using FrameWork.SDKManager;

/// <summary>
/// Offers a rewarded ad when the fish fall short of a price: the window names the shortfall, and a
/// finished ad gives five minutes of output.
/// </summary>
public class NotEnoughADWindowController : Singleton<NotEnoughADWindowController>
{
    private const string c_rewardMinutes = "5";

    private NotEnoughADWindow m_window;

    public void OpenWindow_Get5MinReward(BigNumber price, ADTagEnum tag, string analyse = "AD_NotEnough")
    {
        m_window = ApplicationStatusManager.s_currentAppStatus.OpenUI<NotEnoughADWindow>();
        m_window.SetDiffPrice(price - PlayerInfoManager.Instance.PlayerInfo.population, NotEnoughADWindow.NoticeStyleEnum.NotEnough_Fish);
        m_window.ChangeADBtn(SDKManager.ADIsLoaded(ADType.Reward, tag.ToString()));
        m_window.InitView(() =>
        {
            ADManager.WatchAdsByTemplate(tag, analyse, CloseWindow,
                () => EffectAddManager.AddEffect(EffectEnum.IncreasePopulationByMinute, c_rewardMinutes));
        }, CloseWindow);
    }

    private void CloseWindow()
    {
        if (m_window != null)
        {
            ApplicationStatusManager.s_currentAppStatus.CloseUI(m_window);
            m_window = null;
        }
    }
}
