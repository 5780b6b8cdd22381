using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Put by UIBase.AddOnClickListener on an object without a Button: the pointer click the event
/// system delivers to the object becomes the view's click event.
/// </summary>
public class InputUIEventListener : MonoBehaviour, IPointerClickHandler
{
    public UIBase m_UIBase;
    public string m_compName;

    public void OnPointerClick(PointerEventData eventData)
    {
        m_UIBase.DispatchOnClick(m_compName);
    }
}
