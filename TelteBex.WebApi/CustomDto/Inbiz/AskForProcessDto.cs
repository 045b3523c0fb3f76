/*
 * Holds one row of a process-instance query as SqlSugar reads it, each property bound to a result
 * column by the ColumnName in its SugarColumn attribute. Binding goes by those attribute names,
 * not by property names, so a renamed property still maps, but a changed ColumnName must still
 * match the alias the query returns. Start and completion times are nullable DateTime, so a NULL
 * in either column arrives as null.
 */
using System;
using SqlSugar;

namespace TelteBex.WebApi.CustomDto.Inbiz
{
    /// <summary>
    /// IDs, states and names are all held as strings; only the two times have another type, so
    /// callers compare and pass the rest as text.
    /// </summary>
    public class AskForProcessDto
    {
        /// <summary>
        /// Num has no description and is read like the others, from the column named Num.
        /// </summary>
        [SugarColumn(ColumnName = "Num")]
        public string Num { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        [SugarColumn(ColumnName = "Form_Id")]
        public string FormId { get; set; }

        /// <summary>
        /// 流程状态
        /// </summary>
        [SugarColumn(ColumnName = "Incident_State")]
        public string IncidentState { get; set; }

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
        /// 发起者
        /// </summary>
        [SugarColumn(ColumnName = "Incident_Starter")]
        public string IncidentStarter { get; set; }

        /// <summary>
        /// 发起时间
        /// </summary>
        [SugarColumn(ColumnName = "Incident_StartTime")]
        public DateTime? IncidentStartTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        [SugarColumn(ColumnName = "Incident_CompleteTime")]
        public DateTime? IncidentCompleteTime { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        [SugarColumn(ColumnName = "Incident_Summary")]
        public string IncidentSummary { get; set; }

        /// <summary>
        /// 表单名称
        /// </summary>
        [SugarColumn(ColumnName = "Process_FormKey")]
        public string ProcessFormKey { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        [SugarColumn(ColumnName = "Process_ID")]
        public string ProcessId { get; set; }

        /// <summary>
        /// 流程
        /// </summary>
        [SugarColumn(ColumnName = "Process_Key")]
        public string ProcessKey { get; set; }
    }
}
