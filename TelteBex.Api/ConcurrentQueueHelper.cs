using System.Collections.Concurrent;

namespace TelteBex.Api
{
    /// <summary>
    /// 进程内消息队列（每个类型一个）
    /// </summary>
    public static class ConcurrentQueueHelper<T>
    {
        private static readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();

        public static void Append(T item)
        {
            _queue.Enqueue(item);
        }

        public static bool ReadConcurrentQueue(out T item)
        {
            return _queue.TryDequeue(out item);
        }
    }
}
