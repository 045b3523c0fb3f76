/*
 * Holds an ordered list of (key selector, descending) pairs. The static With starts a list, and
 * the extension With appends and returns the same instance. QueryExtensions.OrderBy applies the
 * first pair as the primary sort and the rest as ThenBy keys, so the order of With calls sets sort
 * priority.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace TelteBex.Extensions
{
    public class OrderBys<T>
    {
        public static OrderBys<T> With(Expression<Func<T, object>> keySelector, bool descending)
        {
            return new OrderBys<T> { Value = new List<(Expression<Func<T, object>> KeySelector, bool Descending)> { (keySelector, descending) } };
        }

        public static OrderBys<T> Empty => new OrderBys<T>();

        public List<(Expression<Func<T, object>> KeySelector, bool Descending)> Value { get; set; } = new List<(Expression<Func<T, object>> KeySelector, bool Descending)>();
    }

    public static class OrderBysExtensions
    {
        public static OrderBys<T> With<T>(this OrderBys<T> @this, Expression<Func<T, object>> keySelector, bool descending)
        {
            @this.Value.Add((keySelector, descending));
            return @this;
        }
    }
}
