/*
 * Links a user to one department by name and code, with a main flag and sort order.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class ThirdUserDepartmentDto
    {
        public string departmentName { get; set; }
        public string departmentCode { get; set; }
        public bool main { get; set; }
        public int userSort { get; set; }
    }
}
