/*
 * Displays one tutorial mission's content, award icon and amount, and an action button whose label
 * depends on completion. The window loads no data itself: the caller fills it through the setters
 * and supplies the claim and close actions through AddListener. Listeners are cleared in
 * OnDisable, so callers must add them again each time the window is shown. Enter and exit
 * animations go to shared helpers, which start the base animation coroutine when they finish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialMissionWindow : UIWindowBase {

    [SerializeField] private Text m_MissionName;
    [SerializeField] private Text m_MissionContent;
    [SerializeField] private Text m_MissionAwardAmount;
    [SerializeField] private Text m_ButtonText;
    [SerializeField] private Image m_ButtonBackground;
    [SerializeField] private Image m_ImageAwardIcon;
    [SerializeField] private Button m_ButtonClaim;
    [SerializeField] private Button m_ButtonClose;

    public override void OnOpen() {
        base.OnOpen();

    }

    #region Anim

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {

        // The base EnterAnim starts only from the helper's finish callback, so it always runs
        // after the custom animation.
        return UICommonUtility.EnterAnim2(this.m_uiRoot, this.m_bgMask, this.m_ButtonClose.gameObject, (args)
            => StartCoroutine(base.EnterAnim(animComplete, callBack, objs))
        );
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        return UICommonUtility.ExitAnim2(this.m_uiRoot, this.m_bgMask, this.m_ButtonClose.gameObject, (args)
            => StartCoroutine(base.ExitAnim(animComplete, callBack, objs))
        );
    }
    #endregion


    public void AddListener(UnityAction onClaim, UnityAction onClose) {
        this.m_ButtonClaim.onClick.AddListener(onClaim);
        this.m_ButtonClose.onClick.AddListener(onClose);
    }

    public override void RemoveAllListener() {
        base.RemoveAllListener();

        this.m_ButtonClaim.onClick.RemoveAllListeners();
        this.m_ButtonClose.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Clearing here stops handlers from one opening from firing again after the window is reused.
    /// </summary>
    private void OnDisable() {
        this.RemoveAllListener();
    }

    public void SetTopic(string text) {
        this.m_MissionContent.text = text;
    }

    public void SetAward(EffectEnum type,string amount) {
        var icon = EffectAddManager.GetEffectIcon(type);

        // With no icon name, the code logs an error and clears the sprite so an old icon is not
        // left showing. The amount text is set in both cases.
        if(string.IsNullOrEmpty(icon)) {
            Debug.LogError($"未能正常获取 type={type} 的图标名");
            this.m_ImageAwardIcon.sprite = null;
        }else {
            this.SetImageSprite(this.m_ImageAwardIcon, icon);
        }

        this.m_MissionAwardAmount.text = amount;
    }

    /// <summary>
    /// The localisation key chooses the Claim label when the mission is complete and the Goto label
    /// otherwise.
    /// </summary>
    public void SetButton(bool isComplete) {
        if(isComplete) {
            this.m_ButtonText.text = LanguageManager.GetContentByKey("UI/TutorialMissionWindow/Claim");
        }else {
            m_ButtonText.text = LanguageManager.GetContentByKey("UI/TutorialMissionWindow/Goto");
        }
    }
}
