using System.Collections.Generic;
using UnityEngine;

namespace FrameWork.GuideSystem
{
    /// <summary>
    /// Runs one guide at a time over the rows of the "GuideData" table. A guide starts at a
    /// StartPoint row and walks NextGuide until an EndPoint (or a row without NextGuide). Each step
    /// is shown on its GuideWindowName window once that window is open and active, the guide
    /// window's mask lying over the rest. A step advances on a click of its objects (CanClickGuideObject or ClickToNext), on one of
    /// its CustomEvent input events, or when the subclass calls NextGuide.
    /// </summary>
    public abstract class GuideSystemBase
    {
        protected const string c_guideRecordName = "GuideRecord";
        protected const string c_GuideWindowNameKey = "GuideWindowName";
        protected const string c_GuideObjectNameKey = "GuideObjectName";
        private const string c_GuideItemNameKey = "GuideItemName";
        private const string c_guideDataName = "GuideData";
        private const string c_guideWindowName = "GuideWindow";
        private const string c_guide3DLayerName = "Guide3D";

        /// <summary>
        /// True from Start until EndGuide.
        /// </summary>
        public bool IsStart { get; private set; }

        /// <summary>
        /// The StartPoint row the running guide started from.
        /// </summary>
        protected string m_startGuideKey;
        protected string m_currentGuideKey;
        protected SingleData m_currentGuideData;
        protected GuideWindowBase m_guideWindowBase;
        /// <summary>
        /// The window the current step is shown on; null while the step waits for it to open.
        /// </summary>
        protected UIWindowBase m_currentOperationWindow;

        private bool m_isWaitWindow;

        public void Init()
        {
            GetGuideRecord();
            InputManager.AddFilter<InputUIOnClickEvent>(GuideClickFilter);

            List<string> eventNames = new List<string>();
            foreach (SingleData data in DataManager.GetData(c_guideDataName).Values)
            {
                foreach (string eventName in data.GetStringArray("CustomEvent"))
                {
                    if (!eventNames.Contains(eventName))
                    {
                        eventNames.Add(eventName);
                        InputManager.AddListener<IInputEventBase>(eventName, OnCustomEvent);
                    }
                }
            }
            ApplicationManager.s_OnApplicationUpdate += OnUpdate;
            OnInit();
        }

        /// <summary>
        /// Starts the guide of a StartPoint row, unless a guide runs or it may not start.
        /// </summary>
        public void Start(string configKey)
        {
            if (IsStart || !CanStartGuide(configKey))
            {
                return;
            }
            IsStart = true;
            m_startGuideKey = configKey;
            m_currentGuideKey = configKey;
            m_currentGuideData = DataManager.GetData(c_guideDataName)[configKey];
            m_guideWindowBase = (GuideWindowBase)UIManager.OpenUIWindow(c_guideWindowName, ApplicationStatusManager.s_currentAppStatus);
            OnStart();
            GuideBehave();
        }

        protected bool CanStartGuide(string configKey)
        {
            DataTable table = DataManager.GetData(c_guideDataName);
            return configKey != null && table.ContainsKey(configKey) && GuideStartCondition(configKey, table[configKey]);
        }

        /// <summary>
        /// Ends the current step and shows the next one, or ends the guide at its last step.
        /// </summary>
        protected void NextGuide()
        {
            if (!IsStart)
            {
                return;
            }
            ClearGuideLogic();
            OnCurrentGuideFinish();

            string nextKey = m_currentGuideData.GetString("NextGuide");
            if (m_currentGuideData.GetBool("EndPoint") || string.IsNullOrEmpty(nextKey))
            {
                SaveGuideRecord(m_startGuideKey, m_currentGuideKey);
                EndGuide();
                return;
            }
            m_currentGuideKey = nextKey;
            m_currentGuideData = DataManager.GetData(c_guideDataName)[nextKey];
            GuideBehave();
        }

        protected void ClearGuideLogic()
        {
            m_isWaitWindow = false;
            ClearGuideBehave();
            m_currentOperationWindow = null;
        }

        protected void EndGuide()
        {
            if (m_guideWindowBase)
            {
                UIManager.CloseUIWindow(m_guideWindowBase, false);
            }
            m_guideWindowBase = null;
            m_isWaitWindow = false;
            IsStart = false;
            OnCloseGuide();
        }

