// Stand-in for Furion (not served here): friendly exceptions and the System.Linq Where(condition, predicate).
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Furion.FriendlyException
{
    /// <summary>
    /// 友好异常：Code 为错误码（枚举名），Message 为其 [Description] 按参数格式化
    /// </summary>
    public class AppFriendlyException : Exception
    {
        public AppFriendlyException(string message, object errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public object ErrorCode { get; }
    }

    public static class Oops
    {
        public static AppFriendlyException Oh(object codeOrMessage, params object[] args)
        {
            if (codeOrMessage is Enum code)
            {
                var field = code.GetType().GetField(code.ToString());
                var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false) is DescriptionAttribute[] { Length: > 0 } attributes
                    ? attributes[0].Description
                    : code.ToString();
                return new AppFriendlyException(args.Length > 0 ? string.Format(description, args) : description, code.ToString());
            }

            var message = codeOrMessage?.ToString() ?? string.Empty;
            return new AppFriendlyException(args.Length > 0 ? string.Format(message, args) : message, null);
        }
    }
}

namespace System.Linq
{
    public static class FurionQueryableExtensions
    {
        /// <summary>
        /// 条件成立时才追加筛选
        /// </summary>
        public static IQueryable<T> Where<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate)
        {
            return condition ? source.Where(predicate) : source;
        }
    }
}
