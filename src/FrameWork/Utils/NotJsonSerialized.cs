using System;

/// <summary>
/// Marks a field or property that JsonUtils leaves out of the JSON, both ways.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class NotJsonSerialized : Attribute
{
}
