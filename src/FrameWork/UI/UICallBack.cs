public delegate void UICallBack(UIWindowBase UI, params object[] objs);
/// <summary>
/// Given to EnterAnim/ExitAnim; the base implementations call it once the animation is over.
/// </summary>
public delegate void UIAnimCallBack(UIWindowBase UIbase, UICallBack callBack, params object[] objs);
