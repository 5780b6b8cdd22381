/*
 * Clickable diamond on a building. A click stores its screen point in FlotageItem's shared
 * clickPosition, runs onClick, and then asks the building to destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class DiamondItem : UIBase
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
        if (inputEvent == null)
        {
            // A null event means a simulated click, so the item's own position is used.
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
