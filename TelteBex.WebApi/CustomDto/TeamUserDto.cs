/*
 * Holds one team user row: team and user ids, name, type, role, status, department, permission
 * names and the time the user was added.
 */
using TelteBex.Core;
using System;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamUserDto
    {
        public string TeamId { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        /// <summary>
        /// UserAddTime is the only field that is not a string, and it is nullable.
        /// </summary>
        public DateTime? UserAddTime { get; set; }
        public string UserStatus { get; set; }
        public string UserRole { get; set; }
        public string Department { get; set; }
        public string canGetUserIcon { get; set; }

        public string DocPermit { get; set; }

        public string PermName { get; set; }
    }
}
