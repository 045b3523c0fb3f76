namespace TelteBex.WebApi.CustomDto
{
    /// <summary>
    /// Payload that adds a third-party to-do. Times are strings, so callers must format them as
    /// yyyy-MM-dd HH:mm:ss. Several receivers go into appReceiveUid as one comma-joined string,
    /// e.g. "u1,u2". appId starts at a fixed value on every new instance.
    /// </summary>
    public class ThirdAdditionTaskDto
    {
        /// <summary>
        /// 任务名称
        /// </summary>
        public string taskName { get; set; }

        /// <summary>
        /// 任务标识——存储记录ID,用于删除第三方代办
        /// </summary>
        public string appTaskId { get; set; }

        /// <summary>
        /// 新增传固定值-1
        /// </summary>
        public string taskType { get; set; }

        /// <summary>
        /// 发送人Uid
        /// </summary>
        public string appSendUid { get; set; }

        /// <summary>
        /// 接收人Uid,如果含多人以英文逗号,分隔
        /// </summary>
        public string appReceiveUid { get; set; }

        /// <summary>
        /// 发送时间为格式：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string sendTime { get; set; }

        /// <summary>
        /// 截止时间为格式：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 任务的链接
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 代办任务对象描述
        /// </summary>
        public string taskDesc { get; set; }

        /// <summary>
        /// 业务内优先级ID
        /// 当传入Id在门户中找不到时，默认选择第一个
        /// </summary>
        public string priorityId { get; set; }

        /// <summary>
        /// 应用标识唯一固定值
        /// </summary>
        public string appId { get; set; } = "YOUR_APP_ID";
    }
}
