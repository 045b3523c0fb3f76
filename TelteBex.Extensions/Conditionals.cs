/*
 * Builds lists of filter predicates over an entity type, each paired with a boolean flag.
 * Conditionals<T> holds a mutable list. Its static starters create an instance, and the extension
 * methods in the static Conditionals class append to that same instance and return it. The
 * array-based With/WithRange overloads build the same items without a container. WithRange turns a
 * ValueRange over one selected value into up to two comparison predicates by putting the
 * selector's body inside new lambdas. QueryExtensions.Where consumes these lists, passing each
 * item's flag and predicate to a Where overload in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using TelteBex.Entity;

namespace TelteBex.Extensions
{
    /// <summary>
    /// One filter item: the predicate plus the flag that travels with it into
    /// QueryExtensions.Where; nothing here interprets the flag.
    /// </summary>
    public class ConditionalExpression<T> where T : class, new()
    {
        public bool Condition { get; set; }
        public Expression<Func<T, bool>> Expression { get; set; }
    }

    public class Conditionals<T> where T : class, new()
    {
        /// <summary>
        /// Returns a new instance on every access, so items added to one Empty never appear in
        /// another.
        /// </summary>
        public static Conditionals<T> Empty => new Conditionals<T>();

        /// <summary>
        /// The fluent extension methods mutate this list in place and return the same object, so a
        /// chain like And(a).And(b, flag) fills one list.
        /// </summary>
        public List<ConditionalExpression<T>> Value { get; set; } = new List<ConditionalExpression<T>>();

        public static Conditionals<T> And(Expression<Func<T, bool>> expression, bool condition = true)
        {
            // Starts a new container holding exactly one item; the flag defaults to true.
            return new Conditionals<T> { Value = new List<ConditionalExpression<T>> { new ConditionalExpression<T> { Condition = condition, Expression = expression } } };
        }

        public static Conditionals<T> AndObjectRange<TValue>(Expression<Func<T, TValue>> expression, ValueRange<TValue> objectRange)
            where TValue : struct
        {
            var conditionals = new Conditionals<T>();
            // A null range adds nothing here, so the result is an empty container rather than
            // null.
            conditionals.Value.AddRange(Extensions.Conditionals.WithRange(expression, objectRange));
            return conditionals;
        }

        public static ConditionalExpression<T> With(Expression<Func<T, bool>> expression, bool condition = true)
        {
            return Extensions.Conditionals.With(expression, condition);
        }

        public static ConditionalExpression<T>[] WithRange<TValue>(Expression<Func<T, TValue>> expression, ValueRange<TValue> objectRange)
            where TValue : struct
        {
            return Extensions.Conditionals.WithRange(expression, objectRange);
        }
    }

    public static class Conditionals
    {
        public static Conditionals<T> And<T>(this Conditionals<T> @this, Expression<Func<T, bool>> expression, bool condition = true) where T : class, new()
        {
            @this.Value.Add(new ConditionalExpression<T> { Condition = condition, Expression = expression });

            return @this;
        }

        public static Conditionals<T> AndObjectRange<T, TValue>(this Conditionals<T> @this, Expression<Func<T, TValue>> expression, ValueRange<TValue> objectRange)
            where T : class, new()
            where TValue : struct
        {
            @this.Value.AddRange(WithRange(expression, objectRange));

            return @this;
        }

        public static ConditionalExpression<T> With<T>(Expression<Func<T, bool>> expression, bool condition = true) where T : class, new()
        {
            return new ConditionalExpression<T> { Condition = condition, Expression = expression };
        }

        /// <summary>
        /// The upper bound is emitted first, then the lower. For example, Min=10 with IncludeMin
        /// and Max=20 without IncludeMax gives [x =&gt; sel(x) &lt; 20, x =&gt; sel(x) &gt;= 10].
        /// Every generated item has Condition true. A null range, or one with neither bound set,
        /// yields an empty array.
        /// </summary>
        public static ConditionalExpression<T>[] WithRange<T, TValue>(Expression<Func<T, TValue>> expression, ValueRange<TValue> objectRange)
            where T : class, new()
            where TValue : struct
        {
            if (objectRange == null)
            {
                return Array.Empty<ConditionalExpression<T>>();
            }

            var list = new List<ConditionalExpression<T>>();

            if (objectRange.Max.HasValue)
            {
                if (objectRange.IncludeMax)
                {
                    list.Add(
                        With(Expression.Lambda<Func<T, bool>>(
                            Expression.LessThanOrEqual(expression.Invoke(expression.Parameters[0]), Expression.Constant(objectRange.Max.Value, objectRange.Max.Value.GetType())),
                            expression.Parameters[0])));
                }
                else
                {
                    list.Add(
                        With(Expression.Lambda<Func<T, bool>>(
                            Expression.LessThan(expression.Invoke(expression.Parameters[0]), Expression.Constant(objectRange.Max.Value, objectRange.Max.Value.GetType())),
                            expression.Parameters[0])));
                }
            }

            if (objectRange.Min.HasValue)
            {
                if (objectRange.IncludeMin)
                {
                    list.Add(
                        With(Expression.Lambda<Func<T, bool>>(
                            Expression.GreaterThanOrEqual(expression.Invoke(expression.Parameters[0]), Expression.Constant(objectRange.Min.Value, objectRange.Min.Value.GetType())),
                            expression.Parameters[0])));
                }
                else
                {
                    list.Add(
                        With(Expression.Lambda<Func<T, bool>>(
                            Expression.GreaterThan(expression.Invoke(expression.Parameters[0]), Expression.Constant(objectRange.Min.Value, objectRange.Min.Value.GetType())),
                            expression.Parameters[0])));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Pairs an existing item with a new one, giving a two-element array that the array
        /// overloads below can keep extending.
        /// </summary>
        public static ConditionalExpression<T>[] With<T>(this ConditionalExpression<T> @this, Expression<Func<T, bool>> expression, bool condition = true) where T : class, new()
        {
            return new[] { @this, With(expression, condition) };
        }

        public static ConditionalExpression<T>[] With<T>(this ConditionalExpression<T>[] @this, Expression<Func<T, bool>> expression, bool condition = true)
            where T : class, new()
        {
            // Allocates a new array one longer and puts the new item last. For example, a 2-item
            // input gives 3 items, and the input array is left unchanged.
            var array = new ConditionalExpression<T>[@this.Length + 1];
            @this.CopyTo(array, 0);
            array[^1] = With(expression, condition);
            return array;
        }

        public static ConditionalExpression<T>[] WithRange<T, TValue>(this ConditionalExpression<T>[] @this, Expression<Func<T, TValue>> expression, ValueRange<TValue> objectRange)
            where T : class, new()
            where TValue : struct
        {
            if (objectRange == null)
            {
                // With a null range the same array instance is returned, not a copy.
                return @this;
            }

            var list = new List<ConditionalExpression<T>>();
            list.AddRange(@this);
            list.AddRange(WithRange(expression, objectRange));
            return list.ToArray();
        }
    }
}
