/// <summary>
/// Badge shown on a sign-in day (SignInItemExtraData.signInLabelType).
/// </summary>
public enum SignInLabelType
{
    None,
    Hot
}
