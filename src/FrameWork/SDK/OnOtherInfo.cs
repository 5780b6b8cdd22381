using System.Collections.Generic;

/// <summary>
/// An SDK answer routed by name to the listeners of AddOtherCallBackListener.
/// </summary>
public class OnOtherInfo
{
    public string functionName;
    public Dictionary<string, string> data;
}
