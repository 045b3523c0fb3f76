namespace TelteBex.WebApi.CustomDto
{
    /// <summary>
    /// Message payload. Unlike the task DTOs, appId has no default. expireTime is formatted as
    /// yyyy-MM-dd HH:mm, without seconds.
    /// </summary>
    public class ThirdMessageDto
    {
        /// <summary>
        /// 应用批次appId
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 发送人的userCode
        /// </summary>
        public string sendUid { get; set; }

        /// <summary>
        /// 发送人的姓名
        /// </summary>
        public string sendUname { get; set; }

        /// <summary>
        /// 接收人的userCode，多个以逗号分隔
        /// </summary>
        public string receiveUids { get; set; }

        /// <summary>
        /// 发送内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 提醒类型 无需填写
        /// </summary>
        public string remindType { get; set; }

        /// <summary>
        /// 消息截至时间格式为:yyyy-MM-dd HH:mm
        /// </summary>
        public string expireTime { get; set; }
    }
}
