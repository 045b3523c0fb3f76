/*
 * Holds one user record: identity, login and contact fields, position, departments and roles.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.CustomDto
{
    public class ThirdUserDto
    {
        public string gender { get; set; }
        public string secretCode { get; set; }
        public string memo { get; set; }
        public string updateTime { get; set; }
        public int sort { get; set; }
        public string userCode { get; set; }
        public string createTime { get; set; }
        public string positionStatus { get; set; }
        public string phone { get; set; }
        public string telephone { get; set; }
        public string loginName { get; set; }
        public string name { get; set; }
        public ThirdUserPositionDto position { get; set; }
        /// <summary>
        /// department holds one entry and departments holds a list; nothing keeps them in step, so
        /// each must be filled on its own.
        /// </summary>
        public ThirdUserDepartmentDto department { get; set; }

        public List<ThirdUserDepartmentDto> departments { get; set; }
        public string email { get; set; }
        /// <summary>
        /// status and islock read false when unset, and the departments and role lists stay null
        /// unless set.
        /// </summary>
        public bool status { get; set; }
        public bool islock { get; set; }
        public List<ThirdUserRole> role { get; set; }
        public string zhiji { get; set; }
    }
}
