using System.Collections;
using UnityEngine;

/// <summary>
/// A number shown at a screen position for a moment, with the effect's icon (fish
/// from a tapped cat or floater, a great cat's arrival).
/// </summary>
public class EffectNumWindow : UIWindowBase
{
    private const float c_showTime = 1f;
    private int m_showCount;

    public static EffectNumWindow OpenWindow(EffectEnum effect, string number, string parameter, Vector3 screenPos)
    {
        EffectNumWindow window = ApplicationStatusManager.s_currentAppStatus.IsUIOpen<EffectNumWindow>()
            ? ApplicationStatusManager.s_currentAppStatus.GetUI<EffectNumWindow>()
            : ApplicationStatusManager.s_currentAppStatus.OpenUI<EffectNumWindow>();
        string icon = EffectAddManager.GetEffectIcon(effect, number, parameter);
        window.SetActive("Icon", !string.IsNullOrEmpty(icon));
        if (!string.IsNullOrEmpty(icon))
        {
            window.SetImageSprite(window.GetImage("Icon"), icon);
        }
        window.SetText("txt_Num", "+" + number);
        window.GetGameObject("Root").transform.position = screenPos;
        window.m_showCount++;
        window.StartCoroutine(window.CloseLater(window.m_showCount));
        return window;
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
