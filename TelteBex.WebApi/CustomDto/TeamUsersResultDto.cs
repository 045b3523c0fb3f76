/*
 * Wraps a TeamUserDto list, which is null unless set, with a result code and a total count.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamUsersResultDto
    {
        public int result { get; set; }
        public int totalCount { get; set; }
        public List<TeamUserDto> teamUser { get; set; }
    }
}
