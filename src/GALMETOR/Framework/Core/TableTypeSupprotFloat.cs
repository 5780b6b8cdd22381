/*
 * Table type support for the name "float", mapped to System.Single with a default of 0.
 */
using System;
using System.Collections.Generic;

namespace GALMETOR.Framework.Core
{
    /// <summary>
    /// 浮点型转换
    /// </summary>
    class TableTypeSupprotFloat : TableTypeSupportBase
    {
        public override List<string> TypeStringSupport
        {
            get
            {
                return new List<string> { "float" };
            }
        }

        public override Type TableType
        {
            get
            {
                return typeof(float);
            }
        }

        public override object GetTypeDefultValue()
        {
            // The f suffix keeps the boxed default a float, not a double, so it matches TableType.
            return 0.0f;
        }
    }
}
