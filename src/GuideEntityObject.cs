/// <summary>
/// 引导实体对象：预制体/运行物体
/// </summary>
public class GuideEntityObject
{
    /// <summary>
    /// 实体对象
    /// </summary>
    private object m_EntityObject;

    /// <summary>
    /// 实体对象
    /// </summary>
    public object EntityObject
    {
        get
        {
            // Resolves the object from the getter on first read; if the getter returns null, it is
            // asked again on the next read.
            if (m_EntityObject == null)
            {
                m_EntityObject = EntityObjectGetter.GetEntityObject();
            }

            return m_EntityObject;
        }
        set
        {
            m_EntityObject = value;
        }
    }

    /// <summary>
    /// 实体类型
    /// </summary>
    public GuideEntityType EntityType { get; set; }

    /// <summary>
    /// 实体对象获取器
    /// </summary>
    public GuideEntityObjectGetterBase EntityObjectGetter { get; set; }

    public GuideEntityObject()
    {

    }

    /// <summary>
    /// Stores the object directly, so the getter is consulted only if this value is null.
    /// </summary>
    public GuideEntityObject(GuideEntityType m_EntityType, object m_EntityObject)
    {
        EntityType = m_EntityType;
        this.m_EntityObject = m_EntityObject;
    }

    /// <summary>
    /// Defers the object to the getter until EntityObject is first read; EntityType keeps its
    /// default value.
    /// </summary>
    public GuideEntityObject(GuideEntityObjectGetterBase m_EntityObjectGetter)
    {
        EntityObjectGetter = m_EntityObjectGetter;
    }
}
