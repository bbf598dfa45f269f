using System;
using System.Linq;
using System.Reflection;

namespace Telvevio.Common.Reflection
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// The properties of target that source also has, by name and type.
        /// </summary>
        public static PropertyInfo[] GetSharedProperties(Type source, Type target)
        {
            return target.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(t => source.GetProperty(t.Name, BindingFlags.Public | BindingFlags.Instance) is PropertyInfo s
                            && s.PropertyType == t.PropertyType && s.CanRead)
                .ToArray();
        }

        /// <summary>
        /// Copies from source to target each of the properties that carries attributeType, setters
        /// of any visibility included. Returns how many were copied.
        /// </summary>
        public static int UpdateSharedProperties(object target, object source, PropertyInfo[] properties, Type attributeType)
        {
            int count = 0;
            foreach (var property in properties)
            {
                if (!property.IsDefined(attributeType, true))
                    continue;
                var setter = property.DeclaringType.GetProperty(property.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.GetSetMethod(true);
                if (setter == null)
                    continue;
                var value = source.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance).GetValue(source, null);
                setter.Invoke(target, new[] { value });
                count++;
            }
            return count;
        }
    }
}
