/*
 * GetSubInterfaces scans every type in an assembly for interfaces assignable to the given type,
 * excluding the type itself. GetAttribute reads one attribute, searching inherited ones too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace TelteBex.Extensions
{
    public static class ReflectExtensions
    {
        public static List<Type> GetSubInterfaces(this Assembly @this, Type type)
        {
            return @this.GetTypes().Where(s => s.IsInterface && s.IsAssignableTo(type) && !s.Equals(type)).ToList();
        }

        public static TAttribute GetAttribute<TAttribute>(this Type type)
            where TAttribute : Attribute
        {
            return type.GetCustomAttribute<TAttribute>(true);
        }
    }
}
