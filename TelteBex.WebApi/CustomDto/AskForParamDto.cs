/*
 * Adds start and end time and starter filters, held as plain strings, to BaseParamDto's user and
 * paging fields.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class AskForParamDto : BaseParamDto
    {
        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string StartUser { get; set; }

    }
}
