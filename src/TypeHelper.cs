using System;
using System.Globalization;

/// <summary>
/// Converts loosely typed values (XML attribute strings, decoded server numbers, ASObject maps
/// and object arrays) to the type of the field they fill.
/// </summary>
public class TypeHelper
{
    /// <summary>
    /// Numbers and strings convert with the invariant culture ("1.5" is one and a half), an
    /// ASObject fills a new object of the type field by field, and an object array fills a new
    /// array or generic list element by element. A value that cannot convert throws.
    /// </summary>
    public static object ChangeType(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
        {
            return value;
        }

        if (value is ASObject)
        {
            object instance = Activator.CreateInstance(type);
            ObjectHelper.SetValue(instance, value);
            return instance;
        }

        if (value is object[])
        {
            object[] array = (object[])value;
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(ChangeType(array[i], elementType), i);
                }
                return result;
            }
            object list = Activator.CreateInstance(type);
            ObjectHelper.SetValue(list, value);
            return list;
        }

        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
