/*
 * Extends TeamMemberDto with user_identityID and user_name and keeps every inherited member.
 */
using TelteBex.Core;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamMemberExtendDto : TeamMemberDto
    {
        public string user_identityID { get; set; }

        public string user_name { get; set; }
    }
}
