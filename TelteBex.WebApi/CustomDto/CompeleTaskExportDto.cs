/*
 * Describes one completed-task row. Each property carries a DescriptionAttribute caption that code
 * can read through reflection. The two nullable DateTime fields let a row have no create or
 * completion time instead of showing DateTime.MinValue.
 */
using System;
using System.ComponentModel;

namespace TelteBex.WebApi.CustomDto
{
    public class CompeleTaskExportDto
    {
        [Description("状态")]
        public string StatusCode { get; set; }

        [Description("流程名称")]
        public string FlowName { get; set; }

        [Description("任务名称")]
        public string TaskName { get; set; }

        [Description("发起人")]
        public string StartUser { get; set; }

        [Description("创建时间")]
        public DateTime? CreateTime { get; set; }

        [Description("完成时间")]
        public DateTime? CompeleteTime { get; set; }

        [Description("审批意见")]
        public string Comments { get; set; }
    }
}
