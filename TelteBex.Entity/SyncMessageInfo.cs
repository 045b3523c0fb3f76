namespace TelteBex.Entity
{
    /// <summary>
    /// 组织同步消息
    /// </summary>
    public class SyncMessageInfo
    {
        public string SyncName { get; set; }

        public string Message { get; set; }

        public bool IsError { get; set; }
    }
}
