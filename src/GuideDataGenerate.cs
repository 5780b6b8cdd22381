/*
 * Loads one step of a guide sequence from the "GuideData" table into public fields that other code
 * reads. LoadData(key) gets the table from DataManager, throws when the key is missing and then
 * reads every column; LoadData(table, key) does the same reads against a table the caller
 * supplies, without the key check. Each field takes its column name minus the "m_" prefix and is
 * read with the getter for its type: bools, strings, string arrays, a Vector3, a float and an
 * enum. Both overloads must keep the same column list, or the two load paths would give objects
 * with different contents.
 */
using System;
using UnityEngine;

public class GuideDataGenerate: DataGenerateBase
{
    public string m_key;
    public bool m_StartPoint = false;//为起始的序列号(此序列号有开启条件)该archkey启动必须启动
    public bool m_EndPoint = false;//为结束的序列号(此序列号有关闭条件)某序列关闭需要用此序列号,关闭后引导功能标记为完成
    public bool m_ClosePoint = false;//关闭某步据点，与开始据点不同的是，开始据点需在数据中配置，而关闭据点为引导流程中动态判断开启
    public string m_Premise;//前提开启
    public string m_NextGuide;//下个引导系列
    public bool m_ClickToNext = false;//点击后存储到下一引导
    public bool m_CallToNext = false;//播放下个引导
    /// <summary>
    /// The string arrays here (m_CustomEvent, m_GuideObjectName, m_GuideItemName, m_ShowTexture,
    /// m_FollowTexture, m_GuideInvokeFunction) come from GetArray, so one cell lists several names;
    /// what an empty cell yields depends on GetArray.
    /// </summary>
    public string[] m_CustomEvent;//绑定引导事件（执行该事件后，检测下个引导）
    public bool m_ConditionToNextKey = false;//用当前的条件来切换下一步
    public string m_GuideWindowName;//为了减少查找失误
    public string[] m_GuideObjectName;//列表都需要触发
    public string[] m_GuideItemName;//列表任意Item需要触发
    public string m_TipContent;//引导窗口显示的描述
    /// <summary>
    /// Read with GetVector3, so the TipContentPos cell must parse as three components.
    /// </summary>
    public UnityEngine.Vector3 m_TipContentPos;//为描述的偏移
    /// <summary>
    /// Read with GetFloat; the loader does not clamp it, so a value outside 0..1 passes through as
    /// stored.
    /// </summary>
    public float m_MaskAlpha = 0f;//遮罩不透明度（0为全透）
    public bool m_CanClickGuideObject = false;//点击引导目标自动播放下一条
    public string m_ChangeCameraDepth;//修改主摄像机的Depth
    public string m_StartKey;//自动触发
    public bool m_EventSendHeightLight = false;//通知是否有高光存在
    /// <summary>
    /// Has no initializer; like any enum field it starts at 0 until LoadData sets it.
    /// </summary>
    public TalkerPosition m_TalkerPos;//为描述的位置
    public string[] m_ShowTexture;//显示的贴图
    public string[] m_FollowTexture;//跟随高光显示的贴图
    public string m_ShowHoloTrans;//显示的全息影像
    public bool m_HeightLight3DCameraUse = false;//使用3D摄像机
    public string[] m_GuideInvokeFunction;//引导自动执行的函数
    public bool m_CanSkip = false;//可以跳过


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("GuideData");
        // Throws with the key framed by "->" and "<-", so a key such as "step1 " shows as "->step1
        // <-" and trailing spaces stay visible.
        if(!table.ContainsKey(key)) {
            throw new System.Exception("GuideDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_StartPoint = data.GetBool("StartPoint");
        this.m_EndPoint = data.GetBool("EndPoint");
        this.m_ClosePoint = data.GetBool("ClosePoint");
        this.m_Premise = data.GetString("Premise");
        this.m_NextGuide = data.GetString("NextGuide");
        this.m_ClickToNext = data.GetBool("ClickToNext");
        this.m_CallToNext = data.GetBool("CallToNext");
        this.m_CustomEvent = data.GetArray<string>("CustomEvent");
        this.m_ConditionToNextKey = data.GetBool("ConditionToNextKey");
        this.m_GuideWindowName = data.GetString("GuideWindowName");
        this.m_GuideObjectName = data.GetArray<string>("GuideObjectName");
        this.m_GuideItemName = data.GetArray<string>("GuideItemName");
        this.m_TipContent = data.GetString("TipContent");
        this.m_TipContentPos = data.GetVector3("TipContentPos");
        this.m_MaskAlpha = data.GetFloat("MaskAlpha");
        this.m_CanClickGuideObject = data.GetBool("CanClickGuideObject");
        this.m_ChangeCameraDepth = data.GetString("ChangeCameraDepth");
        this.m_StartKey = data.GetString("StartKey");
        this.m_EventSendHeightLight = data.GetBool("EventSendHeightLight");
        this.m_TalkerPos = data.GetEnum<TalkerPosition>("TalkerPos");
        this.m_ShowTexture = data.GetArray<string>("ShowTexture");
        this.m_FollowTexture = data.GetArray<string>("FollowTexture");
        this.m_ShowHoloTrans = data.GetString("ShowHoloTrans");
        this.m_HeightLight3DCameraUse = data.GetBool("HeightLight3DCameraUse");
        this.m_GuideInvokeFunction = data.GetArray<string>("GuideInvokeFunction");
        this.m_CanSkip = data.GetBool("CanSkip");
    }

    /// <summary>
    /// Skips ContainsKey, so the caller must pass a table that holds the key; a missing key is
    /// handled only by the table's indexer.
    /// </summary>
    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_StartPoint = data.GetBool("StartPoint");
        this.m_EndPoint = data.GetBool("EndPoint");
        this.m_ClosePoint = data.GetBool("ClosePoint");
        this.m_Premise = data.GetString("Premise");
        this.m_NextGuide = data.GetString("NextGuide");
        this.m_ClickToNext = data.GetBool("ClickToNext");
        this.m_CallToNext = data.GetBool("CallToNext");
        this.m_CustomEvent = data.GetArray<string>("CustomEvent");
        this.m_ConditionToNextKey = data.GetBool("ConditionToNextKey");
        this.m_GuideWindowName = data.GetString("GuideWindowName");
        this.m_GuideObjectName = data.GetArray<string>("GuideObjectName");
        this.m_GuideItemName = data.GetArray<string>("GuideItemName");
        this.m_TipContent = data.GetString("TipContent");
        this.m_TipContentPos = data.GetVector3("TipContentPos");
        this.m_MaskAlpha = data.GetFloat("MaskAlpha");
        this.m_CanClickGuideObject = data.GetBool("CanClickGuideObject");
        this.m_ChangeCameraDepth = data.GetString("ChangeCameraDepth");
        this.m_StartKey = data.GetString("StartKey");
        this.m_EventSendHeightLight = data.GetBool("EventSendHeightLight");
        this.m_TalkerPos = data.GetEnum<TalkerPosition>("TalkerPos");
        this.m_ShowTexture = data.GetArray<string>("ShowTexture");
        this.m_FollowTexture = data.GetArray<string>("FollowTexture");
        this.m_ShowHoloTrans = data.GetString("ShowHoloTrans");
        this.m_HeightLight3DCameraUse = data.GetBool("HeightLight3DCameraUse");
        this.m_GuideInvokeFunction = data.GetArray<string>("GuideInvokeFunction");
        this.m_CanSkip = data.GetBool("CanSkip");
    }

}
