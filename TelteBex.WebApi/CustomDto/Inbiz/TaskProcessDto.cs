/*
 * Holds one task row as SqlSugar reads it, joining the task's state, step, id and creation time
 * with the incident, form and process it belongs to. Each property is bound by the ColumnName in
 * its SugarColumn attribute, so the query's column aliases must match those names exactly.
 */
using System;
using SqlSugar;

namespace TelteBex.WebApi.CustomDto.Inbiz
{
    /// <summary>
    /// TaskCreateTime is a plain DateTime, not nullable as in CompletedProcessDto, so it cannot
    /// hold null to mark a missing time; a new instance holds DateTime.MinValue until it is set.
    /// </summary>
    public class TaskProcessDto
    {
        /// <summary>
        /// 行号
        /// </summary>
        [SugarColumn(ColumnName = "Num")]
        public string Num { get; set; }

        /// <summary>
        /// 表单单号
        /// </summary>
        [SugarColumn(ColumnName = "Form_Id")]
        public string FormId { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        [SugarColumn(ColumnName = "Task_State")]
        public string TaskState { get; set; }

        /// <summary>
        /// 事件ID
        /// </summary>
        [SugarColumn(ColumnName = "Incident_ID")]
        public string IncidentId { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        [SugarColumn(ColumnName = "Process_Name")]
        public string ProcessName { get; set; }

        /// <summary>
        /// 节点名称
        /// </summary>
        [SugarColumn(ColumnName = "Step_Name")]
        public string StepName { get; set; }

        /// <summary>
        /// 发起者
        /// </summary>
        [SugarColumn(ColumnName = "Incident_StarterName")]
        public string IncidentStarterName { get; set; }

        /// <summary>
        /// 任务创建时间
        /// </summary>
        [SugarColumn(ColumnName = "Task_CreateTime")]
        public DateTime TaskCreateTime { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        [SugarColumn(ColumnName = "Incident_Summary")]
        public string IncidentSummary { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        [SugarColumn(ColumnName = "Process_ID")]
        public string ProcessId { get; set; }

        /// <summary>
        /// 待办ID
        /// </summary>
        [SugarColumn(ColumnName = "Task_Id")]
        public string TaskId { get; set; }

        /// <summary>
        /// 表单单号
        /// </summary>
        [SugarColumn(ColumnName = "Process_FormKey")]
        public string ProcessFormKey { get; set; }
    }
}
