using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动物园花
/// </summary>
public class Flotage_Petal : MonoBehaviour
{
    public List<GameObject> gos_ChildPrefab;
    private List<GameObject> meteors = new List<GameObject>();
    const float c_creatTime = 0.25f;
    float creatTimer = 0;

    public Vector2 limitX;
    public Vector2 limitY;

    public float lifeTime = 1;
    private void Update()
    {
        if (creatTimer > 0)
        {
            creatTimer -= Time.deltaTime;
            return;
        }
        // Petals spawn every 0.25 s, about 4 a second; each is destroyed after lifeTime.
        creatTimer = c_creatTime;

        // gos_ChildPrefab must not be empty; Random.Range with an int count of 0 returns 0 and the
        // index fails.
        GameObject prefab = gos_ChildPrefab[UnityEngine.Random.Range(0, gos_ChildPrefab.Count)];
        GameObject go = GameObjectManager.CreateGameObject(prefab, null, true);
        meteors.Add(go);
        go.transform.SetParent(this.transform);
        go.transform.localScale = Vector3.one;
        go.GetComponent<Animator>().Play("FlotageItem_Anim", -1, 0);
        SetPos(go);
        Timer.DelayCallBack(lifeTime, (o) =>
        {
            if (go != null)
            {
                meteors.Remove(go);
                GameObjectManager.DestroyGameObject(go);
            }
        });
    }

    private void SetPos(GameObject go)
    {
        float x = UnityEngine.Random.Range(limitX.x, limitX.y);
        float y = UnityEngine.Random.Range(limitY.x, limitY.y);

        go.transform.localPosition = new Vector3(x, y, 0);
    }

    /// <summary>
    /// Unlike the meteor shower, petals still alive are cleaned up only on destroy, so disabling
    /// and re-enabling keeps them until their lifeTime ends.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < meteors.Count; i++)
        {
            GameObjectManager.DestroyGameObject(meteors[i]);
        }
        meteors.Clear();
    }
}
