/*
 * Abstract base for drop controllers: it keeps the owning building, and each subclass removes its
 * own view in Destroy.
 */
using UnityEngine;

/// <summary>
/// 伟人喵 掉落物基类
/// </summary>

public abstract class DropItemBaseController
{
    protected BuildingItem m_BuildingItem;


    public DropItemBaseController(BuildingItem buildingItem)
    {
        m_BuildingItem = buildingItem;

    }

    public abstract void Destroy();
}
