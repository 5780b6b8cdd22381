/*
 * Spawns a clickable civilization-point pickup under the building's InfoBG and drops it along a
 * curve; clicking it grants the stored amount once. The model class only keeps that amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropCivillzationModel
{
    public Vector2 Pos { get; private set; }
    public float DropPos { get; private set; }
    public int Amount { get; private set; }

    public void SetAmount(int amount)
    {
        Amount = amount;
    }
}

public class DropCivillzationController : DropItemBaseController
{
    private DropCivillzationModel m_Model;
    private CivillzationPointItem m_View;

    public DropCivillzationController(BuildingItem buildingItem) : base(buildingItem)
    {
    }

    public override void Destroy()
    {
        m_BuildingItem.DestroyItem(m_View);
    }

    public void SetData(int amount, Vector2 startPos, Vector2 endPos)
    {
        m_Model = new DropCivillzationModel();
        m_Model.SetAmount(amount);

        m_View = (CivillzationPointItem)m_BuildingItem.CreateItem("BuildingCivillzationPointItem", "InfoBG");
        m_View.number = amount;
        m_View.buildingItem = m_BuildingItem;
        // The item starts at startPos and arcs over 0.5 s to endPos through one control point 80
        // units above their midpoint.
        m_View.transform.localPosition = startPos;
        //贝塞尔曲线掉落
        AnimSystem.BezierMove(m_View.gameObject, startPos, endPos,
            new Vector3[] { (startPos + endPos) * 0.5f + Vector2.up * 80 }, 0.5f, 0, RepeatType.Once, -1, InterpType.Default, true,
            PathType.Bezier2, null, null);

        m_View.onClick += ClaimCivillzation;
    }

    private void ClaimCivillzation()
    {
        // Unsubscribing first makes later clicks grant nothing; the item itself stays until
        // Destroy.
        m_View.onClick -= ClaimCivillzation;
        EffectAddManager.AddEffect(EffectEnum.CivilizationPoint, m_Model.Amount.ToString(), "Great Cat drop");
    }
}
