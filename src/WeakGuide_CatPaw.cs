using UnityEngine;

/// <summary>
/// The cat paw of the weak guide, tapping on a spot; WeakGuideController decides how long it
/// stays and destroys it.
/// </summary>
public class WeakGuide_CatPaw : MonoBehaviour
{
    private const string c_prefabName = "WeakGuide_CatPaw";

    /// <summary>
    /// A paw over every window, at pos.
    /// </summary>
    public static WeakGuide_CatPaw CreateCatPaw(Vector2 pos)
    {
        Transform layer = UIManager.UILayerManager.GetUICameraDataByKey("TopCamera").m_layers[UIType.Void];
        return Create(pos, layer);
    }

    /// <summary>
    /// A paw beside target, at localPos in the space of target's parent (target's own
    /// localPosition puts it on the target).
    /// </summary>
    public static WeakGuide_CatPaw CreateCatPaw(Vector2 localPos, Transform target)
    {
        return Create(localPos, target.parent);
    }

    private static WeakGuide_CatPaw Create(Vector2 localPos, Transform parent)
    {
        GameObject go = GameObjectManager.CreateGameObject(c_prefabName, parent.gameObject);
        go.transform.localPosition = localPos;
        go.transform.SetAsLastSibling();
        return go.GetComponent<WeakGuide_CatPaw>();
    }
}
