/*
 * Shows a speech-bubble icon over a great cat by activating one child of the Node_IconMutex node,
 * chosen from the cat's request state or show effect. Init stores the cat and its request data,
 * derives a bubble status with GetViewStatusByCat, shows it with SetViewByStatus, and subscribes
 * to the CatPeopleManager request events. Those events later switch the bubble to NeedReply or
 * ReplyComplete for this cat's key. Each frame, Update sets the listed images' x scale from the
 * sign of the cat's x scale. Listeners are dropped again on destroy.
 */
using FrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 伟人喵气泡
/// </summary>
public class GreatCatShowInfo : UIBase
{
    /// <summary>
    /// Request data shared with the caller; the event handlers write its catState back to Unclick.
    /// </summary>
    private GiantCatRequestUIData m_Data;
    private GreatCatBase m_Cat;
    private GreatCatShowInfoStatusEnum m_CurrentShowStaus;
    private GameObject m_Node_IconMutex;
    [SerializeField]
    private Image[] m_RevertFollowScale;

    #region unity声明周期
    public void Init(GreatCatBase cat, GiantCatRequestUIData data)
    {
        m_Cat = cat;

        m_Data = data;

        // With either argument null the tip is hidden and no listeners are added, so the event
        // handlers, which read m_Data, only run once both are set.
        if (m_Data == null || m_Cat == null)
        {
            HideView();
            return;
        }

        this.Init(this.name, this.gameObject.GetInstanceID());

        var viewStatus = GetViewStatusByCat();

        // Must be fetched before SetViewByStatus, since SetIconChildActive logs an error and shows
        // nothing while this node is missing.
        m_Node_IconMutex = GetGameObject("Node_IconMutex");

        this.SetViewByStatus(viewStatus);
        AddAllListener();
    }

    private void Update()
    {
        if (m_Cat)
        {
            // The x component is 1 when the cat's x scale is positive and -1 otherwise, including
            // a scale of exactly 0; e.g. a cat scaled (-2, 2, 1) gives (-1, 1, 1).
            Vector3 revertScale = new Vector3(m_Cat.transform.localScale.x > 0 ? 1 : -1, 1, 1);
            for (int i = 0, j = m_RevertFollowScale.Length; i < j; i++)
            {
                m_RevertFollowScale[i].transform.localScale = revertScale;
            }
        }
    }

    /// <summary>
    /// OnDestroy and OnUIDestroy both unsubscribe; removing a handler that is no longer attached is
    /// a no-op for C# events, so running both is harmless.
    /// </summary>
    private void OnDestroy()
    {
        RemoveAllListener();
    }
    #endregion

    protected override void OnUIDestroy()
    {
        this.RemoveAllListener();
    }

    #region 事件

    public void AddAllListener()
    {
        // Unsubscribing first keeps a repeated Init from attaching the same handler twice, which
        // would run it twice per event.
        RemoveAllListener();

        CatPeopleManager.Instance.OnGiantCatRequest += OnGiantCatRequest;
        CatPeopleManager.Instance.OnGiantCatCompleteRequest += OnGiantCatCompleteRequest;

    }

    public override void RemoveAllListener()
    {
        base.RemoveAllListener();
        CatPeopleManager.Instance.OnGiantCatRequest -= OnGiantCatRequest;
        CatPeopleManager.Instance.OnGiantCatCompleteRequest -= OnGiantCatCompleteRequest;
    }

    private void OnGiantCatRequest(string key, GiantCatRequestData arg2)
    {
        // Events are raised for every great cat; only the one whose key matches this bubble's data
        // is handled.
        if (key != m_Data.l_greatnessCatKey) return;
        SetViewByStatus(GreatCatShowInfoStatusEnum.NeedReply);
        m_Data.catState = CatStatusEnum.Unclick;

    }

    private void OnGiantCatCompleteRequest(string key, GiantCatRequestData arg2)
    {
        if (key != m_Data.l_greatnessCatKey) return;
        SetViewByStatus(GreatCatShowInfoStatusEnum.ReplyComplete);
        m_Data.catState = CatStatusEnum.Unclick;
    }






    #endregion

    #region 显示交互

    public void HideView()
    {
        SetActive("Image_Tip",false);
    }

    /// <summary>
    /// 对应伟人猫对应状态
    /// </summary>
    /// <returns></returns>
    GreatCatShowInfoStatusEnum GetViewStatusByCat()
    {
        GreatCatShowInfoStatusEnum viewStatus = GreatCatShowInfoStatusEnum.NoStatus;
        // Only Normal consults the cat's show effect; Reply, ReplyTimeOut and Request map
        // one-to-one, and Unclick or any other state gives NoStatus, which hides the tip. Example:
        // Normal with effect Diamond yields Effect_Diamond.
        switch (m_Data.catState)
        {
            case CatStatusEnum.Normal:
                switch (m_Cat.greatCatData.m_ShowEffect)
                {
                    case GreatCatEffectEnum.AdsReward:
                        viewStatus = GreatCatShowInfoStatusEnum.Ads;
                        break;
                    case GreatCatEffectEnum.Follower:
                        viewStatus = GreatCatShowInfoStatusEnum.Effect_Follow;
                        break;
                    case GreatCatEffectEnum.AlwayClick:
                        viewStatus = GreatCatShowInfoStatusEnum.Effect_Click;
                        break;
                    case GreatCatEffectEnum.Diamond:
                        viewStatus = GreatCatShowInfoStatusEnum.Effect_Diamond;
                        break;
                    case GreatCatEffectEnum.CivillzationPoint:
                        viewStatus = GreatCatShowInfoStatusEnum.Effect_Civillzation;
                        break;
                    case GreatCatEffectEnum.HighReward:
                        viewStatus = GreatCatShowInfoStatusEnum.Effect_HighReward;
                        break;
                    default:
                        // An effect with no case here logs an error and leaves NoStatus.
                        Debug.LogError(string.Format("[伟人喵 气泡] [TODO] m_ShowEffect={0} 未指定视图状态", m_Cat.greatCatData.m_ShowEffect));
                        break;
                }
                break;
            case CatStatusEnum.Reply:
                viewStatus = GreatCatShowInfoStatusEnum.ReplyReadyToComplete;
                break;
            case CatStatusEnum.ReplyTimeOut:
                viewStatus = GreatCatShowInfoStatusEnum.ReplyTimeOut;
                break;
            case CatStatusEnum.Request:
                viewStatus = GreatCatShowInfoStatusEnum.Request;
                break;
            case CatStatusEnum.Unclick:
            default:
                break;

        }

        return viewStatus;
    }


