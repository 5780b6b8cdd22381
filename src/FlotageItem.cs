/*
 * A floating creature over a building. InitItem loads its data by key, wires the click button only
 * for clickable kinds, adds cost and output buffs for the building when the item has a duration,
 * and starts the countdown. Auto-clicks come from a 3 s timer and from a global event. Update
 * counts down to close the item and fires guide events while it is on screen. OnClick computes the
 * reward, closes the item and spawns a pooled effect.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlotageItem : UIBase
{
    /// <summary>
    /// Seconds left before the building closes the item. Zero or below means no countdown, so a
    /// duration of 0 keeps the item until it is clicked.
    /// </summary>
    public float countDownTime = -1;//关闭倒计时

    public BuildingItem buildingItem;

    public FlotageDataGenerate flotageData;

    public bool canClick = false;


    private Animator[] animators;

    /// <summary>
    /// Shared with the other building items as the screen point of the last click.
    /// </summary>
    public static Vector3 clickPosition = Vector3.zero;
    /// <summary>
    /// 初始化浮游生物的方法
    /// </summary>
    /// <param name="key"></param>
    public void InitItem(string key, BuildingItem l_buildingItem)
    {
        AnimSystem.StopAnim(this.gameObject);
        AnimSystem.UguiAlpha(this.gameObject, null, 1, 0.1f);
        buildingItem = l_buildingItem;
        flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(key);
        canClick = flotageData.m_CanClick;
        // Removing old listeners keeps a second InitItem from adding another click handler.
        // Non-clickable kinds hide the button if one exists.
        RemoveAllListener();
        if (canClick)
        {
            AddOnClickListener("Btn_Click", OnClick);
        }
        else
        {
            if (HaveObject("Btn_Click"))
            {
                SetActive("Btn_Click", false);
            }
        }
        if (flotageData.m_Duration > 0)//添加buff效果
        {
            BuildingInfoManager.Instance.AddFlotageEffect_Cost(buildingItem.buildingInfo.Key, flotageData.m_key, flotageData.m_Discount, flotageData.m_Duration);
            BuildingInfoManager.Instance.AddFlotageEffect_OutPut(buildingItem.buildingInfo.Key, flotageData.m_key, flotageData.m_Addition, flotageData.m_Duration);
        }
        animators = GetComponentsInChildren<Animator>();
        SetAnimTime(0);

        //倒计时销毁
        CountDownTime(flotageData.m_Duration);
        // The item clicks itself if the auto-click skill is on 3 s after init.
        // AutoClickFlotageEvent does the same whenever it arrives.
        Timer.DelayCallBack(3f, (o) =>
        {
            if (SkillManager.Instance.autoClickFlotage)
            {
                OnClick(null);
            }
        });
        GlobalEvent.AddTypeEvent<AutoClickFlotageEvent>(OnAutoClickFlotage);

    }

    private void CountDownTime(float time)
    {
        countDownTime = time;
    }

    /// <summary>
    /// 点击浮游生物
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClick(InputUIOnClickEvent inputEvent)
    {
        if (canClick)
        {
            if (inputEvent == null)
            {
                // A simulated click picks a random point in the middle 60% of each axis. For
                // example, x falls in 216–864 on a 1080-wide screen.
                clickPosition = new Vector3(
                 UnityEngine.Screen.width * UnityEngine.Random.Range(0.2f, 0.8f),//将屏幕分成5分，取中间3份随机
                 UnityEngine.Screen.height * UnityEngine.Random.Range(0.2f, 0.8f),//将屏幕分成5分，取中间3份随机
                0);
            }
            else
            {
                clickPosition = UnityEngine.Input.mousePosition;
            }
            // Cleared first, so the timer, the event and a real tap together yield at most one
            // reward. Only real taps are logged.
            canClick = false;
            string reward = GetReward();
            if (inputEvent != null)
            {
                var data = new System.Collections.Generic.Dictionary<string, string>();
                data.Add("key", flotageData.m_key);
                data.Add("value", reward);
                FrameWork.SDKManager.SDKManager.Log("Game_FlotageClick", data);
            }

            buildingItem.CloseFlotage(this);
            CreatEFX();
            FlogateClickEvent.Dispatch();
            InputOperationEventProxy.DispatchInputOperationEvent(new GuideFlogateClickEvent(), "GuideFlogateClickEvent");
        }
    }

    private void Update()
    {
        if (countDownTime > 0)
        {
            countDownTime -= Time.deltaTime;
            // The item closes once, when the countdown crosses zero. Later frames skip because the
            // value is no longer above zero.
            if (countDownTime <= 0 && this != null)
            {
                buildingItem.CloseFlotage(this);
            }
        }


        UILayerManager.UICameraData cameraData = UIManager.UILayerManager.GetUICameraDataByKey("DefaultUI");
        Vector3 pos = cameraData.m_camera.WorldToScreenPoint(this.transform.position);
        // Guide events fire every frame while the item is in the middle 80% of the width. For
        // example, that is 108–972 on a 1080-wide screen.
        if (pos.x > Screen.width / 10 && pos.x < Screen.width - Screen.width / 10)
        {
            if (flotageData.m_key == "pterosaur" || flotageData.m_key == "mantaRay")
            {
                // These two kinds test their grandchild's position instead, with a tighter 1/8
                // margin (135–945 on 1080).
                pos = cameraData.m_camera.WorldToScreenPoint(this.transform.GetChild(0).GetChild(0).position);
                if (pos.x > Screen.width / 8 && pos.x < Screen.width - Screen.width / 8)
                {
                    GlobalEvent.DispatchTypeEvent(new EventGuideData("FlyObject", null, null, new List<GameObject>() { gameObject }));
                }
            }
            if (flotageData.m_key == "meteorShower")
            {
                GlobalEvent.DispatchTypeEvent(new EventGuideData("MeteorShower", null, null, new List<GameObject>() { gameObject }));
            }
            if (flotageData.m_key == "rainbow")
            {
                GlobalEvent.DispatchTypeEvent(new EventGuideData("Rainbow", null, null, new List<GameObject>() { gameObject }));
            }
        }
    }


    /// <summary>
    /// 创建点击效果
    /// </summary>
    private void CreatEFX()
    {
        GameObject efx = GameObjectManager.CreateGameObjectByPool("Effect_FlotageItem", buildingItem.GetGameObject("FlotageRoot_Close"));
        efx.transform.localScale = Vector3.one;
        // The effect is placed at Input.mousePosition, converted into FlotageRoot_Close's local
        // space with the DefaultUI camera. It returns to the pool after 2 s if it is still active.
        efx.transform.localPosition = ScreenPosToUIpos("FlotageRoot_Close", Input.mousePosition, buildingItem);
        Timer.DelayCallBack(2, (o) =>
        {
            if (efx != null && efx.activeSelf)
            {
                GameObjectManager.DestroyGameObjectByPool(efx);
            }
        });
    }
    /// <summary>
    /// 转化坐标 方法
    /// </summary>
    /// <param name="name"></param>
    /// <param name="mousePosition"></param>
    /// <param name="uIBase"></param>
    /// <returns></returns>
    private Vector3 ScreenPosToUIpos(string name, Vector3 mousePosition, UIBase uIBase)
    {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uIBase.GetRectTransform(name), Input.mousePosition, UIManager.GetCamera("DefaultUI"), out pos);
        return pos;
    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    /// <returns></returns>
    private string GetReward()
    {
        // The base reward becomes a BigNumber via a scientific-notation string. The skill bonus is
        // applied next, then EffectAddManager with the click reward and building key. The
        // resulting string is also the logged value.
        string fishNumber = BigNumberExtend.ToScientificString(PlayerInfoManager.Instance.GetFlotageReward());
        BigNumber fishBySkill = SkillManager.Instance.GetFishBySkill(new BigNumber(fishNumber));
        return EffectAddManager.AddEffect(flotageData.m_ClickReward, fishBySkill.ToString(), buildingItem.buildingInfo.Key);
    }
    protected override void OnUIDestroy()
    {
        base.OnUIDestroy();
        // Stops the countdown and unsubscribes, so a destroyed item is neither closed nor
        // auto-clicked.
        CountDownTime(-1);
        GlobalEvent.RemoveTypeEvent<AutoClickFlotageEvent>(OnAutoClickFlotage);
    }
    /// <summary>
    /// 触发自动点击浮游生物
    /// </summary>
    /// <param name="e"></param>
    private void OnAutoClickFlotage(AutoClickFlotageEvent e, object[] args)
    {
        if (SkillManager.Instance.autoClickFlotage)
            OnClick(null);
    }

    private void SetAnimTime(float time)
    {
    }
}