        protected string[] GetGuideObjectNames(SingleData data)
        {
            return data.GetStringArray(c_GuideObjectNameKey);
        }

        protected string[] GetGuideItemNames(SingleData data)
        {
            return data.GetStringArray(c_GuideItemNameKey);
        }

        protected float GetMaskAlpha(SingleData data)
        {
            return data.GetFloat("MaskAlpha");
        }

        protected Vector3 GetTipContentPos(SingleData data)
        {
            return data.GetVector3("TipContentPos");
        }

        #region Hooks

        protected abstract void OnInit();

        protected abstract void OnStart();

        protected abstract void OnCloseGuide();

        protected abstract void OnCurrentGuideFinish();

        protected abstract void GetGuideRecord();

        protected abstract void SaveGuideRecord(string startKey, string currentKey);

        protected abstract void ReceviceCustomEvent(IInputEventBase e);

        protected virtual bool GuideStartCondition(string guideKey, SingleData data)
        {
            return data.GetBool("StartPoint");
        }

        protected virtual string GetTipContent(SingleData data)
        {
            return data.GetString("TipContent");
        }

        /// <summary>
        /// Shows the current step on its window, or waits until that window is open.
        /// </summary>
        protected virtual void GuideBehave()
        {
            m_isWaitWindow = true;
            ShowOnOperationWindow();
        }

        protected abstract void GuideBehaveByUI(UIWindowBase ui);

        protected virtual void ClearGuideBehave()
        {
            if (m_currentOperationWindow)
            {
                ClearGuideBehaveByUI(m_currentOperationWindow);
            }
        }

        protected virtual void ClearGuideBehaveByUI(UIWindowBase ui)
        {
            ui.ClearGuideModel();
            if (m_guideWindowBase)
            {
                m_guideWindowBase.ShowTips(null, Vector3.zero);
            }
        }

        /// <summary>
        /// While a guide runs, a click passes only on the guide window and on what the step lifts
        /// above the mask (its highlighted objects and what lies under them); a click there
        /// advances the step when the row says so (CanClickGuideObject or ClickToNext).
        /// </summary>
        protected virtual bool GuideClickFilter(InputUIOnClickEvent e)
        {
            if (!IsStart)
            {
                return true;
            }
            if (m_guideWindowBase && e.m_name == m_guideWindowBase.UIEventKey)
            {
                return true;
            }
            if (!m_currentOperationWindow || !IsGuideObjectClick(e))
            {
                return false;
            }
            if (m_currentGuideData.GetBool("CanClickGuideObject") || m_currentGuideData.GetBool("ClickToNext"))
            {
                NextGuide();
            }
            return true;
        }

        #endregion

        /// <summary>
        /// True when the clicked object lies in the operation window on or under a highlighted
        /// object, or on the layer of the objects lifted above the mask.
        /// </summary>
        private bool IsGuideObjectClick(InputUIOnClickEvent e)
        {
            int guideLayer = LayerMask.NameToLayer(c_guide3DLayerName);
            List<GameObject> highLights = m_currentOperationWindow.GetHeightLightObjects();
            foreach (UIBase view in m_currentOperationWindow.GetComponentsInChildren<UIBase>(true))
            {
                if (view.UIEventKey != e.m_name || !view.HaveObject(e.m_compName))
                {
                    continue;
                }
                for (Transform tran = view.GetGameObject(e.m_compName).transform; tran != null; tran = tran.parent)
                {
                    if (highLights.Contains(tran.gameObject) || (guideLayer >= 0 && tran.gameObject.layer == guideLayer))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void OnCustomEvent(IInputEventBase e)
        {
            if (IsStart && m_currentOperationWindow && System.Array.IndexOf(m_currentGuideData.GetStringArray("CustomEvent"), e.EventKey) >= 0)
            {
                ReceviceCustomEvent(e);
            }
        }

        private void OnUpdate()
        {
            if (m_isWaitWindow)
            {
                ShowOnOperationWindow();
            }
        }

        private void ShowOnOperationWindow()
        {
            UIWindowBase ui = UIManager.GetUI(m_currentGuideData.GetString(c_GuideWindowNameKey));
            if (ui == null || !ui.gameObject.activeInHierarchy)
            {
                return;
            }
            m_isWaitWindow = false;
            m_currentOperationWindow = ui;
            GuideBehaveByUI(ui);
        }
    }
}
