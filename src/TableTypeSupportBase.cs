using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Converter between table text and one value type; TableTypeSupportController finds the
/// subclasses by reflection.
/// </summary>
public abstract class TableTypeSupportBase
{
    public abstract List<string> TypeStringSupport { get; }

    public abstract Type TableType { get; }

    public virtual List<string> TypeCategory
    {
        get
        {
            return new List<string> { "base" };
        }
    }

    public abstract object GetTypeDefultValue();

    protected virtual string Object2String(object value)
    {
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    protected virtual object String2Object(string data)
    {
        return Convert.ChangeType(data, TableType, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An empty cell gives the type's default value.
    /// </summary>
    public object TableStringData2Value(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return GetTypeDefultValue();
        }
        return String2Object(data);
    }

    public string ObjectValue2TableString(object value)
    {
        return Object2String(value);
    }
}
