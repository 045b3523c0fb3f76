namespace TelteBex.Api.DockingHttpClient
{
    /// <summary>
    /// ECM 接口的返回值：result 为 0 表示成功
    /// </summary>
    public class ReturnValueResult<T>
    {
        public int result { get; set; }

        public string message { get; set; }

        public T data { get; set; }
    }
}
