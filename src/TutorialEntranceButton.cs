/*
 * Shows a tutorial entry button only while a current tutorial mission controller exists, and
 * switches between a red point and a completed mark based on that mission's completion state.
 * InitButton removes the click handler, the progress event and the mission-changed callback before
 * adding them again, so calling it more than once does not stack handlers. After that, progress
 * events and mission changes keep the marks up to date, and a click opens the tutorial mission
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialEntranceButton : UIBase {

    [SerializeField]private Image m_RedPoint;
    [SerializeField]private Image m_CompleteToggle;
    [SerializeField]private Button m_Button;

    public void InitButton() {
        this.RemoveAllListener();
        this.AddListener();

        if(this.CheckButtonVisible()) {
            // The ?? false only matters when the controller is null, which CheckButtonVisible has
            // just ruled out.
            this.SetButtonState(Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl?.IsComplete() ?? false);
        }
    }

    /// <summary>
    /// Uses the event's own IsComplete flag and does not check visibility again.
    /// </summary>
    private void OnEvent(TutorialMissionProgressChangedEvent e, object[] args) {
        this.SetButtonState(e.IsComplete);
    }
    private void OnMissionChanged() {
        if(this.CheckButtonVisible()) {
            this.SetButtonState(Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl.IsComplete());
        }
    }


    private bool CheckButtonVisible() {
        if(Singleton<AllTutorialMissionController>.Instance.CurrentMissoinCtrl==null) {
            this.gameObject.SetActive(false);
            return false;
        }

        this.gameObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// Exactly one mark shows at a time: true shows the complete toggle and hides the red point,
    /// false does the opposite.
    /// </summary>
    private void SetButtonState(bool isComplete) {
        m_CompleteToggle.gameObject.SetActive(isComplete);
        m_RedPoint.gameObject.SetActive(!isComplete);
    }

    private void AddListener() {
        m_Button.onClick.AddListener(this.Btn_Click);

        GlobalEvent.AddTypeEvent<TutorialMissionProgressChangedEvent>(this.OnEvent,false);
        Singleton<AllTutorialMissionController>.Instance.onCurrentMissionCtrlChanged += this.OnMissionChanged;
    }

    public override void RemoveAllListener() {
        base.RemoveAllListener();

        m_Button.onClick.RemoveAllListeners();

        GlobalEvent.RemoveTypeEvent<TutorialMissionProgressChangedEvent>(this.OnEvent, false);
        Singleton<AllTutorialMissionController>.Instance.onCurrentMissionCtrlChanged -= this.OnMissionChanged;
    }

    #region Button Handler
    private void Btn_Click() {
        Singleton<TutorialMissionWindowController>.Instance.OpenView();
    }

    #endregion
}
