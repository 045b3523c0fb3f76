/*
 * Describes a share request. account names the sharer, filelist holds the entries by type and id,
 * and userlist holds the recipients by member id and type. It also carries a date range, a power
 * value, and the token, document id and share type for the share-creation call named below.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.CustomDto
{
    public class ShareParamDto
    {
        public string account { get; set; }

        public string shareId { get; set; }

        public string dateType { get; set; }

        /// <summary>
        /// sendMail is nullable, so null means the caller left it unset, which is distinct from an
        /// explicit false.
        /// </summary>
        public bool? sendMail { get; set; }

        public string title { get; set; }

        public string power { get; set; }

        public string startdate { get; set; }

        public string enddate { get; set; }

        public List<ShareRecipient> userlist { get; set; }

        public List<ShareFileDto> filelist { get; set; }

        /// <summary>
        /// 以下为 /docking/api/createsharebyaccount（ECM DocShare/Create）的参数
        /// </summary>
        public string token { get; set; }

        public string docId { get; set; }

        public int shareType { get; set; }
    }

    public class ShareRecipient
    {
        public int memberId { get; set; }

        public int memberType { get; set; }

        public string memberName { get; set; }
    }

    public class ShareFileDto
    {
        public int entryType { get; set; }

        public int entryId { get; set; }

        public string entryName { get; set; }
    }
}
