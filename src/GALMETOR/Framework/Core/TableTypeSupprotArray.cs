/*
 * Converts table cells that hold arrays of a base type. The element type is resolved against the
 * registered base-type handlers, then the cell text is split or joined, with each part handed to
 * the handler keyed by that element type.
 */
using System;
using System.Collections.Generic;

namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// Arrays of a base type, e.g. "int[]"; the table text separates the elements with '|'.
    /// </summary>
    public class TableTypeSupprotArray : TableTypeSupprotObjectBase
    {
        private const char c_separator = '|';

        public TableTypeSupprotArray(Dictionary<Type, TableTypeSupportBase> baseTypeSupports) : base(baseTypeSupports)
        {
        }

        public override List<string> TypeCategory
        {
            get
            {
                return new List<string> { "array" };
            }
        }

        public override bool IsArray { get { return true; } }

        public override Type GetTableType(string dataType)
        {
            // Every "[]" is stripped, so "int[]" looks up "int", and "int[][]" also maps to int[];
            // the first handler whose type strings contain the name gives the element type, and no
            // match returns null.
            string elementType = dataType.Replace("[]", "");
            foreach (var support in baseTypeSupports.Values)
            {
                if (support.TypeStringSupport.Contains(elementType))
                {
                    return support.TableType.MakeArrayType();
                }
            }
            return null;
        }

        public override object GetTypeDefultValue(Type type)
        {
            // The default is an empty array, not null.
            return Array.CreateInstance(type.GetElementType(), 0);
        }

        public override object TableStringData2Value(Type type, string data)
        {
            Type elementType = type.GetElementType();
            // Without this check, splitting "" would give one empty element.
            if (string.IsNullOrEmpty(data))
            {
                return Array.CreateInstance(elementType, 0);
            }
            // E.g. "1|2|3" gives three parts, each parsed by the element type's handler; if no
            // handler is registered for that type, the dictionary lookup throws
            // KeyNotFoundException.
            string[] parts = data.Split(c_separator);
            Array array = Array.CreateInstance(elementType, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(baseTypeSupports[elementType].TableStringData2Value(parts[i]), i);
            }
            return array;
        }

        public override string ObjectValue2TableString(object value)
        {
            Array array = (Array)value;
            TableTypeSupportBase support = baseTypeSupports[value.GetType().GetElementType()];
            string[] parts = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                parts[i] = support.ObjectValue2TableString(array.GetValue(i));
            }
            // Parts are joined with the same separator, so a round trip holds only while no
            // element's text contains '|'.
            return string.Join(c_separator.ToString(), parts);
        }
    }
}
