/*
 * Manages one fish pickup dropped at a building. The constructor already creates the view. SetData
 * stores the amount and wires the click, and PlayDropAnim sets where the fish lands. Clicking a
 * fish asks the building's drop controller to collect every fish within 300 units of it, unless
 * this fish is marked for destruction.
 */
using UnityEngine;

public class DropFishModel
{
    public Vector2 Pos { get; private set; }
    public BigNumber fishNumber;

    public void SetPos(Vector2 pos)
    {
        Pos = pos;
    }
}

public class DropFishController : DropItemBaseController
{
    private DropFishModel m_Model;
    private FishItem m_View;

    public DropFishModel Model => m_Model;
    public FishItem View => m_View;
    private bool m_MarkToDestroy = false;
    public DropFishController(BuildingItem buildingItem) : base(buildingItem)
    {
        m_BuildingItem = buildingItem;
        m_Model = new DropFishModel();
        m_View = (FishItem)buildingItem.CreateItem("BuildingFishItem", "InfoBG");
        m_View.buildingItem = buildingItem;
    }

    public void SetData( BigNumber  amount)
    {
        m_Model.fishNumber = amount;
        m_View.buildingItem = m_BuildingItem;
        // Assigned rather than added, so any earlier click handler on this view is replaced.
        m_View.onClick = MPickFishByPlayerControl;
    }


    public void PlayDropAnim( Vector2 start,Vector2 end)
    {
            m_View.transform.localPosition = start;
            //贝塞尔曲线掉落
            AnimSystem.BezierMove(m_View.gameObject, start, end,
                new Vector3[] { (start + end) * 0.5f + Vector2.up * 80 }, 0.5f, 0, RepeatType.Once, -1, InterpType.Default, true,
                PathType.Bezier2,null, (args) =>
                {
                    // The Unity null check skips the final snap if the fish was destroyed
                    // mid-flight.
                    if (m_View)
                    {
                        m_View.transform.localPosition = end;
                    }
                }
                );

            // The model takes the landing spot at once, so a range pickup during the fall measures
            // from where the fish will land.
            m_Model.SetPos(end);
    }

    private void MPickFishByPlayerControl()
    {
        // Blocks pickups once Destroy or MarkToDestroy has run.
        if (m_MarkToDestroy)
            return;

        m_BuildingItem.DropItemsController.CollectAllFishAtRange(m_Model.Pos , 300);
        PickupFishEvent.Dispatch();
    }

    public void MarkToDestroy()
    {
        m_MarkToDestroy = true;

    }

    public override void Destroy()
    {
        MarkToDestroy();
        m_BuildingItem.DestroyItem(m_View);
    }
}
