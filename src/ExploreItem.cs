/*
 * Shows one galaxy entry in the explore list. InitItem stores the config row and sizes the item to
 * a fixed 1080 width and its parent's height. It then reads the galaxy's runtime state from
 * ExploreManager by the row's key and draws it. UpdateItem swaps between a pooled galaxy prefab
 * and the lock image.
 */
using UnityEngine;
using UnityEngine.UI;
public class ExploreItem : UIBase
{
    //--------------------配置表格数据------------------------
    private GalaxyDataGenerate galaxyDataGenerate;
    //--------------------数据------------------------
    public GalaxyInfo galaxyInfo;
    private GameObject go_Anim;

    public void InitItem(GalaxyDataGenerate l_data)
    {
        galaxyDataGenerate = l_data;

        float height = transform.parent.GetComponent<RectTransform>().sizeDelta.y;

        GetComponent<RectTransform>().sizeDelta = new Vector2(1080, height);

        galaxyInfo = ExploreManager.Instance.GetGalaxyInfo(l_data.m_key);

        UpdateItem();
    }

    #region UI

    public void UpdateItem()
    {
        // Clearing first means a repeated UpdateItem never leaves an earlier pooled instance
        // behind.
        ClearAnim();
        if (galaxyInfo.IsUnlock())
        {
            // The prefab name is built from the config key, and the prefab is parented under the
            // "lock" object; zeroing the position centres it there.
            go_Anim = GameObjectManager.CreateGameObjectByPool("PFB_Galaxy_" + galaxyDataGenerate.m_key, GetGameObject("lock"), true);
            go_Anim.transform.localPosition = Vector3.zero;
        }
        GetImage("lock").enabled = !galaxyInfo.IsUnlock();

    }

    protected override void OnUIDestroy()
    {
        base.OnUIDestroy();
        // Returns the prefab to the pool when the item goes away.
        ClearAnim();
    }

    private void ClearAnim()
    {
        if (go_Anim != null)
        {
            GameObjectManager.DestroyGameObjectByPool(go_Anim, true);
            go_Anim = null;
        }
    }

    #endregion
}
