public class GameSignInItemData : SignInItemData
{
    //额外数据
    public SignInItemExtraData extraItemData = new SignInItemExtraData();

    public GameSignInItemData()
    {

    }

    public GameSignInItemData(SignInItemData itemData)
    {
        index = itemData.index;
        hasRetroactive = itemData.hasRetroactive;
        rewardData = itemData.rewardData;
        // The extra fields come from the base item's stored object under this exact key, so
        // renaming SignInItemExtraData or the key string stops them from loading; without it the
        // defaults stay.
        extraItemData = itemData.GetExtraObjectData<SignInItemExtraData>("SignInItemExtraData") ?? extraItemData;
    }
}

public class SignInItemExtraData
{
    //显示的标记类型
    public SignInLabelType signInLabelType;
    //钻石翻倍奖励
    public int double_num = 1;
    public int diamond_doubleReward;
}
