/*
 * Table type support for the type name "bool": reports System.Boolean as the matching .NET type
 * and false as its default.
 */
using System;
using System.Collections.Generic;

namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// bool 型变量转换
    /// </summary>
    public class TableTypeSupprotBool : TableTypeSupportBase
    {
        public override List<String> TypeStringSupport
        {
            get
            {
                // Built anew on every read, so changes a caller makes don't carry over to later
                // reads.
                return new List<String> { "bool" };
            }
        }

        public override Type TableType
        {
            get
            {
                return typeof(Boolean);
            }
        }

        public override object GetTypeDefultValue()
        {
            return false;
        }
    }
}
