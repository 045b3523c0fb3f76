/*
 * Holds one role's code, name and status as strings, for ThirdUserDto.role.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class ThirdUserRole
    {
        public string roleCode { get; set; }
        public string roleName { get; set; }
        public string status { get; set; }
    }
}
