/*
 * Marker attribute for fields; it carries no data and declares no behavior.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ResourcesFieldAttribute : Attribute
{
    public ResourcesFieldAttribute()
    {
    }
}
