/*
 * Holds one user row as SqlSugar reads it: account id, name, department, email and account, each
 * bound through its SugarColumn name.
 */
using SqlSugar;

namespace TelteBex.WebApi.CustomDto.Inbiz
{
    /// <summary>
    /// Column names are lower snake case apart from ID, so a query must return user_name,
    /// dept_name, user_email and user_account exactly as written.
    /// </summary>
    public class SponsorDto
    {
        /// <summary>
        /// 账号id
        /// </summary>
        [SugarColumn(ColumnName = "ID")]
        public string ID { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        [SugarColumn(ColumnName = "user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        [SugarColumn(ColumnName = "dept_name")]
        public string DeptName { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        [SugarColumn(ColumnName = "user_email")]
        public string UserEmail { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        [SugarColumn(ColumnName = "user_account")]
        public string UserAccount { get; set; }
    }
}
