/*
 * A cat representing a historical figure, driven by its request data. OnInitCat looks up the
 * figure, attaches and initialises a GreatCatShowInfo child, and takes the click effect from the
 * data only in the Normal state. Each OnUpdate, while the building window is open and the cat is
 * well inside the screen, it dispatches the guide matching its state until that guide is passed.
 * ClickCat routes by state: Normal runs onClickEffect, Unclick does nothing, and other states open
 * the mission window unless one is already open.
 */
using UnityEngine;
using DragonBones;
using System.Collections.Generic;
using FrameWork;
/// <summary>
/// 伟人猫咪基类
/// </summary>
public class GreatCatBase : CatBase
{
    /// <summary>
    /// 猫咪的数据
    /// </summary>
    public PeopleDataGenerate greatCatData;
    /// <summary>
    /// OnInitCat reads this object's key and state at once, so InitCat must be given it for this
    /// class.
    /// </summary>
    public GiantCatRequestUIData catRequestUIData;

    public UnityEngine.Events.UnityEvent onClickEffect;
    /// <summary>
    /// Overwritten only in the Normal state. Otherwise it keeps its earlier or serialized value.
    /// </summary>
    public GreatCatEffectEnum greatCatEffectEnum;

    private bool m_HasTriggerAdsWindow;

    protected override void OnInitCat(BuildingItem l_buildingItem, GiantCatRequestUIData catRequestUIData = null)
    {
        this.catRequestUIData = catRequestUIData;
        greatCatData = DataGenerateManager<PeopleDataGenerate>.GetData(catRequestUIData.l_greatnessCatKey);
        // An existing child is reused, or one is created from the GreatCatShowInfo resource. It is
        // then reset to the cat's origin at unit scale and must carry a GreatCatShowInfo
        // component.
        Transform showInfoTr = transform.Find("GreatCatShowInfo");
        if (showInfoTr == null)
        {
            showInfoTr = GameObjectManager.CreateGameObject("GreatCatShowInfo", gameObject).transform; 
        }
        showInfoTr.localPosition = Vector3.zero;
        showInfoTr.localScale = Vector3.one;
        showInfoTr.GetComponent<GreatCatShowInfo>().Init(this, catRequestUIData);
        if (catRequestUIData.catState == CatStatusEnum.Normal)
        {
            greatCatEffectEnum = greatCatData.m_ShowEffect;
        }
        m_HasTriggerAdsWindow = false;
    }
    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        GuideGreatnessCat();
    }


    private void GuideGreatnessCat()
    {
        // Does nothing until OnInitCat has stored the request data.
        if (catRequestUIData == null)
        { 
            return;
        }
        if (ApplicationStatusManager.s_currentAppStatus.IsUIOpen<BuildingWindow>())
        {
            Camera camera = UIManager.GetCamera("DefaultUI");
            Vector2 pos = camera.WorldToScreenPoint(transform.position);
            // The position is normalised to 0–1. For example, (960, 540) on 1920×1080 gives (0.5,
            // 0.5), which is inside the 0.2–0.88 by 0.1–0.92 box.
            pos.x /= Screen.width;
            pos.y /= Screen.height;
            CatBase catBase = this;
            if (pos.x > 0.2f && pos.x < 0.88f && pos.y > 0.1f && pos.y < 0.92f)
            {
                if (catRequestUIData.catState == CatStatusEnum.Unclick)
                {
                    if (!GuideSyetem.Instance.IsPassGuideByStartKey("HistoricalFigures"))
                    {
                        GlobalEvent.DispatchTypeEvent(new EventGuideData("HistoricalFigures", null, null, new List<GameObject>() { catBase.gameObject }));
                    }
                }
                else if (catRequestUIData.catState == CatStatusEnum.Reply)
                {
                    if (!GuideSyetem.Instance.IsPassGuideByStartKey("HistoricalFigures_Reply"))
                    {
                        GlobalEvent.DispatchTypeEvent(new EventGuideData("HistoricalFigures_Reply", null, null, new List<GameObject>() { catBase.gameObject }));
                    }
                }
                else if (catRequestUIData.catState == CatStatusEnum.ReplyTimeOut)
                {
                    if (!GuideSyetem.Instance.IsPassGuideByStartKey("HistoricalFigures_ReplyTimeOut"))
                    {
                        GlobalEvent.DispatchTypeEvent(new EventGuideData("HistoricalFigures_ReplyTimeOut", null, null, new List<GameObject>() { catBase.gameObject }));
                    }
                }
                else if (catRequestUIData.catState == CatStatusEnum.Normal)
                {
                    // The two effect checks run independently, each with its own guide key.
                    if (this.greatCatEffectEnum == GreatCatEffectEnum.AlwayClick)
                    {
                        if (!GuideSyetem.Instance.IsPassGuideByStartKey("GreatestPeopleClick"))
                        {
                            GlobalEvent.DispatchTypeEvent(new EventGuideData("GreatestPeopleClick", null, null, new List<GameObject>() { catBase.gameObject }));
                        }
                    }
                    if (this.greatCatEffectEnum == GreatCatEffectEnum.Follower)
                    {
                        if (!GuideSyetem.Instance.IsPassGuideByStartKey("GreatestPeopleFllow"))
                        {
                            GlobalEvent.DispatchTypeEvent(new EventGuideData("GreatestPeopleFllow", null, null, new List<GameObject>() { catBase.gameObject }));
                        }
                    }

                }
            }
        }
    }
    public override void ClickCat()
    {
        // The click sound plays in every state, even when the click is then ignored.
        AudioPlayManager.PlaySFX2D("SFX_SkillClick");
        if (catRequestUIData.catState == CatStatusEnum.Unclick)
        {
            return;
        }
        else if (catRequestUIData.catState == CatStatusEnum.Normal)
        {
            //伟人喜爱行为

            ClickEffect();
        }
        else if (ApplicationStatusManager.s_currentAppStatus.IsUIOpen<MissionWindow>())
        {
            // Clicks do nothing while a mission window is already showing.
            return;
        }
        else
        {
            // The guide that shows this cat ends first: its end puts the building window back on
            // top of its layer, which would hide a window opened before it.
            InputOperationEventProxy.DispatchInputOperationEvent(new GuideCatClickEvent(), "GuideCatClickEvent");
            ApplicationStatusManager.s_currentAppStatus.OpenUI<MissionWindow>()
                .Init(catRequestUIData);
            return;
        }
        // Only the Normal branch reaches this line; the other branches return earlier.
        InputOperationEventProxy.DispatchInputOperationEvent(new GuideCatClickEvent(), "GuideCatClickEvent");
    }

    /// <summary>
    /// 伟大城市喜好效果
    /// </summary>
    private void ClickEffect()
    {
        // Runs whatever listeners the UnityEvent holds. With none, the click has no effect.
        onClickEffect?.Invoke();
    }
}
