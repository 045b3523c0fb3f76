/*
 * Maps a SqlSugar entity to the borrow-record table. Each SugarColumn attribute binds a property
 * to a named column. A property can be renamed without touching the table, but editing a
 * ColumnName changes which column is read and written.
 */
using SqlSugar;
using System;

namespace TelteBex.WebApi.CustomDto
{
    [SugarTable("eform_oa_ecm_document_borrow_record")]
    public class BorrowRecord
    {
        [SugarColumn(ColumnName = "Id")]
        public string id { get; set; }

        [SugarColumn(ColumnName = "createTime")]
        public DateTime CreateTime { get; set; }

        [SugarColumn(ColumnName = "modifiedTime")]
        public DateTime ModifiedTime { get; set; }

        [SugarColumn(ColumnName = "createId")]
        public string CreateId { get; set; }

        [SugarColumn(ColumnName = "updateId")]
        public string UpdateId { get; set; }

        [SugarColumn(ColumnName = "incidentId")]
        public string IncidentId { get; set; }

        [SugarColumn(ColumnName = "processId")]
        public string ProcessId { get; set; }

        [SugarColumn(ColumnName = "borrowfileid")]
        public string BorrowFileId { get; set; }

        [SugarColumn(ColumnName = "borrowfilename")]
        public string BorrowFileName { get; set; }

        /// <summary>
        /// The start date, the end date and the create and modified times are non-nullable DateTime
        /// values. Any of them that is never assigned holds DateTime.MinValue.
        /// </summary>
        [SugarColumn(ColumnName = "borrowstartdate")]
        public DateTime BorrowStartDate { get; set; }

        [SugarColumn(ColumnName = "borrowenddate")]
        public DateTime BorrowEndDate { get; set; }

        [SugarColumn(ColumnName = "borrowstate")]
        public string BorrowState { get; set; }

        [SugarColumn(ColumnName = "borrowuser")]
        public string BorrowUser { get; set; }

        [SugarColumn(ColumnName = "remark")]
        public string Remark { get; set; }
    }
}
