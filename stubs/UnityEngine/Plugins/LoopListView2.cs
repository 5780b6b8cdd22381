// Stand-in for the recycling list view plug-in API (LoopListView2): every item up to the count is made through the
// item callback (there is no viewport to cull by); recycled items go back to a pool per prefab name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoopListViewInitParam { }

public class LoopListViewItem2 : MonoBehaviour
{
    public int ItemIndex { get; set; } = -1;
    public string ItemPrefabName { get; set; }
    public LoopListView2 ParentListView { get; set; }
    public bool IsInitHandlerCalled { get; set; }
}

public class LoopListView2 : MonoBehaviour
{
    Func<LoopListView2, int, LoopListViewItem2> m_OnGetItemByIndex;
    readonly List<LoopListViewItem2> m_Shown = new List<LoopListViewItem2>();
    readonly Dictionary<string, List<LoopListViewItem2>> m_Pool = new Dictionary<string, List<LoopListViewItem2>>();
    readonly Dictionary<string, GameObject> m_Templates = new Dictionary<string, GameObject>();
    int m_ItemTotalCount;

    ScrollRect ScrollRect { get { return GetComponent<ScrollRect>(); } }
    RectTransform ContainerTrans
    {
        get { var s = ScrollRect; return s != null && s.content != null ? s.content : (RectTransform)transform; }
    }

    public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
    {
        m_OnGetItemByIndex = onGetItemByIndex;
        m_ItemTotalCount = itemTotalCount;
        RefreshAllShownItem();
    }

    public LoopListViewItem2 NewListViewItem(string itemPrefabName)
    {
        LoopListViewItem2 item;
        if (m_Pool.TryGetValue(itemPrefabName, out var pool) && pool.Count > 0)
        {
            item = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            var template = Template(itemPrefabName);
            if (template == null) { Debug.LogError("LoopListView2: no item prefab " + itemPrefabName); return null; }
            var go = Instantiate(template, ContainerTrans, false);
            item = go.GetComponent<LoopListViewItem2>() ?? go.AddComponent<LoopListViewItem2>();
            item.ItemPrefabName = itemPrefabName;
            item.ParentListView = this;
        }
        item.gameObject.SetActive(true);
        return item;
    }

    // the item prefab: an object of that name inside the list view (kept inactive), else a resource of that name
    GameObject Template(string name)
    {
        if (m_Templates.TryGetValue(name, out var t) && t != null) return t;
        foreach (var tr in GetComponentsInChildren<Transform>(true))
            if (tr.name == name && (tr.GetComponent<LoopListViewItem2>() == null || tr.GetComponent<LoopListViewItem2>().ParentListView == null)) { t = tr.gameObject; break; }
        if (t == null) t = Resources.Load<GameObject>(Resources.FindByName(name));
        m_Templates[name] = t;
        return t;
    }

    public void SetListItemCount(int itemCount, bool resetPos = true)
    {
        m_ItemTotalCount = itemCount;
        RefreshAllShownItem();
    }

    public void RefreshAllShownItem()
    {
        foreach (var item in m_Shown) Recycle(item);
        m_Shown.Clear();
        for (int i = 0; i < m_ItemTotalCount; i++)
        {
            var item = Fetch(i);
            if (item == null) break;
            m_Shown.Add(item);
        }
    }

    public void RefreshItemByItemIndex(int itemIndex)
    {
        int at = m_Shown.FindIndex(x => x.ItemIndex == itemIndex);
        if (at < 0) return;
        Recycle(m_Shown[at]);
        var item = Fetch(itemIndex);
        if (item == null) m_Shown.RemoveAt(at);
        else m_Shown[at] = item;
    }

    public void MovePanelToItemIndex(int itemIndex, float offset)
    {
        var s = ScrollRect;
        if (s == null || m_ItemTotalCount <= 1) return;
        float p = Mathf.Clamp01((float)itemIndex / (m_ItemTotalCount - 1));
        if (s.vertical) s.verticalNormalizedPosition = 1 - p;
        else s.horizontalNormalizedPosition = p;
    }

    LoopListViewItem2 Fetch(int index)
    {
        var item = m_OnGetItemByIndex(this, index);
        if (item == null) return null;
        item.ItemIndex = index;
        item.transform.SetParent(ContainerTrans, false);
        item.transform.SetSiblingIndex(index);
        return item;
    }

    void Recycle(LoopListViewItem2 item)
    {
        if (item == null) return;
        item.ItemIndex = -1;
        item.gameObject.SetActive(false);
        if (!m_Pool.TryGetValue(item.ItemPrefabName, out var pool)) m_Pool[item.ItemPrefabName] = pool = new List<LoopListViewItem2>();
        pool.Add(item);
    }
}
