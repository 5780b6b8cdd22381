// Stand-in for the remote console plug-in's attribute: marks a static method the console can invoke.
using System;

namespace UnityRemoteConsole
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RemoteInvoking : Attribute
    {
        public string name;
        public string methodType;
    }
}
