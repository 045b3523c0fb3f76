/*
 * Holds one task row as SqlSugar reads it, pairing the task's state, step, times and comment with
 * the incident and process it belongs to. Each property is filled from the column named in its
 * SugarColumn attribute, so the query must alias its columns to exactly those names, including
 * PROCDEF_ID_ and BUSINESS_KEY_ with their trailing underscores. Both task times are nullable
 * DateTime, so a NULL in either column arrives as null.
 */
using System;
using SqlSugar;

namespace TelteBex.WebApi.CustomDto.Inbiz
{
    /// <summary>
    /// Unlike TaskProcessDto, it has no Form_Id, Task_Id or Process_FormKey column, but adds the
    /// completion time, the comment and the two underscore-suffixed keys.
    /// </summary>
    public class CompletedProcessDto
    {
        /// <summary>
        /// Num has no description and is read from the Num column as text.
        /// </summary>
        [SugarColumn(ColumnName = "Num")]
        public string Num { get; set; }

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
        /// 节点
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
        public DateTime? TaskCreateTime { get; set; }

        /// <summary>
        /// 任务完成时间
        /// </summary>
        [SugarColumn(ColumnName = "Task_CompleteTime")]
        public DateTime? TaskCompleteTime { get; set; }

        /// <summary>
        /// 办理意见
        /// </summary>
        [SugarColumn(ColumnName = "Task_Comment")]
        public string TaskComment { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        [SugarColumn(ColumnName = "Incident_Summary")]
        public string IncidentSummary { get; set; }

        /// <summary>
        /// 流程定义id
        /// </summary>
        [SugarColumn(ColumnName = "PROCDEF_ID_")]
        public string ProcdefId { get; set; }

        /// <summary>
        /// 业务key
        /// </summary>
        [SugarColumn(ColumnName = "BUSINESS_KEY_")]
        public string BusinessKey { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        [SugarColumn(ColumnName = "Process_ID")]
        public string ProcessId { get; set; }
    }
}
