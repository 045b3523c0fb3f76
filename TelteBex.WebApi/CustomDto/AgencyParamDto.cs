/*
 * Adds flow-name, start and end time, and starter filters to the user and paging fields of
 * BaseParamDto.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class AgencyParamDto: BaseParamDto
    {
        public string FlowName { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string StartUser { get; set; }
    }
}
