/*
 * Copies public property values between objects by matching property names through reflection.
 * CopyPropertiesFrom fills an existing target and returns it, while ConvertTo builds a new
 * instance of the given type and fills it the same way. The generic ConvertTo overloads cast that
 * result and can run a follow-up action on it.
 */
using System;
using System.Reflection;

namespace Zalranix.Watchflix.Shared.Models.Helpers
{
    public static class MappingExtensions
    {
        public static T CopyPropertiesFrom<T>(this T to, object from, bool ignoreNulls = false, Action<T> doAfter = null)
        {
            foreach (var p in typeof(T).GetProperties())
            {
                try
                {
                    // A source without a same-named property yields null, which overwrites the
                    // target value unless ignoreNulls is set.
                    var value = from.GetType().GetProperty(p.Name)?.GetValue(from);
                    if (ignoreNulls && value == null) continue;
                    p.SetValue(to, value);
                }
                catch (Exception e)
                {
                    // A failure such as a type mismatch or read-only property is written to the
                    // console, and the loop moves on.
                    Console.WriteLine(e);
                }
            }

            doAfter?.Invoke(to);

            return to;
        }

        public static T ConvertTo<T>(this object data) => (T)data.ConvertTo(typeof(T));

        public static T ConvertTo<T>(this object data, Action<T> action)
        {
            var to = data.ConvertTo<T>();
            action?.Invoke(to);

            return to;
        }

        public static object ConvertTo(this object data, Type type)
        {
            // The target type needs a public parameterless constructor.
            var to = Activator.CreateInstance(type);
            foreach (var p in type.GetProperties())
            {
                try
                {
                    p.SetValue(to, data.GetType().GetProperty(p.Name)?.GetValue(data));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            return to;
        }
    }
}
