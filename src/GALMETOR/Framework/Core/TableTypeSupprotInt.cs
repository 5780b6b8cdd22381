/*
 * Table type support for the name "int", mapped to System.Int32 with a default of 0.
 */
using System;
using System.Collections.Generic;

namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// int 型变量转换
    /// </summary>
    public class TableTypeSupprotInt : TableTypeSupportBase
    {
        public override List<String> TypeStringSupport
        {
            get
            {
                return new List<String> { "int" };
            }
        }

        public override Type TableType
        {
            get
            {
                return typeof(int);
            }
        }

        public override object GetTypeDefultValue()
        {
            // Boxed as an int, the same type TableType reports.
            return 0;
        }
    }

}
