/*
 * A skill button in the building window. InitItem fetches or creates the skill's SkillInfo, draws
 * its icon and a hidden effect render texture, and registers one long-press listener. A long press
 * opens the skill's info in BuildingWindow, and a click tries to use the skill. When the skill is
 * on cooldown, it instead offers a rewarded ad that shortens the cooldown by the config's m_ADcd
 * and spends one adTimes. Update refreshes the cooldown fill and timer every frame, and ShowItem
 * animates the button in or out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SkillItem : UIBase
{
    public string skillKey;

    public SkillInfo skillInfo;

    private UIModelShowTool.UIModelShowData skillShowData;

    private BuildingWindow buildingWindow;

    public void InitItem(string l_skillKey, BuildingWindow l_buildingWindow)
    {
        skillKey = l_skillKey;

        SkillManager.Instance.GetSkillInfo(skillKey, out skillInfo);

        buildingWindow = l_buildingWindow;

        // When the lookup leaves skillInfo null, AddSkillInfo registers the skill, so the code
        // after this can read skillInfo without a null check.
        if (skillInfo == null)
        {
            skillInfo = SkillManager.Instance.AddSkillInfo(l_skillKey);
        }

        UpdateItem();

        // Clearing listeners first means a repeated InitItem on a reused item registers the
        // handler only once.
        RemoveAllListener();
        AddLongPressListener("Button", SkillLongPress);
    }
    /// <summary>
    /// One listener serves both gestures, and m_type tells a long press apart from a plain click.
    /// </summary>
    private void SkillLongPress(InputUILongPressEvent inputEvent)
    {
        Debug.LogWarning("技能" + skillKey + "==" + inputEvent.m_type);

        if (inputEvent.m_type == InputUIEventType.LongPress)
        {
            Debug.LogWarning("长按技能" + skillKey);

            buildingWindow.ShowSkillInfo(skillKey, true);

        }
        else if (inputEvent.m_type == InputUIEventType.OnClick)
        {

            Debug.LogWarning("点击技能" + skillKey);
            // UseSkill never reads its argument, so null is passed.
            UseSkill(null);

        }
    }

    private void UseSkill(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_SkillClick");
        // A cdTime of zero or less means the skill is ready; otherwise the ad path opens only
        // while adTimes is above zero.
        if (skillInfo.cdTime <= 0)
        {
            SkillManager.Instance.UseSkill(skillInfo.key);
        }
        else
        {
            Debug.Log("UseSkill" + skillKey + "is cd:" + skillInfo.cdTime);

            if (skillInfo.adTimes > 0)
            {
                SkillDataGenerate skillDataGenerate = null;
                SkillManager.Instance.GetSkillConfig(skillInfo.key, skillInfo.level, out skillDataGenerate);
                // Ad availability is checked twice: here to pick the dialog text, and again on
                // confirm. If no ad is ready at confirm time, confirming the loading message does
                // nothing.
                bool canSee = ADManager.Instance.CanSee(ADTagEnum.SkillCD.ToString());
                string txt = "";
                if (canSee)
                {
                    txt = LanguageManager.GetContentByKey("UI/PopuInfoWindow/SkillCDAD", TimeManager.Instance.GetHMS(skillDataGenerate.m_ADcd));
                }
                else
                {
                    txt = LanguageManager.GetContentByKey("UI/HintWindow/ADIsLoading");
                }
                DialogWindow.OpenDialog(txt, () =>
                {
                    if (ADManager.Instance.CanSee(ADTagEnum.SkillCD.ToString()))
                    {
// The callback is reset before this handler subscribes, so only this handler sees the ad result;
// the handler clears it again when it finishes.
FrameWork.SDKManager.SDKManager.ADCallBack = null;
FrameWork.SDKManager.SDKManager.ADCallBack += (info) =>
    {

        bool see = false;
        // Only Show_Finished grants the reduction. Any other result still resets the play flag,
        // calls See, and reports the event with see set to false.
        if (info.result == FrameWork.SDKManager.ADResult.Show_Finished)
        {
            see = true;
            SeeADSuccess();
        }
        else
        {
            see = false;
        }

        PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);

        ADManager.Instance.See(ADTagEnum.SkillCD.ToString());
        Debug.Log("AD End " + ADTagEnum.SkillCD.ToString());



        string rewardName = "AD_SkillCD";
        Dictionary<string, string> eventData = ReportController.BuildADEventData(rewardName, ReportController.ADState.Bonus, see, FrameWork.SDKManager.SDKManager.GetNowADSDKName());
        eventData.Add("Skill", skillKey);
        FrameWork.SDKManager.SDKManager.Log(rewardName, eventData);

        //清除回调
        FrameWork.SDKManager.SDKManager.ADCallBack = null;
    };

// The play flag is set before PlayAD, and the callback sets it back to false whatever the outcome.
PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);

Debug.Log("SeeAD " + ADTagEnum.SkillCD.ToString());
FrameWork.SDKManager.SDKManager.PlayAD(ADType.Reward, ADTagEnum.SkillCD.ToString());
                    }
                }, null
                );

            }
            else
            {
                Debug.Log("no ad times");
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/SkillADTimes"));
            }
        }
    }

    public void SeeADSuccess()
    {
        SkillDataGenerate skillDataGenerate = null;
        SkillManager.Instance.GetSkillConfig(skillInfo.key, skillInfo.level, out skillDataGenerate);
        // m_ADcd is negated into a change value, so an m_ADcd of 60 passes -60 to ChangOneSkillCD.
        float l_cd = skillDataGenerate.m_ADcd * -1;
        SkillManager.Instance.ChangOneSkillCD(skillInfo.key, l_cd);
        // adTimes drops only here, after a finished ad.
        skillInfo.adTimes -= 1;
    }

    public void UpdateItem()
    {
        SkillDataGenerate skillDataGenerate = null;
        SkillManager.Instance.GetSkillConfig(skillInfo.key, skillInfo.level, out skillDataGenerate);
        // The render-texture model is created on the first call and kept for later ones;
        // OnUIDestroy disposes it.
        if (skillShowData == null)
            skillShowData = UIModelShowTool.CreateModelData("EFX_Skill_Normal", null, true, 0.36f, null, null, Vector3.zero);

        GetRawImage("RawImage_Skill").texture = skillShowData.renderTexture;
        SetImageSprite("Button", skillDataGenerate.m_Icon);

        // UpdateItem always ends with the effect stopped and its image hidden.
        ShowSkill(false);
        SetActive("RawImage_Skill", false);

    }

    public void ShowSkill(bool show)
    {
        if (show)
        {
            skillShowData.model.GetComponent<EffectTool_Stop>().enabled = true;
            SetActive("RawImage_Skill", show);
        }
        else
        {
            skillShowData.model.GetComponent<EffectTool_Stop>().enabled = false;
            // On hide the effect is stopped at once, but the image stays visible for 3 seconds,
            // presumably so the effect can fade out first; a skill shown again meanwhile keeps it.
            Timer.DelayCallBack(3f, o =>
            {
                if (skillShowData != null && !skillShowData.model.GetComponent<EffectTool_Stop>().enabled)
                    SetActive("RawImage_Skill", show);

            });
        }
    }

    void Update()
    {
        // Guards the frames before InitItem has run.
        if (string.IsNullOrEmpty(skillKey) || skillInfo == null)
        {
            return;
        }
        SkillDataGenerate skillDataGenerate = null;
        SkillManager.Instance.GetSkillConfig(skillInfo.key, skillInfo.level, out skillDataGenerate);

        float l_CD = 0f;
        if (SkillManager.Instance.SkillInfoIsUnlock(skillInfo.key))
        {
            // The fill is the fraction of cooldown left; 30 of a 120 m_Cooldown gives 0.25. A
            // locked skill or a zero cooldown gives 0, which also avoids dividing by zero.
            if (skillInfo.cdTime > 0 && skillDataGenerate.m_Cooldown > 0)
            {
                l_CD = skillInfo.cdTime / skillDataGenerate.m_Cooldown;
            }
        }

        GetImage("CD").fillAmount = l_CD;

        SetActive("CDTxtbg", l_CD > 0);
        if (l_CD > 0)
        {
            // The cast truncates, so a cdTime of 12.8 is shown as 12.
            SetText("CDTxt", TimeManager.Instance.GetHMS((int)skillInfo.cdTime));
        }


        if (buildingWindow != null)
        {
            // While this skill's info panel is open, any left mouse press calls ShowSkillInfo
            // again without the true flag.
            if (buildingWindow.nowSkillInfoKey == skillKey)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    buildingWindow.ShowSkillInfo(skillKey);

                }
            }
        }

    }

    public void ShowItem(bool show, bool byAnim, int index, int allCount)
    {
        if (byAnim)
        {
            Vector3 l_showScale = Vector3.one;
            Vector3 l_showPos = Vector3.zero;
            // The delay grows with index, so items stagger; index 3 waits between 0.12 and 0.3
            // seconds.
            float l_delay = index * Random.Range(0.2f, 0.5f) * 0.2f;
            InterpType useInterpType = InterpType.OutBack;
            // Hiding scales the button to zero and drops it 200 units down with InBack easing, the
            // reverse of showing.
            if (!show)
            {
                l_showScale = Vector3.zero;
                l_showPos = new Vector3(0, -200f, 0);
                useInterpType = InterpType.InBack;
            }
            GameObject go = GetGameObject("BG");
            // Running tweens are stopped first so a new show or hide does not compete with one
            // still in progress.
            AnimSystem.StopAnim(go);
            AnimSystem.Scale(go, null, l_showScale, 0.4f, useInterpType, false, RepeatType.Once, -1, l_delay);
            AnimSystem.UguiMove(go, null, l_showPos, 0.4f, l_delay, useInterpType);
        }
        else
        {
            // The instant path sets the same end states as the animated one.
            if (show)
            {
                GetImage("BG").rectTransform.localScale = Vector3.one;
                GetImage("BG").rectTransform.localPosition = Vector3.zero;
            }
            else
            {
                GetImage("BG").rectTransform.localScale = Vector3.zero;
                GetImage("BG").rectTransform.localPosition = new Vector3(0, -200f, 0);

            }
        }
    }

    protected override void OnUIDestroy()
    {
        base.OnUIDestroy();

        UIModelShowTool.DisposeModelShow(skillShowData);
        // The field is nulled after disposal, and the delayed callback in ShowSkill checks for
        // null, so that callback does nothing after destroy.
        skillShowData = null;
    }

}
