/*
 * Maps .NET types to the table format's descriptors, a dataType string plus a typeCategory, and
 * back. It also builds default values and converts cell strings to values and back. The
 * constructor instantiates every subclass ReflectionUtils finds for the two support base classes.
 * Base supports are keyed by the exact type they handle, while object supports are kept in a list
 * and receive the base dictionary. Each public method tries an exact base-type match first, then
 * falls back on the type's shape (array, enum, class or non-primitive struct) and hands off to the
 * first object support with the fitting flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// All lookups below read the two collections that the constructor fills.
/// </summary>
public class TableTypeSupportController : Singleton<TableTypeSupportController>
{
    /// <summary>
    /// Keyed by each support's TableType, so lookups need an exact Type match; a subclass of a
    /// registered type does not hit this dictionary.
    /// </summary>
    Dictionary<Type, TableTypeSupportBase> baseTypeSupports = new Dictionary<Type, TableTypeSupportBase>();
    /// <summary>
    /// Searched in list order, so for each of IsArray, IsEnum and IsObject only the first support
    /// with that flag set is ever used.
    /// </summary>
    List<TableTypeSupprotObjectBase> objectTypeSupports = new List<TableTypeSupprotObjectBase>();
    public TableTypeSupportController()
    {
        // Base supports must be built first, because each object support below is constructed with
        // this dictionary.
        List<Type> list = ReflectionUtils.GetChildTypes(typeof(TableTypeSupportBase), true);
        foreach (Type item in list)
        {
            var inst = (TableTypeSupportBase)Activator.CreateInstance(item);
            // Dictionary.Add throws if two supports report the same TableType, so each handled
            // type needs exactly one base support.
            baseTypeSupports.Add(inst.TableType, inst);
        }

        list = ReflectionUtils.GetChildTypes(typeof(TableTypeSupprotObjectBase), true);
        foreach (Type item in list)
        {
            // Activator needs a constructor on each object support subclass that accepts this
            // dictionary as its single argument.
            var inst = (TableTypeSupprotObjectBase)Activator.CreateInstance(item, baseTypeSupports);
            objectTypeSupports.Add(inst);
        }
    }
    /// <summary>
    /// 通过typeCategory和dataType 返回 反射类型
    /// </summary>
    public Type GetTableType(TableTypeData typeData)
    {
        Debug.Log("GetTableType:" + typeData);

        string typeCategory=null;
        if (!string.IsNullOrEmpty(typeData.typeCategory))
        {
            // Only the category is lowercased, so registered category strings must be lowercase to
            // match; dataType is compared exactly as given, so "Int32" and "int32" are different
            // keys.
            typeCategory = typeData.typeCategory.ToLower();
        }
       

        if (!string.IsNullOrEmpty(typeCategory))
        {
            // Object supports are tried before base supports, and a category match alone is enough
            // here; the dataType string is passed on for the support to resolve.
            foreach (var t in objectTypeSupports)
            {
                if (t.TypeCategory.Contains(typeCategory))
                {
                    return t.GetTableType(typeData.dataType);
                }
            }
            //基础类型不只判断 类别，还需要判断类型字符串是否支持
            foreach (var t in baseTypeSupports.Values)
            {
                // A base support matches only if it lists both the category and the exact dataType
                // string.
                if (t.TypeCategory.Contains(typeCategory) && 
                    t.TypeStringSupport.Contains(typeData.dataType))
                {
                    return t.TableType;
                }
            }
        }
        else
        {
            //遍历所有，看看是否有和 类型字符串匹配的 如果有则返回类型
            //多用于自动转换数据时，自动查找类型
            foreach (var t in baseTypeSupports.Values)
            {
                // Without a category only base supports can match, so an enum, array or class
                // dataType with an empty category ends in the error and null.
                if (t.TypeStringSupport.Contains(typeData.dataType))
                {
                    return t.TableType;
                }
            }
        }
        // Unknown descriptors give callers null rather than an exception.
        Debug.LogError("不支持的类型typeCategory:"+typeData.typeCategory+" =>dataType:"+typeData.dataType);
        return null;
    }
    /// <summary>
    /// Works in the opposite direction from GetTableType: it derives the descriptor for a type from
    /// the first listed type string and the first listed category of the matching support.
    /// </summary>
    public TableTypeData GetTypeData(Type type,string tag)
    {
        string typeCategory=null;
        string dataType=null;

        if(type==null)
        {
            Debug.LogError("类型不能为null");
            return null;
        }
        //基础类型
        if(baseTypeSupports.ContainsKey(type))
        {
            // Index 0 serves as the written name when a support accepts several spellings.
            dataType=baseTypeSupports[type].TypeStringSupport[0];
            typeCategory=baseTypeSupports[type].TypeCategory[0];
        }
        //数组
        else if (type.IsArray)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsArray)
                {
                    Type elementType=type.GetElementType() ;
                    if(baseTypeSupports.ContainsKey(elementType))
                    {
                        string etype=baseTypeSupports[elementType].TypeStringSupport[0];
                        // If the base support for System.Int32 lists "int" first, "System.Int32[]"
                        // becomes "int[]".
                        dataType=type.FullName.Replace(elementType.FullName,etype);
                    }
                    else
                    {
                        // Arrays of enums, classes or unregistered arrays keep the CLR full name;
                        // a jagged int array stays "System.Int32[][]" because its element type
                        // System.Int32[] is not in the dictionary unless registered.
                        dataType = type.FullName;
                    }
                        
                    typeCategory = t.TypeCategory[0];
                    break;
                }
            }
        }
        //枚举
        else if (type.IsEnum)
        {
            dataType=type.FullName;
            foreach (var t in objectTypeSupports)
            {
                if(t.IsEnum)
                {
                    typeCategory = t.TypeCategory[0];
                    break;
                }
            }
        }
        //自定义的object类型
        else if (type.IsClass || (type.IsPrimitive == false && type.IsValueType))
        {
            dataType=type.FullName;
            foreach (var t in objectTypeSupports)
            {
                if(t.IsObject)
                {
                    typeCategory = t.TypeCategory[0];
                    break;
                }
            }
        }
        //类型不支持
        else
        {
            // Reached for null-free types such as interfaces, pointer types and primitives with no
            // base support.
            Debug.LogError("不支持的类型："+type.FullName);
            return null;
        }

        // typeCategory is still null here when no object support carries the needed flag; tag is
        // passed through unchanged.
        return new TableTypeData(dataType,typeCategory,tag); 
    }
    /// <summary>
    /// 是否支持 该类型
    /// </summary>
    public bool IsSupportType(Type type)
    {
        // Follows the same branch order as GetTypeData, but only the type's shape decides the
        // result; the strings computed along the way do not change it.
        string typeCategory=null;
        string dataType=null;

        if(type==null)
        {
            Debug.LogError("类型不能为null");
            return false;
        }
        //基础类型
        if(!baseTypeSupports.ContainsKey(type))
        {
            //数组
            if (type.IsArray)
            {
                foreach (var t in objectTypeSupports)
                {
                    if(t.IsArray)
                    {
                        Type elementType=type.GetElementType() ;
                        if(baseTypeSupports.ContainsKey(elementType))
                        {
                            string etype=baseTypeSupports[elementType].TypeStringSupport[0];
                            dataType=type.FullName.Replace(elementType.FullName,etype);
                        }
                        else
                        {
                            dataType = type.FullName;
                        }
                            
                        typeCategory = t.TypeCategory[0];
                        break;
                    }
                }
            }
            //枚举
            else if (type.IsEnum)
            {
                dataType=type.FullName;
                foreach (var t in objectTypeSupports)
                {
                    if(t.IsEnum)
                    {
                        typeCategory = t.TypeCategory[0];
                        break;
                    }
                }
            }
            //自定义的object类型
            else if (type.IsClass || (type.IsPrimitive == false && type.IsValueType))
            {
                dataType=type.FullName;
                foreach (var t in objectTypeSupports)
                {
                    if(t.IsObject)
                    {
                        typeCategory = t.TypeCategory[0];
                        break;
                    }
                }
            }
            else
            {
                // Returns false only for null and for types outside the base, array, enum, class
                // and non-primitive struct cases, which are exactly where GetTypeData returns
                // null.
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 通过类型返回默认值
    /// 用于初始化表
    /// </summary>
    public object GetDefultData(Type type)
    {
        // type must not be null, since Dictionary throws on a null key; the result stays null when
        // no branch applies, as for an interface type.
        object value = null;
        //基础类型
        if(baseTypeSupports.ContainsKey(type))
        {
            // Base supports take no Type argument because each handles a single type, whereas
            // object supports receive the concrete enum, array or class type to build.
            value=baseTypeSupports[type].GetTypeDefultValue();
        }
        //枚举
        else if (type.IsEnum)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsEnum)
                {
                    value=t.GetTypeDefultValue(type);
                    break;
                }
            }
        }
        //数组
        else if (type.IsArray)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsArray)
                {
                    value=t.GetTypeDefultValue(type);
                    break;
                }
            }
        }
        //自定义的object类型
        else if (type.IsClass || (type.IsPrimitive == false && type.IsValueType))
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsObject)
                {
                    value=t.GetTypeDefultValue(type);
                    break;
                }
            }
        }
        return value;
    }
    /// <summary>
    /// 表数据的字符串，转值类型
    /// </summary>
    public object TableStringData2Value(Type type, string data)
    {
        // Uses the same dispatch as GetDefultData and returns null when no support matches; parse
        // errors are not caught here and propagate from the support.
        object value = null;
        //基础类型
        if(baseTypeSupports.ContainsKey(type))
        {
            value=baseTypeSupports[type].TableStringData2Value(data);
        }
        //枚举
        else if (type.IsEnum)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsEnum)
                {
                    // The concrete type is passed so one enum support can parse values of any enum
                    // type, and likewise for arrays and objects.
                    value=t.TableStringData2Value(type,data);
                    break;
                }
            }
        }
        //数组
        else if (type.IsArray)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsArray)
                {
                    value=t.TableStringData2Value(type,data);
                    break;
                }
            }
        }
        //自定义的object类型
        else if (type.IsClass || (type.IsPrimitive == false && type.IsValueType))
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsObject)
                {
                    value=t.TableStringData2Value(type,data);
                    break;
                }
            }
        }
        return value;
    }
    /// <summary>
    /// 表数据值，转为字符串
    /// </summary>
    public string ObjectValue2TableString(object value)
    {
        // A null value is written as an empty cell.
        if(value==null)
        {
            return "";
        }
        // The runtime type chooses the support, so a boxed enum goes to the enum support, and a
        // class derived from a registered type goes to the object support.
        Type type=value.GetType();
        string back="";
        //基础类型
        if(baseTypeSupports.ContainsKey(type))
        {
            back=baseTypeSupports[type].ObjectValue2TableString(value);
        }
        //枚举
        else if (type.IsEnum)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsEnum)
                {
                    back=t.ObjectValue2TableString(value);
                    break;
                }
            }
        }
        //数组
        else if (type.IsArray)
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsArray)
                {
                    back=t.ObjectValue2TableString(value);
                    break;
                }
            }
        }
        //自定义的object类型
        else if (type.IsClass || (type.IsPrimitive == false && type.IsValueType))
        {
            foreach (var t in objectTypeSupports)
            {
                if(t.IsObject)
                {
                    back=t.ObjectValue2TableString(value);
                    break;
                }
            }
        }
        // Unmatched types also yield an empty string, so in the table they look the same as null.
        return back;
    }
}
