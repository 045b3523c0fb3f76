/*
 * Null checks as extension methods, callable on a null receiver, plus the negation of
 * string.IsNullOrEmpty.
 */
namespace TelteBex.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object @this) => @this == null;

        public static bool IsNotNull(this object @this) => @this != null;

        public static bool NotNullOrEmpty(this string @this) => !string.IsNullOrEmpty(@this);
    }
}
