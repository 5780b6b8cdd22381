using UnityEngine;

/// <summary>
/// Shows a 3D model or effect inside the UI: the model is made far from the scene, and a RawImage
/// shows renderTexture, the texture its picture goes to (nothing is drawn here, so it stays blank).
/// </summary>
public static class UIModelShowTool
{
    public class UIModelShowData
    {
        public GameObject root;
        public GameObject model;
        public Texture renderTexture;
        public bool isPool;
    }

    private const float c_spacing = 100;
    private static int s_modelCount;

    /// <summary>
    /// isPreload takes the model from the GameObjectManager pool; the model stands
    /// cameraDistanceOffset behind the picture's viewpoint. A zero scale keeps the prefab's scale.
    /// </summary>
    public static UIModelShowData CreateModelData(string modelName, string layerName = null, bool isPreload = true,
        float cameraDistanceOffset = 1, Vector3? eulerAngles = null, Vector3? offset = null, Vector3 scale = default(Vector3))
    {
        UIModelShowData data = new UIModelShowData();
        data.isPool = isPreload;
        data.root = new GameObject("[UIModelShow]" + modelName);
        data.root.transform.position = new Vector3(10000 + c_spacing * s_modelCount++, 0, 0);

        data.model = isPreload ? GameObjectManager.CreateGameObjectByPool(modelName, data.root)
            : GameObjectManager.CreateGameObject(modelName, data.root);
        data.model.transform.localPosition = (offset ?? Vector3.zero) + new Vector3(0, 0, cameraDistanceOffset);
        data.model.transform.localEulerAngles = eulerAngles ?? Vector3.zero;
        if (scale != Vector3.zero)
        {
            data.model.transform.localScale = scale;
        }
        if (layerName != null)
        {
            data.model.SetLayer(LayerMask.NameToLayer(layerName));
        }
        data.renderTexture = new Texture2D(512, 512);
        return data;
    }

    public static void DisposeModelShow(UIModelShowData data)
    {
        if (data.isPool)
        {
            GameObjectManager.DestroyGameObjectByPool(data.model);
        }
        Object.Destroy(data.root);
    }
}
