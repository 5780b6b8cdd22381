using UnityEngine;

public static class GameObjectTool
{
    /// <summary>
    /// Puts child under parent at the parent's origin, unrotated and unscaled.
    /// </summary>
    public static void SetParentAndReset(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
    }
}
