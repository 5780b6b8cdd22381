/*
 * Shows one giant cat's request as a paper scroll: Init reads the cat's request UI data and fills
 * in the Request, Reply or ReplyTimeOut layout, and each button hands the player's action to
 * CatPeopleManager before closing the window. EnterAnim sets Time.timeScale to 0 while the scroll
 * unrolls, and the button handlers and OnClose set it back to 1. It waits with
 * WaitForSecondsRealtime so the animation still advances while the game is paused. The OK button
 * on a timed-out request closes this window and opens a new one built from fresh data for the same
 * cat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionWindow : UIWindowBase
{
    string catKey;
    CatStatusEnum catState;
    GiantCatRequestData requestData;
    GiantCatStoryDataGenerate data;

    GiantCatRequestUIData giantCatRequestUI;
    EffectEnum effectEnum;
    string rewardNumber;
    string rewardParameter;

    /// <summary>
    /// Must be called after the window is opened, because it needs the cat key, story data and
    /// state before any button can respond. Only Request, Reply and ReplyTimeOut fill in the
    /// content text, and each of these shows its own panel. In any other state none of the three
    /// panels is shown.
    /// </summary>
    public void Init(GiantCatRequestUIData giantCatRequestUI)
    {
        GuideSyetem.Instance.AddTriggerGuideByStartKey("HistoricalFigures_Request");
        this.giantCatRequestUI = giantCatRequestUI;

        catKey = giantCatRequestUI.l_greatnessCatKey;
        data = giantCatRequestUI.data;
        catState = giantCatRequestUI.catState; 
        requestData = giantCatRequestUI.requestData;
        // Clears old listeners before registering new ones, so the buttons only get the handlers
        // added in this call.
        RemoveAllListener();

        SetActive("Request_State", catState == CatStatusEnum.Request);
        AddOnClickListener("Button_Option1", OnButton_Option1);
        AddOnClickListener("Button_Option2", OnButton_Option2);

        SetActive("Button_Ok", catState == CatStatusEnum.ReplyTimeOut);
        AddOnClickListener("Button_Ok", OnButton_Ok);

        SetActive("Reward_State", catState == CatStatusEnum.Reply);
        AddOnClickListener("Button_GetReward", OnButton_GetReward);




        //通用
        SetText("Text_Title", LanguageManager.TryGetContent(data.m_Name));
        // The cat portrait sprite name is built from the key, for example key "7" gives
        // "CLT_Greatness_7".
        SetImageSprite("Image_Cat", "CLT_Greatness_" + catKey);

        SetActive("Image_RewardBG", catState == CatStatusEnum.Reply);

        if (catState == CatStatusEnum.Request)
        {
            SetText("Text_content", LanguageManager.TryGetContent(data.m_Content));

            GetGameObject("Button_Option1").GetComponentInChildren<Text>().text = LanguageManager.TryGetContent(data.m_Option1);
            GetGameObject("Button_Option2").GetComponentInChildren<Text>().text = LanguageManager.TryGetContent(data.m_Option2);
        }
        else if (catState == CatStatusEnum.Reply)
        {
            // A selectOption of 1 picks the option 1 fields and any other value picks option 2.
            // The effect, amount and parameter are kept in fields because OnButton_GetReward
            // passes them on when it claims the reward.
            string content = requestData.selectOption == 1 ? data.m_Option1_Content : data.m_Option2_Content;
            SetText("Text_content", LanguageManager.TryGetContent(content));
            effectEnum = requestData.selectOption == 1 ? data.m_Option1_RewardEffect : data.m_Option2_RewardEffect;
            rewardNumber = requestData.selectOption == 1 ? data.m_Option1_RewardNumber : data.m_Option2_RewardNumber;
            rewardParameter = requestData.selectOption == 1 ? data.m_Option1_RewardParameter : data.m_Option2_RewardParameter;
            // Uses the icon of the first goods entry whose effect matches the reward. If none
            // matches, the reward icon keeps whatever sprite it already had.
            foreach (var item in DataGenerateManager<GoodsDataGenerate>.GetAllDataList())
            {
                if (item.m_Effect == effectEnum)
                {
                    SetImageSprite("Image_RewardIcon", item.m_Icon);
                    break;
                }
            }
            // The amount is shown as the raw string with a plus sign in front, for example "500"
            // becomes "+500".
            SetText("Text_RewardValue", "+" + rewardNumber);

        }
        else if (catState == CatStatusEnum.ReplyTimeOut)
        {
            SetText("Text_content", LanguageManager.TryGetContent(data.m_Timeout_Content));
        }

        // A normalized position of 1 is the top of a Unity ScrollRect, so long text always opens
        // at its start.
        GetScrollRect("Scroll View").verticalNormalizedPosition = 1;
    }

    public override void OnClose()
    {
        // Undoes the pause set in EnterAnim, so the game does not stay frozen however the window
        // is closed.
        Time.timeScale = 1;
    }

    void OnButton_Ok(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        // Clears the timeout first, so the data fetched on the next line reflects the new state.
        // The window opened a moment later shows that data, not this one's.
        CatPeopleManager.Instance.ResetCatRequestTimeOut(catKey, data.m_key);
        giantCatRequestUI.catState = CatStatusEnum.Unclick;
        GiantCatRequestUIData newGiantCatRequestUI = CatPeopleManager.Instance.GetGiantCatRequestUIData(catKey);

        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        // The replacement window opens after a short delay, once this one has been asked to close.
        Timer.DelayCallBack(0.05f, (objs) =>
        {
            ApplicationStatusManager.s_currentAppStatus.OpenUI<MissionWindow>().Init(newGiantCatRequestUI);
        });
    }


    void OnButton_GetReward(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        Time.timeScale = 1;
        // Passes the reward chosen in Init, so this handler depends on Init having run in the
        // Reply state.
        CatPeopleManager.Instance.CompleteRequst(catKey, effectEnum, rewardNumber, rewardParameter);
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    void OnButton_Option2(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        Time.timeScale = 1;
        // The value 2 records the second option. The Reply view later uses it to pick the option 2
        // texts and reward.
        CatPeopleManager.Instance.SelectCatAnswer(catKey, data.m_key, 2);
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    void OnButton_Option1(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        Time.timeScale = 1;
        CatPeopleManager.Instance.SelectCatAnswer(catKey, data.m_key, 1);
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    /// <summary>
    /// Hides the panels and resets the layout, then reveals the parts in steps: the scroll unrolls
    /// for 0.5 s, the cat and text fade in, and 0.2 s later the speech background fades in. The
    /// base animation only starts after all of this.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        yield return new WaitForEndOfFrame();
        // Pauses game time while the window is up. The waits below use real time so the sequence
        // still advances while the game is paused.
        Time.timeScale = 0;
        AudioPlayManager.PlaySFX2D("SFX_UI_Paper0");

        SetActive("Image_Cat", false);
        SetActive("Image_TalkBG", false);
        // Hidden even though Init may have shown it. It is shown again when the scroll finishes
        // unrolling.
        SetActive("Image_RewardBG", false);
        SetActive("Scroll View", false);
        SetActive("OK_State", false);


        // ExitAnim slides the root up to y 2500, so its position is reset here before each entry.
        m_uiRoot.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        GetRectTransform("Image_Scroll_Down").anchoredPosition = new Vector2(0, 230);

        GetRectTransform("Image_BG").sizeDelta = new Vector2(887, 100);
        AnimSystem.UguiSizeDelta(GetGameObject("Image_BG"), null, new Vector2(854, 900), 0.5f, 0, InterpType.OutCubic);
        // The bottom roller moves from y 230 to -566 while the background grows from 887x100 to
        // 854x900. The reward background and OK state fade in when the move ends.
        AnimSystem.UguiMove(GetGameObject("Image_Scroll_Down"), null, new Vector2(0, -566), 0.5f, 0, InterpType.OutCubic, true, RepeatType.Once, -1, (obj) =>
        {
            SetActive("Image_RewardBG", catState == CatStatusEnum.Reply);
            AnimSystem.UguiAlpha(GetGameObject("Image_RewardBG"), 0, 1, 0.2f, 0, InterpType.Default);
            SetActive("OK_State", true);
            AnimSystem.UguiAlpha(GetGameObject("OK_State"), 0, 1, 0.2f, 0, InterpType.Default);
        }, null);

        yield return new WaitForSecondsRealtime(0.5f);

        SetActive("Image_Cat", true);
        AnimSystem.UguiAlpha(GetGameObject("Image_Cat"), 0, 1, 0.3f, 0, InterpType.Default);

        SetActive("Scroll View", true);
        // The text area was inactive while its text was set, so its layout is rebuilt at once to
        // size the content before it fades in.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform("Content"));
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform("Text_content"));
        AnimSystem.UguiAlpha(GetGameObject("Scroll View"), 0, 1, 0.3f, 0, InterpType.Default);


        yield return new WaitForSecondsRealtime(0.2f);
        SetActive("Image_TalkBG", true);
        AnimSystem.UguiAlpha(GetGameObject("Image_TalkBG"), 0, 1, 0.2f, 0, InterpType.Default);


        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }    

    /// <summary>
    /// Plays the entry steps in reverse: the speech background fades out, then the scroll rolls
    /// back up to 887x100 and the whole root slides up to y 2500. The base exit animation starts
    /// after 0.5 s of real time.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AudioPlayManager.PlaySFX2D("SFX_UI_Paper0");
        AnimSystem.UguiAlpha(GetGameObject("Image_TalkBG"), 1, 0, 0.2f, 0, InterpType.Default);
        yield return new WaitForSecondsRealtime(0.2f);

        AnimSystem.UguiAlpha(GetGameObject("Image_Cat"), 1, 0, 0.3f, 0, InterpType.Default);
        AnimSystem.UguiAlpha(GetGameObject("Scroll View"), 1, 0, 0.3f, 0, InterpType.Default);

        AnimSystem.UguiSizeDelta(GetGameObject("Image_BG"), null, new Vector2(887, 100), 0.3f, 0, InterpType.OutCubic);
        AnimSystem.UguiMove(GetGameObject("Image_Scroll_Down"), null, new Vector2(0, 230), 0.3f, 0, InterpType.OutCubic, true, RepeatType.Once, -1, (obj) =>
        {
        }, null);

        AnimSystem.UguiMove(m_uiRoot, null, new Vector2(0, 2500), 0.55f, 0, InterpType.OutCubic);
        yield return new WaitForSecondsRealtime(0.5f);
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
}
