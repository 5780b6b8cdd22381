/*
 * Runs skills on a repeating timer. While on, the model counts Timer down from SkillInterval and
 * sets IsReady at zero. The controller creates the model, updates it each tick, calls DoSkill when
 * ready, then tells the model to restart the countdown. TurnSkill resets the timer, so a skill
 * first fires one full interval after it is switched on.
 */
using UnityEngine;

//可以不间断释放的技能，有间隔时间的，比如定时触发技能
//考虑到分成多种技能，比如
//1 全自动收鱼
//2 全自动产出鱼
//3 全自动放房盖房猫
//4 定时产出金币
public abstract class IntervalSkillBaseModel
{
    protected abstract void InitModel();

    public bool IsReady { get; private set; }

    public bool IsOn { get; private set; }

    public float SkillInterval;

    public float Timer;

    public void Init()
    {
        InitModel();
        // An interval below one fixed timestep is raised to it; for example, an InitModel value of
        // 0 becomes Time.fixedDeltaTime.
        SkillInterval = Mathf.Max(SkillInterval, Time.fixedDeltaTime);
    }

    public void OnTurnSkill(bool isOn)
    {
        Timer = SkillInterval;
        IsReady = false;
        IsOn = isOn;
    }

    public void Update(float deltaTime)
    {
        UpdateSkillInterval(deltaTime);
        OnUpdate();
    }

    private void UpdateSkillInterval(float deltaTime)
    {
        if (!IsOn) return;
        Timer -= deltaTime;
        if (Timer <= 0)
        {
            Timer = 0;
            IsReady = true;
        }
    }

    protected virtual void OnUpdate() { }
    public void DoSkillDone()
    {
        IsReady = false;
        Timer = SkillInterval;
        OnSkillDone();
    }

    protected virtual void OnSkillDone() { }
}

public abstract class IntervalSkillBaseController<T> where T : IntervalSkillBaseModel, new()
{
    protected abstract void DoSkill();

    protected IntervalSkillBaseModel m_Model { get; private set; }

    public void Init()
    {
        // Init must run before Update or TurnSkill, since m_Model stays null until here.
        m_Model = new T();
        m_Model.Init();
    }

    public void Update(float delaTime)
    {
        m_Model.Update(delaTime);
        if (m_Model.IsReady)
        {
            DoSkill();
            m_Model.DoSkillDone();
        }
    }

    public void TurnSkill(bool isOn)
    {
        m_Model.OnTurnSkill(isOn);
    }
}
