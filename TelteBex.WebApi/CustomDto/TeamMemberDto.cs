/*
 * Holds one team member record: an Id, create and update stamps, team and batch, and the member's
 * account, department, role, permission and status fields. All members are strings except the two
 * nullable times.
 */
using System;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamMemberDto
    {
        public string Id { set; get; }

        public DateTime? createTime { get; set; }

        public DateTime? modifiedTime { get; set; }

        public string createId { get; set; }

        public string updateId { get; set; }
        public string teamid { set; get; }
        public string batchno { set; get; }
        public string selectuser { set; get; }
        public string useraccount { set; get; }
        public string userdept { set; get; }
        public string userrole { set; get; }
        public string docutmentpower { set; get; }
        public string userstatus { set; get; }
        public string userdeptid { set; get; }
        public string userstr { set; get; }
        public string userid { set; get; }
        /// <summary>
        /// userrolestr, documentpowerstr and userstatusstr sit beside userrole, docutmentpower and
        /// userstatus, and no code links them, so each pair must be set separately.
        /// </summary>
        public string userrolestr { set; get; }
        public string documentpowerstr { set; get; }
        public string userstatusstr { set; get; }
        public string istakeeffect { set; get; }
        public string incidentId { set; get; }
        public string usertype { set; get; }
    }
}
