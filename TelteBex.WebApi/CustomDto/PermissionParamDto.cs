/*
 * Holds a permission request in six plain-string fields. Files is a single string rather than a
 * collection, and the start and end times are not parsed here.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class PermissionParamDto
    {
        public string Files { get; set; }

        public string UserId { get; set; }

        public string PermCateId { get; set; }

        public string PermType { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
