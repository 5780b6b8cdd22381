/*
 * Tracks the player's current guided tutorial mission and steps through missions in configured
 * order. Init builds the model and subscribes to era unlocks only once, then starts the mission at
 * the saved order on every call; an era unlock re-runs that same order. InitMission unhooks the
 * previous controller's events, builds a controller from the config, skips missions whose
 * conditions fail, and saves the accepted order in player info; with no config the current
 * controller becomes null. onCurrentMissionCtrlChanged fires whenever a mission is accepted or
 * none remains.
 */
using System;
using UnityEngine;

public class AllTutorialMissionController : Singleton<AllTutorialMissionController>
{
    private AllTutorialMissionModel m_Model;
    public System.Action onCurrentMissionCtrlChanged;
    private bool m_Inited;
    public TutorialMissionBaseController CurrentMissoinCtrl { get; private set; }
    public void Init()
    {
        if (!m_Inited)
        {
            m_Model = new AllTutorialMissionModel();
            MAddListenerOnce();

            m_Inited = true;
        }
        
        InitMission(m_Model.GetCurPlayerMissionOrder());
    }

    private void MAddListenerOnce()
    {
        EraManager.OnUnlockEra += OnUnlockEra;
    }

    public void ClaimMissionAwardAndGoNextMission()
    {
        int currOrder = m_Model.GetCurPlayerMissionOrder();

        if (CurrentMissoinCtrl == null)
        {
            Debug.LogError($"[引导任务]无法领取引导任务奖励，因为当前引导任务未能正确初始化，key={currOrder}");
            return;
        }

        // 尝试领取
        if (CurrentMissoinCtrl.ClaimAward())
        {
            PlayerInfoManager.Instance.PlayerInfo.tutorialProgress = "0";
            // 进入下一个任务
            InitMission(currOrder + 1);
            // Read after InitMission, so the logged key is the order actually accepted: higher
            // than currOrder + 1 when missions were skipped, or unchanged when no later config
            // exists.
            int key = PlayerInfoManager.Instance.PlayerInfo.tutorialOrder;
            var mapArgs = new System.Collections.Generic.Dictionary<string, string>
            {
                { "key", key.ToString() }
            };
            FrameWork.SDKManager.SDKManager.Log("Game_TutorialMissionComplete", mapArgs);
        }
    }

    private void OnUnlockEra(Era era)
    {
        Debug.Log($"[引导任务] 因为解锁时代{era} 重新检测");
        InitMission(m_Model.GetCurPlayerMissionOrder());
    }

    private void InitMission(int nextMissionOrder)
    {
        // 清理多余事件
        if (CurrentMissoinCtrl != null)
        {
            CurrentMissoinCtrl.RemoveEvent();
        }

        if (nextMissionOrder < 1)
        {
            Debug.LogWarning($"尝试添加 key={nextMissionOrder} 的引导，修正为 key=1");
            nextMissionOrder = 1;
        }

        if (m_Model.FindConfigByOrder(nextMissionOrder, out var config))
        {
            CurrentMissoinCtrl = TutorialMissionControllerFactory.CreateController(config);

            if (!CurrentMissoinCtrl.IsMeetConditionToGetMission() )
            {
                PlayerInfoManager.Instance.PlayerInfo.tutorialProgress = "0";
                // Skipping recurses: if order 3 fails its condition, progress resets and order 4
                // is tried, until one is accepted or no config is found.
                InitMission(nextMissionOrder + 1);
                return;
            }
            PlayerInfoManager.Instance.PlayerInfo.tutorialOrder = nextMissionOrder;
            CurrentMissoinCtrl.AddEvent();
            onCurrentMissionCtrlChanged?.Invoke();
            return;
        }
        else
        {
            CurrentMissoinCtrl = null;
            onCurrentMissionCtrlChanged?.Invoke();
            return;
        }

    }
}
