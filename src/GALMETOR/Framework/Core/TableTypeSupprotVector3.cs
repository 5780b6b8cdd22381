/*
 * Table type support for "Vector3": maps the name to UnityEngine.Vector3, reads text like "(1,
 * 2.5, 3)" as a vector and defaults to Vector3.zero; conversion to text stays with the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// 转换 Vector3 类型 
    /// </summary>
    class TableTypeSupprotVector3 : TableTypeSupportBase
    {
        public override List<string> TypeStringSupport
        {
            get
            {
                return new List<String> {"Vector3"};
            }
        }

        public override Type TableType
        {
            get
            {
                return typeof(Vector3);
            }
        }
        protected override string Object2String(object value)
        {
            return base.Object2String(value);
        }

        protected override object String2Object(string data)
        {
            // Removing both parentheses lets "(1, 2.5, 3)" split into "1", " 2.5" and " 3";
            // float.Parse accepts the leading spaces.
            data = data.Replace("(", "");
            data = data.Replace(")", "");
            string[] tempValue = data.Split(',');
            float[] value = new float[tempValue.Length];
            for (int i = 0; i < tempValue.Length; i++)
            {
                value[i] = float.Parse(tempValue[i]);
            }
            // Extra values are ignored; fewer than three throw IndexOutOfRangeException.
            return new Vector3(value[0], value[1], value[2]);
        }

        public override object GetTypeDefultValue()
        {
            return Vector3.zero;
        }
    }
}
