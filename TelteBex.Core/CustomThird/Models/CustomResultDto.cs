namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 自定义接口返回模型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CustomResultDto<T>
    {
        /// <summary>
        /// 返回状态： 0 正常 1 错误
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public T data { get; set; }

        /// <summary>
        /// 身份标志
        /// </summary>
        public string uid { get; set; }
    }
}
