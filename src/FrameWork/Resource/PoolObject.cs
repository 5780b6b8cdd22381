using UnityEngine;

/// <summary>
/// A component of a pooled object that hears when GameObjectManager hands the object out and
/// takes it back.
/// </summary>
public abstract class PoolObject : MonoBehaviour
{
    public virtual void OnFetch()
    {
    }

    public virtual void OnRecycle()
    {
    }
}
