namespace TelteBex.WebApi.CustomDto
{
    /// <summary>
    /// Completes a to-do by appTaskId. handleTime is a string, so callers format it themselves.
    /// </summary>
    public class ThirdCompleteTaskDto
    {
        /// <summary>
        /// 任务标识——存储记录ID,用于删除第三方代办
        /// </summary>
        public string appTaskId { get; set; }

        /// <summary>
        /// 办理时间
        /// </summary>
        public string handleTime { get; set; }

        /// <summary>
        /// 应用标识唯一固定值
        /// </summary>
        public string appId { get; set; } = "YOUR_APP_ID";
    }
}
