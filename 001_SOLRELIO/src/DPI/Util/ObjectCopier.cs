/*
 * Deep copy of an object graph, as SmartParserSection needs for an <insert> of a template: every
 * object reachable through the fields is copied once (shared references and cycles stay shared in
 * the copy), strings, types and other immutable values are kept, fields marked [NonSerialized]
 * start empty in the copy, and event subscriptions are not carried over. The copy is made field by
 * field through reflection, without running constructors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DPI.Util
{
    public static class ObjectCopier
    {
        /// <summary>
        /// Returns a deep copy of source; null gives the default of T.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }
            return (T)Copy(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static bool IsKeptAsIs(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                || typeof(MemberInfo).IsAssignableFrom(type) || typeof(Assembly).IsAssignableFrom(type);
        }

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null)
            {
                return null;
            }
            Type type = source.GetType();
            if (IsKeptAsIs(type))
            {
                return source;
            }
            if (source is Delegate)
            {
                return null;
            }

            object copy;
            if (!type.IsValueType && copies.TryGetValue(source, out copy))
            {
                return copy;
            }

            if (type.IsArray)
            {
                Array sourceArray = (Array)source;
                Array arrayCopy = (Array)sourceArray.Clone();
                copies[source] = arrayCopy;
                if (!IsKeptAsIs(type.GetElementType()))
                {
                    for (int i = 0; i < sourceArray.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(sourceArray.GetValue(i), copies), i);
                    }
                }
                return arrayCopy;
            }

            copy = RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType)
            {
                copies[source] = copy;
            }
            for (Type current = type; current != null; current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized)
                    {
                        continue;
                    }
                    field.SetValue(copy, Copy(field.GetValue(source), copies));
                }
            }
            return copy;
        }
    }
}
