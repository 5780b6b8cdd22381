using System;
using System.Collections.Generic;
using System.Reflection;

public static class ReflectionUtils
{
    const BindingFlags c_allMethods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    /// <summary>
    /// Every subclass of parentType in the assembly that declares it.
    /// </summary>
    public static List<Type> GetChildTypes(Type parentType, bool isExcludeAbstract = false)
    {
        List<Type> list = new List<Type>();
        Type[] types = parentType.Assembly.GetTypes();
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i].IsSubclassOf(parentType) && !(isExcludeAbstract && types[i].IsAbstract))
            {
                list.Add(types[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Calls the method named methodName on instance (null for a static method); by-ref
    /// arguments are written back into paras.
    /// </summary>
    public static object InvokMethod(Type type, object instance, string methodName, ref object[] paras)
    {
        MethodInfo method = type.GetMethod(methodName, c_allMethods);
        if (method == null)
        {
            throw new Exception("ReflectionUtils.InvokMethod: " + type.Name + " has no method " + methodName);
        }
        return method.Invoke(instance, paras);
    }
}
