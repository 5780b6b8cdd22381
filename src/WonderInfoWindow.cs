/*
 * Shows the name, description and effect of one wonder, looked up by key from generated data. Call
 * InitWonder after opening to load the record and fill the texts. Clicking the mask closes the
 * window. The panel fades in and slides down from 1500 units above its resting place, reverses
 * this on exit, and starts the base animation coroutine after each slide finishes.
 */
using UnityEngine;

public class WonderInfoWindow : UIWindowBase
{
    private GreatestWonderDataGenerate greatestWonderDataGenerate;

    public override void OnOpen()
    {
        AddOnClickListener("Button_Mask", Btn_Close);
    }

    #region InputEventHandle
    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }
    #endregion

    public override void OnRefresh()
    {

    }

    #region Anim
    public override System.Collections.IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(gameObject, 0, 1f, 0.3f);

        // The slide takes 0.5 seconds and the fade 0.3, so the base EnterAnim waits for the longer
        // move to finish.
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, 1500, 0), Vector3.zero, 0.5f, interpType: InterpType.OutBack, callBack: (obj) => StartCoroutine(base.EnterAnim(animComplete, callBack, objs)));

        yield return new WaitForEndOfFrame();
    }

    public override System.Collections.IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(gameObject, null, 0f, 0.49f);

        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, 1500, 0), 0.5f, interpType: InterpType.InBack, callBack: (obj) => StartCoroutine(base.ExitAnim(animComplete, callBack, objs)));

        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region InitData
    /// <summary>
    /// The record is stored in a field so UpdateInfo can read it. UpdateInfo runs right away, so
    /// the texts change on every call.
    /// </summary>
    public void InitWonder(string wonderKey)
    {
        greatestWonderDataGenerate = DataGenerateManager<GreatestWonderDataGenerate>.GetData(wonderKey);

        UpdateInfo();
    }
    #endregion

    #region UpdateInfo
    /// <summary>
    /// The name goes through a language lookup before SetText, and the description key is passed to
    /// SetTextByLanguagePath. The effect text is built from the effect type, number and parameter.
    /// </summary>
    private void UpdateInfo()
    {
        SetText("Text_Name", LanguageManager.GetContentByKey(greatestWonderDataGenerate.m_Name));

        SetTextByLanguagePath("Text_Description", greatestWonderDataGenerate.m_Description);

        SetText("Text_AddEffect", EffectAddManager.GetEffectDescription(greatestWonderDataGenerate.m_Effect, greatestWonderDataGenerate.m_EffectNumber, greatestWonderDataGenerate.m_EffectParameter));
    }
    #endregion
}
