/*
 * Applies the filter and sort descriptions built by Conditionals and OrderBys to an IQueryable.
 * Each Where overload folds over its items and hands each item's flag and predicate to a
 * two-argument Where, so predicates compose in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteBex.Extensions;

namespace TelteBex.Extensions
{
    public static class QueryExtensions
    {
        public static string ToSortOrder(this string @this)
        {
            // Only the exact, case-sensitive string "Ascend" maps to "asc". Anything else,
            // including null or "ascend", gives "desc".
            return "Ascend".Equals(@this) ? "asc" : "desc";
        }

        public static IQueryable<T> Where<T>(this IQueryable<T> @this, params ConditionalExpression<T>[] expressions)
            where T : class, new()
        {
            foreach (var expression in expressions)
            {
                @this = @this.Where(expression.Condition, expression.Expression);
            }

            return @this;
        }

        public static IQueryable<T> Where<T>(this IQueryable<T> @this, List<ConditionalExpression<T>> expressions)
            where T : class, new()
        {
            foreach (var expression in expressions)
            {
                @this = @this.Where(expression.Condition, expression.Expression);
            }

            return @this;
        }

        public static IQueryable<T> Where<T>(this IQueryable<T> @this, Conditionals<T> conditionals)
            where T : class, new()
        {
            foreach (var expression in conditionals.Value)
            {
                @this = @this.Where(expression.Condition, expression.Expression);
            }

            return @this;
        }

        /// <summary>
        /// A null OrderBys or an empty list returns the query unchanged.
        /// </summary>
        public static IQueryable<T> OrderBy<T>(this IQueryable<T> @this, OrderBys<T> orderBys)
            where T : class, new()
        {
            if (orderBys is null)
            {
                return @this;
            }

            IOrderedQueryable<T> ordered = null;
            foreach ((var keySelector, bool descending) in orderBys.Value)
            {
                // The first pair starts the ordering with OrderBy/OrderByDescending, and later
                // pairs chain ThenBy/ThenByDescending on it. For example,
                // [(Name,false),(Age,true)] gives OrderBy(Name).ThenByDescending(Age).
                ordered = ordered == null
                    ? (descending ? @this.OrderByDescending(keySelector) : @this.OrderBy(keySelector))
                    : (descending ? ordered.ThenByDescending(keySelector) : ordered.ThenBy(keySelector));
                @this = ordered;
            }

            return @this;
        }

    }
}
