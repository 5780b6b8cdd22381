using System.Collections;
using UnityEngine;

/// <summary>
/// A short notice: the text shows for a moment, then the window closes itself. A new hint while
/// one shows replaces its text and starts the moment again.
/// </summary>
public class HintWindow : UIWindowBase
{
    private const float c_showTime = 2f;
    private int m_showCount;

    public static void ShowHint(string text)
    {
        HintWindow window = ApplicationStatusManager.s_currentAppStatus.IsUIOpen<HintWindow>()
            ? ApplicationStatusManager.s_currentAppStatus.GetUI<HintWindow>()
            : ApplicationStatusManager.s_currentAppStatus.OpenUI<HintWindow>();
        window.SetText("Text_Hint", text);
        window.m_showCount++;
        window.StartCoroutine(window.CloseLater(window.m_showCount));
    }

    private IEnumerator CloseLater(int showCount)
    {
        yield return new WaitForSeconds(c_showTime);
        if (showCount == m_showCount)
        {
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        }
    }
}
