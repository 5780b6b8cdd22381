using System.Collections;
using UnityEngine;

/// <summary>
/// Shared window animations: the mask fades, the panel slides in from above (out upwards) and the
/// close button pops; callBack runs when the slide ends.
/// </summary>
public static class UICommonUtility
{
    public static IEnumerator EnterAnim2(GameObject uiRoot, GameObject bgMask, GameObject closeButton, AnimCallBack callBack)
    {
        AnimSystem.UguiAlpha(bgMask, 0, 1, 0.2f);
        AnimSystem.Scale(closeButton, Vector3.zero, Vector3.one, 0.3f, InterpType.OutBack, true, RepeatType.Once, -1, 0.2f);
        AnimSystem.UguiMove(uiRoot, new Vector3(0, 1200, 0), Vector3.zero, 0.4f, 0, InterpType.OutBack, true, RepeatType.Once, -1, callBack);
        yield return new WaitForEndOfFrame();
    }

    public static IEnumerator ExitAnim2(GameObject uiRoot, GameObject bgMask, GameObject closeButton, AnimCallBack callBack)
    {
        AnimSystem.Scale(closeButton, null, Vector3.zero, 0.2f, InterpType.InBack);
        AnimSystem.UguiAlpha(bgMask, null, 0, 0.2f, 0.2f);
        AnimSystem.UguiMove(uiRoot, null, new Vector3(0, 1200, 0), 0.4f, 0, InterpType.InBack, true, RepeatType.Once, -1, callBack);
        yield return new WaitForEndOfFrame();
    }
}
