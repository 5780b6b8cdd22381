/// <summary>
/// What a guide object does at each moment of its guide (EasyGuideManager calls these); owner is
/// the guide object it belongs to.
/// </summary>
public abstract class GuideEntityBehaviorBase
{
    protected GuideObject m_owner;

    public virtual void Init(GuideObject owner)
    {
        m_owner = owner;
    }

    public virtual void OnGuideStart()
    {
    }

    public virtual void OnGuideStepStart()
    {
    }

    public virtual void OnGuideStepEnd()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnGuideFinished()
    {
    }
}
