/*
 * Holds the shared logic of the tutorial missions. Each concrete controller subscribes to one game
 * event in AddEvent and writes progress through the model. It then calls
 * CheckMissionProgressComplete, which compares that progress with the configured target and
 * broadcasts the result. The model keeps the config, claim flag and state in memory, but progress
 * lives in the player record's single tutorialProgress string, so every mission reads and writes
 * the same field. ClaimAward grants the configured reward at most once per controller instance.
 */
using UnityEngine;

public abstract class TutorialMissionBaseController
{
    protected TutorialMissionBaseModel m_Model;

    public abstract void AddEvent();
    public abstract void RemoveEvent();
    public abstract void OpenView();
    public abstract string GetDescriptionContent();

    public TutorialMissionBaseController( TutorialMissionGenerate config )
    {
        m_Model = new TutorialMissionBaseModel();
        m_Model.Config = config;
    }

    /// <summary>
    /// Returns false without granting when the flag is already set. Otherwise it sets the flag
    /// before granting, so a second call grants nothing. It does not check whether the mission is
    /// complete.
    /// </summary>
    public bool ClaimAward()
    {
        if( m_Model.HasClaimAward )
        {
            return false;
        }

        m_Model.HasClaimAward = true;
        EffectAddManager.AddEffect( m_Model.Config.m_AwardType, m_Model.Config.m_AwardAmount, "TutorialMission" );

        return true;
    }

    /// <summary>
    /// An empty progress string counts as 0, while non-numeric progress or a non-numeric
    /// m_MissionValue1 makes int.Parse throw. Once the state is Complete it is never set back. The
    /// event fires on every call, e.g. progress 2 of target 3 dispatches (key, 2, 3, false).
    /// </summary>
    public virtual void CheckMissionProgressComplete()
    {
        int curProgress;
        if( string.IsNullOrEmpty(PlayerInfoManager.Instance.PlayerInfo.tutorialProgress) )
        {
            curProgress = 0;
        }
        else
        {
            curProgress = int.Parse(PlayerInfoManager.Instance.PlayerInfo.tutorialProgress);
        }

        int needProgress = int.Parse(m_Model.Config.m_MissionValue1);

        if( curProgress >= needProgress )
        {
            if( m_Model.State != TutorialMissionBaseModel.MissionState.Complete )
            {
                m_Model.State = TutorialMissionBaseModel.MissionState.Complete;
            }
        }

        TutorialMissionProgressChangedEvent.Dispatch(m_Model.Config.m_key, curProgress, needProgress, m_Model.State == TutorialMissionBaseModel.MissionState.Complete);
    }

    public TutorialMissionGenerate GetConfig()
    {
        return m_Model.Config;
    }

    /// <summary>
    /// Re-runs the check, so every call also dispatches the progress event.
    /// </summary>
    public bool IsComplete()
    {
        CheckMissionProgressComplete();
        return m_Model.State == TutorialMissionBaseModel.MissionState.Complete;
    }

    /// <summary>
    /// Returns true when no era is required, when the player has no stored era, or when the stored
    /// era fails to parse (after logging). It returns false only when the player's era enum value
    /// is above the required one.
    /// </summary>
    public virtual bool IsMeetConditionToGetMission()
    {
        if( m_Model.Config.m_NeedEra == Era.None )
        {
            return true;
        }

        if( string.IsNullOrEmpty(PlayerInfoManager.Instance.PlayerInfo.era) )
        {
            return true;
        }

        if( System.Enum.TryParse(PlayerInfoManager.Instance.PlayerInfo.era, out Era playerEra) == false )
        {
            Debug.LogError("无法将玩家数据保存的时代进行解析 era=" + PlayerInfoManager.Instance.PlayerInfo.era);
            return true;
        }

        Era needEra = m_Model.Config.m_NeedEra;
        if( playerEra > needEra )
        {
            return false;
        }

        return true;
    }
}

public class TutorialMissionBaseModel
{
    public enum MissionState
    {
        NotComplete,
        Complete,
    }

    public TutorialMissionGenerate Config { get; set; }
    /// <summary>
    /// Reads straight from the player record, so every model instance sees the same value.
    /// </summary>
    public string PlayerProgress => PlayerInfoManager.Instance.PlayerInfo.tutorialProgress;
    /// <summary>
    /// Empty text gives 0, but non-numeric text makes int.Parse throw, unlike AddPlayerProgress.
    /// </summary>
    public int GetPlayerProgressAsInt()
    {
        if( string.IsNullOrEmpty(PlayerProgress) )
        {
            return 0;
        }

        return int.Parse(PlayerProgress);
    }

    public void SetPlayerProgress( string newValue )
    {
        PlayerInfoManager.Instance.PlayerInfo.tutorialProgress = newValue;
    }

    /// <summary>
    /// TryParse leaves 0 on empty or non-numeric text, so "7" plus 1 becomes "8" and "" plus 1
    /// becomes "1".
    /// </summary>
    public void AddPlayerProgress( int add )
    {
        int curValue;
        int.TryParse(PlayerInfoManager.Instance.PlayerInfo.tutorialProgress, out curValue);
        PlayerInfoManager.Instance.PlayerInfo.tutorialProgress = (curValue + add).ToString();
    }
    public bool HasClaimAward { get; set; }
    public MissionState State { get; set; }
}
