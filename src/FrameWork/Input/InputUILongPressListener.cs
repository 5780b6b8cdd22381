/*
 * Pointer down starts a timer, Update raises LongPress once the hold reaches c_longPressTime, and
 * pointer up raises OnClick only when no LongPress came first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Put by UIBase.AddLongPressListener: holding the object for c_longPressTime seconds raises a
/// LongPress event, releasing it sooner raises an OnClick event.
/// </summary>
public class InputUILongPressListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public const float c_longPressTime = 0.5f;

    public UIBase m_UIBase;
    public string m_compName;

    private bool m_isPress;
    /// <summary>
    /// Set by Update, so each hold raises at most one LongPress and its release raises no OnClick.
    /// </summary>
    private bool m_isLongPress;
    private float m_pressTime;

    public void OnPointerDown(PointerEventData eventData)
    {
        m_isPress = true;
        m_isLongPress = false;
        // Unscaled real time, so timeScale does not matter: down at 10.0 gives LongPress at the
        // first Update at or after 10.5.
        m_pressTime = Time.realtimeSinceStartup;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_isPress && !m_isLongPress)
        {
            m_UIBase.DispatchLongPress(m_compName, InputUIEventType.OnClick);
        }
        m_isPress = false;
    }

    private void Update()
    {
        if (m_isPress && !m_isLongPress && Time.realtimeSinceStartup - m_pressTime >= c_longPressTime)
        {
            m_isLongPress = true;
            m_UIBase.DispatchLongPress(m_compName, InputUIEventType.LongPress);
        }
    }
}
