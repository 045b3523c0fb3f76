/*
 * Carries one team member's entry, from department and permission to user id.
 */
namespace TelteBex.WebApi.CustomDto
{
    /// <summary>
    /// Every field, status included, is text, so no type conversion happens in this class.
    /// </summary>
    public class TeamEmpDto
    {
        public string department { get; set; }
        public string operation { get; set; }
        public string permName { get; set; }
        public string docPermit { get; set; }
        public string status { get; set; }
        public string teamId { get; set; }
        public string userRole { get; set; }
        public string userType { get; set; }
        public string ck { get; set; }
        public string name { get; set; }
        public string userId { get; set; }
    }
}
