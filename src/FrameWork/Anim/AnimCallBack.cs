/// <summary>
/// Completion callback receiving the tween's parameters, and per-frame float receiver.
/// </summary>
public delegate void AnimCallBack(params object[] arg);
public delegate void AnimCustomMethodFloat(float value);
