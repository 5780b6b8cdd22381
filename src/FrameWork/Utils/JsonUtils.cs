/*
 * Converts objects to LitJson's JsonData tree and back by recursion. ToJson and FromJson wrap
 * ToJsonData and FromJsonData, which branch on the runtime type or the target type, from scalars
 * through dictionaries and lists to reflected members. GetMembers caches each type's member list
 * in a shared dictionary under a lock, so both directions see the same members. PlainValue turns a
 * node into a plain CLR value when the target is object, giving lists and string-keyed
 * dictionaries for containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using LitJson;

/// <summary>
/// JSON over LitJson's JsonData: public fields and public read-write properties (members marked
/// NotJsonSerialized are skipped), arrays, lists, dictionaries, nested classes, enums by name.
/// Members missing from the text keep the values the constructor gave them.
/// </summary>
public static class JsonUtils
{
    /// <summary>
    /// Per-type cache of serializable members, filled only by GetMembers and shared across threads;
    /// entries are never removed.
    /// </summary>
    static Dictionary<Type, List<MemberInfo>> s_members = new Dictionary<Type, List<MemberInfo>>();

    public static string ToJson(object obj)
    {
        JsonData data = ToJsonData(obj);
        // A null input gives a null tree, which is written as the literal text null.
        return data == null ? "null" : data.ToJson();
    }

    public static T FromJson<T>(string json)
    {
        return (T)FromJson(json, typeof(T));
    }

    public static object FromJson(string json, Type type)
    {
        // Wrapped in an array so that a bare number, string or null parses as well.
        return FromJsonData(JsonMapper.ToObject("[" + json + "]")[0], type);
    }

    public static JsonData ToJsonData(object value)
    {
        if (value == null)
        {
            return null;
        }
        Type type = value.GetType();
        // Strings are caught here before the IEnumerable branch, which would otherwise write them
        // as arrays of chars; enums go out by name through ToString, which FromJsonData reads back
        // with Enum.Parse.
        if (value is string || value is char || type.IsEnum)
        {
            return new JsonData(value.ToString());
        }
        if (value is bool)
        {
            return new JsonData((bool)value);
        }
        // Small integer types widen to int and the others to long; a ulong above long.MaxValue
        // makes Convert.ToInt64 throw OverflowException.
        if (value is int || value is short || value is byte || value is sbyte || value is ushort)
        {
            return new JsonData(Convert.ToInt32(value));
        }
        if (value is long || value is uint || value is ulong)
        {
            return new JsonData(Convert.ToInt64(value));
        }
        if (value is float)
        {
            // Through the shortest text, so 0.1f is written as 0.1.
            return new JsonData(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        }
        if (value is double || value is decimal)
        {
            return new JsonData(Convert.ToDouble(value));
        }
        if (value is DateTime)
        {
            // The round-trip format "o" keeps the DateTime Kind, which RoundtripKind restores when
            // the value is parsed back.
            return new JsonData(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
        }
        JsonData data = new JsonData();
        // Dictionaries are checked before IEnumerable because every IDictionary is also enumerable
        // and would otherwise come out as an array of entries; keys become invariant-culture
        // strings, e.g. int key 5 becomes "5".
        if (value is IDictionary)
        {
            data.SetJsonType(JsonType.Object);
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                data[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ToJsonData(entry.Value);
            }
            return data;
        }
        if (value is IEnumerable)
        {
            data.SetJsonType(JsonType.Array);
            foreach (object item in (IEnumerable)value)
            {
                data.Add(ToJsonData(item));
            }
            return data;
        }
        data.SetJsonType(JsonType.Object);
        foreach (MemberInfo member in GetMembers(type))
        {
            FieldInfo field = member as FieldInfo;
            data[member.Name] = ToJsonData(field != null ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value));
        }
        return data;
    }

    public static object FromJsonData(JsonData data, Type type)
    {
        Type nullable = Nullable.GetUnderlyingType(type);
        if (data == null)
        {
            // A null node gives default for non-nullable value types, e.g. 0 for int, and null for
            // reference and Nullable types.
            return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
        }
        if (nullable != null)
        {
            type = nullable;
        }
        if (type == typeof(object))
        {
            return PlainValue(data);
        }
        if (type == typeof(string))
        {
            // A non-string node read as a string gets its JSON text, e.g. 42 becomes "42".
            return data.IsString ? (string)data : data.ToJson();
        }
        if (type.IsEnum)
        {
            // Enums accept a name or a number; a number goes through PlainValue to long, so 2
            // becomes the member with value 2 even when no member is defined with it.
            return data.IsString ? Enum.Parse(type, (string)data) : Enum.ToObject(type, Convert.ToInt64(PlainValue(data)));
        }
        if (type == typeof(DateTime))
        {
            // A DateTime must arrive as a string node; any other kind of node makes the cast
            // throw.
            return DateTime.Parse((string)data, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            // Numbers are converted to the target width, e.g. JSON 3 read as an int becomes the
            // float 3; values outside the target's range throw OverflowException.
            return Convert.ChangeType(PlainValue(data), type, CultureInfo.InvariantCulture);
        }
        if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            Array array = Array.CreateInstance(elementType, data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                array.SetValue(FromJsonData(data[i], elementType), i);
            }
            return array;
        }
        // Types without a parameterless constructor are made without running any constructor, so
        // their fields start at zero or null, not at constructor defaults.
        object obj = type.GetConstructor(Type.EmptyTypes) != null || type.IsValueType
            ? Activator.CreateInstance(type)
            : RuntimeHelpers.GetUninitializedObject(type);
        if (obj is IDictionary)
        {
            // Assumes a generic dictionary: each string key is parsed to args[0] through
            // FromJsonData, e.g. "5" goes through Convert.ChangeType to int 5.
            Type[] args = type.GetGenericArguments();
            IDictionary dictionary = (IDictionary)obj;
            foreach (string key in data.Keys)
            {
                dictionary[FromJsonData(new JsonData(key), args[0])] = FromJsonData(data[key], args[1]);
            }
            return obj;
        }
        if (obj is IList)
        {
            // The element type is the first generic argument, and parsed items are appended after
            // anything the constructor already put in the list.
            Type elementType = type.GetGenericArguments()[0];
            for (int i = 0; i < data.Count; i++)
            {
                ((IList)obj).Add(FromJsonData(data[i], elementType));
            }
            return obj;
        }
        foreach (MemberInfo member in GetMembers(type))
        {
            if (!data.ContainsKey(member.Name))
            {
                continue;
            }
            // For a struct, obj is a box and SetValue changes that box, which is what gets
            // returned.
            FieldInfo field = member as FieldInfo;
            if (field != null)
            {
                field.SetValue(obj, FromJsonData(data[member.Name], field.FieldType));
            }
            else
            {
                PropertyInfo property = (PropertyInfo)member;
                property.SetValue(obj, FromJsonData(data[member.Name], property.PropertyType));
            }
        }
        return obj;
    }

    /// <summary>
    /// Tests int before long so small numbers stay int; arrays become List&lt;object&gt;, and any
    /// other node falls to Dictionary&lt;string, object&gt;.
    /// </summary>
    static object PlainValue(JsonData data)
    {
        if (data.IsString) return (string)data;
        if (data.IsBoolean) return (bool)data;
        if (data.IsInt) return (int)data;
        if (data.IsLong) return (long)data;
        if (data.IsDouble) return (double)data;
        if (data.IsArray) return FromJsonData(data, typeof(List<object>));
        return FromJsonData(data, typeof(Dictionary<string, object>));
    }

    static List<MemberInfo> GetMembers(Type type)
    {
        List<MemberInfo> members;
        // The cache is read under the lock and built outside it; two threads that miss at once
        // both build, and the later store replaces an equal list.
        lock (s_members)
        {
            if (s_members.TryGetValue(type, out members))
            {
                return members;
            }
        }
        members = new List<MemberInfo>();
        // Fields are gathered before properties, so every field key is written before any property
        // key.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!field.IsDefined(typeof(NotJsonSerialized), true))
            {
                members.Add(field);
            }
        }
        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // A property needs both a public getter and a public setter and no index parameters,
            // which leaves out read-only properties and indexers.
            if (property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0
                && !property.IsDefined(typeof(NotJsonSerialized), true))
            {
                members.Add(property);
            }
        }
        lock (s_members)
        {
            s_members[type] = members;
        }
        return members;
    }
}
