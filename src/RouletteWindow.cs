/*
 * Runs a slot-machine style reward window: a vertical scroll view of 101 randomly filled line
 * items is scrolled from top to bottom with decreasing speed, and it stops on a result chosen
 * beforehand. A spin costs Mul stamina, or uses a full energy meter, which instead draws from rare
 * level 2 or 3. StartRotate picks the result, and OnStartRotate writes it into item 97 and sets
 * the speed. After that, UpdateAnim, run on every application update, moves the scroll, swings the
 * arrows and plays tick sounds. When the position reaches 0 it calls GetReward, which grants the
 * goods and moves the energy meters. The shared state is rouletteLineItems, rewardData, energyType
 * and m_IsRouletteAnim, which blocks the buttons and the item rebuild while a spin runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FrameWork.SDKManager;

public class RouletteWindow : UIWindowBase
{
	#region Define
	/// <summary>
	/// Anchored positions of Btn_Ro: it moves to the lower one when a spin starts and back to the
	/// upper one when the spin ends.
	/// </summary>
	readonly UnityEngine.Vector2 c_btnPos_up = new UnityEngine.Vector2(-3.3f, 171.1f);
	readonly UnityEngine.Vector2 c_btnPos_down = new UnityEngine.Vector2(-3.3f, 150.4f);

	/// <summary>
	/// Holds only the entries that are currently unlocked, rebuilt by UpdateRouletteData.
	/// RandomResult, GetResult and GetRareResult draw from this list, while the decorative fillers
	/// in GetRandomRouletteData use the full table.
	/// </summary>
	List<RouletteDataGenerate> rouletteData = new List<RouletteDataGenerate>();
	List<RouletteDataGenerate> highRouletteData = new List<RouletteDataGenerate>();
	List<RouletteDataGenerate> lowRouletteData = new List<RouletteDataGenerate>();

	int mul = 1;
	/// <summary>
	/// Scroll position from the previous ScrollAudio call, used to work out speed. It starts at 1,
	/// the top of the scroll, where every spin starts.
	/// </summary>
	float lastSVAnimData = 1f;
	const int c_maxMiaoMiaoPhy = 3;
	/// <summary>
	/// Distance the tick-sound timer must fall before the next tick. ScrollAudio lowers the timer
	/// by 5 times the scroll travel, so one tick plays per 0.02 of normalized travel.
	/// </summary>
	float c_animSFXTimer = 0.1f;
	bool arrowAnimToUp = true;
	float arrowAnimSpeed = 1;
	static UnityEngine.Color c_txtColor_Yellow = new UnityEngine.Color(238 / 255f, 171 / 255f, 25 / 255f, 255 / 255f);
	static UnityEngine.Color c_txtColor_Red = new UnityEngine.Color(247 / 255f, 75 / 255f, 75 / 255f, 255 / 255f);

	const string c_animName_Roulette = "Anim_Roulette";

	const string c_animName_Roulette_slow = "Anim_Roulette_slow";
	const string c_animName_RouletteIdle = "Anim_RouletteIdle";
	const string c_animName_RouletteEnd = "Anim_RouletteEnd";
	const string c_animName_Bird = "Anim_Bird";
	const string c_animName_BirdIdle = "Anim_BirdIdle";

	/// <summary>
	/// Duration used by CalcStartSpeed and by the damping in OnStartRotate.
	/// </summary>
	float c_Time = 2;

	/// <summary>
	/// Speed floors for steps 1 to 4. Speeds are negative because the normalized position falls
	/// from 1 to 0, so once the speed rises above the floor of the current step, it is held at that
	/// floor.
	/// </summary>
	float m_minSpeed = -0.04f;
	float m_minSpeed_2 = -0.011f;
	float m_minSpeed_3 = -0.009f;
	float m_minSpeed_4 = -0.008f;

	const int c_minADMul = 10;

	const int c_mulDiamond = 2;

	const int c_rareEvent = 1000;
	#endregion

	#region Param

	public int Mul
	{
		get
		{
			return mul;
		}
		set
		{
			// Any value above the player's maximum multiplier or the current stamina falls back to
			// 1, so repeated Btn_X presses cycle round. For example, with a maximum of 5 and
			// stamina 10, the values go 5, then 6, which becomes 1. Every assignment is also saved
			// through PlayerInfoManager and shown in Txt_Mul.
			if (value > PlayerInfoManager.Instance.PlayerInfo.maxRouletteMul ||
				value > PhyManager.Instance.GetPhy()
				)
			{
				value = 1;
			}
			mul = value;
			PlayerInfoManager.Instance.ChangeRouletteMul(value);
			SetText("Txt_Mul", "X" + Mul);
		}
	}

	RouletteDataGenerate rewardData;
	/// <summary>
	/// Total weight for RandomResult, taken when UpdateRouletteData runs. It must add the same
	/// terms as GetResult, or draws near the top of the range fall through to its fallback.
	/// </summary>
	int weightSum;

	int randomResult;
	bool m_IsRouletteAnim;
	bool arrowIsAnim;

	List<RouletteLineItem> rouletteLineItems = new List<RouletteLineItem>();
	Animator ani_Roulette;
	Animator ani_Bird;
	int rouletteStopIndex;
	float animSFXTimer;
	#endregion
	#region unity

	public override void OnInit()
	{
		base.OnInit();
		// The update hook is tied to init and destroy, not to open and close, so WindowUpdate also
		// runs while the window is closed.
		ApplicationManager.s_OnApplicationUpdate += WindowUpdate;
	}

	public override void OnOpen()
	{
		//触发喵喵机指引
		if (GuideSyetem.Instance.IsPassGuideByStartKey("HistoricalFigures"))
		{
			GuideSyetem.Instance.AddTriggerGuideByStartKey("CatMachine");
		}
		// The order of these calls matters. InitWindow builds the items before InitAnim resets the
		// animators, and InitEnergy starts the pulse before UpdateEnergyShow sets energyType.
		AddEventListener();
		AddButtonEvent();
		InitWindow();
		InitAnim();
		InitEnergy();
		UpdateADShow();
		UpdateEnergyShow();
	}

	public override void OnClose()
	{
		// ClearItems does nothing while a spin is running, so closing in the middle of a spin
		// keeps the current items.
		ReleaseEnergy();
		RemoveEventListener();
		ClearItems();
		ani_Roulette.Play(c_animName_RouletteIdle);
	}

	protected override void OnUIDestroy()
	{
		base.OnUIDestroy();
		ApplicationManager.s_OnApplicationUpdate -= WindowUpdate;
	}

	public override void OnRefresh()
	{
	}
	public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		AnimSystem.StopAnim(m_uiRoot, false);
		// Slides the root up from 1200 units below over 0.5 s. The base enter animation starts
		// only in the tween's completion callback.
		AnimSystem.UguiMove(m_uiRoot, new UnityEngine.Vector3(0, -1200, 0), UnityEngine.Vector3.zero, 0.5f, 0, InterpType.OutCubic, false, RepeatType.Once, -1, (objs2) =>
		{
			StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
		});
		yield return new WaitForEndOfFrame();
	}

	public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
	{
		AnimSystem.StopAnim(m_uiRoot, false);
		AnimSystem.UguiMove(m_uiRoot, UnityEngine.Vector3.zero, new UnityEngine.Vector3(0, -1200, 0), 0.08f, 0, InterpType.InBack, false, RepeatType.Once, -1, (obj2) =>
		{
			StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
		});
		yield return new WaitForEndOfFrame();
	}
	void WindowUpdate()
	{
		UpdateADBtn();
		UpdateAnim();
		// Outside release mode, Z and X add one charge to energy meters 1 and 2.
		if (ApplicationManager.AppMode != AppMode.Release)
		{
			if (UnityEngine.Input.GetKeyUp(KeyCode.Z))
			{
				PlayerInfoManager.Instance.ChangeRouletteEnergy1(1);
			}
			if (UnityEngine.Input.GetKeyUp(KeyCode.X))
			{
				PlayerInfoManager.Instance.ChangeRouletteEnergy2(1);
			}
		}
	}
	#endregion
	#region Event

	void AddButtonEvent()
	{
		AddOnClickListener("Btn_Close", Btn_Close);
		AddOnClickListener("Btn_Ro", Btn_Ro);
		AddOnClickListener("Btn_X", Btn_X);
		AddOnClickListener("Button_LookAD", OnButton_LookAD);
	}
	void OnButton_LookAD(InputUIOnClickEvent inputEvent)
	{
		// The dialog text is given the stamina reward, the views already used and the maximum
		// number of views for the RouletteAddPhy tag.
		DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/HintWindow/SeeAD", c_maxMiaoMiaoPhy, ADManager.Instance.GetSeeTime(ADTagEnum.RouletteAddPhy.ToString()), ADManager.Instance.GetMaxTime(ADTagEnum.RouletteAddPhy.ToString())), () =>
		{
			SDKManager.Log("AD_MiaoMiaoPhyStart", new Dictionary<string, string>());
			// Assigning null first removes any other ad handler, so only this spin's handler runs.
			// It clears itself again at the end, so it runs once.
			SDKManager.ADCallBack = null;
			SDKManager.ADCallBack += delegate (OnADInfo adInfo)
			{
				bool isFinish = false;
				if (adInfo.result == ADResult.Show_Finished)
				{
					isFinish = true;
					ADManager.Instance.See(ADTagEnum.RouletteAddPhy.ToString());
					EffectAddManager.AddEffect(EffectEnum.Enargy, c_maxMiaoMiaoPhy.ToString(), "AD");
				}
				else
				{
					isFinish = false;
				}
				var eventData = ReportController.BuildADEventData("AD_MiaoMiaoPhyEnd", ReportController.ADState.Play, isFinish, SDKManager.GetNowADSDKName());
				SDKManager.Log("AD_MiaoMiaoPhyEnd", eventData);
				PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
				this.UpdateADShow();
				SDKManager.ADCallBack = null;
			};
			PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
			SDKManager.PlayAD(ADType.Reward, ADTagEnum.RouletteAddPhy.ToString());
		});
	}


	void UpdateADShow()
	{
		// The ad button appears only when views remain, ads are enabled, no energy spin is ready
		// and stamina is 0 or less. The stamina text is shown whenever stamina is positive.
		if (ADManager.Instance.GetSeeTime(ADTagEnum.RouletteAddPhy.ToString()) > 0 && ADManager.Instance.isOpenAD && energyType == EnergyType.None)
		{
			SetActive("Button_LookAD", PhyManager.Instance.GetPhy() <= 0);
			SetActive("EnemyADBtnDown", PhyManager.Instance.GetPhy() <= 0);
			SetActive("Txt_AllPhy", PhyManager.Instance.GetPhy() > 0);
		}
		else
		{
			SetActive("Button_LookAD", false);
			SetActive("EnemyADBtnDown", false);
			SetActive("Txt_AllPhy", PhyManager.Instance.GetPhy() > 0);
		}

	}
	void Btn_X(InputUIOnClickEvent inputEvent)
	{
		// Mul is not changed while a spin is running.
		if (!m_IsRouletteAnim)
		{
			Mul++;
		}
	}

	void Btn_Ro(InputUIOnClickEvent inputEvent)
	{
		if (!m_IsRouletteAnim)
		{
			StartRotate();
		}
	}
	void Btn_Close(InputUIOnClickEvent inputEvent)
	{
		ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
	}
	void AddEventListener()
	{
		GlobalEvent.AddTypeEvent<PhyChangeEvent>(OnPhyChange);
	}
	void OnPhyChange(PhyChangeEvent e, params object[] args)
	{
		UpdatePhy();
	}
	void RemoveEventListener()
	{
		GlobalEvent.RemoveTypeEvent<PhyChangeEvent>(OnPhyChange);
	}
	#endregion

	//简单方法回弹Scroll整个滚动区域
	void BackScrollRect()
	{
		// Runs only when the view is near the bottom, at or below 0.1. It moves the last 7 items,
		// 94 to 100, to the front in the same order, in both the hierarchy and the list. The
		// previous result area then sits at the top, where the next spin starts after
		// SetMachinePos(1).
		if (GetScrollRect("Scroll View").verticalNormalizedPosition <= 0.1f)
		{
			int count = rouletteLineItems.Count;
			// Putting items 100, 99, and so on down to 94 at sibling 0 one after another leaves 94
			// first and 100 seventh. The second loop does the same in the list, so list index and
			// sibling order stay matched.
			for (int i = 0; i < 7; i++)
			{
				rouletteLineItems[count - i - 1].GetComponent<RectTransform>().SetSiblingIndex(0);
			}

			for (int i = 0; i < 7; i++)
			{
				RouletteLineItem item = rouletteLineItems[count - 1];
				rouletteLineItems.Remove(item);
				rouletteLineItems.Insert(0, item);
			}
		}
	}

	void ScrollAudio(float pos)
	{
		//直接获取ScrollRect.velocity时值不正确，计算获取
		arrowAnimSpeed = lastSVAnimData - pos;

		if (arrowAnimSpeed < 0.00001f)
		{
			arrowAnimSpeed = 0.00001f;
		}

		lastSVAnimData = pos;

		// Because the timer starts at 0, the very first call plays a tick at once, and then the
		// timer resets to 0.1.
		if (animSFXTimer >= 0)
		{
			animSFXTimer -= arrowAnimSpeed * 5;
			if (animSFXTimer <= 0)
			{
				AudioPlayManager.PlaySFX2D("SFX_MiaoMiao", 1f, 0f, 1f, "");
				animSFXTimer = c_animSFXTimer;
			}
		}
	}
	//初始化公式
	void InitRouletteLineItem()
	{
		// Each item avoids the type of the item before it. The first one avoids type 0, which
		// means keys below 100.
		int ignoreType = 0;
		for (int i = 0; i < c_rouletteNum; i++)
		{
			RouletteLineItem item = (RouletteLineItem)CreateItem("RouletteLineItem", "Items");
			RouletteDataGenerate data = GetRandomRouletteData(ignoreType);
			item.InitItem(data, 0, 0);
			rouletteLineItems.Add(item);
			ignoreType = GetRouletterDataTypeKey(data);
		}
	}
	/// <summary>
	/// 根据类型随机
	/// </summary>
	RouletteDataGenerate GetRandomRouletteData(int ignoreTypeKey = -1, int ignoreTypeKey2 = -1, int ignoreTypeKey3 = -1)
	{
		// Draws from the full table until the entry's type matches none of the ignored keys. If
		// 300 draws are rejected, it throws instead of looping forever, which can happen when
		// almost all weight-free picks share an ignored type.
		int loopCount = 300;
		List<RouletteDataGenerate> dataList = DataGenerateManager<RouletteDataGenerate>.GetAllDataList();
		int randomIndex;
		int typeKey;
		RouletteDataGenerate data = null;
		do
		{
			randomIndex = UnityEngine.Random.Range(0, dataList.Count);
			data = dataList[randomIndex];
			typeKey = GetRouletterDataTypeKey(data);
			if (typeKey == ignoreTypeKey || typeKey == ignoreTypeKey2 || typeKey == ignoreTypeKey3)
			{
				loopCount--;
				if (loopCount <= 0)
					break;
			}
			else
			{
				break;
			}
		} while (true);
		//爆栈 随机表配置概率太高 
		if (loopCount <= 0)
		{
			throw new System.StackOverflowException(string.Format("RouletteWindows GetRandData: randdataKey StackOverflow , ignoreTypeKey=<{0}>", ignoreTypeKey));
		}
		return data;
	}

	int GetRouletterDataTypeKey(RouletteDataGenerate data)
	{
		string key = data.m_key;
		if (int.TryParse(key, out int type))
		{
			// The type is the key's value divided by 100 as an integer, so key "305" gives type 3.
			// A key that is not a number throws InvalidCastException.
			return type / 100;
		}
		else
		{
			throw new System.InvalidCastException("RouletteWindows GetRandData: randdataKey CastFail key=<" + key + ">");
		}
	}

	/// <summary>
	/// 奖励物品的回调
	/// </summary>
	void UpdateRewardItem()
	{
		// Item 97 holds the spin's result. Its neighbours are then refilled so that nearby items
		// never repeat a type.
		rouletteLineItems[97].InitItem(rewardData, 0, 0);
		SetResultItem(rewardData);
	}

	void SetResultItem(RouletteDataGenerate data)
	{
		var oldItem = rouletteLineItems[97];
		// Items 95 and 96 avoid the result's type and item 94's type, and 96 also avoids 95's
		// type. Items 98 and 99 do the same against item 100. As a result, each neighbouring pair
		// from 94 to 100 has different types.
		int mianType = GetRouletterDataTypeKey(data);

		int secondType = GetRouletterDataTypeKey(rouletteLineItems[94].data);
		RouletteDataGenerate next = GetRandomRouletteData(mianType, secondType);
		int next_Type = GetRouletterDataTypeKey(next);
		RouletteDataGenerate next3 = GetRandomRouletteData(next_Type, mianType, secondType);


		int secondType2 = GetRouletterDataTypeKey(rouletteLineItems[100].data);
		RouletteDataGenerate up = GetRandomRouletteData(mianType, secondType2);
		int up_Type = GetRouletterDataTypeKey(up);
		RouletteDataGenerate up3 = GetRandomRouletteData(up_Type, mianType, secondType2);

		rouletteLineItems[95].InitItem(next, 0, 0);
		rouletteLineItems[96].InitItem(next3, 0, 0);
		//result

		rouletteLineItems[98].InitItem(up, 0, 0);
		rouletteLineItems[99].InitItem(up3, 0, 0);
	}

	void ArrowAnimUpdate()
	{
		// The angle is changed to a signed value, so 350 degrees becomes -10, before it is
		// compared against the limits.
		Vector3 euler = GetGameObject("ArrowR").transform.localEulerAngles;
		if (euler.z > 180)
		{
			euler.z -= 360;
		}
		if (!arrowIsAnim && Math.Abs(euler.z) < 1)
		{
			GetGameObject("ArrowR").transform.localEulerAngles = Vector3.zero;
			GetGameObject("ArrowL").transform.localEulerAngles = Vector3.zero;
		}
		else
		{
			// The step follows the spin speed, scaled by 2071 and the frame time, and is kept
			// between 0.5 and 15 degrees. For example, at speed -0.5 and a frame of 0.016 s the
			// raw step is 16.6, which becomes 15. At -0.008 the raw step is 0.27, which becomes
			// 0.5.
			float part = Math.Abs(m_rototionSpeed * c_arrowAnimSpeed * Time.deltaTime);
			part = Math.Max(part, 0.5f);
			part = Math.Min(part, 15);
			Vector3 euler2 = GetGameObject("ArrowL").transform.localEulerAngles;
			if (euler2.z > 180)
			{
				euler2.z -= 360;
			}
			if (arrowAnimToUp)
			{
				euler.z -= part;
				GetGameObject("ArrowR").transform.localEulerAngles = euler;
				euler2.z += part;
				GetGameObject("ArrowL").transform.localEulerAngles = euler2;
			}
			else
			{
				euler.z += part;
				GetGameObject("ArrowR").transform.localEulerAngles = euler;
				euler2.z -= part;
				GetGameObject("ArrowL").transform.localEulerAngles = euler2;
			}
			// The right arrow swings between about -18 and 9 degrees, and the left arrow mirrors
			// it.
			if (euler.z > 9)
			{
				arrowAnimToUp = true;
			}
			if (euler.z < -18)
			{
				arrowAnimToUp = false;
			}
		}
	}

	const float c_arrowAnimSpeed = 2071;
	void UpdateAnim()
	{
		#region roulette

		if (m_IsRouletteAnim)
		{
			// m_damp is positive, so the negative speed rises toward zero, that is, it slows. The
			// step floors below stop it from reaching zero.
			m_rototionSpeed += m_damp * Time.deltaTime;
			ArrowAnimUpdate();
			// On the first floor hit in step 1, the end animation plays once. isEndAnim guards it,
			// and it is reset in OnStartRotate.
			if (step == 1)
			{
				if (m_rototionSpeed > m_minSpeed)
				{
					m_rototionSpeed = m_minSpeed;
					if (!isEndAnim)
					{
						isEndAnim = true;
						ani_Roulette.Play(c_animName_RouletteEnd);
					}
				}
			}
			else if (step == 2)
			{
				if (m_rototionSpeed > m_minSpeed_2)
				{
					m_rototionSpeed = m_minSpeed_2;
				}
			}
			else if (step == 3)
			{
				if (m_rototionSpeed > m_minSpeed_3)
				{
					m_rototionSpeed = m_minSpeed_3;
				}
			}
			else if (step == 4)
			{
				if (m_rototionSpeed > m_minSpeed_4)
				{
					m_rototionSpeed = m_minSpeed_4;
				}
			}
			// When the final stop point 0 is reached, the scroll is snapped there, the button is
			// raised and the reward is granted.
			if (m_jumpNum == 0 && tempPos <= GetJumpPos(0))
			{
				SetMachinePos(GetJumpPos(0));
				AnimSystem.UguiMove(GetGameObject("Btn_Ro"), null, c_btnPos_up, 0.2f);
				GetReward(rewardData);
				m_IsRouletteAnim = false;
				arrowIsAnim = false;
				ani_Roulette.CrossFade(c_animName_RouletteIdle, 0.1f);
				RandomFace();
				OnCompleteRotate();
			}
			// Each stop point passed lowers m_jumpNum and moves to a later step with a lower
			// floor. A frame that passes a stop point does not move the scroll.
			if (m_jumpNum == 1 && tempPos <= GetJumpPos(1))
			{
				arrowIsAnim = false;
				m_jumpNum--;
				if (step != 4)
				{
					step = 4;
				}
			}
			else if (m_jumpNum == 2 && tempPos <= GetJumpPos(2))
			{
				m_jumpNum--;
				if (step != 3)
				{
					step = 3;
				}
			}
			else if (m_jumpNum == 3 && tempPos <= GetJumpPos(3))
			{
				m_jumpNum--;
				if (step != 2)
				{
					step = 2;
				}
			}
			else
			{
				tempPos += m_rototionSpeed * Time.deltaTime;
				SetMachinePos(tempPos);
				ScrollAudio(tempPos);
			}
		}
		#endregion
	}

	void SetMachinePos(float pos)
	{
		GetScrollRect("Scroll View").verticalNormalizedPosition = pos;
	}

	/// <summary>
	/// Stop points as normalized scroll positions. Index 0 is the bottom, where the spin ends, and
	/// any unknown index also gives 0.
	/// </summary>
	float GetJumpPos(int index)
	{
		switch (index)
		{
			case 0:
				return 0;

			case 1:
				return 0.0109f;

			case 2:
				return 0.0213f;

			case 3:
				return 0.0317f;
		}
		return 0;
	}
	float CalcStartSpeed(int index)
	{
		// For index 1 the distance is 1 - 0.0109 = 0.9891, so the speed is (-1.9782 + -0.08) / 2 =
		// -1.0291 units per second.
		return (-2f * GetDistance(index) + m_minSpeed * c_Time) / c_Time;
	}
	float GetDistance(int index)
	{
		return 1 - (GetJumpPos(index));
	}

	#region 能量区
	enum EnergyType
	{
		None,
		Low,
		High,
	}
	EnergyType energyType;
	AnimData enemyNumAnim;
	/// <summary>
	/// Stops any earlier pulse first, so a reopened window never runs two. The pulse moves between
	/// 1 and 1.3 in a ping-pong loop.
	/// </summary>
	void InitEnergy()
	{
		ReleaseEnergy();
		enemyNumAnim = AnimSystem.CustomMethodToFloat(OnEnemyNumAnim, 1f, 1.3f, 1f, 0f, InterpType.Default, false, RepeatType.PingPang, -1, null);
	}
	void OnEnemyNumAnim(float data)
	{
		if (energyType == EnergyType.Low)
		{
			GetGameObject("Energy1Num").transform.localScale = Vector3.one * data;
		}
		else
		{
			GetGameObject("Energy1Num").transform.localScale = Vector3.one;
		}
	}
	void UpdateEnergyShow()
	{
		int energy2 = PlayerInfoManager.Instance.GetRouletteEnergy2();
		// Both meters are shown as fractions of their maximums. Meter 1 is shown as a whole
		// percentage capped at 100, for example 150 charges out of 200 shows 75%. Meter 2 lights
		// one of five pips per charge.
		float energy1Percent = PlayerInfoManager.Instance.GetRouletteEnergy1() / (float)PlayerInfo.c_rouletteEnergy1Max;
		float energy2Percent = energy2 / (float)PlayerInfo.c_rouletteEnergy2Max;
		int energy1ShowNum = (int)(energy1Percent * 100);
		energy1ShowNum = Math.Min(energy1ShowNum, 100);
		SetText("Energy1Num", energy1ShowNum + "%");
		for (int i = 1; i < 6; i++)
		{
			SetActive("Energy2Fill_" + i, i <= energy2);
		}
		GetImage("Energy1Fill").fillAmount = energy1Percent;
		SetActive("Energy1Light", energy2Percent >= 1);
		SetActive("Enemy1BtnTop", energy1Percent >= 1);
		SetActive("Enemy1BtnDown", energy1Percent >= 1);
		SetActive("Enemy2BtnTop", energy2Percent >= 1);
		SetActive("Enemy2BtnDown", energy2Percent >= 1);
		// If both meters are full, High wins because it is set last. None means the next spin
		// costs stamina.
		energyType = EnergyType.None;
		if (energy1Percent >= 1)
		{
			energyType = EnergyType.Low;
		}
		if (energy2Percent >= 1)
		{
			energyType = EnergyType.High;
		}
		SetActive("BtnXBg", false);
	}
	/// <summary>
	/// Every change recalculates energyType through UpdateEnergyShow. A type of None changes no
	/// meter but still refreshes the display.
	/// </summary>
	void ChangeEnemyNum(EnergyType energyType, int changeValue)
	{
		if (energyType == EnergyType.Low)
		{
			PlayerInfoManager.Instance.ChangeRouletteEnergy1(changeValue);
		}
		else if (energyType == EnergyType.High)
		{
			PlayerInfoManager.Instance.ChangeRouletteEnergy2(changeValue);
		}
		else
		{

		}
		UpdateEnergyShow();
	}
	void ReleaseEnergy()
	{
		if (enemyNumAnim != null)
		{
			AnimSystem.StopAnim(enemyNumAnim);
			enemyNumAnim = null;
		}
	}
	#endregion
	public void InitWindow()
	{
		// Items are destroyed and rebuilt only when no spin is running, while the data lists are
		// refreshed every time.
		ClearItems();
		UpdateRouletteData();
		if (!m_IsRouletteAnim)
		{
			InitRouletteLineItem();
		}
		Mul = PlayerInfoManager.Instance.PlayerInfo.rouletteMul;
		SetText("Txt_Mul", "X" + Mul);
		UpdatePhy();
		RandomFace();
	}

	public void RandomFace()
	{
		// Picks face 1 to 4, because the upper bound is excluded. Face 0 is shown only while
		// spinning.
		int index = UnityEngine.Random.Range(1, 5);
		SetImageSprite("Title_face", "CLT_RouletteFace_" + index, true);
	}

	public void SetFace()
	{
		SetImageSprite("Title_face", "CLT_RouletteFace_0", true);
	}

	public void UpdateRouletteData()
	{
		List<RouletteDataGenerate> dataList = DataGenerateManager<RouletteDataGenerate>.GetAllDataList();
		//备份一份当前随机表，其他地方在使用
		rouletteData.Clear();
		highRouletteData.Clear();
		lowRouletteData.Clear();
		//随机数据分离
		for (int i = 0; i < dataList.Count; i++)
		{
			RouletteDataGenerate item = dataList[i];
			// Entries with an unlock tag are used only after their Culture tree record exists with
			// a level above 0.
			if (string.IsNullOrEmpty(item.m_UnLockTag))
			{
				rouletteData.Add(item);
				if (item.m_BG != "CLT_RouletteBG_0")
				{
					highRouletteData.Add(item);
				}
				else
				{
					lowRouletteData.Add(item);
				}
			}
			else
			{
				DevelopTreeItemLevelUpData2 itemLevelData = DevelopTreeManager2.GetRecordItems(DevelopTreeType.Culture, item.m_UnLockTag);
				if (itemLevelData != null && itemLevelData.Level > 0)
				{
					rouletteData.Add(item);
					if (item.m_BG != "CLT_RouletteBG_0")
					{
						highRouletteData.Add(item);
					}
					else
					{
						lowRouletteData.Add(item);
					}
				}
			}
		}

		#region Add
		// Each entry adds its table weight, plus the rare-event skill bonus if its weight is below
		// 1000, plus any per-key bonus from player info.
		weightSum = 0;
		for (int i = 0; i < rouletteData.Count; i++)
		{
			weightSum += rouletteData[i].m_Weight;
			if (SkillManager.Instance.miaoMiaoRareEvent > 0 && rouletteData[i].m_Weight < c_rareEvent)
			{
				weightSum += (int)SkillManager.Instance.miaoMiaoRareEvent;
			}
			weightSum += GetWeightAdd(rouletteData[i].m_key);
		}
		#endregion
	}
	void InitAnim()
	{
		AnimSystem.StopAnim(GetGameObject("Btn_Ro"));
		// Stops any leftover button tween before placing the button, so an interrupted move cannot
		// override the reset.
		GetRectTransform("Btn_Ro").anchoredPosition = c_btnPos_up;
		ani_Roulette = GetGameObject("Black").GetComponent<Animator>();
		ani_Roulette.Play(c_animName_RouletteIdle);
		ani_Bird = GetGameObject("Roulette_Bird").GetComponent<Animator>();
		ani_Bird.Play(c_animName_BirdIdle, -1, 0);
	}

	void ClearItems()
	{
		if (m_IsRouletteAnim)
		{
			return;
		}
		for (int i = 0; i < rouletteLineItems.Count; i++)
		{
			DestroyItem(rouletteLineItems[i]);
		}
		rouletteLineItems.Clear();
	}
	public void UpdatePhy()
	{
		// Shows stamina as current/maximum. The regeneration timer is shown only when stamina is
		// below its maximum.
		SetText("Txt_AllPhy", PhyManager.Instance.GetPhy() + "/" + PhyManager.Instance.GetMaxPhy());
		SetText("phyNum", "X" + PlayerInfoManager.Instance.PlayerInfo.phyAdd);
		SetActive("PhyBg", !PhyManager.Instance.IsMaxPhy());
		SetText("phyTime", TimeManager.Instance.GetHMS((int)PlayerInfoManager.Instance.PlayerInfo.phyTimer));
	}
	public void StartRotate()
	{
		// A spin is allowed when stamina covers Mul or when an energy meter is full. Otherwise the
		// shop opens.
		if (PhyManager.Instance.GetPhy() >= Mul ||
			energyType != EnergyType.None
			)
		{
			AnimSystem.UguiMove(GetGameObject("Btn_Ro"), null, c_btnPos_down, 0.2f);
			// 1.找到随机要出的数据
			RouletteDataGenerate resultData = null;

			// Only normal spins cost stamina. Energy spins draw from rare levels 2 or 3 instead of
			// the full weight table.
			if (energyType == EnergyType.None)
			{
				PhyManager.Instance.ChangePhy(-Mul);
				resultData = RandomResult();
			}
			else
			{
				if (energyType == EnergyType.Low)
				{
					resultData = GetRareResult(2);
				}
				else if (energyType == EnergyType.High)
				{
					resultData = GetRareResult(3);
				}
			}
			//随机调整停机位置
			rouletteStopIndex = UnityEngine.Random.Range(1, 4);
			ResetSelect();
			// If no rare entry has a positive weight, the result is null and the spin never
			// starts.
			if (resultData == null)
			{
				Debug.LogError("resultData is null 请确认喵喵机表是否正确");
				return;
			}
			OnStartRotate(resultData);
		}
		else
		{
			ApplicationStatusManager.s_currentAppStatus.OpenUI<ShopWindow>();
		}
	}

	private void OnStartRotate(RouletteDataGenerate data)
	{
		SetFace();
		m_IsRouletteAnim = true;
		arrowIsAnim = true;
		isEndAnim = false;
		ani_Bird.Play(c_animName_Bird, -1, 0);
		ani_Roulette.CrossFade(c_animName_Roulette, 0.5f);
		// BackScrollRect must run before the position is reset to 1, so the last result stays in
		// view at the top. The reward items are written after that.
		BackScrollRect();
		SetMachinePos(1);
		tempPos = 1;
		step = 1;
		ani_Roulette.speed = 1;

		rewardData = data;
		UpdateRewardItem();
		GetGameObject("ArrowR").transform.localEulerAngles = Vector3.zero;
		GetGameObject("ArrowL").transform.localEulerAngles = Vector3.zero;
		// Between one and three middle stop points are used. With 1, the spin goes from step 1
		// straight to step 4.
		m_sumJumpNum = UnityEngine.Random.Range(1, 4);
		m_jumpNum = m_sumJumpNum;
		c_startSpeed = CalcStartSpeed(m_jumpNum);
		m_rototionSpeed = CalcStartSpeed(m_jumpNum);
		// The damping brings the start speed to zero over c_Time minus 0.2 seconds. For the
		// -1.0291 example this gives 0.5717 per second.
		m_damp = -c_startSpeed / (c_Time - 0.2f);
		RoulettePlayEvent.Dispatch();
	}
	private void OnCompleteRotate()
	{
		ani_Bird.Play(c_animName_BirdIdle, -1, 0);
	}
	void ResetSelect()
	{
		for (int i = 0; i < rouletteLineItems.Count; i++)
		{
			rouletteLineItems[i].UpdateSelect(false);
			rouletteLineItems[i].UpdateOK(false);
		}
	}

	#region 
	/// <summary>
	/// Spin motion state: m_rototionSpeed is normalized units per second, and m_damp is its rate of
	/// change.
	/// </summary>
	float m_rototionSpeed;
	float m_damp;

	int m_jumpNum;
	int m_sumJumpNum;
	/// <summary>
	/// Number of line items. SetResultItem uses indexes 94 to 100, so this must stay above 100.
	/// </summary>
	const int c_rouletteNum = 101;
	float c_startSpeed;

	const float c_ADBtnTimer = 0.5f;
	float adBtnTimer = 0;

	float tempPos;
	int step;
	bool isEndAnim;
	#endregion

	#region 获取随机奖励
	public RouletteDataGenerate RandomResult()
	{
		// Draws a number in the range from 0 to the stored total and maps it to an entry through
		// the cumulative weights.
		randomResult = RandomService.Range(0, weightSum);
		return GetResult(randomResult);
	}
	public RouletteDataGenerate GetRareResult(int level)
	{
		var candidates = new List<RouletteDataGenerate>();
		// The total weight here is local and leaves out per-key bonuses. It covers only entries of
		// the requested rare level.
		int weightSum = 0;
		for (int i = 0; i < rouletteData.Count; i++)
		{
			var data = rouletteData[i];
			if (data.m_RareLevel == level)
			{
				candidates.Add(data);
				weightSum += data.m_Weight;
				if (SkillManager.Instance.miaoMiaoRareEvent > 0 && data.m_Weight < c_rareEvent)
				{
					weightSum += (int)SkillManager.Instance.miaoMiaoRareEvent;
				}
			}
		}
		var randomResult = RandomService.Range(0, weightSum);
		weightSum = 0;
		for (int i = 0; i < candidates.Count; i++)
		{
			weightSum += candidates[i].m_Weight;
			if (SkillManager.Instance.miaoMiaoRareEvent > 0 && candidates[i].m_Weight < c_rareEvent)
			{
				weightSum += (int)SkillManager.Instance.miaoMiaoRareEvent;
			}
			// The first candidate whose running total passes the draw is returned. For example,
			// with weights 400 and 600, a draw of 399 picks the first and 400 picks the second.
			if (weightSum > randomResult)
			{
				return candidates[i];
			}
		}
		return null;
	}

	public RouletteDataGenerate GetResult(int value)
	{
		// Builds the running total with exactly the same terms as UpdateRouletteData, and returns
		// the first entry whose total is greater than the value.
		int totalWeight = 0;
		for (int i = 0; i < rouletteData.Count; i++)
		{
			totalWeight += rouletteData[i].m_Weight;
			if (SkillManager.Instance.miaoMiaoRareEvent > 0 && rouletteData[i].m_Weight < c_rareEvent)
			{
				totalWeight += (int)SkillManager.Instance.miaoMiaoRareEvent;
			}
			totalWeight += GetWeightAdd(rouletteData[i].m_key);
			if (totalWeight > value)
			{
				return rouletteData[i];
			}
		}
		Debug.LogWarning("---------------Roulette  GetResult error：" + value);
		// If the value is beyond the total, a warning is logged and the first entry of the full
		// table is returned.
		return DataGenerateManager<RouletteDataGenerate>.GetAllDataList()[0];
	}
	#endregion

	private void GetReward(RouletteDataGenerate data)
	{
		// The diamond multiplier of the ad window is reset to 1 before any reward path runs.
		RouletteADWindowWindow.mulDiamond = 1;

		// A normal spin on an entry marked for double rewards opens the ad window, if an ad can be
		// shown, instead of granting the goods here.
		if (energyType == EnergyType.None && data.m_DoubleAD)
		{
			if (ADManager.Instance.CanSee(ADTagEnum.Roulette.ToString()))
			{
				ApplicationStatusManager.s_currentAppStatus.OpenUI<RouletteADWindowWindow>().InitWindow(data,this);
			}
			else
			{
				//执行获得道具的逻辑
				GetRewardGoods(data);
			}
		}
		else
		{
			//执行获得道具的逻辑
			GetRewardGoods(data);
		}
		// A normal spin adds Mul charges to meter 1. A Low spin adds one charge to meter 2 and
		// takes meter 1's maximum. A High spin takes meter 2's maximum.
		if (energyType == EnergyType.None)
		{
			ChangeEnemyNum(EnergyType.Low, Mul);
		}
		else
		{
			int usedCharges = 0;
			// The spin type is copied first because ChangeEnemyNum recalculates energyType. After
			// the Low case adds to meter 2, the field may already read High.
			EnergyType spinType = energyType;
			switch (energyType)
			{
				case EnergyType.Low:
					ChangeEnemyNum(EnergyType.High, 1);
					usedCharges = PlayerInfo.c_rouletteEnergy1Max;
					break;
				case EnergyType.High:
					usedCharges = PlayerInfo.c_rouletteEnergy2Max;
					break;
			}
			ChangeEnemyNum(spinType, -usedCharges);
		}
		// Mul is lowered to the remaining stamina, or set to 1 when none is left, so the next
		// spin's cost check can pass.
		if (Mul > PhyManager.Instance.GetPhy())
		{
			if (PhyManager.Instance.GetPhy() <= 0)
			{
				Mul = 1;
			}
			else
			{
				Mul = PhyManager.Instance.GetPhy();
			}
		}
	}
	public void GetRewardGoods(RouletteDataGenerate data, int curAwardMul = 1)
	{
		string effectvalue = "";
		// Most cases scale m_MultiplyingPower by curAwardMul. Diamonds also multiply by a base
		// amount from the table, for example a base of 10, power 3 and multiplier 2 gives 60.
		switch (data.m_Effect)
		{
			//钻石
			case RouletteData.Diamond:
				int diamondBaseNum = DataGenerateManager<DiamondDataGenerate>.GetData("RouletteDiamondBase").m_Num;
				int diamondNum = diamondBaseNum * data.m_MultiplyingPower * curAwardMul;
				EffectAddManager.AddEffect(EffectEnum.GiveDiamond, diamondNum.ToString(), "Roulette");
				effectvalue = diamondNum.ToString();
				break;
			//人口
			case RouletteData.Population:
				int addPopulationNum = data.m_MultiplyingPower * curAwardMul;
				effectvalue = EffectAddManager.AddEffect(EffectEnum.IncreasePopulationRoulette, addPopulationNum.ToString(), "");
				break;
			//稀有金属
			case RouletteData.RareMetals:
				int rareMetalsNum = data.m_MultiplyingPower * curAwardMul;
				EffectAddManager.AddEffect(EffectEnum.RareMetals, rareMetalsNum.ToString());
				effectvalue = rareMetalsNum.ToString();
				break;
			//电量
			case RouletteData.Enargy:
				int energyNum = data.m_MultiplyingPower * curAwardMul;
				EffectAddManager.AddEffect(EffectEnum.Enargy, energyNum.ToString());
				effectvalue = energyNum.ToString();
				break;
			//头像
			case RouletteData.HeadPortrait:
				GetHeadPortrait(data, curAwardMul);
				break;
			//奇遇
			case RouletteData.Encounter:
				EffectAddManager.AddEffect(EffectEnum.Encounter);

				break;
			//人类
			case RouletteData.People:
				CatPeopleManager.Instance.BreakOutCreateCat(data.m_MultiplyingPower * curAwardMul);
				break;
			case RouletteData.Eureka:
				ApplicationStatusManager.s_currentAppStatus.OpenUI<TimeReawradWindow>();
				break;
			//文明点
			case RouletteData.CivilizationPoint:
				EffectAddManager.AddEffect(EffectEnum.CivilizationPoint, (data.m_MultiplyingPower * curAwardMul).ToString());
				break;
		}

		// The value field is filled only for diamonds, population, rare metals and energy. Other
		// rewards log an empty value.
		Dictionary<string, string> logDic = new Dictionary<string, string>();
		logDic.Add("key", data.m_key);
		logDic.Add("mul", curAwardMul.ToString());
		logDic.Add("value", effectvalue);
		SDKManager.Log("Game_MiaoMiao", logDic);
		SDKManager.Log("Game_MiaoMiaoMul", logDic);
		Debug.Log(string.Format("[轮盘]获得奖励,data.m_Effect={0},curAwardMul={1}", data.m_Effect, curAwardMul));
	}

	void GetHeadPortrait(RouletteDataGenerate data, int mul)
	{
		// 获得头像
		List<HeadPortraitDataGenerate> allHeadPortrait = HeadManager.Instance.GetAllRoletteHead();
		List<string> getState = new List<string>();
		int repeatNum = 0;
		// Makes mul draws. A head that is still locked and not drawn before is granted once, and
		// every other draw counts as a repeat, granted as one RepeatHead effect with the count.
		for (int i = 0; i < mul; i++)
		{
			int index = UnityEngine.Random.Range(0, allHeadPortrait.Count);
			string headPortrait = allHeadPortrait[index].m_key;
			if (!HeadManager.Instance.IsUnlock(headPortrait) && !getState.Contains(headPortrait))
			{
				getState.Add(headPortrait);
			}
			else
			{
				repeatNum++;
			}
		}
		for (int i = 0; i < getState.Count; i++)
		{
			EffectAddManager.AddEffect(EffectEnum.HeadPortrait, null, getState[i]);
		}
		if (repeatNum > 0)
		{
			EffectAddManager.AddEffect(EffectEnum.RepeatHead, repeatNum.ToString(), "RepeatHead");
		}
	}


	public static int GetWeightAdd(string key)
	{
		// Per-key weight bonus kept in player info. It is 0 when the key is absent.
		var weightAdd = PlayerInfoManager.Instance.PlayerInfo.weightAdd;
		if (weightAdd.ContainsKey(key))
		{
			return weightAdd[key];
		}
		return 0;
	}


	void UpdateADBtn()
	{
		// Counts down and recalculates the ad button every 0.5 s, so stamina or ad availability
		// changes appear without an event.
		if (adBtnTimer >= 0)
		{
			adBtnTimer -= Time.deltaTime;
			if (adBtnTimer < 0)
			{
				UpdateADShow();
				adBtnTimer = c_ADBtnTimer;
			}
		}
	}
}