    /// <summary>
    /// 汽包状态
    /// </summary>
    public enum GreatCatShowInfoStatusEnum
    {
        NoStatus,
        Request,//请求中
        NeedReply,//待回复
        ReplyReadyToComplete,//回复倒计时结束，待完成任务
        ReplyTimeOut,//回复超时
        ReplyComplete,// 回复完成
        Ads,// 点击可播放广告
        Effect_Click,// 持续点击效果
        Effect_Follow,//跟随效果
        Effect_Diamond,//宝石生成
        /// <summary>
        /// GetViewStatusByCat never returns the _Checked values; they reach SetViewByStatus only
        /// through its public callers and reuse the unchecked icon plus the checked overlay.
        /// </summary>
        Effect_Diamond_Checked,//宝石激活
        Effect_Civillzation,// 文化
        Effect_Civillzation_Checked,// 文化已激活
        Effect_HighReward,//高倍补给
        Effect_HighReward_Checked,// 高倍补给已激活
    }

    /// <summary>
    /// 修改伟人猫状态
    /// </summary>
    /// <param name="status"></param>
    public void SetViewByStatus(GreatCatShowInfoStatusEnum status)
    {
        m_CurrentShowStaus = status;
        string childName = "";
        bool isEffectChecked = false;
        // Statuses with no case, NoStatus included, leave childName empty, which hides Image_Tip.
        switch (status)
        {
            case GreatCatShowInfoStatusEnum.Request:
                childName = "Image_Request";//请求中
                break;
            case GreatCatShowInfoStatusEnum.NeedReply:
                childName = "Image_Request-NeedReply";//待回复
                break;
            case GreatCatShowInfoStatusEnum.ReplyReadyToComplete:
                childName = "Image_ReplyReadyToComplete";//回复倒计时结束，待完成任务
                break;
            case GreatCatShowInfoStatusEnum.ReplyTimeOut:
                childName = "Image_TimeOut-NeedReply";//回复超时
                break;
            case GreatCatShowInfoStatusEnum.ReplyComplete:
                childName = "Image_Reply";//回复已完成
                break;
            case GreatCatShowInfoStatusEnum.Ads:
                childName = "Image_Ads";//广告
                break;
            case GreatCatShowInfoStatusEnum.Effect_Click:
                childName = "Image_EffectAwaysClick2";//持续点击效果
                break;
            case GreatCatShowInfoStatusEnum.Effect_Follow:
                childName = "Image_EffectFollower2";//跟随效果
                break;
            case GreatCatShowInfoStatusEnum.Effect_Diamond:
                childName = "Image_EffectDiamond";//宝石生成
                break;
            // Same icon as Effect_Diamond; only the Image_EffectChecked overlay tells the two
            // apart.
            case GreatCatShowInfoStatusEnum.Effect_Diamond_Checked:
                childName = "Image_EffectDiamond";//宝石生成
                isEffectChecked = true;
                break;
            case GreatCatShowInfoStatusEnum.Effect_Civillzation:
                childName = "Image_EffectCivillzation";//文化
                break;
            case GreatCatShowInfoStatusEnum.Effect_Civillzation_Checked:
                childName = "Image_EffectCivillzation";//文化
                isEffectChecked = true;
                break;
            case GreatCatShowInfoStatusEnum.Effect_HighReward:
                childName = "Image_EffectHighReward";//高倍奖励
                break;
            case GreatCatShowInfoStatusEnum.Effect_HighReward_Checked:
                childName = "Image_EffectHighReward";//高倍奖励
                isEffectChecked = true;
                break;

        }

        // Example: Effect_HighReward_Checked activates Image_EffectHighReward, shows Image_Tip
        // because the name is non-empty, and turns on Image_EffectChecked.
        SetIconChildActive(childName);
        SetActive("Image_Tip", !string.IsNullOrEmpty(childName));

        SetActive("Image_EffectChecked", isEffectChecked);
    }

    /// <summary>
    /// 根据名称显示节点-显示资源互斥
    /// </summary>
    /// <param name="childName"></param>
    public void SetIconChildActive(string childName)
    {
        // Unity's bool check on objects is false for destroyed objects too, so this also catches a
        // bubble whose node was already destroyed.
        if (!gameObject || !m_Node_IconMutex)
        {
            Debug.LogError("伟人猫气泡无法正常获取、显示指定Icon"+childName,this.gameObject);
            return;
        }

        Transform node = m_Node_IconMutex.transform;
        for (int i = 0; i < node.childCount; i++)
        {
            Transform _child = node.GetChild(i);
            // Every child whose name equals childName is turned on and every other one off, so one
            // icon shows when names are unique and none shows when nothing matches.
            _child.gameObject.SetActive(_child.name == childName);
        }
    }
    #endregion
}
