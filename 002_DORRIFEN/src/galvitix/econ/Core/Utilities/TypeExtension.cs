namespace galvitix.econ.Core.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public static class TypeExtension
    {
        /// <summary>
        /// The values of the type's public constants of type T (for example the GUIDs of a GUID
        /// list class).
        /// </summary>
        public static List<T> GetAllPublicConstantValues<T>(this Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(f => f.IsLiteral && !f.IsInitOnly && f.FieldType == typeof(T))
                .Select(f => (T)f.GetRawConstantValue())
                .ToList();
        }
    }
}
