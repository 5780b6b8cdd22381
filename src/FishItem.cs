/*
 * Fish item on a building. A click stores its screen point in FlotageItem's shared clickPosition,
 * tells the guide system, and runs onClick. Unlike the diamond item, it does not destroy itself.
 */
using UnityEngine;
using System;

public class FishItem: UIBase
{
    public BuildingItem buildingItem;
    public Action onClick;
    public override void OnInit()
    {
        base.OnInit();
        AddOnClickListener("BuildingFishItem", OnClick);
    }
    private void OnClick(InputUIOnClickEvent inputEvent)
    {
        Debug.Log("点击小鱼干");
        if (inputEvent == null)
        {
            FlotageItem.clickPosition = transform.position;
        }
        else
        {
            FlotageItem.clickPosition = UnityEngine.Input.mousePosition;
        }
        InputOperationEventProxy.DispatchInputOperationEvent(new GuideFishClickEvent(), "GuideFishClickEvent");
        onClick?.Invoke();
    }
}
