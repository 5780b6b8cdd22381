using System;

/// <summary>
/// A module with a higher index initialises earlier (AppModuleBase.SortList).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class ModuleInitIndexAttribute : Attribute
{
    public int Index { get; private set; }

    public ModuleInitIndexAttribute(int index)
    {
        Index = index;
    }
}
