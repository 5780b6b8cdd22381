/*
 * Converts table cells that hold enums. The type string is resolved to an enum type, and values
 * are read and written by member name. Empty cells fall back to the first value Enum.GetValues
 * returns, which is ordered by value.
 */
using System;
using System.Collections.Generic;

namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// Enums, written in the table by member name; the type string is the enum's full name.
    /// </summary>
    public class TableTypeSupprotEnum : TableTypeSupprotObjectBase
    {
        public TableTypeSupprotEnum(Dictionary<Type, TableTypeSupportBase> baseTypeSupports) : base(baseTypeSupports)
        {
        }

        public override List<string> TypeCategory
        {
            get
            {
                return new List<string> { "enum" };
            }
        }

        public override bool IsEnum { get { return true; } }

        public override Type GetTableType(string dataType)
        {
            // Looks in this handler's own assembly first, then Type.GetType, which searches only
            // the calling assembly and mscorlib when the name is not assembly-qualified; unknown
            // names and non-enum types give null.
            Type type = GetType().Assembly.GetType(dataType);
            if (type == null)
            {
                type = Type.GetType(dataType);
            }
            return type != null && type.IsEnum ? type : null;
        }

        public override object GetTypeDefultValue(Type type)
        {
            // An enum with no members makes GetValue(0) throw IndexOutOfRangeException.
            return Enum.GetValues(type).GetValue(0);
        }

        public override object TableStringData2Value(Type type, string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return GetTypeDefultValue(type);
            }
            // Parsing is case-sensitive, and a name the enum lacks throws ArgumentException.
            return Enum.Parse(type, data);
        }

        public override string ObjectValue2TableString(object value)
        {
            return value.ToString();
        }
    }
}
