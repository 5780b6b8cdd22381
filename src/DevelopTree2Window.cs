/*
 * Builds the Develop tab's wonder rows from the wonder table and keeps their lock looks in step
 * with GreatestWonderManager, redrawing whenever its OnWonderUnlock event fires. A tap on a wonder
 * runs a chain of checks and ends in a hint, the wonder's info window, or the unlock dialog panel.
 * Entering and leaving slide the window root 1200 units down and only then run the base
 * animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Develop tab: the research cards (Develop_Panel_Science) and the great wonders. Wonders open
/// after the first migration and are built in table order with rare metals: the next one opens
/// its unlock dialog, a built one its info window.
/// </summary>
public class DevelopTree2Window : UIWindowBase
{
    public Develop_Panel_Science panel_Science;

    public Panel_UnlockDialog panel_UnlockDialog;

    public override void OnOpen()
    {
        foreach (GreatestWonderDataGenerate data in DataGenerateManager<GreatestWonderDataGenerate>.GetAllDataList())
        {
            string key = data.m_key;
            // The key is copied to a local so each listener keeps the key of its own row.
            AddOnClickListener("Wonder_" + key, (inputEvent) => OnClickWonder(key));
        }
        // Removing before adding keeps one subscription even if OnOpen runs again without OnClose
        // in between.
        GreatestWonderManager.Instance.OnWonderUnlock -= OnWonderUnlock;
        GreatestWonderManager.Instance.OnWonderUnlock += OnWonderUnlock;
        // The panels are destroyed with the window, so their OnUIDestroy drops their handlers.
        m_ChildList.Add(panel_Science);
        m_ChildList.Add(panel_UnlockDialog);
        // The dialog stays hidden until a tap on the next wonder shows it.
        panel_UnlockDialog.gameObject.SetActive(false);
        panel_Science.Init();
        UpdateWonders();
    }

    public override void OnClose()
    {
        GreatestWonderManager.Instance.OnWonderUnlock -= OnWonderUnlock;
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Slides up from 1200 below over 0.4 seconds; the base EnterAnim, and so its callbacks,
        // starts only when the slide ends.
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, -1200), Vector3.zero, 0.4f, 0f, InterpType.OutCubic, false,
            RepeatType.Once, -1, delegate (object[] obj)
            {
                StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
            }, null);
        // The coroutine ends after one frame while the slide carries on.
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The same slide in reverse, easing with InBack, before the base ExitAnim runs.
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, -1200), 0.4f, 0, InterpType.InBack, false,
            RepeatType.Once, -1, delegate (object[] obj)
            {
                StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
            }, null);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Replays the unlock effect object of that name; it hides itself after two seconds.
    /// </summary>
    public void PlayWonderEFX(string efxKey)
    {
        GameObject efx = GetGameObject(efxKey);
        // Turning it off first restarts the effect when it is already showing.
        efx.SetActive(false);
        efx.SetActive(true);
        Timer.DelayCallBack(2f, (objs) =>
        {
            // The window may be destroyed within the two seconds; a destroyed Unity object
            // compares equal to null.
            if (efx != null) efx.SetActive(false);
        });
    }

    private void OnClickWonder(string key)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        if (GreatestWonderManager.Instance.IsLock)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/DevelopTreeWindow/WonderLock"));
            return;
        }
        if (GreatestWonderManager.Instance.GetUnlockedWonders().Contains(key))
        {
            ApplicationStatusManager.s_currentAppStatus.OpenUI<WonderInfoWindow>().InitWonder(key);
            return;
        }
        GreatestWonderDataGenerate next = GreatestWonderManager.Instance.GetNextUnlockWonder();
        // Any wonder other than the one GetNextUnlockWonder returns, or every wonder when it
        // returns null, gets the not-next hint.
        if (next == null || next.m_key != key)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/DevelopTreeWindow/WonderNotNext"));
            return;
        }
        panel_UnlockDialog.gameObject.SetActive(true);
        panel_UnlockDialog.Init(key);
    }

    private void OnWonderUnlock(GreatestWonderDataGenerate data)
    {
        UpdateWonders();
    }

    /// <summary>
    /// Built wonders show their unlocked look, the next one its lock, later ones nothing.
    /// </summary>
    private void UpdateWonders()
    {
        // While IsLock holds, even the next wonder falls through to ShowAllState(false).
        bool isLock = GreatestWonderManager.Instance.IsLock;
        SetActive("WonderLock", isLock);
        List<string> unlocked = GreatestWonderManager.Instance.GetUnlockedWonders();
        GreatestWonderDataGenerate next = GreatestWonderManager.Instance.GetNextUnlockWonder();
        foreach (GreatestWonderDataGenerate data in DataGenerateManager<GreatestWonderDataGenerate>.GetAllDataList())
        {
            ShowWonderLockOrUnlockState state = GetGameObject("Wonder_" + data.m_key).GetComponent<ShowWonderLockOrUnlockState>();
            if (unlocked.Contains(data.m_key))
            {
                state.ShowLockState(false);
            }
            else if (!isLock && next != null && next.m_key == data.m_key)
            {
                state.ShowLockState(true);
            }
            else
            {
                state.ShowAllState(false);
            }
        }
        // The fraction becomes a whole percent, e.g. 0.416 gives 41.6, rounded to 42%.
        SetText("Text_WonderProgress", Mathf.RoundToInt(GreatestWonderManager.Instance.GetUnlockProbability() * 100) + "%");
    }
}
