/*
 * Runs the skill system whose per-skill state (unlock flag, level, cooldown, active time) lives in
 * PlayerInfoManager's skillInfos list. Each frame Update counts down cooldowns and active times.
 * It removes the effects of skills whose time ran out, then fires any unlocked skill whose
 * cooldown reached zero. Firing a skill looks up its per-level config, copies the cooldown and
 * duration into the SkillInfo, and adds the effect. The same config is kept in
 * m_UsefulSkillConfigs so the effect can be taken off on expiry through ChangeSkillEffect. Effects
 * end up as public multiplier fields that other code reads, or as toggles on three
 * sub-controllers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FrameWork.SDKManager;
using UnityEngine;

public class SkillManager
{
    SkillLevelUpWindowController m_SkillLevelUpWindowCtrl = new SkillLevelUpWindowController();
    BuldingWindowSkillPanelController m_BuildingWindowSkillPanelController = new BuldingWindowSkillPanelController();

    /// <summary>
    /// Exposes the panel controller so other code can reach the one instance this manager also
    /// updates every frame.
    /// </summary>
    public BuldingWindowSkillPanelController BuildingWindowSkillPanelController
    {
        get => m_BuildingWindowSkillPanelController;
    }

    //头箱(技能)的界面点击升级触发的事件（参数：升级或解锁的技能key，技能的当前等级）
    public Action<string, int> onSkillUnlockOrLevelUp;


    //频率和漂浮物成反比的结果值的浮动比例
    public float flotageComeEasy = 0;
    //是否自动点击飘出物收益
    public bool autoClickFlotage = false;
    //飘出物的点击收益倍率
    public float flotageOutputMul = 0;
    //非飘出物的产出倍率，手动点的时候增加的钱都会乘以该参数
    public float outPutMul = 0;
    //排队喵喵技能翻倍
    public float miaoMiaoOutPutMul = 0;
    //喵喵稀有度(比例*倍数)
    public float miaoMiaoRareEvent = 0;
    //降低建造价格技能的比例
    public float buildPriceCut = 0;

    /// <summary>
    /// Backing field for Instance. It stays null until the getter first runs or the setter assigns
    /// it.
    /// </summary>
    static SkillManager instance = null;

    //技能数据缓存(解析后)
    Dictionary<string, SkillInfo> m_SkillInfoUserDataCache = new Dictionary<string, SkillInfo>();
    //the config each skill was started with; its effect is taken off by it when it ends
    Dictionary<string, SkillDataGenerate> m_UsefulSkillConfigs = new Dictionary<string, SkillDataGenerate>();

    /// <summary>
    /// 间隔产出技能类
    /// </summary>
    IntervalsOutPutFishSkillController m_IntervalsOutPutFishController = new IntervalsOutPutFishSkillController();
    /// <summary>
    /// 自动收集小鱼技能类
    /// </summary>
    AutoCollectFishSkillController m_AutoCollectFishSkillController = new AutoCollectFishSkillController();
    /// <summary>
    /// 自动寻找猫咪技能类
    /// </summary>
    AutoRecruitCatSkillController m_AutoRecruitCatSkillController = new AutoRecruitCatSkillController();

    public static SkillManager Instance
    {
        // Only the instance created here is subscribed to the application update loop, and only
        // once. An instance assigned through the setter is not subscribed.
        get
        {
            if (instance == null)
            {
                instance = new SkillManager();
                //添加到应用更新管理器中
                ApplicationManager.s_OnApplicationUpdate += instance.Update;
            }
            return instance;
        }
        set { instance = value; }
    }
    
    /// <summary>
    /// Forwards initialization to the three skill controllers that Update ticks every frame.
    /// </summary>
    public void Init()
    {
        m_IntervalsOutPutFishController.Init();
        m_AutoCollectFishSkillController.Init();
        m_AutoRecruitCatSkillController.Init();
    }


    /// <summary>
    /// When the offline reward has not been taken, the offline seconds are subtracted from the
    /// cooldown of every skill that is not active. Cooldowns are clamped at 0, and active skills'
    /// remaining time is left unchanged.
    /// </summary>
    public void OnOnline()
    {
        if (!PlayerInfoManager.Instance.PlayerInfo.getOutLineReward)
        {
            double outLineTimes = PlayerInfoManager.Instance.GetOutLineTimes();
            ChangeAllCD(-(float) outLineTimes, "OutLine");
        }
    }

    /// <summary>
    /// Order matters here. A skill whose active time ends in this frame gets no cooldown reduction
    /// until the next frame, because ChangeAllCD runs first. A skill is only fired after expired
    /// effects have been removed.
    /// </summary>
    public void Update()
    {
        //减少CD
        ChangeAllCD(-Time.deltaTime, nameof(Update));
        //运作启动的技能
        ChangeAllUsefulTime(-Time.deltaTime);
        //每帧尝试触发自动触发技能
        UpdateTryUseSkill();
        m_BuildingWindowSkillPanelController?.UpdateView(Time.deltaTime);
        m_SkillLevelUpWindowCtrl?.Update(Time.deltaTime);

        m_IntervalsOutPutFishController.Update(Time.deltaTime);
        m_AutoCollectFishSkillController.Update(Time.deltaTime);
        m_AutoRecruitCatSkillController.Update(Time.deltaTime);
    }

    /// <summary>
    /// Cooldown only runs while the skill is not active. UseSkill sets both times at once, so the
    /// wait starts after the duration. For example, with a duration of 30 and a cooldown of 60, a
    /// skill fires again about 90 seconds later. The source argument is not read.
    /// </summary>
    void ChangeAllCD(float changNum, string source)
    {
        for (int i = 0, Count = PlayerInfoManager.Instance.PlayerInfo.skillInfos.Count; i < Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].usefulTime <= 0 &&
                PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime > 0)
            {
                PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime += changNum;
                if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime < 0)
                {
                    PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Counts down the active time of each running skill and clamps it at 0 on expiry. Listeners
    /// are told the skill stopped before its effect is removed.
    /// </summary>
    void ChangeAllUsefulTime(float changNum)
    {
        for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.skillInfos.Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].usefulTime > 0)
            {
                PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].usefulTime += changNum;
                // When the active time runs out, the effect is removed using the config it was
                // started with, even if the level changed while the skill was active.
                if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].usefulTime <= 0)
                {
                    PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].usefulTime = 0;

                    //把技能类型转走
                    SkillEvent.Dispatch(PlayerInfoManager.Instance.PlayerInfo.skillInfos[i], false);

                    var skillInfo = PlayerInfoManager.Instance.PlayerInfo.skillInfos[i];
                    SkillDataGenerate skillDes;
                    // The stored config is not removed here. It is overwritten the next time the
                    // skill fires.
                    if (m_UsefulSkillConfigs.TryGetValue(skillInfo.key, out skillDes))
                    {
                        ChangeSkillEffect(skillDes.m_Effect, skillDes.m_EffectNumber,skillDes.m_EffectParameter,false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获得技能的主Key名字,通过下划线盘点
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetSkillMainKey(string key)
    {
        // Returns the part before the first underscore. For example, "abc_3" gives "abc" and
        // "a_b_c" gives "a". A key without an underscore, an empty key or null is returned
        // unchanged.
        if (string.IsNullOrEmpty(key) || key.IndexOf('_') == -1)
        {
            return key;
        }
        return key.Split('_')[0];
    }

    /// <summary>
    /// 检查某一技能是否被解锁
    /// </summary>
    /// <param name="skillKey"></param>
    /// <returns></returns>
    public bool SkillInfoIsUnlock(string skillKey)
    {
        SkillInfo info;
        if (GetSkillInfo(skillKey, out info) && info.unlock)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 通过key读取已经解锁的技能数据
    /// </summary>
    /// <param name="skillKey"></param>
    /// <returns></returns>
    public bool GetSkillInfo(string skillKey, out SkillInfo skillInfo)
    {
        skillInfo = null;
        // Lookups always use the main key, so "abc_2" and "abc" find the same SkillInfo.
        skillKey = GetSkillMainKey(skillKey);
        // Entries are filled lazily from PlayerInfo. An entry no longer in skillInfos (cleared or
        // replaced) is looked up again.
        if (!m_SkillInfoUserDataCache.ContainsKey(skillKey) || !PlayerInfoManager.Instance.PlayerInfo.skillInfos.Contains(m_SkillInfoUserDataCache[skillKey]))
        {
            // On a cache miss or a stale entry, the list is scanned linearly and the first
            // SkillInfo with that exact key is cached. If none matches, nothing is cached and the
            // method returns false.
            m_SkillInfoUserDataCache.Remove(skillKey);
            for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.skillInfos.Count; i++)
            {
                if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].key == skillKey)
                {
                    m_SkillInfoUserDataCache[skillKey] = PlayerInfoManager.Instance.PlayerInfo.skillInfos[i];
                    break;
                }
            }
        }

        if (m_SkillInfoUserDataCache.ContainsKey(skillKey))
        {
            skillInfo = m_SkillInfoUserDataCache[skillKey];
        }

        return skillInfo != null;
    }

    /// <summary>
    /// 通过Key和等级,读取技能参数
    /// </summary>
    /// <param name="mainKey"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool GetSkillConfig(string mainKey, int level, out SkillDataGenerate config)
    {
        mainKey = GetSkillMainKey(mainKey);
        // Configs are keyed by main key and level joined with an underscore. For example, main key
        // "abc" at level 2 looks up "abc_2". The first match is used.
        List<SkillDataGenerate> list = DataGenerateManager<SkillDataGenerate>.GetAllDataListByMatch(
            x => x.m_key == $"{mainKey}_{level}");
        config = null;
        if (list.Count>0)
        {
            config = list[0];
        }
        return list.Count > 0;
    }

    //改变某个技能的CD
    public void ChangOneSkillCD(string key, float changNum)
    {
        // Matches the key exactly, without main-key normalization, and changes only the first
        // match. Unlike ChangeAllCD, it also changes the cooldown of a skill that is currently
        // active. The result is clamped at 0.
        for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.skillInfos.Count; i++)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].key == key)
            {
                PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime += changNum;
                if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime < 0)
                {
                    PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].cdTime = 0;
                }

                break;
            }
        }
    }

    //解锁某个技能
    public void UnLockSkill(string skillKey)
    {
        string key = GetSkillMainKey(skillKey);
        SkillInfo skillInfo;
        // An existing skill is only flagged as unlocked. A missing skill is created through
        // AddSkillInfo first.
        GetSkillInfo(key, out skillInfo);
        if (skillInfo != null)
        {
            skillInfo.unlock = true;
        }
        else
        {
            var info = AddSkillInfo(key);
            info.unlock = true;
            
        }
        //解锁上云
        SkillUnlockEvent.Dispatch();
    }

    public SkillInfo AddSkillInfo(string skillKey)
    {
        SkillInfo skillInfo;
        // Returns the existing SkillInfo when one is found under the main key, so a skill is never
        // added twice.
        if (GetSkillInfo(skillKey, out skillInfo))
        {
            return skillInfo;
        }
        
        // A new skill starts locked at level 1 (SkillInfo's constructor); unlocking it lets
        // UseSkill fire it.
        SkillInfo info = new SkillInfo(GetSkillMainKey(skillKey), 0, 0, false, 0);
        PlayerInfoManager.Instance.PlayerInfo.skillInfos.Add(info);
        return info;
    }

    public void UpdateTryUseSkill()
    {
        var list = PlayerInfoManager.Instance.PlayerInfo.skillInfos;
        // The count is read once before the loop. Skills that are unlocked but have level 0, or
        // that have no config, pass this check every frame and are rejected inside UseSkill each
        // time.
        for (int index = 0, count = list.Count; index < count; index++)
        {
            if (list[index].unlock && list[index].cdTime <= 0)
            {
                UseSkill(list[index].key);
            }
        }
    }

    //启动某个技能的类型效果
    public void UseSkill(string skillKey)
    {
        // Guards run in a fixed order: unlocked, found, level above 0, not already active, and
        // config present. Any failure leaves the SkillInfo unchanged.
        if (!SkillInfoIsUnlock(skillKey))
        {
            return;
        }

        SkillInfo skillInfo;
        if (!GetSkillInfo(skillKey, out skillInfo))
        {
            return;
        }

        int level = skillInfo.level;
        if (level <= 0)
        {
            return;
        }

        if (skillInfo.usefulTime > 0)
        {
            //技能正在运作中(氪金类技能不能重复使用，否则既然吃双倍奖励又吃原有奖励)
            return;
        }

        SkillDataGenerate skillDes;
        if (!GetSkillConfig(skillKey, level, out skillDes))
        {
            Debug.LogError("无法找到key=" + skillKey + "的技能配置");
            return;
        }

        // Setting both times here arms the cooldown. The cooldown only starts counting once
        // usefulTime has returned to 0.
        skillInfo.cdTime = skillDes.m_Cooldown;
        skillInfo.usefulTime = skillDes.m_Duration;
        skillInfo.adTimes = skillDes.m_ADTime;
        // Keeps the exact config used to start the skill, so removal on expiry subtracts the same
        // numbers even if the level changes while the skill is active.
        m_UsefulSkillConfigs[skillInfo.key] = skillDes;

        // The effect is added through EffectAddManager but removed directly through
        // ChangeSkillEffect(…, false), with this config, when the active time expires.
        EffectAddManager.AddEffect(skillDes.m_Effect, skillDes.m_EffectNumber, skillDes.m_EffectParameter);
        SkillEvent.Dispatch(skillInfo, true);


        //技能释放统计
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("skill", skillInfo.key);
        SDKManager.Log("Game_UseSkill", dic);
    }

    /// <summary>
    /// 1.5版后的配置解析版本是错误的(会去检查解锁等缓存数据)
    /// 1.5版后禁用该方法
    /// </summary>
    [Obsolete("旧的代码会把配置缓存到不应该存的本地数据里",true)]
    public void UseSkill_Obsolute(SkillInfo skillInfo)
    {
        
    }

    /// <summary>
    /// 清除出所有开启的技能
    /// </summary>
    public void ClearAllSkill()
    {
        // Subtracting 999 seconds ends every active skill with at most 999 seconds left and
        // removes its effect before the list is emptied. Cached entries in
        // m_SkillInfoUserDataCache become stale and are dropped by GetSkillInfo's Contains check.
        ChangeAllUsefulTime(-999);
        PlayerInfoManager.Instance.PlayerInfo.skillInfos.Clear();
    }

    //改变技能效果
    public void ChangeSkillEffect(EffectEnum effect, string effectNumber,string effectParameter, bool add)
    {
        // Only a warning is logged. The numeric cases below still call Single.Parse and will throw
        // on null or empty input. Numbers are read with a dot, whatever the device's culture.
        if (string.IsNullOrEmpty(effectNumber))
        {
            Debug.LogWarning(string.Format("ChangeSkillEffect Effect={0} effectNumber={1} effectParameter={2} add={3}",effect,effectNumber,effectParameter,add));
        }
        // Most numeric cases add the parsed number on start and subtract the same number on
        // removal, so the values stack across skills. For example, two skills with 0.5 give 1.0.
        // Effect values with no case here do nothing.
        switch (effect)
        {
            //减少飘出物产生间隔
            case EffectEnum.FlotageComeEasy:
                if (add)
                {
                    flotageComeEasy += Single.Parse(effectNumber, CultureInfo.InvariantCulture);

                    FlotageCDChangeEvent.Dispatch(Single.Parse(effectNumber, CultureInfo.InvariantCulture));
                }
                else
                {
                    flotageComeEasy -= Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }

                break;
            //自动点击飘出物
            case EffectEnum.AutoClickFlotage:
                // This is a plain on/off switch. If two skills grant it, the first one to expire
                // turns it off.
                if (add)
                {
                    autoClickFlotage = true;
                }
                else
                {
                    autoClickFlotage = false;
                }

                AutoClickFlotageEvent.Dispatch();
                break;
            //加强飘出物的收益
            case EffectEnum.FlotageOutputMul:
                if (add)
                {
                    flotageOutputMul += Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }
                else
                {
                    flotageOutputMul -= Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }

                break;
            // Ignores effectNumber. It sets a fixed multiplier of 2 while active and 1 after, so
            // these effects do not stack.
            case EffectEnum.OutPutMul:
                outPutMul = add ? 2 : 1;
                PlayerInfoChangeEvent.Dispatch();
                break;
            case EffectEnum.MiaoMiaoOutPutMul:
                if (add)
                {
                    miaoMiaoOutPutMul += Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                    Debug.LogWarning("技能加倍" + miaoMiaoOutPutMul);
                }
                else
                {
                    miaoMiaoOutPutMul -= Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }

                break;
            // The roulette view is refreshed only on removal, and only when that window is
            // currently open.
            case EffectEnum.MiaoMiaoRareEvent:
                if (add)
                {
                    miaoMiaoRareEvent += Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }
                else
                {
                    miaoMiaoRareEvent -= Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                    //刷新前端稀有度数据
                    var view = ApplicationStatusManager.s_currentAppStatus.GetUI<RouletteWindow>();
                    if (view!=null)
                    {
                        view.UpdateRouletteData();
                    }
                }

                break;
            case EffectEnum.BuildPriceCut:
                if (add)
                {
                    buildPriceCut += Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }
                else
                {
                    buildPriceCut -= Single.Parse(effectNumber, CultureInfo.InvariantCulture);
                }

                BuildingInfoChangeEvent.Dispatch(null);
                break;
            case EffectEnum.PopulationDouble:
                // Passes the current population as the change amount, which doubles it once. The
                // remove path keeps the population as it is.
                if (add)
                {
                    PlayerInfoManager.Instance.ChangePopulation(PlayerInfoManager.Instance.PlayerInfo.population);
                }
                break;
            // 间隔产出技能
            case EffectEnum.IntervalsOutPutFish:
                m_IntervalsOutPutFishController.TurnSkill(add);
                break;
            // 自动吸取小鱼技能
            case EffectEnum.AutoCollectFish:
                m_AutoCollectFishSkillController.TurnSkill(add);
                break;
            // 自动寻找猫咪
            case EffectEnum.AutoRecruitCat:
                m_AutoRecruitCatSkillController.TurnSkill(add);
                break;
        }
    }

    //根据技能修正基础获得的小鱼
    public BigNumber GetFishBySkill(BigNumber originFishAmount)
    {
        // Raises the stored multiplier to at least 1 and writes it back, so the initial 0 counts
        // as 1. For example, 100 fish with outPutMul 2 returns 200.
        outPutMul = Mathf.Max(outPutMul, 1);
        return originFishAmount * (BigNumber)outPutMul;
    }

    //技能升级
    public bool SkillLevelUp(string skillKey)
    {
        bool ret = false;
        int SkillLv = 0; //技能等级
        // Unlocking uses the main key, while the level-up branch below compares the stored key
        // with skillKey exactly as given.
        if (!SkillInfoIsUnlock(skillKey))
        {
            // A locked skill is only unlocked here; it keeps the level 1 it was made with, which is
            // reported to listeners and analytics.
            UnLockSkill(skillKey);
            if (onSkillUnlockOrLevelUp != null)
            {
                onSkillUnlockOrLevelUp(skillKey, 1);
            }

            SkillLv = 1;
            ret = true;
        }
        else
        {
            for (int i = 0; i < PlayerInfoManager.Instance.PlayerInfo.skillInfos.Count; i++)
            {
                if (PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].key == skillKey)
                {
                    // Raising the level does not change an effect that is already running. The new
                    // level's config is used the next time UseSkill fires.
                    PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].level += 1;
                    if (onSkillUnlockOrLevelUp != null)
                    {
                        onSkillUnlockOrLevelUp(skillKey, PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].level);
                    }
                    //埋点
                    SkillLv = PlayerInfoManager.Instance.PlayerInfo.skillInfos[i].level;
                    ret = true;
                    break;
                }
            }
        }

        // The sound and the analytics event happen only when a skill was unlocked or its level was
        // raised. They do not happen when no stored key matched.
        if (ret)
        {
            AudioPlayManager.PlaySFX2D("SFX_LevelUp");

            //技能升级统计
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SkillID", skillKey);
            dic.Add("Skilllevel", SkillLv.ToString());
            SDKManager.Log("Game_SkillLvUp", dic);
        }

        return ret;
    }

    public void OpenSkillLevelUpView(string skillKey)
    {
        // The window always receives the main key, so level-suffixed keys open the same skill.
        m_SkillLevelUpWindowCtrl.OpenSkillLevelUpView(GetSkillMainKey(skillKey));
    }
}
