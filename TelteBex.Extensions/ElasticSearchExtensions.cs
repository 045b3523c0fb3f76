/*
 * Returns true when a NEST response's IsValid is set. Otherwise it returns false, or, when asked
 * to throw, throws the response's OriginalException, or a new Exception built from
 * DebugInformation when there is none.
 */
using Nest;

namespace TelteBex.Extensions
{
    public static class ElasticSearchExtensions
    {
        public static bool EnsureResponseOk(this ResponseBase response, bool @throw = false)
        {
            if (response.IsValid)
            {
                return true;
            }

            if (@throw)
            {
                throw response.OriginalException ?? new System.Exception(response.DebugInformation);
            }

            return false;
        }
    }
}
