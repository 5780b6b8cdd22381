/// <summary>
/// Event carrying a skill and a play flag; Dispatch wraps both values and sends them through
/// GlobalEvent.DispatchTypeEvent.
/// </summary>
public class SkillEvent
{
    public SkillInfo skillInfo;
    public bool isPlay;

    public SkillEvent(SkillInfo skillInfo, bool isPlay)
    {
        this.skillInfo = skillInfo;
        this.isPlay = isPlay;
    }

    public static void Dispatch(SkillInfo l_skillInfo, bool isPlay)
    {
        GlobalEvent.DispatchTypeEvent(new SkillEvent(l_skillInfo, isPlay));
    }
}
