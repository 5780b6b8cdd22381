/*
 * Runs the game's tutorials on top of GuideSystemBase and keeps a saved record of which tutorial
 * config keys are passed. Tutorials start in three ways. Trigger tutorials wait in a pending list
 * until their window is on top. Event tutorials come from EventGuideData events and wait in a
 * queue with the 2D or 3D objects they should highlight. Callers can also start a tutorial
 * directly by start key. Polling runs on every app update, on UI open and close, and on status
 * changes, and it only acts while no tutorial runs. The overridden hooks set up each step (camera
 * depth, clickability, layers, textures, a temporary 3D camera) and undo it again, in the order
 * the base class calls them.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using FrameWork.GuideSystem;
using FrameWork.SDKManager;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using UnityEngine.UI;
public class GuideSyetem : GuideSystemBase
{
    /// <summary>
    /// Created on the first read of Instance, which also calls Init then; the setter replaces the
    /// instance without calling Init.
    /// </summary>
    private static GuideSyetem s_instance = null;
    public static GuideSyetem Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GuideSyetem();
                s_instance.Init();
            }
            return s_instance;
        }

        set { s_instance = value; }
    }
    /// <summary>
    /// Shared record of passed config keys, the running key and trigger keys. GetGuideRecord
    /// replaces it with the loaded record, or with a new one when nothing was saved.
    /// </summary>
    private static NetGuideData guideData = new NetGuideData();
    /// <summary>
    /// Called from OnCloseGuide with the start key of the tutorial that just closed.
    /// </summary>
    public static CallBack<string> OnAGuideFinish;
    /// <summary>
    /// Takes a config key (m_key), not a start key; IsPassGuideByStartKey converts first.
    /// </summary>
    public bool IsPassGuideByConfigKey(string guideKey)
    {
        return guideData.GuidePassData.Contains(guideKey);
    }

    public bool IsPassGuideByStartKey(string startKey)
    {
        // Uses the first config whose m_StartKey matches.
        var configKey = GetConfigKeyByStartKey(startKey);
        return IsPassGuideByConfigKey(configKey);
    }
    #region GuideOverload
    /// <summary>
    /// Every config row, loaded by OnInit or by the two key lookups. IsEventTriggerGuide,
    /// AddTriggerGuideByStartKey, SetEventGuideQueue and SkipAllGuide read it without loading it.
    /// </summary>
    List<GuideDataGenerate> configs;
    /// <summary>
    /// Step data field read as "cameraObjectName,depthDuringStep,depthAfterStep": GuideBehave
    /// applies the second value and ClearGuideBehave the third.
    /// </summary>
    private const string s_ChangeCameraDepth = "ChangeCameraDepth";
    private const string Guide3DLayerName = "Guide3D";
    private const string s_CanClickGuideObject = "CanClickGuideObject";
    /// <summary>
    /// Head of guideQueue while it runs. It is set only by StartGuideQueue just before Start, so it
    /// stays null for trigger and direct tutorials. OnCloseGuide clears it.
    /// </summary>
    private EventGuideQueueData currentRunGuideData;
    /// <summary>
    /// Exists only while an event tutorial with 3D objects runs; created in OnStart and destroyed
    /// in OnCloseGuide.
    /// </summary>
    private Camera guide3DCamera;
    private List<GameObject> uIItemsHeightLight;
    /// <summary>
    /// OnStart plays one of these at random, if the resource exists.
    /// </summary>
    private string[] SFX_GoblinHaha =
       new string[] {"SFX_UI_Guide_HaHa_V0","SFX_UI_Guide_HaHa_V1","SFX_UI_Guide_HaHa_V2"};
    /// <summary>
    /// The update hook makes both start paths poll every frame; each returns at once while a
    /// tutorial runs.
    /// </summary>
    protected override void OnInit()
    {
        if (null == configs)
        {
            configs = new List<GuideDataGenerate>(DataGenerateManager<GuideDataGenerate>.GetAllData().Values);
        }
        GlobalEvent.AddTypeEvent<EventGuideData>(OnGuideEvent, false);
        UISystemEvent.RegisterAllUIEvent(UIEvent.OnCompleteEnterAnim, OnUIOpenEvent);
        UISystemEvent.RegisterAllUIEvent(UIEvent.OnClose, OnUIClosedEvent);
        ApplicationStatusManager.OnStatusChangeCallBack += OnStatusChangeCallBack;
        ApplicationManager.s_OnApplicationUpdate += UpdateCallBack;
    }
    
    void UpdateCallBack()
    {
        TryStartTriggerGuide();
        StartGuideQueue();
    }
    
    
	#region GuideEventTrigger
	/// <summary>
	/// guideID holds the config key. highLight3DObjectsLayers is filled in OnStart with one
	/// original layer per entry of highLight3DObjects, in the same order.
	/// </summary>
	public class EventGuideQueueData : EventGuideData
    {
        public List<int> highLight3DObjectsLayers;
        public string guideID = "";
    }
	
	/// <summary>
	/// Keyed by start key, so a second event for a queued start key is ignored. Only the head is
	/// ever started.
	/// </summary>
	public DictionaryEX<string,EventGuideQueueData> guideQueue = new DictionaryEX<string, EventGuideQueueData>();
	/// <summary>
	/// Pending trigger tutorials, each config key at most once. An entry leaves the list when it
	/// starts or when the status change clears it.
	/// </summary>
	private List<TriggerGuideData> triggerGuideDataList = new List<TriggerGuideData>();
	
	private void OnGuideEvent(EventGuideData e, params object[] args)
	{
        SetEventGuideQueue(e);
    }

	void OnStatusChangeCallBack(IApplicationStatus t)
	{
		// A status left with its windows closed (a logout) took the guide window: the guide is cut
		// off unrecorded, and the trigger tutorials the session listed are dropped, as on a fresh start.
		if (IsStart && UIManager.GetUI<GuideWindow>() == null)
		{
			triggerGuideDataList.Clear();
			ClearGuideLogic();
			EndGuide();
		}
		// The new status may already show a trigger tutorial's window on top.
		TryStartTriggerGuide();
	}
	
	void OnUIClosedEvent(UIWindowBase UI, params object[] objs)
	{
		TryStartTriggerGuide();
	}

	void OnUIOpenEvent(UIWindowBase UI, params object[] objs)
	{
		TryStartTriggerGuide();
	}

	/// <summary>
	/// Linear scan that returns the first match, or null when no config has that start key.
	/// GetStartKeyByConfigKey is the same lookup in reverse.
	/// </summary>
	public string GetConfigKeyByStartKey(string startKey)
	{
		if (configs==null)
		{
			configs = new List<GuideDataGenerate>(DataGenerateManager<GuideDataGenerate>.GetAllData().Values);
		}
		foreach (var config in configs)
		{
			if (config.m_StartKey == startKey)
			{
				return config.m_key;
			}
		}
		return null;
	}
	
	public string GetStartKeyByConfigKey(string key)
	{
		if (configs==null)
		{
			configs = new List<GuideDataGenerate>(DataGenerateManager<GuideDataGenerate>.GetAllData().Values);
		}
		foreach (var config in configs)
		{
			if (config.m_key == key)
			{
				return config.m_StartKey;
			}
		}
		return null;
	}

    /// <summary>
    /// True only when the key exists and its config is flagged m_EventSendHeightLight.
    /// </summary>
    public bool IsEventTriggerGuide(string key)
    {
        foreach (var config in configs)
        {
            if (config.m_key == key && config.m_EventSendHeightLight)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Registers only the first config with that start key; does nothing when none matches.
    /// </summary>
    public void AddTriggerGuideByStartKey(string startKey, CallBackR<bool> checkCanStartGuide = null)
	{
		foreach (var config in configs)
		{
			if (config.m_StartKey == startKey)
			{
				AddTriggerGuide(config.m_key,checkCanStartGuide);
				break;
			}
		}
	}

	#endregion
	/// <summary>
	/// Skips keys already pending. It adds the config only if it is a start point and not yet
	/// passed, then tries at once in case its window is already on top.
	/// </summary>
	public void AddTriggerGuide(string key, CallBackR<bool> checkCanStartGuide = null)
	{
		foreach (var data in triggerGuideDataList)
		{
			if (data.configData.m_key==key)
			{
				return;
			}
		}
		
		var config = DataGenerateManager<GuideDataGenerate>.GetData(key);
		if (config.m_StartPoint&&!guideData.GuidePassData.Contains(key))
		{
            TriggerGuideData d = new TriggerGuideData();
            d.configData = config;
            d.checkCanStartGuide = checkCanStartGuide;
            triggerGuideDataList.Add(d);
			TryStartTriggerGuide();
		}
	}

	/// <summary>
	/// Scans pending entries in list order and starts the first unpassed one whose
	/// m_GuideWindowName equals the top window's name and whose check passes. A null check counts
	/// as passed. Entries whose check fails stay and are tried again on the next poll.
	/// </summary>
	void TryStartTriggerGuide()
	{
		if (IsStart)
		{
			return;
		}
		
		var ui = GetTopUIWindow();
		if (ui == null)
		{
			return;
		}
		
		foreach (var data in triggerGuideDataList)
		{
			if (!guideData.GuidePassData.Contains(data.configData.m_key))
			{
				if (ui.name == data.configData.m_GuideWindowName)
                {
                    if (data.checkCanStartGuide == null || data.checkCanStartGuide() == true)
                    {
                        // Removing during the foreach is only possible because the method returns
                        // right after.
                        triggerGuideDataList.Remove(data);
                        Start(data.configData.m_key);
                        return;
                    }
				}
			}
		}
	}
    
    /// <summary>
    /// Walks the status UI list from its end, treated as topmost, and skips timeline trigger
    /// windows and Void-type windows. Returns null when every window is skipped or the list is
    /// empty.
    /// </summary>
    public UIWindowBase GetTopUIWindow()
    {
        UIWindowBase ui = null;
        List<UIWindowBase> UIWindows = ApplicationStatusManager.s_currentAppStatus.GetUIList(true);

        for (int i = UIWindows.Count - 1; i > -1; i--)
        {
            var window = UIWindows[i];
            if (window.GetType() == typeof(TimeLineTriggerWindow))
            {
                continue;
            }

            if (window.m_UIType == UIType.Void)
            {
                continue;
            }

            ui = window;
            break;
        }
        return ui;
    }

	/// <summary>
	/// False when the start key has no config or no window qualifies as top; otherwise compares the
	/// top window name with the config's window name.
	/// </summary>
	public bool IsGuidUIWindowNowTop(string startKey)
	{
		string configKey = GetConfigKeyByStartKey(startKey);
		if (configKey == null)
		{
			return false;
		}
		GuideDataGenerate config = DataGenerateManager<GuideDataGenerate>.GetData(configKey);
		var ui = GetTopUIWindow();
		if (ui==null)
		{
			return false;
		}
		if (ui.name==config.m_GuideWindowName)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Guards run in order: start key already queued, no config for it, already passed, or
	/// currently running this key. Any of these drops the event quietly. The object check then
	/// needs at least one non-null, active object in either highlight list.
	/// </summary>
	private void SetEventGuideQueue(EventGuideData gData)
	{
		if (guideQueue.ContainsKey(gData.guideStartKey))
		{
			return;
		}
		// Stays empty when no config has this start key. The event is then dropped.
		var key = "";
		foreach (var config in configs)
		{
			if (config.m_StartKey==gData.guideStartKey)
			{
				key = config.m_key;
				break;
			}
		}

		if (string.IsNullOrEmpty(key))
		{
			return;
		}
		
		if (guideData.GuidePassData.Contains(key))
		{
			return;
		}

		if (IsStart&&m_currentGuideKey==key)
		{
			return;
		}

		EventGuideQueueData data = new EventGuideQueueData();
		if (gData.window!=null)
		{
			data.window = gData.window;
		}

		// Example: highLight3DObjects = [null, an inactive object] and no 2D list leaves both
		// flags false, so the error is logged and nothing is queued.
		bool DataCanUse = false;
		if (gData.highLight3DObjects!=null)
		{
			data.highLight3DObjects = gData.highLight3DObjects;
			foreach (var item in data.highLight3DObjects)
			{
				if (item!=null&&item.activeSelf)
				{
					DataCanUse = true;
					break;
				}
			}
		}

        bool DataCanUseForItem = false;
		if (gData.highLight2DItemObjects!=null)
		{
			data.highLight2DItemObjects = gData.highLight2DItemObjects;
			foreach (var item in data.highLight2DItemObjects)
			{
				if (item!=null&&item.activeSelf)
				{
					DataCanUseForItem = true;
					break;
				}
			}
		}
		
		if (DataCanUse==false&&DataCanUseForItem==false)
		{
			Debug.LogError("Guid All Object cant Use!==>");
			return ;
		}

		data.guideID = key;

		guideQueue.Enqueue(gData.guideStartKey,data);
		StartGuideQueue();
	}
	
	
	

	/// <summary>
	/// The same test as at enqueue time, repeated at start time because queued objects may have
	/// been disabled or destroyed while waiting.
	/// </summary>
	bool CheckEventGuideQueueData(EventGuideQueueData data)
	{
		bool DataCanUse = false;
		if (data.highLight3DObjects!=null)
		{
			foreach (var item in data.highLight3DObjects)
			{
				if (item!=null&&item.activeSelf)
				{
					DataCanUse = true;
					break;
				}
			}
		}
		
		bool DataCanUseForItem = false;
		if (data.highLight2DItemObjects!=null)
		{
			foreach (var item in data.highLight2DItemObjects)
			{
				if (item!=null&&item.activeSelf)
				{
					DataCanUseForItem = true;
					break;
				}
			}
		}
		
		if (DataCanUse==false && DataCanUseForItem==false)
		{
			Debug.LogError("Guid All Object cant Use!");
			return false;
		}

		return true;
	}

	/// <summary>
	/// Converts with GetConfigKeyByStartKey and starts that config key without the trigger or queue
	/// checks.
	/// </summary>
	public void StartGuideByStartKey(string startKey)
	{
		string key = GetConfigKeyByStartKey(startKey);
		Start(key);
	}


	/// <summary>
	/// Logs the step to analytics, then applies the step's camera-depth override before the base
	/// behaviour. The camera's raycaster is enabled only when the step allows clicking the guide
	/// object.
	/// </summary>
	protected override void GuideBehave()
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		d.Add("currentGuideKey",m_currentGuideKey);
		SDKManager.Log("Guide_Next",d);
		
		string depthCameraName = m_currentGuideData.GetString(s_ChangeCameraDepth);
		if (!string.IsNullOrEmpty(depthCameraName))
		{
			var content = depthCameraName.Split(',');
			var camera = GameObject.Find(content[0]);
			if (camera)
			{
				// The field needs at least two comma-separated parts, the second an integer, or
				// the parse fails.
				camera.GetComponent<Camera>().depth = int.Parse(content[1]);
			
				bool canClick = m_currentGuideData.GetBool(s_CanClickGuideObject);
				var caster = camera.GetComponent<BaseRaycaster>();
				if (caster)
				{
					caster.enabled = canClick;
				}
			}
		}
		
		base.GuideBehave();
	}
	
	/// <summary>
	/// Any custom input event advances exactly one step.
	/// </summary>
	protected override void ReceviceCustomEvent(IInputEventBase e)
	{
		Debug.Log("ReceviceCustomEvent");
		NextGuide();
	}

	/// <summary>
	/// Some keys also log a named analytics event. Every key logs "Guide_" + key, so key "3" logs
	/// "Guide_BuidCave" and then "Guide_3".
	/// </summary>
	protected override void OnCurrentGuideFinish()
    {
	    if (m_currentGuideKey == "0")
	    {
	        SDKManager.Log("Guide_FirstButton",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "2")
	    {
	        SDKManager.Log("Guide_BuildingMenu",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "3")
	    {
	        SDKManager.Log("Guide_BuidCave",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "14")
	    {
	        SDKManager.Log("Guide_DevelopMenu",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "16")
	    {
	        SDKManager.Log("Guide_StonewareLvUp",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "18")
	    {
	        SDKManager.Log("Guide_BackBuildingMenu",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "20")
	    {
	        SDKManager.Log("Guide_MiaoMiaoMenu",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "21")
	    {
	        SDKManager.Log("Guide_MiaoMiaoWork",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "11")
	    {
	        SDKManager.Log("Guide_EventMenu",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "13")
	    {
	        SDKManager.Log("Guide_EventReward",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "22")
	    {
	        SDKManager.Log("Guide_BackDevelopMenu",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "24")
	    {
	        SDKManager.Log("Guide_ForagingLvUp",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "27")
	    {
	        SDKManager.Log("Guide_MiaoMiaoMenu2",new Dictionary<string, string>());
	    }
	    else if (m_currentGuideKey == "28")
	    {
	        SDKManager.Log("Guide_MiaoMiaoWork2",new Dictionary<string, string>());
	    }
	    SDKManager.Log("Guide_" + m_currentGuideKey, new Dictionary<string, string>());
    }

	public void ForceNextGuide()
	{
		NextGuide();
	}
	
	/// <summary>
	/// Casts the base window; a null base window gives null.
	/// </summary>
	public GuideWindow GetGuideWindow()
	{
		return (GuideWindow)m_guideWindowBase;
	}
	
	/// <summary>
	/// Undoes GuideBehave: sets the depth from the third comma field and re-enables the raycaster,
	/// whatever its state was before.
	/// </summary>
	protected override void ClearGuideBehave()
	{
		var depthCameraName = m_currentGuideData.GetString(s_ChangeCameraDepth);
		if (!string.IsNullOrEmpty(depthCameraName))
		{
			var content = depthCameraName.Split(',');
			var camera = GameObject.Find(content[0]);
			if (camera)
			{
				camera.GetComponent<Camera>().depth = int.Parse(content[2]);
			
				var caster = camera.GetComponent<BaseRaycaster>();
				if (caster)
				{
					caster.enabled = true;
				}
			}
		}
		base.ClearGuideBehave();
	}

	/// <summary>
	/// Restores each 3D object to the layer saved at the same index in OnStart and removes the
	/// temporary camera. It dequeues only when this tutorial came from the queue. StartGuideQueue
	/// runs before TryStartTriggerGuide, so a queued event tutorial gets the first chance to
	/// follow.
	/// </summary>
	protected override void OnCloseGuide()
	{
		// Kept before StartGuideQueue, which may start the next tutorial and replace m_startGuideKey.
		string finishedGuideKey = m_startGuideKey;
		if (currentRunGuideData!=null&&currentRunGuideData.highLight3DObjects!=null)
		{
			for (int i = 0; i < currentRunGuideData.highLight3DObjects.Count; i++)
			{
				GameObject specials = currentRunGuideData.highLight3DObjects[i];
				int orginLayer = currentRunGuideData.highLight3DObjectsLayers[i];
				if (specials)
				{
					specials.SetLayer(orginLayer);
				}
			}
			
			if (guide3DCamera)
			{
				GameObject.Destroy(guide3DCamera.gameObject);
			}
		}

		if (currentRunGuideData!=null)
		{
			// Removes the head, which is the entry StartGuideQueue ran as currentRunGuideData.
			guideQueue.Dequeue();
			currentRunGuideData = null;
		}

		StartGuideQueue();
		
		if (OnAGuideFinish != null)
		{
			OnAGuideFinish(finishedGuideKey);
		}

		TryStartTriggerGuide();
	}
	
	/// <summary>
	/// Record name under which guideData is saved and loaded.
	/// </summary>
	private const string RecordePassGuideKeys = "RecordePassGuideKeys";

	

	/// <summary>
	/// Looks only at the queue head and waits while a tutorial runs. The config's window must
	/// exist. If the current status also holds it, it must be on top: for a non-Void window the top
	/// is the last non-Void window, for a Void window the status top window. When CanStartGuide
	/// refuses, the head stays queued and is retried on the next update.
	/// </summary>
	private void StartGuideQueue()
	{
		if (guideQueue.Count>0)
		{
			var pair = guideQueue.QueuePeek();
			if (!IsStart)
			{
				var gData = DataGenerateManager<GuideDataGenerate>.GetData(pair.Value.guideID);
				var sameWindow = UIManager.GetUI(gData.m_GuideWindowName);
				var topStatusWindow = ApplicationStatusManager.s_currentAppStatus.GetUI(gData.m_GuideWindowName);
				if (sameWindow!=null&&topStatusWindow!=null)
				{
					UIWindowBase top = null;
					if (topStatusWindow.m_UIType!=UIType.Void)
					{
						List<UIWindowBase> UIWindows = ApplicationStatusManager.s_currentAppStatus.GetUIList(true);

						for (int i = UIWindows.Count - 1; i > -1; i--)
						{
							UIWindowBase ui = UIWindows[i];

							if (ui.m_UIType == UIType.Void)
							{
								continue;
							}

							top = ui;
							break;
						}
					}
					else
					{
						top = ApplicationStatusManager.s_currentAppStatus.GetStatusTopUIWindow();
					}

					if (top==null)
					{
						return;
					}
					if (gData.m_GuideWindowName!=top.name)
					{
						return;
					}
				}
				

				if (sameWindow==null)
				{
					return;
				}

				if (!CheckEventGuideQueueData(pair.Value))
				{
					guideQueue.Dequeue();
					// Invalid heads are dropped one by one through recursion until a valid head is
					// found or the queue is empty.
					StartGuideQueue();
					return;
				}

				var configKey = pair.Value.guideID;
				if (CanStartGuide(configKey))
				{
					currentRunGuideData = pair.Value;
					Start(configKey);
				}
			}
		}
	}

	/// <summary>
	/// Switches Button, Collider2D and Collider on the object, whichever it has; a null object is
	/// ignored.
	/// </summary>
	void SetHighLightObjectClick(GameObject item,bool canClick)
	{
		if (item==null)
		{
			return;
		}

		var btnComponent = item.GetComponent<Button>();
		if (btnComponent!=null)
		{
			btnComponent.enabled = canClick;
		}

		var collider2dComponent = item.GetComponent<Collider2D>();
		if (collider2dComponent)
		{
			collider2dComponent.enabled = canClick;
		}

		var colliderComponent = item.GetComponent<Collider>();
		if (colliderComponent)
		{
			colliderComponent.enabled = canClick;
		}
	}

	/// <summary>
	/// Applies one step to its window. It redirects to the event's window if present, moves that
	/// window to the guide camera, sets clickability and highlight modes, and shows talker, skip
	/// button, tips, mask, textures and the delayed holo. It then calls the config's enter
	/// function. ClearGuideBehaveByUI undoes these in turn.
	/// </summary>
	protected override void GuideBehaveByUI(UIWindowBase ui)
	{
		GuideWindow guideWindow = (GuideWindow) m_guideWindowBase;
		GuideDataGenerate config = DataGenerateManager<GuideDataGenerate>.GetData(m_currentGuideKey);
		string invokeFunctionName = null;
		// Entry 0 names the function called when a step starts; entry 1 the one
		// ClearGuideBehaveByUI calls when it ends.
		if (config.m_GuideInvokeFunction!=null&&config.m_GuideInvokeFunction.Length>0)
		{
			invokeFunctionName = config.m_GuideInvokeFunction[0];
		}
		
		string guideWindowName = m_currentGuideData.GetString(c_GuideWindowNameKey);
		
		// An event-supplied window replaces the passed ui only when its UIName equals the step's
		// window name, and it then becomes the operation window.
		if (currentRunGuideData!=null && currentRunGuideData.window!=null&&guideWindowName == currentRunGuideData.window.UIName)
		{
			ui = currentRunGuideData.window;
			m_currentOperationWindow = ui;
		}
		
		if (m_guideWindowBase!=null)
		{
			UIManager.ChangeUICamera(ui, m_guideWindowBase.cameraKey);
		}
		
		// Named guide objects are only switched off here; ClearGuideBehaveByUI switches them all
		// back on.
		bool canClick = m_currentGuideData.GetBool(s_CanClickGuideObject);
		if (canClick==false)
		{
			var GuideObjectNames = m_currentGuideData.GetStringArray(c_GuideObjectNameKey);
			for (int i = 0; i < GuideObjectNames.Length; i++)
			{
				var item = ui.GetGuideFixGameObject(GuideObjectNames[i]);
				SetHighLightObjectClick(item,canClick);
			}
		}
		
		if (currentRunGuideData!=null&&currentRunGuideData.highLight3DObjects!=null)
		{
			foreach (var item in currentRunGuideData.highLight3DObjects)
			{
				SetHighLightObjectClick(item,canClick);
			}
		}
		
		if (guideWindow)
		{
			guideWindow.SetMaskCanUse(canClick);
		}

		var uiNames = GetGuideObjectNames(m_currentGuideData);
		for (int i = 0; i < uiNames.Length; i++)
		{
			ui.SetGuideMode(uiNames[i], 1);
		}

		// Event-supplied 2D items take the place of the config's item names for highlighting.
		if (currentRunGuideData!=null && currentRunGuideData.highLight2DItemObjects!=null)
		{
			foreach (var item in currentRunGuideData.highLight2DItemObjects)
			{
				SetHighLightObjectClick(item, canClick);
				ui.SetGuideMode(item, 1);
			}
		}
		else
		{
			var uiItemNames = GetGuideItemNames(m_currentGuideData);
			for (int i = 0; i < uiItemNames.Length; i++)
			{
				ui.SetItemGuideMode(uiItemNames[i], 1);
			}
		}
		
		
		
		if (guideWindow)
		{
			guideWindow.ShowTalker(GetTalkerPosition(m_currentGuideData));
		}

		if (guideWindow)
		{
			guideWindow.SetSkipButton(config.m_CanSkip);
		}

		if (m_guideWindowBase)
		{
			m_guideWindowBase.ShowTips(GetTipContent(m_currentGuideData), GetTipContentPos(m_currentGuideData));
		}
		
		if (m_guideWindowBase)
		{
			m_guideWindowBase.SetMaskAlpha(GetMaskAlpha(m_currentGuideData));
		}
		
		if (guide3DCamera)
		{
			guide3DCamera.enabled = config.m_HeightLight3DCameraUse;
		}
		
		SetFollowTexture(ui,config);
		

		// Each entry reads "prefab@texName#x,y&w,h&rx,ry,rz". With 3D objects, entry i is offset
		// by object i's position converted into guide window space. For example, an offset of
		// (10,0) on an object at local (100,50) gives (110,50).
		if (config.m_ShowTexture != null&&config.m_ShowTexture.Length>0)
		{
			for (int i = 0; i < config.m_ShowTexture.Length; i++)
			{
				var arr = config.m_ShowTexture[i].Split('@');
				var prefab = arr[0];
				string texName;
				Vector2 pos, size;
				Vector3 rot;
				ParseTextureNameTransform(arr[1],out texName,out pos,out size,out rot);

                if (currentRunGuideData!=null&&currentRunGuideData.highLight3DObjects!=null&&currentRunGuideData.highLight3DObjects[i])
                {
                    var mono = currentRunGuideData.highLight3DObjects[i];
                    var screenPos = Camera.main.WorldToScreenPoint(mono.transform.position);
                    Camera camera = UIManager.GetCamera("TopCamera");
                    Vector2 uiPos = Vector2.zero;
                    if (guideWindow)
                    {
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(guideWindow.GetComponent<RectTransform>(), 
                            screenPos, camera, out uiPos);
                    }

                    pos += uiPos;
                }
                
				if (guideWindow)
				{
					guideWindow.CreateShowTexture(texName, prefab, pos, size, rot);
				}
			}
		}
		
		// Read as "delaySeconds@texName#x,y&w,h&rx,ry,rz". After the delay, the named
		// RectTransform's position is used, its rect size is added to the size and its rotation is
		// added to the rotation.
		if (!string.IsNullOrEmpty(config.m_ShowHoloTrans))
		{
			var arr = config.m_ShowHoloTrans.Split('@');
			
			string texName;
			Vector2 pos, size;
			Vector3 rot;
			ParseTextureNameTransform(arr[1],out texName,out pos,out size,out rot);
			// Captured so the delayed callback can tell whether the same step is still showing.
			string holoGuideKey = m_currentGuideKey;
			Timer.DelayCallBack(float.Parse(arr[0]), paras =>
			{
				// The step may have been cleared, or moved on, before the delay ran out.
				if (!ui || m_currentOperationWindow != ui || m_currentGuideKey != holoGuideKey)
				{
					return;
				}
				RectTransform holoTrans = ui.GetRectTransform(texName);
				var p = new Vector2(holoTrans.position.x, holoTrans.position.y);
				size += holoTrans.rect.size;
				rot += holoTrans.rotation.eulerAngles;
				guideWindow.SetHoloEnable(p,pos,size,rot);
			});
		}
		
		guideWindow.SetTalkArrow(config.m_CallToNext);

		// Calls a static method of GuideInvokeFunctions by name; "null" means no call. It passes
		// the 2D item list as the single argument when the event gave one, otherwise no arguments.
		if ((!string.IsNullOrEmpty(invokeFunctionName))&&invokeFunctionName!="null")
		{
			List<object> objs = new List<object>();
			if (currentRunGuideData!=null&&currentRunGuideData.highLight2DItemObjects!=null)
			{
				objs.Add(currentRunGuideData.highLight2DItemObjects);
			}
			var paras = new object [objs.Count];
			for (int i = 0; i < objs.Count; i++)
			{
				paras[i] = objs[i];
			}
			ReflectionUtils.InvokMethod(typeof(GuideInvokeFunctions), null, invokeFunctionName, ref paras);
		}
	}

	/// <summary>
	/// Pooled follow-texture objects made for the current step; ClearGuideBehaveByUI returns them
	/// all to the pool.
	/// </summary>
	private List<GameObject> flowTexObjs = new List<GameObject>();
	/// <summary>
	/// Pairs highlighted object i with m_FollowTexture entry i. Objects beyond the last entry get
	/// nothing, and "null" entries are skipped. The pooled Image is disabled, and
	/// FollowTextureRunMono receives the parsed texture data.
	/// </summary>
	void SetFollowTexture(UIWindowBase ui,GuideDataGenerate gdata)
	{
		var items = ui.GetHeightLightObjects();
		if (gdata.m_FollowTexture != null&&gdata.m_FollowTexture.Length>0)
		{
			if (items.Count>0)
			{
				for (int i = 0; i < items.Count; i++)
				{
					var item = items[i];
					if (i>gdata.m_FollowTexture.Length-1)
					{
						break;
					}

					var followTex = gdata.m_FollowTexture[i];
					if (followTex=="null")
					{
						continue;
					}
					
					
					string texName;
					Vector2 pos, size;
					Vector3 rot;
					ParseTextureNameTransform(followTex,out texName,out pos,out size,out rot);

					var mono = GameObjectManager.CreateGameObjectByPool("Image_FollowTexture",item,true);
					flowTexObjs.Add(mono);
					mono.GetComponent<Image>().enabled = false;
					mono.GetComponent<FollowTextureRunMono>().Init(texName,pos,size,rot);
				}
			}
		}
	}

	/// <summary>
	/// Example: "arrow#0,40&amp;64,64&amp;0,0,90" gives texName "arrow", pos (0,40), size (64,64)
	/// and rot (0,0,90).
	/// </summary>
	void ParseTextureNameTransform(string data, out string texName, out Vector2 pos, out Vector2 size, out Vector3 rot)
	{
		var Arr = data.Split('#');
		texName = Arr[0];
		var posDataArr = Arr[1];
		ParseTransform(posDataArr,out pos, out size, out rot);
	}

	void ParseTransform(string data, out Vector2 pos, out Vector2 size, out Vector3 rot)
	{
		var posDataArr = data.Split('&');
		var posArr = posDataArr[0].Split(',');

		pos = new Vector2(float.Parse(posArr[0]), float.Parse(posArr[1]));
		var sizeArr = posDataArr[1].Split(',');
		size = new Vector2(float.Parse(sizeArr[0]), float.Parse(sizeArr[1]));
		
		var rotArr = posDataArr[2].Split(',');
		rot = new Vector3(float.Parse(rotArr[0]), float.Parse(rotArr[1]), float.Parse(rotArr[2]));
	}

	/// <summary>
	/// Re-enables clicks on every object the step could have disabled, returns follow textures to
	/// the pool and clears textures, holo and guide mode. It then calls exit function entry 1 with
	/// no arguments.
	/// </summary>
	protected override void ClearGuideBehaveByUI(UIWindowBase ui)
	{
		GuideDataGenerate config = DataGenerateManager<GuideDataGenerate>.GetData(m_currentGuideKey);
		var guideObjectNames = m_currentGuideData.GetStringArray(c_GuideObjectNameKey);
		for (int i = 0; i < guideObjectNames.Length; i++)
		{
			var item = ui.GetGuideFixGameObject(guideObjectNames[i]);
			SetHighLightObjectClick(item, true);
		}
		
		if (currentRunGuideData!=null && currentRunGuideData.highLight3DObjects!=null)
		{
			foreach (var item in currentRunGuideData.highLight3DObjects)
			{
				SetHighLightObjectClick(item, true);
			}
		}

		if (currentRunGuideData!=null && currentRunGuideData.highLight2DItemObjects!=null)
		{
			foreach (var item in currentRunGuideData.highLight2DItemObjects)
			{
				SetHighLightObjectClick(item, true);
			}
		}
		
		base.ClearGuideBehaveByUI(ui);
		UIManager.ResetUICamera(ui);
		
		foreach (var item in flowTexObjs)
		{
			var mono = item.GetComponent<FollowTextureRunMono>();
			mono.Clear();
			GameObjectManager.DestroyGameObjectByPool(item, true);
		}
		flowTexObjs.Clear();
		GuideWindow guideWindow = (GuideWindow) m_guideWindowBase;
		guideWindow.ClearShowTextures();
		guideWindow.SetHoloDisEnable();
		
		m_currentOperationWindow.ClearGuideModel();
		string invokeFunctionName = null;
		if (config.m_GuideInvokeFunction!=null&&config.m_GuideInvokeFunction.Length>1)
		{
			invokeFunctionName = config.m_GuideInvokeFunction[1];
		}
		
		guideWindow.SetTalkArrow(false);
		if ((!string.IsNullOrEmpty(invokeFunctionName))&&invokeFunctionName!="null")
		{
			var paras = new object [0];
			ReflectionUtils.InvokMethod(typeof(GuideInvokeFunctions), null, invokeFunctionName, ref paras);
		}
	}

	/// <summary>
	/// Adds to the base condition that the key is not in the passed record.
	/// </summary>
	protected override bool GuideStartCondition(string guideKey, SingleData data)
	{
		bool passed = guideData.GuidePassData.Contains(guideKey);
		return base.GuideStartCondition(guideKey, data) && !passed;
	}

    /// <summary>
    /// Records the running key and drops it from TriggerGuideKeys. For event tutorials with 3D
    /// objects, it moves each object to the Guide3D layer and saves its old layer. It then builds a
    /// camera that copies the main camera's pose and projection, clears only depth, draws after
    /// depth 100 and renders and raycasts only that layer.
    /// </summary>
    protected override void OnStart()
    {
        guideData.CurrentRunKey = m_startGuideKey;
        if (guideData.TriggerGuideKeys.Contains(m_startGuideKey))
        {
            guideData.TriggerGuideKeys.Remove(m_startGuideKey);
        }

        // The int overload excludes the upper bound, so the index is 0, 1 or 2.
        int sfxIndex = Random.Range(0, SFX_GoblinHaha.Length);
        string playSFX = SFX_GoblinHaha[sfxIndex];
        if (ResourcesConfigManager.GetIsExitRes(playSFX))
        {
            AudioPlayManager.PlaySFX2D(playSFX, 1f, 0.15f, 1f, "", false);
        }
        

        if (currentRunGuideData!=null&&currentRunGuideData.highLight3DObjects!=null)
		{
			currentRunGuideData.highLight3DObjectsLayers = new List<int>();
			foreach (var mono in currentRunGuideData.highLight3DObjects)
			{
				// A null or destroyed entry keeps its place in the layer list and is left alone.
				currentRunGuideData.highLight3DObjectsLayers.Add(mono ? mono.layer : 0);
				int layer3D =LayerMask.NameToLayer(Guide3DLayerName);
				if (mono)
				{
					mono.SetLayer(layer3D);
				}
			}
			
			GuideDataGenerate config = DataGenerateManager<GuideDataGenerate>.GetData(m_currentGuideKey);

			guide3DCamera = new GameObject("[Guide3DCamera]").AddComponent<Camera>();
			var mainC = Camera.main;
			guide3DCamera.transform.position = mainC.transform.position;
			guide3DCamera.transform.rotation = mainC.transform.rotation;
			guide3DCamera.transform.localScale = mainC.transform.localScale;
			guide3DCamera.clearFlags = CameraClearFlags.Depth;
			guide3DCamera.depth = 100;
			guide3DCamera.orthographic = mainC.orthographic;
			guide3DCamera.orthographicSize = mainC.orthographicSize;
			guide3DCamera.cullingMask = 1<<LayerMask.NameToLayer(Guide3DLayerName);
			guide3DCamera.enabled = config.m_HeightLight3DCameraUse;
			var caster = guide3DCamera.gameObject.AddComponent<Physics2DRaycaster>();
			caster.eventMask = 1<<LayerMask.NameToLayer(Guide3DLayerName);
			Debug.Log("Guide3DCamera");
		}
	}

	/// <summary>
	/// Resumes m_currentGuideKey from the loaded record's CurrentRunKey; a missing record starts
	/// empty.
	/// </summary>
	protected override void GetGuideRecord()
	{
		guideData = Player.recordManager.GetRecord<NetGuideData>(c_guideRecordName,RecordePassGuideKeys,null);
		if (guideData==null)
		{
			guideData = new NetGuideData();
		}
		else
		{
			m_currentGuideKey = guideData.CurrentRunKey;
		}
	}

    /// <summary>
    /// Only startKey goes into the passed record; currentKey is not stored.
    /// </summary>
    protected override void SaveGuideRecord(string startKey, string currentKey)
    {
        guideData.GuidePassData.Add(startKey);
        SaveFile();
    }

	/// <summary>
	/// The base value is a language key; an empty key gives null instead of a lookup.
	/// </summary>
	protected override string GetTipContent(SingleData data)
	{
		string key = base.GetTipContent(data);
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		
		return LanguageManager.GetContentByKey(key);
	}
	
	/// <summary>
	/// Read from the step field "TalkerPos".
	/// </summary>
	private TalkerPosition GetTalkerPosition(SingleData data)
	{
		return data.GetEnum<TalkerPosition>("TalkerPos");
	}

	public void SaveFile()
	{
		Player.recordManager.SaveRecord(c_guideRecordName,RecordePassGuideKeys,guideData,true);
	}

	/// <summary>
	/// Marks every tutorial as passed and saves before ending the current one. The record is then
	/// sent at once.
	/// </summary>
	public void SkipAllGuide()
	{
		foreach (var config in configs)
		{
			// The running start key is left out here because SaveGuideRecord adds it next, so it
			// is not entered twice.
			if (config.m_StartPoint && config.m_key != m_startGuideKey && !guideData.GuidePassData.Contains(config.m_key))
			{
				guideData.GuidePassData.Add(config.m_key);
			}
		}
		SaveGuideRecord(m_startGuideKey,m_currentGuideData.m_SingleDataKey);
		ClearGuideLogic();
		EndGuide();
		Dictionary<string, string> d = new Dictionary<string, string>();
		d.Add("startGuideKey",m_startGuideKey);
		SDKManager.Log("Game_JumpGuide",d);
		LocalRecordController.SendRecord();
	}
	
    protected override bool GuideClickFilter(InputUIOnClickEvent e)
    {
        // Keeps the base decision and only logs it with the current key.
        bool result = base.GuideClickFilter(e);
        Debug.Log("GuideClickFilter.m_currentGuideKey:" + m_currentGuideKey + " res:" + result);
        return result;
    }
    #endregion
}
