/*
 * Spawns a clickable diamond pickup under the building's InfoBG, drops it along a curve and grants
 * its amount as diamonds on the first click.
 */
using UnityEngine;

public class DropDiamondModel
{
    public int Amount { get; private set; }
    public float DropPos { get; private set; }

    private Vector2 m_Pos;
    public Vector2 Pos => m_Pos;

    public void SetAmount(int amount)
    {
        Amount = amount;
    }
}

public class DropDiamondController : DropItemBaseController
{
    private DropDiamondModel m_Model;
    private DiamondItem m_View;

    public DropDiamondController(BuildingItem buildingItem) : base(buildingItem)
    {
    }

    /// <summary>
    /// Relies on SetData having run, since m_View is only created there.
    /// </summary>
    public override void Destroy()
    {
        m_BuildingItem.DestroyItem(m_View);
    }


    public void SetData(int amount, Vector2 startPos, Vector2 endPos)
    {
        //大钻石
        InitModel(amount);
        // InitView reads m_Model.Amount, so the model must be built first.
        InitView(startPos, endPos);
    }

    private void InitModel(int amount)
    {
        m_Model = new DropDiamondModel();
        m_Model.SetAmount(amount);
    }

    private void InitView(Vector2 startPos, Vector2 endPos)
    {
        DiamondItem diamond = (DiamondItem)m_BuildingItem.CreateItem("BuildingDiamondItem", "InfoBG");
        diamond.number = m_Model.Amount;
        diamond.buildingItem = m_BuildingItem;
        diamond.transform.localPosition = startPos;

        // Same arc as the other drops: 0.5 s through a point 80 units above the midpoint of start
        // and end.
        m_View = diamond;
        //贝塞尔曲线掉落
        AnimSystem.BezierMove(diamond.gameObject, startPos, endPos,
            new Vector3[] { (startPos + endPos) * 0.5f + Vector2.up * 80 }, 0.5f, 0, RepeatType.Once, -1, InterpType.Default, true,
            PathType.Bezier2, null, null);

        m_View.onClick += ClaimDiamond;

    }

    private void ClaimDiamond()
    {
        // Removes its own handler before granting, so repeated clicks give the diamonds only once.
        m_View.onClick -= ClaimDiamond;
        EffectAddManager.AddEffect(EffectEnum.GiveDiamond, m_Model.Amount.ToString(), "Great Cat drop");
    }
}
