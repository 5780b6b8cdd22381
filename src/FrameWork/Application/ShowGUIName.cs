using System;

/// <summary>
/// Editor marker: the module inspector shows the field under this name, with its choices taken
/// from the static method optionsMethodName.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ShowGUIName : Attribute
{
    public string name;
    public string description;
    public string optionsMethodName;

    public ShowGUIName(string name, string description = "", string optionsMethodName = null)
    {
        this.name = name;
        this.description = description;
        this.optionsMethodName = optionsMethodName;
    }
}
