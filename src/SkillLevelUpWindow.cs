/*
 * Acts as a passive view for a skill upgrade popup. An outside caller fills the icon, name, state
 * text, current and next level effects, price, unlock condition and optional ads button through
 * the public setters. The caller also chooses a LevelUpViewState. The upgrade button only invokes
 * the action handed in through SetButtonInfo. A gray UI material is loaded on open and released
 * when the window is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using Coffee.UIExtensions;
using System;

public class SkillLevelUpWindow : UIWindowBase
{
    /// <summary>
    /// Normal, Disable and NeedUnlock all show the normal button node; only Disable grays it. Max
    /// shows the max-level node and hides the condition text.
    /// </summary>
    public enum LevelUpViewState
    {
        Normal,

        /// <summary>
        /// 无法升级状态
        /// </summary>
        Disable,

        NeedUnlock,

        /// <summary>
        /// 最高等级状态
        /// </summary>
        Max
    }

    [SerializeField]
    private UIParticle m_LevelUpEffect;

    [SerializeField]
    private UIParticle m_UnlockEffect;

    /// <summary>
    /// Set by SetButtonInfo. A click before any action is set does nothing.
    /// </summary>
    private Action m_OnClickPurchaseButton;

    /// <summary>
    /// Loaded in OnOpen and released with a count of 1 in OnUIDestroy.
    /// </summary>
    private Material m_UIGray;

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The mask fades in while the root drops 1200 units from above with an overshoot.
        // base.EnterAnim starts after the move ends.
        AnimSystem.UguiAlpha(m_bgMask, 0, 1, 0.2f);
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0f, 1200f, 0f), Vector3.zero, 0.4f, 0, InterpType.OutBack, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The mask fade waits 0.2 s, so it ends at 0.4 s together with the root's exit move.
        AnimSystem.UguiAlpha(m_bgMask, 1, 0, 0.2f, 0.2f);
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0f, 1200f, 0f), 0.4f, 0, InterpType.InBack, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    public override void OnOpen()
    {
        m_LevelUpEffect.gameObject.SetActive(false);
        m_UnlockEffect.gameObject.SetActive(false);
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_LvUp", Btn_LvUp);
        m_UIGray = ResourceManager.Load<Material>("Mat_UIGray");
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnUIDestroy()
    {
        base.OnUIDestroy();
        ResourceManager.DestoryAssetsCounter(m_UIGray, 1);
    }

    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }

    private void Btn_LvUp(InputUIOnClickEvent inputEvent)
    {
        m_OnClickPurchaseButton?.Invoke();
    }

    public void SetSkillItemInfo(string skillIconResName, string name)
    {
        UGUITool.SetImageSprite(GetImage("Image_Icon"), skillIconResName);
        GetText("Txt_SkillName").text = name;
    }

    public void SetSkillStateInfo(string state)
    {
        GetText("Txt_SkillState").text = state;
    }

    public void SetCurLvEffectInfoVisible(bool isVisible)
    {
        GetGameObject("Node_CurLv").gameObject.SetActive(isVisible);
    }

    public void SetCurLvEffectInfo(int level, string info1, string info2)
    {
        GetText("Txt_CurLv").text = LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/CurLv_Args1", level);
        GetText("Txt_CurEffect1").text = info1;
        GetText("Txt_CurEffect2").text = info2;
    }

    public void SetNextLvEffectInfoVisible(bool isVisible)
    {
        GetGameObject("Node_NextLv").gameObject.SetActive(isVisible);
    }

    public void SetNextLvEffectInfo(int level, string info1, string info2)
    {
        GetText("Txt_NextLv").text = LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/NextLv_Args1", level);
        GetText("Txt_NextEffect1").text = info1;
        GetText("Txt_NextEffect2").text = info2;
    }

    public void SetButtonInfo(string price, string buttonText, Action onClick)
    {
        GetText("Txt_BtnPrice").text = price;
        GetText("Txt_BtnLvup").text = buttonText;
        m_OnClickPurchaseButton = onClick;
    }

    public void SetAdsButton(bool isVisible, UnityAction onClick)
    {
        var button=GetButton("Btn_Ads");
        button.gameObject.SetActive(isVisible);
        // Clearing listeners first keeps repeated calls from stacking handlers on the ads button.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(onClick);
    }

    public void SetViewState(LevelUpViewState state)
    {
        GetGameObject("Node_BtnNormalState").gameObject.SetActive(state == LevelUpViewState.Normal || state == LevelUpViewState.Disable || state == LevelUpViewState.NeedUnlock);
        GetGameObject("Node_BtnMaxLevelState").gameObject.SetActive(state == LevelUpViewState.Max);
        GetGameObject("Txt_LvupCondition").gameObject.SetActive(state != LevelUpViewState.Max);

        // Gathers every Image under the upgrade button plus two next-level backgrounds. They get
        // the gray material only in Disable state, and null restores their default look otherwise.
        var lstImages = GetGameObject("Btn_LvUp").GetComponentsInChildren<Image>().ToList();
        lstImages.Add(GetImage("Image_NextLvBg2"));
        lstImages.Add(GetImage("Image_NextLvBg"));
        foreach (var image in lstImages)
        {
            image.material = state == LevelUpViewState.Disable ? m_UIGray : null;
        }
    }

    public void PlayButtonEffect()
    {
        // The effect objects are inactive from OnOpen, so each must be activated before Play.
        m_LevelUpEffect.gameObject.SetActive(true);
        m_LevelUpEffect?.Play();
    }

    public void PlayUnlockEffect()
    {
        m_UnlockEffect.gameObject.SetActive(true);
        m_UnlockEffect?.Play();
    }

    public void SetCondition(string text,bool isFit)
    {
        if (isFit)
        {
            // Wraps the text in a rich-text colour tag, using one colour when the condition is met
            // and another when it is not.
            text = "<Color=#55C24F>" + text + "</Color>";
        }
        else
        {
            text = "<Color=#FF6480>" + text + "</Color>";
        }
        GetText("Txt_LvupCondition").text = text;
    }
}
