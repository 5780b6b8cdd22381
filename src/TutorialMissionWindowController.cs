/// <summary>
/// Opens TutorialMissionWindow for the current mission. Its button claims a completed mission and
/// shows the next one, or closes the window and goes to the place where the mission is done.
/// </summary>
public class TutorialMissionWindowController
{
    private TutorialMissionWindow m_View;

    public void OpenView()
    {
        // Without a current mission controller no window opens and m_View keeps whatever it held
        // before.
        if (Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl == null)
        {
            return;
        }
        m_View = ApplicationStatusManager.s_currentAppStatus.OpenUI<TutorialMissionWindow>();
        // Old listeners are cleared before OnClaim and CloseView are registered, so calling
        // OpenView again does not stack handlers.
        m_View.RemoveAllListener();
        m_View.AddListener(OnClaim, CloseView);
        // UpdateView reads the current controller without a null check; the callers check it
        // first.
        UpdateView();
    }

    private void UpdateView()
    {
        TutorialMissionBaseController ctrl = Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl;
        TutorialMissionGenerate config = ctrl.GetConfig();
        m_View.SetTopic(ctrl.GetDescriptionContent());
        m_View.SetAward(config.m_AwardType, config.m_AwardAmount);
        m_View.SetButton(ctrl.IsComplete());
    }

    private void OnClaim()
    {
        TutorialMissionBaseController ctrl = Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl;
        if (ctrl == null)
        {
            CloseView();
            return;
        }
        // An unfinished mission closes this window first, then opens the mission's own view.
        if (!ctrl.IsComplete())
        {
            CloseView();
            ctrl.OpenView();
            return;
        }
        // The claim moves on to the next mission, so the current controller is read again; null
        // means none is left.
        Singleton<AllTutorialMissionController>.Instance.ClaimMissionAwardAndGoNextMission();
        if (Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl == null)
        {
            CloseView();
        }
        else
        {
            UpdateView();
        }
    }

    private void CloseView()
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(m_View);
    }
}
