/*
 * Follows InnerException links recursively to the deepest exception and returns its ToString(),
 * which includes type and stack trace, not just the message. An exception with no inner one is
 * used itself.
 */
using System;

namespace TelteBex.Extensions
{
    public static class ExceptionExtensions
    {
        public static string InnermostMessage(this Exception @this) => GetInnerException(@this)?.ToString();

        private static Exception GetInnerException(this Exception @this) => @this.InnerException?.GetInnerException() ?? @this;
    }
}
