/*
 * Runs step-based guides loaded from a config controller and remembers finished ones through an
 * archive controller. Callers queue guides by key, either in a first-in-first-out sequence or in
 * an unordered pool ranked by weight. While no guide runs, each Update tries the sequence head
 * first, then the pool from highest weight, and starts the first guide whose trigger conditions
 * all pass. A running guide moves forward only when NextStepGuide is called; when no guide object
 * has behaviors at the new step index, the guide finishes, is recorded as passed and is saved.
 * Init must run before Update does anything, and a non-null m_currentGuideContent is what marks a
 * guide as running.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 简易引导管理器
/// </summary>
public class EasyGuideManager : MonoBehaviour
{
    /// <summary>
    /// 引导配置控制器
    /// </summary>
    private GuideConfigControllerInterface m_configController;

    /// <summary>
    /// 引导存档控制器
    /// </summary>
    private GuideArchiveDataControllerInterface m_archiveDataController;

    /// <summary>
    /// 引导内容集合
    /// </summary>
    private List<GuideContentData> m_guideContents;

    /// <summary>
    /// 单例
    /// </summary>
    private static EasyGuideManager m_Instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static EasyGuideManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("[EasyGuideManager]");
                m_Instance = go.AddComponent<EasyGuideManager>();
                DontDestroyOnLoad(go);
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 当前运行引导内容
    /// </summary>
    private GuideContentData m_currentGuideContent;

    /// <summary>
    /// 当前运行步骤索引
    /// </summary>
    private int m_currentRunStepIndex = -1;

    /// <summary>
    /// 顺序执行引导队列
    /// </summary>
    private Queue<GuideWaitRunningData> m_sequenceGuideData = new Queue<GuideWaitRunningData>();

    /// <summary>
    /// 无序执行引导集合
    /// </summary>
    private Dictionary<string, GuideWaitRunningData> m_disorderGuideData = new Dictionary<string, GuideWaitRunningData>();

    /// <summary>
    /// 当前存档数据
    /// </summary>
    private GuideArchiveData m_archiveData;

    /// <summary>
    /// 是否初始化完成
    /// </summary>
    private bool m_isInit;

    /// <summary>
    /// 开始回调
    /// </summary>
    public Action<GuideContentData> OnGuideStart;

    /// <summary>
    /// 步骤开始回调
    /// </summary>
    public Action<GuideContentData, int> OnGuideStepStart;

    /// <summary>
    /// 步骤结束回调
    /// </summary>
    public Action<GuideContentData, int> OnGuideStepEnd;

    /// <summary>
    /// 结束回调
    /// </summary>
    public Action<GuideContentData> OnGuideFinish;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="configController">引导配置控制器</param>
    /// <param name="archiveDataController">引导存档数据控制器</param>
    public void Init(GuideConfigControllerInterface configController, GuideArchiveDataControllerInterface archiveDataController)
    {
        //数据赋值
        m_configController = configController;
        m_archiveDataController = archiveDataController;

        //初始化配置
        m_guideContents = configController.LoadConfigData();
        // Load may return null; IsPassedGuide then substitutes an empty archive, which
        // RunFinishGuide also relies on.
        m_archiveData = archiveDataController.Load();

        // With no config list no behavior is initialized, and GetGuideContentData returns null for
        // every key, so every queue request is logged and dropped.
        if (m_guideContents != null)
        {
            foreach (GuideContentData content in m_guideContents)
            {
                // Init runs once for every behavior of every configured guide, including guides
                // that are already passed or never start.
                RunGuideObjectFunction(content, (obj, behavior) =>
                {
                    behavior.Init(obj);
                });
            }
        }

        // Update stays a no-op until this flag is set.
        m_isInit = true;
    }

    /// <summary>
    /// Visits every guide object, every step bucket and every behavior in it; step buckets are
    /// walked in dictionary order, not in step-number order.
    /// </summary>
    private void RunGuideObjectFunction(GuideContentData contentData, Action<GuideObject, GuideEntityBehaviorBase> action)
    {
        foreach (GuideObject obj in contentData.GuideObjects)
        {
            foreach (List<GuideEntityBehaviorBase> behaviors in obj.EntityObjectBehaviors.Values)
            {
                foreach (GuideEntityBehaviorBase behavior in behaviors)
                {
                    action.Invoke(obj, behavior);
                }
            }
        }
    }

    private GuideContentData GetGuideContentData(string key)
    {
        // The config controller may have returned no list; no guide is configured then.
        if (m_guideContents == null)
        {
            return null;
        }

        foreach (GuideContentData guideContent in m_guideContents)
        {
            // The first match wins, so a duplicate key later in the config is never reached.
            if (guideContent.Key == key)
            {
                return guideContent;
            }
        }

        return null;
    }

    public bool IsGuideRunning()
    {
        return !(m_currentGuideContent == null);
    }

    /// <summary>
    /// Sequence guides start strictly in queue order; while the head's conditions fail, later
    /// sequence guides wait behind it.
    /// </summary>
    public void AddSequenceGuideStart(string key, Dictionary<string, GuideEntityObject> guideEntityObjects, bool isOverrideEntity = false)
    {
        GuideWaitRunningData data = new GuideWaitRunningData(key, guideEntityObjects);
        AddGuideWaitData(data, isOverrideEntity, true);
    }

    /// <summary>
    /// Pool guides are tried in descending weight order each idle frame, independent of the order
    /// they were added.
    /// </summary>
    public void AddDisordereGuideStart(string key, Dictionary<string, GuideEntityObject> guideEntityObjects, int weight = 0, bool isOverrideEntity = false)
    {
        GuideWaitRunningData data = new GuideWaitRunningData(key, guideEntityObjects, weight);
        AddGuideWaitData(data, isOverrideEntity, false);
    }

    /// <summary>
    /// Already-passed keys are dropped silently, unknown keys are logged and dropped, and a key
    /// already waiting in either collection is never stored twice.
    /// </summary>
    private void AddGuideWaitData(GuideWaitRunningData data, bool isOverrideEntity, bool isSequence)
    {
        if (IsPassedGuide(data.key))
        {
            return;
        }

        if (GetGuideContentData(data.key) == null)
        {
            Debug.LogError("不存在引导配置，Key：" + data.key);
            return;
        }

        // The existing entry keeps its collection, position and weight. With override, the new
        // entity objects are merged into it: existing {A, B} plus new {B', C} becomes {A, B', C}.
        if (IsGuideInWaiting(data.key, out GuideWaitRunningData waitRunningData))
        {
            if (isOverrideEntity)
            {
                foreach (string entityObjectKey in data.guideEntityObjects.Keys)
                {
                    if (waitRunningData.guideEntityObjects.ContainsKey(entityObjectKey))
                    {
                        waitRunningData.guideEntityObjects[entityObjectKey] = data.guideEntityObjects[entityObjectKey];
                    }
                    else
                    {
                        waitRunningData.guideEntityObjects.Add(entityObjectKey, data.guideEntityObjects[entityObjectKey]);
                    }
                }
            }

            // Without override the repeated request is discarded entirely.
            return;
        }

        if (isSequence)
        {
            m_sequenceGuideData.Enqueue(data);
        }
        else
        {
            // Dictionary.Add cannot meet a duplicate key here because IsGuideInWaiting has already
            // rejected it.
            m_disorderGuideData.Add(data.key, data);
        }
    }

    /// <summary>
    /// Linear scan of the queue, then a dictionary lookup; the out value is the stored entry
    /// itself, so merging into it changes the waiting guide.
    /// </summary>
    private bool IsGuideInWaiting(string key, out GuideWaitRunningData waitRunningData)
    {
        waitRunningData = null;

        foreach (GuideWaitRunningData queueData in m_sequenceGuideData)
        {
            if (queueData.key == key)
            {
                waitRunningData = queueData;
                return true;
            }
        }

        if (m_disorderGuideData.ContainsKey(key))
        {
            waitRunningData = m_disorderGuideData[key];
            return true;
        }

        return false;
    }

    public bool IsPassedGuide(string key)
    {
        // Creates an empty archive lazily so lookups and the later AddPassedItem work even when
        // Load returned null.
        if (m_archiveData == null)
        {
            m_archiveData = new GuideArchiveData();
        }

        if (m_archiveData.IsPassedGuide(key))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the new step index, or -1 when no guide is running. Trace with steps 0 and 1
    /// configured, at step 1: step 1 is ended, the index becomes 2, nothing is found there, the
    /// guide finishes and -1 is returned.
    /// </summary>
    public int NextStepGuide()
    {
        if (!IsGuideRunning())
        {
            return -1;
        }

        GuideContentData contentData = m_currentGuideContent;

        // An index of -1 means the guide has just started and there is no step to end yet.
        if (m_currentRunStepIndex > -1)
        {
            foreach (GuideObject obj in contentData.GuideObjects)
            {
                if (obj.EntityObjectBehaviors.ContainsKey(m_currentRunStepIndex))
                {
                    foreach (GuideEntityBehaviorBase behavior in obj.EntityObjectBehaviors[m_currentRunStepIndex])
                    {
                        behavior.OnGuideStepEnd();
                    }
                }
            }

            OnGuideStepEnd?.Invoke(contentData, m_currentRunStepIndex);
        }

        m_currentRunStepIndex++;
        // Stays true only when no guide object has behaviors at the new index, which is the finish
        // signal. A gap such as steps 0 and 2 with no step 1 ends the guide after step 0.
        bool success = true;

        foreach (GuideObject obj in contentData.GuideObjects)
        {
            if (obj.EntityObjectBehaviors.ContainsKey(m_currentRunStepIndex))
            {
                success = false;
                foreach (GuideEntityBehaviorBase behavior in obj.EntityObjectBehaviors[m_currentRunStepIndex])
                {
                    behavior.OnGuideStepStart();
                }
            }
        }

        if (!success)
        {
            OnGuideStepStart?.Invoke(m_currentGuideContent, m_currentRunStepIndex);
        }
        else
        {
            RunFinishGuide(contentData);
        }

        // After a finish RunFinishGuide has reset the index, so -1 here means both "not running"
        // and "just finished".
        return m_currentRunStepIndex;
    }

    /// <summary>
    /// Each frame either drives OnUpdate for the current step's behaviors or tries to start one
    /// waiting guide; a guide started this frame first gets OnUpdate on the next frame.
    /// </summary>
    private void Update()
    {
        if (!m_isInit)
        {
            return;
        }

        if (IsGuideRunning())
        {
            foreach (GuideObject obj in m_currentGuideContent.GuideObjects)
            {
                if (obj.EntityObjectBehaviors.ContainsKey(m_currentRunStepIndex))
                {
                    foreach (GuideEntityBehaviorBase behavior in obj.EntityObjectBehaviors[m_currentRunStepIndex])
                    {
                        behavior.OnUpdate();
                    }
                }
            }

            return;
        }
        else
        {
            TriggerGuide();
        }
    }

    private void TriggerGuide()
    {
        if (m_sequenceGuideData.Count > 0)
        {
            // Only the queue head is checked, so a blocked head holds back the rest of the queue
            // but not the pool.
            GuideWaitRunningData data = m_sequenceGuideData.Peek();
            if (CheckCanRunGuide(data, out GuideContentData content))
            {
                m_sequenceGuideData.Dequeue();
                RunGuide(content, data);
                // Returning here keeps each call to at most one started guide, so the pool is
                // skipped.
                return;
            }
        }

        if (m_disorderGuideData.Count > 0)
        {
            // Works on a copy so that removing from the dictionary inside the loop is allowed; the
            // sort is descending, for example weights 0, 5, 2 are tried as 5, 2, 0, and the order
            // of equal weights is not fixed.
            List<GuideWaitRunningData> guideDatas = new List<GuideWaitRunningData>(m_disorderGuideData.Values);
            guideDatas.Sort((GuideWaitRunningData g0, GuideWaitRunningData g1) =>
            {
                return g1.weight.CompareTo(g0.weight);
            });

            foreach (GuideWaitRunningData data in guideDatas)
            {
                if (CheckCanRunGuide(data, out GuideContentData content))
                {
                    m_disorderGuideData.Remove(data.key);
                    RunGuide(content, data);
                    break;
                }
            }
        }
    }

    private bool CheckCanRunGuide(GuideWaitRunningData data, out GuideContentData contentData)
    {
        // The config is expected to exist because AddGuideWaitData checked the key before queuing
        // it.
        contentData = GetGuideContentData(data.key);

        // A guide without conditions starts on the first idle frame.
        if (contentData.TriggerConditions == null || contentData.TriggerConditions.Count == 0)
        {
            return true;
        }

        // Every condition must pass; the check stops at the first failure.
        foreach (GuideTriggerConditionInterface condition in contentData.TriggerConditions)
        {
            if (!condition.CheckCondition(contentData))
            {
                return false;
            }
        }

        return true;
    }

    private void RunGuide(GuideContentData data, GuideWaitRunningData waitData)
    {
        // The config GuideObjects are reused across runs, so an object with no matching key in
        // this request keeps whatever entity object it already held.
        foreach (GuideObject obj in data.GuideObjects)
        {
            if (waitData.guideEntityObjects != null && waitData.guideEntityObjects.ContainsKey(obj.Key))
            {
                obj.EntityObject = waitData.guideEntityObjects[obj.Key];
            }
        }
        // Start order: running state, start functions, the OnGuideStart callback, each behavior's
        // OnGuideStart, then NextStepGuide enters step 0 or finishes at once if there is no step
        // 0.
        m_currentGuideContent = data;
        m_currentRunStepIndex = -1;
        m_currentGuideContent.RunGuideStartInvokeFunctions();

        OnGuideStart?.Invoke(data);
        RunGuideObjectFunction(data, (obj, behavior) =>
        {
            behavior.OnGuideStart();
        });

        NextStepGuide();
    }

    private void RunFinishGuide(GuideContentData data)
    {
        RunGuideObjectFunction(data, (obj, behavior) =>
        {
            behavior.OnGuideFinished();
        });

        data.RunGuideFinishInvokeFunctions();
        OnGuideFinish?.Invoke(data);

        // The key is recorded and saved after every finish; the running state is cleared last, so
        // finish callbacks still see IsGuideRunning as true.
        m_archiveData.AddPassedItem(data.Key);
        m_archiveDataController.Save(m_archiveData);
        m_currentGuideContent = null;
        m_currentRunStepIndex = -1;
    }
}
