using System;

/// <summary>
/// On a window class: with true, a closed window is kept hidden and reused by the next opening
/// instead of being destroyed (UIManager).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PoolMemberAttribute : Attribute
{
    public bool IsPool { get; private set; }

    public PoolMemberAttribute(bool isPool)
    {
        IsPool = isPool;
    }
}
