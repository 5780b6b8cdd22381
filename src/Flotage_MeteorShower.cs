using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 流星雨
/// </summary>
public class Flotage_MeteorShower : MonoBehaviour
{
    public GameObject go_meteor;

    private List<GameObject> meteors = new List<GameObject>();
    const float c_creatTime = 0.35f;
    float creatTimer = 0;

    public Vector2 limitX;
    public Vector2 limitY;

    private void Update()
    {
        if(creatTimer> 0)
        {
            creatTimer -= Time.deltaTime;
            return;
        }
        // One meteor spawns every 0.35 s; the first spawns on the first frame after enabling
        // because the timer starts at 0.
        creatTimer = c_creatTime;
        GameObject go = GameObjectManager.CreateGameObject(go_meteor, null, true);
        meteors.Add(go);
        go.transform.SetParent(this.transform);
        go.transform.localScale = Vector3.one;
        go.GetComponent<Animator>().Play("FlotageItem_meteorShower",-1,0);
        SetPos(go);
        // Meteors are destroyed after 2 s; those still alive are destroyed together when the
        // shower is disabled.
        Timer.DelayCallBack(2, (o) =>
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

    private void OnDisable()
    {
        // The spawn list holds the meteors of the last 2 s and is emptied here.
        for (int i = 0; i < meteors.Count; i++)
        {
            GameObjectManager.DestroyGameObject(meteors[i]);
        }
        meteors.Clear();
    }
}
