/*
 * Holds the fields of a borrow request. The first set is a user, a permission category, a file and
 * a date range, with the dates as unparsed strings. A second set of a token, a document id and a
 * day count serves the borrow-permission call named below.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class BorrowParamDto
    {
        public string userid { get; set; }

        public string permcateId { get; set; }

        public string fileId { get; set; }

        public string startdate { get; set; }

        public string enddate { get; set; }

        public string account { get; set; }

        /// <summary>
        /// 以下为 /docking/api/createborrowpermission（ECM DocBorrow/Create）的参数
        /// </summary>
        public string token { get; set; }

        public string docId { get; set; }

        /// <summary>
        /// 借阅天数
        /// </summary>
        public int expired { get; set; }
    }
}
