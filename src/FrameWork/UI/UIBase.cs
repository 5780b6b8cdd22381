/*
 * Gives each view a dotted event key, a name-to-object lookup, typed getters and setters over that
 * lookup, item bookkeeping and input wiring. Init sets the key, builds the lookup and then calls
 * OnInit, and the getters build the lookup lazily if they are called earlier. Click and long-press
 * handlers are stored per object name. A press becomes an event that InputManager.Dispatch sees
 * before those handlers, and RemoveAllListener empties the handler tables and unhooks the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of every view (window or item). Init builds the view's name lookup from its own object and
/// all its descendants (first one of a name wins); the Get/Set helpers and the listeners find
/// their objects through it. Items made with CreateItem are kept in m_ChildList and destroyed
/// with the view.
/// </summary>
public class UIBase : MonoBehaviour
{
    public List<UIBase> m_ChildList = new List<UIBase>();

    private string m_UIEventKey;
    /// <summary>
    /// Counts the items this view has created, so each item's key is unique among its siblings.
    /// </summary>
    private int m_childUIID;
    /// <summary>
    /// DestroyUI can be reached both from a parent's teardown and from DestroyItem; this flag makes
    /// the second call a no-op.
    /// </summary>
    private bool m_isDestroyed;
    private Dictionary<string, GameObject> m_objects;
    private Dictionary<string, InputEventHandle<InputUIOnClickEvent>> m_onClickEvents = new Dictionary<string, InputEventHandle<InputUIOnClickEvent>>();
    private Dictionary<string, InputEventHandle<InputUILongPressEvent>> m_longPressEvents = new Dictionary<string, InputEventHandle<InputUILongPressEvent>>();
    /// <summary>
    /// Keeps the exact delegate added to each Button, because RemoveListener only removes that same
    /// instance.
    /// </summary>
    private List<KeyValuePair<Button, UnityAction>> m_buttonActions = new List<KeyValuePair<Button, UnityAction>>();

    /// <summary>
    /// The key of this view in the UI events it raises: its parent's key, its name and its id.
    /// </summary>
    public string UIEventKey
    {
        get { return m_UIEventKey; }
    }

    public void Init(string UIEventKey, int id)
    {
        // For example, name "Shop" with id 5 and no parent key gives "Shop5", and an item "Cell"
        // with id 0 under it gives "Shop5.Cell0".
        m_UIEventKey = string.IsNullOrEmpty(UIEventKey) ? name + id : UIEventKey + "." + name + id;
        // The lookup is built before OnInit, so subclasses can use the getters there.
        BuildObjectList();
        OnInit();
    }

    public virtual void OnInit()
    {
    }

    protected virtual void OnUIDestroy()
    {
    }

    /// <summary>
    /// Destroys the view with its items, calling OnUIDestroy on each once.
    /// </summary>
    public void DestroyUI()
    {
        if (m_isDestroyed)
        {
            return;
        }
        m_isDestroyed = true;
        // Snapshot and clear first, so a DestroyItem called during the children's teardown cannot
        // change the list being looped over.
        UIBase[] items = m_ChildList.ToArray();
        m_ChildList.Clear();
        for (int i = 0; i < items.Length; i++)
        {
            // Items already destroyed elsewhere compare equal to null here.
            if (items[i] != null)
            {
                items[i].DestroyUI();
            }
        }
        // Children are torn down before the parent's own OnUIDestroy runs.
        OnUIDestroy();
        Destroy(gameObject);
    }

    #region Lookup

    private void BuildObjectList()
    {
        m_objects = new Dictionary<string, GameObject>();
        AddObject(transform);
    }

    private void AddObject(Transform tran)
    {
        // The view's own object is added first, so a descendant sharing its name can't be reached
        // by that name.
        if (!m_objects.ContainsKey(tran.name))
        {
            m_objects.Add(tran.name, tran.gameObject);
        }
        for (int i = 0; i < tran.childCount; i++)
        {
            AddObject(tran.GetChild(i));
        }
    }

    public bool HaveObject(string name)
    {
        if (m_objects == null)
        {
            // The lookup is built once, so objects added to the hierarchy after the build are not
            // found until Init runs again.
            BuildObjectList();
        }
        return m_objects.ContainsKey(name);
    }

    public GameObject GetGameObject(string name)
    {
        if (!HaveObject(name))
        {
            // A missing name throws instead of returning null, and so do all the typed getters
            // below.
            throw new Exception(this.name + " GetGameObject error: no object named ->" + name + "<-");
        }
        return m_objects[name];
    }

    private T GetUIComponent<T>(string name) where T : Component
    {
        T comp = GetGameObject(name).GetComponent<T>();
        if (comp == null)
        {
            throw new Exception(this.name + " Get" + typeof(T).Name + " error: ->" + name + "<- has no " + typeof(T).Name);
        }
        return comp;
    }

    public RectTransform GetRectTransform(string name)
    {
        return GetUIComponent<RectTransform>(name);
    }

    public Text GetText(string name)
    {
        return GetUIComponent<Text>(name);
    }

    public Image GetImage(string name)
    {
        return GetUIComponent<Image>(name);
    }

    public RawImage GetRawImage(string name)
    {
        return GetUIComponent<RawImage>(name);
    }

    public Button GetButton(string name)
    {
        return GetUIComponent<Button>(name);
    }

    public Slider GetSlider(string name)
    {
        return GetUIComponent<Slider>(name);
    }

    public InputField GetInputField(string name)
    {
        return GetUIComponent<InputField>(name);
    }

    public ScrollRect GetScrollRect(string name)
    {
        return GetUIComponent<ScrollRect>(name);
    }

    #endregion

    #region Set

    public void SetText(string TextID, object content)
    {
        // Null content shows as an empty string.
        GetText(TextID).text = content == null ? "" : content.ToString();
    }

    public void SetTextByLanguagePath(string TextID, string languagePath)
    {
        SetText(TextID, LanguageManager.GetContentByKey(languagePath));
    }

    public void SetImageSprite(Image image, string spriteName, bool isSetNativeSize = false)
    {
        UGUITool.SetImageSprite(image, spriteName, isSetNativeSize);
    }

    public void SetImageSprite(string imageName, string spriteName, bool isSetNativeSize = false)
    {
        UGUITool.SetImageSprite(GetImage(imageName), spriteName, isSetNativeSize);
    }

    public void SetSlider(string sliderID, float value)
    {
        GetSlider(sliderID).value = value;
    }

    public void SetActive(string gameObjectID, bool isShow)
    {
        GetGameObject(gameObjectID).SetActive(isShow);
    }

    #endregion

    #region Item

    public UIBase CreateItem(string itemName, string parentName, bool isActive = true)
    {
        return CreateItem(itemName, GetGameObject(parentName), isActive);
    }

    public UIBase CreateItem(string itemName, GameObject parent, bool isActive = true)
    {
        return AddItem(GameObjectManager.CreateGameObject(itemName, parent, isActive));
    }

    /// <summary>
    /// Makes an item from a copy of an object already in the view.
    /// </summary>
    public UIBase CreateItem(GameObject template, GameObject parent, bool isActive = true)
    {
        return AddItem(GameObjectManager.CreateGameObject(template, parent, isActive));
    }

    private UIBase AddItem(GameObject go)
    {
        UIBase item = go.GetComponent<UIBase>();
        if (item == null)
        {
            throw new Exception(name + " CreateItem error: " + go.name + " has no UIBase component");
        }
        // The item's key chains under this view's key, and the id counter advances on every
        // creation.
        item.Init(UIEventKey, m_childUIID++);
        m_ChildList.Add(item);
        return item;
    }

    /// <summary>
    /// Safe to call again on an item already destroyed.
    /// </summary>
    public void DestroyItem(UIBase item)
    {
        if (item == null)
        {
            return;
        }
        // Removing an item that is not in the list does nothing, and DestroyUI's flag makes a
        // repeat call harmless.
        m_ChildList.Remove(item);
        item.DestroyUI();
    }

    #endregion

    #region Listener

    public void AddOnClickListener(string buttonName, InputEventHandle<InputUIOnClickEvent> callback)
    {
        InputEventHandle<InputUIOnClickEvent> callbacks;
        if (m_onClickEvents.TryGetValue(buttonName, out callbacks))
        {
            // Later handlers for the same name are only chained; the Button or listener is hooked
            // just once per name.
            m_onClickEvents[buttonName] = callbacks + callback;
            return;
        }
        m_onClickEvents.Add(buttonName, callback);

        GameObject go = GetGameObject(buttonName);
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            // The lambda is stored so RemoveAllListener can unhook it.
            UnityAction action = () => DispatchOnClick(buttonName);
            button.onClick.AddListener(action);
            m_buttonActions.Add(new KeyValuePair<Button, UnityAction>(button, action));
        }
        else
        {
            InputUIEventListener listener = go.GetComponent<InputUIEventListener>();
            if (listener == null)
            {
                listener = go.AddComponent<InputUIEventListener>();
            }
            // A non-Button object gets one listener component, reused if present and pointed at
            // this view and name.
            listener.m_UIBase = this;
            listener.m_compName = buttonName;
        }
    }

    public void AddLongPressListener(string compName, InputEventHandle<InputUILongPressEvent> callback)
    {
        InputEventHandle<InputUILongPressEvent> callbacks;
        // TryGetValue leaves callbacks null when absent, and null plus a delegate is that
        // delegate, so one line covers both the first and later registrations.
        m_longPressEvents.TryGetValue(compName, out callbacks);
        m_longPressEvents[compName] = callbacks + callback;

        // Unlike clicks, the listener is looked up and repointed on every call, but GetComponent
        // reuse keeps a single component.
        GameObject go = GetGameObject(compName);
        InputUILongPressListener listener = go.GetComponent<InputUILongPressListener>();
        if (listener == null)
        {
            listener = go.AddComponent<InputUILongPressListener>();
        }
        listener.m_UIBase = this;
        listener.m_compName = compName;
    }

    public virtual void RemoveAllListener()
    {
        // Once the names are cleared, a later AddOnClickListener hooks its Button again; added
        // listener components stay attached but find no handlers.
        m_onClickEvents.Clear();
        m_longPressEvents.Clear();
        for (int i = 0; i < m_buttonActions.Count; i++)
        {
            // Skips buttons already destroyed.
            if (m_buttonActions[i].Key != null)
            {
                m_buttonActions[i].Key.onClick.RemoveListener(m_buttonActions[i].Value);
            }
        }
        m_buttonActions.Clear();
    }

    /// <summary>
    /// A click on compName: InputManager's filters and listeners see it first, then the handlers
    /// added for it.
    /// </summary>
    public void DispatchOnClick(string compName)
    {
        InputUIOnClickEvent e = new InputUIOnClickEvent(UIEventKey, compName);
        InputEventHandle<InputUIOnClickEvent> callbacks;
        // InputManager sees every click, even those without a handler here; if it returns false,
        // the handlers are not called.
        if (InputManager.Dispatch(e) && m_onClickEvents.TryGetValue(compName, out callbacks))
        {
            callbacks(e);
        }
    }

    public void DispatchLongPress(string compName, InputUIEventType type)
    {
        InputUILongPressEvent e = new InputUILongPressEvent(UIEventKey, compName, type);
        InputEventHandle<InputUILongPressEvent> callbacks;
        // Same gate as clicks: handlers run only when InputManager.Dispatch returns true.
        if (InputManager.Dispatch(e) && m_longPressEvents.TryGetValue(compName, out callbacks))
        {
            callbacks(e);
        }
    }

    #endregion
}
