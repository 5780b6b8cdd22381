using System;

/// <summary>
/// Editor marker: the module inspector skips this member.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class NoShowInEditor : Attribute
{
}
