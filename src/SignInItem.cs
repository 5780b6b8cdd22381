/// <summary>
/// One day of the sign-in page: its reward, whether it is signed, today's mark, its badge, and a
/// make-up button for a past day that was missed while make-ups are left.
/// </summary>
public class SignInItem : UIBase
{
    /// <summary>
    /// True for a day before today that has not been signed, which is the only kind of day a
    /// make-up can fill.
    /// </summary>
    public bool isForget;
    private GameSignInItemData itemData;

    public void InitItem(GameSignInItemData l_itemData)
    {
        itemData = l_itemData;
        GameSignInData signInData = SignInManager.Instance.gameSignInData;
        // Example: with todaySignInIndex 3, an unsigned day of index 1 gives true, while day 3
        // itself gives false because the comparison is strict.
        isForget = itemData.index < signInData.todaySignInIndex && !itemData.hasRetroactive;

        // Listeners are cleared first so an item initialised again does not collect a second
        // Btn_Retroactive handler.
        RemoveAllListener();
        AddOnClickListener("Btn_Retroactive", Btn_Retroactive);

        // The index is zero-based, so index 0 is shown as day 1.
        SetText("txt_Day", LanguageManager.GetContentByKey("UI/SignInWindow/Day", itemData.index + 1));
        if (itemData.rewardData != null)
        {
            // Enum.Parse throws if rewardType is not the name of an EffectEnum member.
            EffectEnum effect = (EffectEnum)System.Enum.Parse(typeof(EffectEnum), itemData.rewardData.rewardType);
            SetImageSprite("Icon", EffectAddManager.GetEffectIcon(effect, itemData.rewardData.number.ToString(), itemData.rewardData.key));
            SetText("txt_Num", "x" + itemData.rewardData.number);
        }
        SetActive("Signed", itemData.hasRetroactive);
        SetActive("Today", itemData.index == signInData.todaySignInIndex);
        SignInLabelType label = itemData.extraItemData.signInLabelType;
        SetActive("Label", label != SignInLabelType.None);
        if (label != SignInLabelType.None)
        {
            SetText("Label", LanguageManager.GetContentByKey("UI/SignInWindow/Label_" + label));
        }
        // The make-up button shows only for a missed day while batchNowRetroactiveTimes is still
        // below batchTotalRetroactiveTimes.
        SetActive("Btn_Retroactive", isForget && signInData.batchNowRetroactiveTimes < signInData.batchTotalRetroactiveTimes);
    }

    private void Btn_Retroactive(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        SignInWindow.SetSignInIndex(itemData.index);
        SignInController.ConfirmSignIn(itemData.index, true);
    }
}
