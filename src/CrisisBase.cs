/*
 * Base class for pooled building crises. Init stores the building and its data and runs the
 * OnOnInit hook. Only after that does Update forward to OnUpdate each frame.
 */
using UnityEngine;

public abstract class CrisisBase : PoolObject
{
    public BuildingItem buildingItem;
    public CrisisDataGenerate crisisData;

    public System.Action onClick;

    private bool isInit;

    public void Init(BuildingItem buildingItem, CrisisDataGenerate crisisData)
    {
        this.buildingItem = buildingItem;
        this.crisisData = crisisData;
        OnOnInit();
        // Set after the hook, so OnUpdate never runs before initialisation.
        isInit = true;
    }

    public void Dispose()
    {
        OnDispose();
    }

    private void Update()
    {
        if (isInit)
        {
            OnUpdate();
        }
    }

    protected void DestorySelf()
    {
    }

    public virtual void OnClick()
    {
        onClick?.Invoke();
    }

    protected virtual void OnOnInit()
    {

    }

    protected virtual void OnDispose()
    {

    }

    protected virtual void OnUpdate()
    {

    }
}
