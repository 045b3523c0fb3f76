/*
 * Rewrites and merges single-parameter lambda trees. ReplaceParameter runs a visitor that swaps
 * one parameter for another expression. Invoke uses it to inline a lambda's body against a new
 * argument. And/Or use Invoke to rebind the right lambda's body to the left lambda's parameter, so
 * the result is one lambda with one parameter rather than an InvocationExpression. Combine also
 * short-circuits null operands and constant true/false bodies.
 */
using System;
using System.Linq.Expressions;

namespace TelteBex.Extensions
{
    public static class ExpressionExtensions
    {
        public static Expression ReplaceParameter(this Expression source, ParameterExpression parameter, Expression value)
        {
            return new ParameterReplacer { Parameter = parameter, Value = value }.Visit(source);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            return Combine(left, right, ExpressionType.AndAlso);
        }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            return Combine(left, right, ExpressionType.OrElse);
        }

        private static Expression<Func<T, bool>> Combine<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right, ExpressionType type)
        {
            if (left is null)
                return right;
            if (right is null)
                return left;

            // combineResult is the value that decides the result alone: false for AndAlso, true
            // for OrElse. For example, And with left x => true returns right unchanged, while And
            // with left x => false returns left.
            bool combineResult = type != ExpressionType.AndAlso;

            if ((left.Body as ConstantExpression)?.Value is bool l)
            {
                if (l != combineResult)
                    return right;
                if (l == combineResult)
                    return left;
            }

            if ((right.Body as ConstantExpression)?.Value is bool r)
            {
                if (r != combineResult)
                    return left;
                if (r == combineResult)
                    return right;
            }

            // For example, x => x.A > 1 And y => y.B becomes x => x.A > 1 && x.B, using left's
            // parameter list.
            return Expression.Lambda<Func<T, bool>>(Expression.MakeBinary(type, left.Body, right.Invoke(left.Parameters[0])), left.Parameters);
        }

        public static Expression Invoke<T, TResult>(this Expression<Func<T, TResult>> source, Expression arg)
        {
            return source.Body.ReplaceParameter(source.Parameters[0], arg);
        }

        private sealed class ParameterReplacer : ExpressionVisitor
        {
            public ParameterExpression Parameter { get; set; }
            public Expression Value { get; set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // The match is by reference, so any other parameter, including those of nested
                // lambdas, is left as is.
                return node != Parameter ? node : Value;
            }
        }
    }
}
