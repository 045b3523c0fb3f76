/*
 * Holds two lists of member selectors, Includes and Excludes, built fluently. The static Include
 * or Exclude starts a new instance with one entry, and the extension methods append to the
 * existing lists and return the same instance, so chained calls fill one object. Empty returns a
 * new instance on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace TelteBex.Extensions
{
    public class QueryRanges<T>
    {
        public static QueryRanges<T> Include(Expression<Func<T, object>> include)
        {
            return new QueryRanges<T> { Includes = new List<Expression<Func<T, object>>> { include } };
        }
        public static QueryRanges<T> Exclude(Expression<Func<T, object>> exclude)
        {
            return new QueryRanges<T> { Excludes = new List<Expression<Func<T, object>>> { exclude } };
        }

        public static QueryRanges<T> Empty => new QueryRanges<T>();

        /// <summary>
        /// Both lists start empty rather than null, so appending needs no checks, and a static
        /// Include still leaves Excludes empty.
        /// </summary>
        public List<Expression<Func<T, object>>> Includes { get; set; } = new List<Expression<Func<T, object>>>();
        public List<Expression<Func<T, object>>> Excludes { get; set; } = new List<Expression<Func<T, object>>>();
    }

    public static class QueryRangeExtensions
    {
        public static QueryRanges<T> Include<T>(this QueryRanges<T> @this, Expression<Func<T, object>> include)
        {
            @this.Includes.Add(include);
            return @this;
        }

        public static QueryRanges<T> Exclude<T>(this QueryRanges<T> @this, Expression<Func<T, object>> exclude)
        {
            @this.Excludes.Add(exclude);
            return @this;
        }
    }
}
