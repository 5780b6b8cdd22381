/*
 * Table type support for "Vector2": maps the name to UnityEngine.Vector2, parses text like "(1.5,
 * 2)" into a vector and defaults to Vector2.zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// 转换 Vector2 类型 
    /// </summary>
    class TableTypeSupprotVector2 : TableTypeSupportBase
    {
        public override List<string> TypeStringSupport
        {
            get
            {
                return new List<String> {"Vector2"};
            }
        }

        public override Type TableType
        {
            get
            {
                return typeof(Vector2);
            }
        }

        protected override string Object2String(object value)
        {
            return base.Object2String(value);
        }

        protected override object String2Object(string data)
        {
            // Parentheses are stripped first, so "(1.5, 2)" becomes "1.5, 2" before splitting on
            // commas.
            data = data.Replace("(", "");
            data = data.Replace(")", "");
            string[] tempValue = data.Split(',');
            float[] value = new float[tempValue.Length];
            for (int i = 0; i < tempValue.Length; i++)
            {
                // float.Parse follows the current culture and throws on a non-numeric part.
                value[i] = float.Parse(tempValue[i]);
            }
            // Only the first two values are used; fewer than two throws IndexOutOfRangeException.
            return new Vector2(value[0], value[1]);
        }

        public override object GetTypeDefultValue()
        {
            return Vector2.zero;
        }
    }
}
