/*
 * Collects field selector expressions typed Func<T, object>. The static With starts a new
 * instance, and the extension With appends to an existing one and returns it, so chained calls
 * share one list. Empty returns a new instance on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace TelteBex.Extensions
{
    public class Fields<T>
    {
        public static Fields<T> With(params Expression<Func<T, object>>[] expressions)
        {
            var fields = new Fields<T>();
            fields.Value.AddRange(expressions);
            return fields;
        }

        public static Fields<T> Empty => new Fields<T>();

        public List<Expression<Func<T, object>>> Value { get; set; } = new List<Expression<Func<T, object>>>();
    }

    public static class Fields
    {
        public static Fields<T> With<T>(this Fields<T> @this, params Expression<Func<T, object>>[] expressions)
        {
            @this.Value.AddRange(expressions);
            return @this;
        }
    }
}
