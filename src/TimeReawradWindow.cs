/*
 * Shows a timed-reward popup that offers three choices. The player can give up, pay diamonds, or
 * watch a rewarded ad to claim the reward. OnOpen first asks TimeRewardManager for the reward
 * result, then reads the diamond amount, builds a light effect and fills the texts. Paying
 * diamonds only sends a request; the reward is granted when a matching DiamondChange2Client event
 * comes back. The ad path grants the reward inside the SDK callback. OnClose undoes the event
 * subscription and disposes the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FrameWork.SDKManager;

public class TimeReawradWindow : UIWindowBase
{
	/// <summary>
	/// Signed diamond change added to the player's balance, read from the "TimeRewardDouble" entry.
	/// It is shown negated, so a configured -20 displays as a cost of 20.
	/// </summary>
	private int doubleDiamond;
	/// <summary>
	/// Render data for the "Effect_PopUp" effect. Its renderTexture feeds the Raw_Light image; it
	/// is created in InitEFX and disposed in RemoveEFX.
	/// </summary>
	private UIModelShowTool.UIModelShowData efx_Light;

	public override void OnOpen()
	{
		// Runs before UpdateUI, which reads isTimeResult and GetRewardDevelop from the same
		// manager.
		TimeRewardManager.Instance.GetRewardResult();

		AddNetEvent();
		AddButtonEvent();
		// Must be set before UpdateUI, which prints it on txt_Diamond.
		doubleDiamond = DataGenerateManager<DiamondDataGenerate>.GetData("TimeRewardDouble").m_Num;
		InitEFX();
		UpdateUI();
	}

	void InitEFX()
	{
		efx_Light = UIModelShowTool.CreateModelData("Effect_PopUp", null, true, 2.9f);
		GetRawImage("Raw_Light").material.SetTexture("_MainTex", efx_Light.renderTexture);
	}

	void RemoveEFX()
	{
		if (efx_Light != null)
			UIModelShowTool.DisposeModelShow(efx_Light);
	}

	void Update()
	{
		// Polled every frame, so the label switches from the loading text to the watch text as
		// soon as the ad finishes loading.
		if (SDKManager.ADIsLoaded(ADType.Reward, ADTagEnum.TimeReward.ToString()))
		{
			SetText("txt_Ad", LanguageManager.GetContentByKey("UI/RouletteADWindow/See"));
		}
		else
		{
			SetText("txt_Ad", LanguageManager.GetContentByKey("UI/RouletteADWindow/LoadingAD"));
		}
	}

	public override void OnClose()
	{
		// Called on every close, whichever button closed the window.
		TimeRewardManager.Instance.ReadySeeAD(false);
		RemoveNetEvent();
		RemoveEFX();
	}


	void AddNetEvent()
	{
		// Subscribed in OnOpen and removed in OnClose, so diamond results are handled only while
		// the window is open.
		GlobalEvent.AddTypeEvent(new EventHandle<DiamondChange2Client>(OnDiamondChange));
	}

	void RemoveNetEvent()
	{
		GlobalEvent.RemoveTypeEvent(new EventHandle<DiamondChange2Client>(OnDiamondChange));
	}


	private void OnDiamondChange(DiamondChange2Client e, object[] args)
	{
		// Reacts only to successful changes tagged "TimeReward", the reason string Btn_Diamond
		// sends. Other diamond changes are ignored.
		if (e.code == 0)
		{
			if (e.reason == "TimeReward")
			{
				TimeRewardManager.Instance.GetReward();
				ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
			}
		}
	}

	public override void OnRefresh()
	{
	}


	/// <summary>
	/// Buttons rise 200 units and the title drops 105 units while the root scales in. The 0.6s wait
	/// outlasts the longest tween (0.1s delay + 0.4s) before the base animation runs.
	/// </summary>
	public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		m_uiRoot.transform.localScale = Vector3.zero;
		AnimSystem.UguiAlpha(m_bgMask, 0, 1, 0.2f, 0f, InterpType.Default, true);
		AnimSystem.UguiAlpha(m_uiRoot, 0, 1, 0.3f, 0f, InterpType.Default, true);
		AnimSystem.Scale(m_uiRoot, Vector3.zero, Vector3.one, 0.4f, InterpType.OutBack);
		AnimSystem.UguiMove(GetGameObject("Btn_AD"), new Vector3(210, -516), new Vector3(210, -316), 0.3f, 0.1f, InterpType.OutBack);
		AnimSystem.UguiMove(GetGameObject("Btn_Diamond"), new Vector3(-210, -516), new Vector3(-210, -316), 0.3f, 0.1f, InterpType.OutBack);
		AnimSystem.UguiMove(GetGameObject("img_Title"), new Vector3(0, 70), new Vector3(0, -35), 0.3f, 0.1f, InterpType.OutCubic);
		yield return new WaitForSeconds(0.6f);
		StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
	}

	/// <summary>
	/// The 0.5s wait covers the 0.4s scale and the mask fade (0.2s delay + 0.2s) before the base
	/// exit runs.
	/// </summary>
	public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		AnimSystem.UguiAlpha(m_bgMask, 1, 0, 0.2f, 0.2f, InterpType.Default, true);
		AnimSystem.UguiAlpha(m_uiRoot, 1, 0, 0.2f, 0f, InterpType.Default, true);
		AnimSystem.Scale(m_uiRoot, Vector3.one, Vector3.zero, 0.4f, InterpType.Default);
		AnimSystem.UguiMove(GetGameObject("Btn_AD"), new Vector3(210, -316), new Vector3(210, -216), 0.3f, 0f, InterpType.OutBack);
		AnimSystem.UguiMove(GetGameObject("Btn_Diamond"), new Vector3(-210, -316), new Vector3(-210, -216), 0.3f, 0f, InterpType.OutBack);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
	}

	void AddButtonEvent()
	{
		AddOnClickListener("Btn_GiveUp", Btn_GiveUp);
		AddOnClickListener("Btn_AD", Btn_AD);
		AddOnClickListener("Btn_Diamond", Btn_Diamond);
		// The ad button is hidden entirely when ads are turned off.
		SetActive("Btn_AD", ADManager.Instance.isOpenAD);
	}

	void Btn_Diamond(InputUIOnClickEvent inputEvent)
	{
		// Example: 15 diamonds with a change of -20 gives -5, so the shop opens instead of sending
		// the request.
		if (PlayerInfoManager.Instance.GetDiamond() + doubleDiamond >= 0)
			DiamondChange2Server.ChangeDiamond(doubleDiamond, "TimeReward");
		else
		{
			DiamondShopWindow.OpenDiamondShopWindow();
		}

	}

	void Btn_AD(InputUIOnClickEvent inputEvent)
	{
		if (ADManager.Instance.CanSee(ADTagEnum.TimeReward.ToString()))
		{
			// Clearing first leaves only this handler attached; the handler clears itself again at
			// the end, so it runs once per play.
			SDKManager.ADCallBack = null;
			SDKManager.ADCallBack += delegate (OnADInfo adInfo)
			{
				bool isRewarded = false;
				if (adInfo.result == ADResult.Show_Finished)
				{
					isRewarded = true;
					TimeRewardManager.Instance.GetReward();
					ADManager.Instance.See(ADTagEnum.TimeReward.ToString());
					ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
				}
				else
				{
					isRewarded = false;
				}
				// The report is logged whether or not the ad finished.
				Dictionary<string, string> reportData = ReportController.BuildADEventData("AD_Eureka", ReportController.ADState.Play, isRewarded, SDKManager.GetNowADSDKName());
				SDKManager.Log("AD_Eureka", reportData);
				PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
				SDKManager.ADCallBack = null;
			};
			// The playing-ad flag is set before PlayAD and reset inside the callback.
			PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
			SDKManager.PlayAD(ADType.Reward, ADTagEnum.TimeReward.ToString());
		}
		else
		{
			HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/RouletteADWindow/LoadingADWaiting"));
		}
	}

	void Btn_GiveUp(InputUIOnClickEvent inputEvent)
	{
		// Giving up restarts the timer without granting anything.
		TimeRewardManager.Instance.ReStartRewardTimer();
		ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
	}

	void UpdateUI()
	{
		string txt = LanguageManager.GetContentByKey("UI/RouletteADWindow/SeeADCanGet");

		if (TimeRewardManager.Instance.isTimeResult)
		{
			// For a time result, this shows the coin amount for c_rewardTime in scientific
			// notation; otherwise it uses the manager's development text.
			txt += "    " + LanguageManager.GetContentByKey("UI/Public/Coin") + "：" + PlayerInfoManager.Instance.GetPopuByTime(TimeRewardManager.c_rewardTime).ToScientificString();
		}
		else
		{
			txt += TimeRewardManager.Instance.GetRewardDevelop();
		}

		SetText("txt_effect", txt);
		SetText("txt_Diamond", LanguageManager.GetContentByKey("UI/RouletteADWindow/ShowDiamond", doubleDiamond * -1));

	}
}
