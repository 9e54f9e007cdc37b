/*
 * Converts loosely typed data, either a string-keyed ASObject or an object[] array, into typed
 * objects by reflection, and reads or writes single fields by name. Get<T> builds a fresh T and
 * hands it to SetValue, which copies matching keys into fields or refills a list, converting each
 * value through TypeHelper.ChangeType. Failures are logged through Logger and skipped rather than
 * thrown, so a result may be only partly filled. The private members lay out nested values as
 * indented text with one entry per line.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using _CRC32 = System.IO.Hashing.Crc32;
using _Helper = WP.Plugins.Helper;

public static class ObjectHelper
{
    /// <summary>
    /// T needs a public parameterless constructor for Activator.CreateInstance. Unsupported input
    /// yields that fresh, unfilled instance after a log line.
    /// </summary>
    public static T Get<T>(this object value)
    {
        Type type = typeof(T);
        object obj = Activator.CreateInstance(type);
        SetValue(obj, value);
        return (T)obj;
    }

    /// <summary>
    /// Accepts only an ASObject or an object[]. Anything else, including null, is logged and leaves
    /// instance unchanged.
    /// </summary>
    public static void SetValue(object instance, object value)
    {
        if (!(value is ASObject) && !(value is object[]))
        {
            Logger.Log("Do not support data format!!");
            return;
        }

        if (value is ASObject)
        {
            Type type = instance.GetType();
            ASObject asObj = value as ASObject;
            // Each key is matched to a field through _Helper.GetField. A key with no field, or a
            // value that fails conversion, is logged, and the remaining keys are still applied.
            foreach (KeyValuePair<string, object> pair in asObj)
            {
                FieldInfo field = _Helper.GetField(type, pair.Key);
                try
                {
                    if (field != null)
                    {
                        object tmpObject = TypeHelper.ChangeType(pair.Value, field.FieldType);
                        field.SetValue(instance, tmpObject);
                    }
                    else
                    {
                        Logger.Log(type.FullName + "." + pair.Key + " set value failed.");
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message + "\n" + type.FullName + "." + pair.Key + " set value failed.");
                }
            }
        }
        else if (value is object[])
        {
            // The array path expects instance to be an IList whose first generic argument gives
            // the element type to convert to.
            Type listType = instance.GetType();
            Type type = _Helper.GetGenericArgument(listType, 0);
            IList list = instance as IList;
            object[] arrayValue = value as object[];
            // Existing items are removed first, so the list ends up holding only converted array
            // elements. An element that fails conversion is logged and dropped, so a 5-element
            // array with one bad entry leaves 4 items.
            list.Clear();
            for (int i = 0; i < arrayValue.Length; i++)
            {
                try
                {
                    object tmpObject = TypeHelper.ChangeType(arrayValue[i], type);
                    list.Add(tmpObject);
                }
                catch
                {
                    Logger.Log(type.FullName + " set value failed!!");
                }
            }
        }
    }

    /// <summary>
    /// Writes value as it is, with no conversion. A missing field or a type mismatch is caught and
    /// logged instead of thrown.
    /// </summary>
    public static void SetValue(object instance, string fieldName, object value)
    {
        Type type = instance.GetType();
        FieldInfo field = _Helper.GetField(type, fieldName);
        try
        {
            field.SetValue(instance, value);
        }
        catch
        {
            Logger.Log(fieldName + " set value failed!!");
        }
    }

    /// <summary>
    /// Adds value to the field's current value, and both must be boxed ints: a field at 7 with
    /// value 3 becomes 10. Any other type, or a missing field, is logged and the field keeps its
    /// value.
    /// </summary>
    public static void ChangeValue(object instance, string fieldName, object value)
    {
        Type type = instance.GetType();
        FieldInfo field = _Helper.GetField(type, fieldName);
        try
        {
            object oldValue = field.GetValue(instance);
            int newValue = (int)oldValue + (int)value;
            field.SetValue(instance, newValue);
        }
        catch
        {
            Logger.Log(fieldName + " change value failed!!");
        }
    }

    /// <summary>
    /// Returns null both when the field holds null and when the lookup or read fails, so callers
    /// cannot tell the two apart.
    /// </summary>
    public static object GetValue(object instance, string fieldName)
    {
        Type type = instance.GetType();
        FieldInfo field = _Helper.GetField(type, fieldName);
        object value = null;
        try
        {
            value = field.GetValue(instance);
        }
        catch
        {
            Logger.Log(fieldName + " get value failed!!");
        }

        return value;
    }

    /// <summary>
    /// Gives four spaces per depth level; a depth of 0 or less gives an empty string.
    /// </summary>
    private static string GetIndent(int depth)
    {
        string indent = string.Empty;
        for (int i = 0; i < depth; i++)
        {
            indent += "    ";
        }
        return indent;
    }

    private static string GetPropertyName(string name, bool isInsideCollection)
    {
        if (name == string.Empty)
        {
            return string.Empty;
        }

        if (isInsideCollection)
        {
            return "/*" + name + "*/: ";
        }

        return name + ": ";
    }

    /// <summary>
    /// Entries sit at depth indentation and the closing brace one level less, so callers pass the
    /// depth of the contents.
    /// </summary>
    private static string GetString(ASObject asObj, int depth)
    {
        string str = "{\n";
        foreach (KeyValuePair<string, object> pair in asObj)
        {
            str += GetIndent(depth);
            str += GetPropertyName(pair.Key, false);
            str += GetString(pair.Value, depth) + "\n";
        }
        str += GetIndent(depth - 1) + "}";
        return str;
    }

    /// <summary>
    /// The three array overloads share one layout: an index label for each element and the closing
    /// bracket at depth minus one.
    /// </summary>
    private static string GetString(int[] element, int depth)
    {
        string str = "[\n";
        for (int i = 0; i < element.Length; i++)
        {
            str += GetIndent(depth);
            str += GetPropertyName(i.ToString(), true);
            str += GetString((object)element[i], depth) + "\n";
        }
        str += GetIndent(depth - 1) + "]";
        return str;
    }

    private static string GetString(object[] element, int depth)
    {
        string str = "[\n";
        for (int i = 0; i < element.Length; i++)
        {
            str += GetIndent(depth);
            str += GetPropertyName(i.ToString(), true);
            str += GetString(element[i], depth) + "\n";
        }
        str += GetIndent(depth - 1) + "]";
        return str;
    }

    private static string GetString(string[] element, int depth)
    {
        string str = "[\n";
        for (int i = 0; i < element.Length; i++)
        {
            str += GetIndent(depth);
            str += GetPropertyName(i.ToString(), true);
            str += GetString((object)element[i], depth) + "\n";
        }
        str += GetIndent(depth - 1) + "]";
        return str;
    }

    /// <summary>
    /// Lists every field that _Helper.GetFields returns for type, each labelled by its field name.
    /// </summary>
    private static string GetString(object element, Type type, int depth)
    {
        string str = "{\n";
        IEnumerable<FieldInfo> fs = _Helper.GetFields(type);
        foreach (FieldInfo f in fs)
        {
            str += GetIndent(depth);
            str += GetPropertyName(f.Name, false);
            str += GetString(f.GetValue(element), depth) + "\n";
        }
        str += GetIndent(depth - 1) + "}";
        return str;
    }

    public static string GetString(object element, int depth = 0)
    {
        return string.Empty;
    }
}
