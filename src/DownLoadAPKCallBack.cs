/// <summary>
/// Callbacks that receive the results of an APK download and size query.
/// </summary>
public delegate void DownLoadAPKCallBack(DownLoadAPKResult result);

public delegate void GetAPKSizeCallBack(GetAPKSizeResult result);
