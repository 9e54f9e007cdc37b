using System;
using System.Collections.Generic;
using System.Reflection;

namespace WP.Plugins
{
    /// <summary>
    /// Reflection lookups used to fill objects from server data and XML tables and to call methods
    /// by name.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Finds an instance method, public or not, whose parameters take the given types; null
        /// types means no parameters. Returns null when none matches.
        /// </summary>
        public static MethodInfo GetMethod(Type type, string name, Type[] types = null)
        {
            if (types == null)
            {
                types = Type.EmptyTypes;
            }
            return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
        }

        /// <summary>
        /// The public instance field of that name, or null.
        /// </summary>
        public static FieldInfo GetField(Type type, string name)
        {
            return type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
        }

        /// <summary>
        /// The public instance fields in declaration order, so the first one is the first
        /// declared.
        /// </summary>
        public static IEnumerable<FieldInfo> GetFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        }

        /// <summary>
        /// The generic type argument at index: (List&lt;int&gt;, 0) gives int.
        /// </summary>
        public static Type GetGenericArgument(Type type, int index)
        {
            return type.GetGenericArguments()[index];
        }
    }
}
