/// <summary>
/// Shared delegate shapes: CallBack returns nothing, CallBackR returns R.
/// </summary>
public delegate void CallBack();
public delegate void CallBack<T>(T arg);
public delegate void CallBack<T, U>(T arg0, U arg1);
public delegate R CallBackR<R>();
public delegate R CallBackR<R, T>(T arg);
