// Stand-in for the remote console plug-in's attribute: describes a parameter of a RemoteInvoking method.
using System;

namespace UnityRemoteConsole
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ParamsDescription : Attribute
    {
        public string paramName;
        public string paramsDescriptionName;
        public string getDefaultValueMethodName;
    }
}
