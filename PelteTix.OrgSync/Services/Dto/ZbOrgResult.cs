/*
 * Holds one organization record as plain settable properties, with text fields, an availability
 * flag, a parent reference and a list of posts; it runs no logic or validation.
 */
namespace PelteTix.OrgSync.Services.Dto
{
    public class ZbOrgResult
    {
        public string id { get; set; }

        public string name { get; set; }

        public string type { get; set; }

        public string no { get; set; }

        public string email { get; set; }

        public string mobileNo { get; set; }

        public string workPhone { get; set; }

        public string loginName { get; set; }

        public bool isAvailable { get; set; }

        public string parent { get; set; }

        /// <summary>
        /// Stays null until something assigns it, so code reading it must handle a missing array.
        /// </summary>
        public string[] posts { get; set; }
    }
}
