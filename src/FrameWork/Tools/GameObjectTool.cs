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

    /// <summary>
    /// Puts go and everything under it on the layer.
    /// </summary>
    public static void SetLayer(this GameObject go, int layer)
    {
        foreach (Transform tran in go.GetComponentsInChildren<Transform>(true))
        {
            tran.gameObject.layer = layer;
        }
    }
}
