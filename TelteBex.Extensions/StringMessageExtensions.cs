/*
 * Wraps the receiving string in a SyncMessageInfo with the given sync name and error flag, then
 * passes it to ConcurrentQueueHelper<SyncMessageInfo>.Append.
 */
using TelteBex.Api;
using TelteBex.Entity;
using System.Collections.Concurrent;

namespace TelteBex.Extensions
{
    public static class StringMessageExtensions
    {
        public static void SyncMessageAppend(this string @this, string syncName, bool isError = false)
        {
            ConcurrentQueueHelper<SyncMessageInfo>.Append(new SyncMessageInfo()
            {
                IsError = isError,
                Message = @this,
                SyncName = syncName
            });
        }
    }
}
