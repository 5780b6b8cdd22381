/*
 * Table type support for the name "string", mapped to System.String with an empty default.
 */
using System;
using System.Collections.Generic;

namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// 字符串型
    /// </summary>
    public class TableTypeSupprotString : TableTypeSupportBase
    {
        public override List<String> TypeStringSupport
        {
            get
            {
                return new List<string> { "string" };
            }
        }

        public override Type TableType
        {
            get
            {
                return typeof(string);
            }
        }

        public override object GetTypeDefultValue()
        {
            // An empty string rather than null.
            return "";
        }
    }
}
