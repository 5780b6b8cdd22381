/*
 * Clickable point item on a building. A click stores its screen point in FlotageItem's shared
 * clickPosition, runs onClick, and then has the building destroy the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class CivillzationPointItem : UIBase
{
    public BuildingItem buildingItem;
    public int diamonedNumber;
    internal int number;
    public Action onClick;
    public override void OnInit()
    {
        base.OnInit();
        AddOnClickListener("Image", OnClick);
    }
    private void OnClick(InputUIOnClickEvent inputEvent)
    {
        // A null event is a simulated click, which uses the item's own position.
        if (inputEvent == null)
        {
            FlotageItem.clickPosition = transform.position;
        }
        else
        {
            FlotageItem.clickPosition = UnityEngine.Input.mousePosition;
        }
        onClick?.Invoke();
        buildingItem.DestroyItem(this);
    }
}
