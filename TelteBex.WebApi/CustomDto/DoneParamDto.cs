/*
 * Adds flow-name, starter and start-time filters to BaseParamDto's user and paging fields.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class DoneParamDto:BaseParamDto
    {
        public string FlowName { get; set; }

        public string StartUser { get; set; }

        public string StartTime { get; set; }
    }
}
