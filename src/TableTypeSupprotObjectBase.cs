using System;
using System.Collections.Generic;

/// <summary>
/// Converter for a whole kind of types (arrays, enums), built on the base type converters.
/// </summary>
public abstract class TableTypeSupprotObjectBase
{
    protected Dictionary<Type, TableTypeSupportBase> baseTypeSupports;

    public TableTypeSupprotObjectBase(Dictionary<Type, TableTypeSupportBase> baseTypeSupports)
    {
        this.baseTypeSupports = baseTypeSupports;
    }

    public abstract List<string> TypeCategory { get; }

    public virtual bool IsArray { get { return false; } }

    public virtual bool IsEnum { get { return false; } }

    public virtual bool IsObject { get { return false; } }

    public abstract Type GetTableType(string dataType);

    public abstract object GetTypeDefultValue(Type type);

    public abstract object TableStringData2Value(Type type, string data);

    public abstract string ObjectValue2TableString(object value);
}
