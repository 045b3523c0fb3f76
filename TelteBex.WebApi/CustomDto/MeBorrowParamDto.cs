/*
 * Adds a file-name filter and start and end time strings to BaseParamDto's user and paging fields.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class MeBorrowParamDto:BaseParamDto
    {
        public string FileName { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
