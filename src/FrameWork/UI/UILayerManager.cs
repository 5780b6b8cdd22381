using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI cameras and their layers. Each camera key has a Camera and one layer object per UIType,
/// each carrying a Canvas; sortingOrder grows with the UIType and with the camera, so a later
/// camera's layers draw above an earlier one's.
/// </summary>
public class UILayerManager : MonoBehaviour
{
    public class UICameraData
    {
        public string m_key;
        public GameObject m_root;
        public Camera m_camera;
        public Dictionary<UIType, Transform> m_layers = new Dictionary<UIType, Transform>();
    }

    public const string c_defaultCameraKey = "DefaultUI";

    public List<UICameraData> UICameraList = new List<UICameraData>();

    public void AddCamera(string key)
    {
        UICameraData data = new UICameraData();
        data.m_key = key;
        data.m_root = new GameObject(key);
        data.m_root.transform.SetParent(transform, false);
        data.m_camera = data.m_root.AddComponent<Camera>();
        foreach (UIType type in System.Enum.GetValues(typeof(UIType)))
        {
            GameObject layer = new GameObject(type.ToString());
            layer.transform.SetParent(data.m_root.transform, false);
            layer.AddComponent<Canvas>().sortingOrder = UICameraList.Count * 100 + (int)type * 10;
            data.m_layers.Add(type, layer.transform);
        }
        UICameraList.Add(data);
    }

    public UICameraData GetUICameraDataByKey(string key)
    {
        for (int i = 0; i < UICameraList.Count; i++)
        {
            if (UICameraList[i].m_key == key)
            {
                return UICameraList[i];
            }
        }
        throw new System.Exception("UILayerManager: no UI camera " + key);
    }

    /// <summary>
    /// Puts the window on top of its layer under the given camera.
    /// </summary>
    public void SetLayer(UIWindowBase ui, string cameraKey = c_defaultCameraKey)
    {
        ui.transform.SetParent(GetUICameraDataByKey(cameraKey).m_layers[ui.m_UIType], false);
        ui.transform.SetAsLastSibling();
    }

    public int GetLayerOrder(UIWindowBase ui)
    {
        Canvas canvas = ui.transform.parent == null ? null : ui.transform.parent.GetComponent<Canvas>();
        return canvas == null ? int.MinValue : canvas.sortingOrder;
    }
}
