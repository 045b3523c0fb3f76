/*
 * Holds a generic reply envelope and user-side records read from JSON. ThirdResultDto<T> carries a
 * string code and message, with the payload in data as one T or in datas as a list of T, so one
 * envelope serves both single and list replies. ThirdUserDto and ThirdUserGroupDto default every
 * property to an empty string rather than null when a key is absent; ThirdUserPosition has no
 * defaults.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelteBex.Core.ThirdDto
{
    public class ThirdResultDto<T>
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }

        /// <summary>
        /// Lowercase property name kept as is; it binds from datas while Data binds from data.
        /// </summary>
        [JsonProperty("datas")]
        public List<T> datas { get; set; }
    }


    public class ThirdUserDto
    {
        [JsonProperty("employeeCode")]
        public virtual string UserCode { get; set; } = "";

        [JsonProperty("userName")]
        public virtual string UserAccount { get; set; } = "";

        [JsonProperty("name")]
        public virtual string UserName { get; set; } = "";

        [JsonProperty("email")]
        public virtual string UserEmail { get; set; } = "";

        [JsonProperty("gender")]
        public virtual string UserGender { get; set; } = "";

        /// <summary>
        /// The JSON keys telphone and mobil are matched exactly as spelled, so renaming them here
        /// would stop these fields binding.
        /// </summary>
        [JsonProperty("telphone")]
        public virtual string UserTelphone { get; set; } = "";

        [JsonProperty("mobil")]
        public virtual string UserMobile { get; set; } = "";

        [JsonProperty("status")]
        public virtual string UserStatus { get; set; } = "";

        [JsonProperty("remark")]
        public virtual string UserRemark { get; set; } = "";

        [JsonProperty("title")]
        public virtual string UserTitle { get; set; } = "";

        [JsonProperty("deptcode")]
        public virtual string UserDeptcode { get; set; } = "";
    }

    public class ThirdUserGroupDto
    {
        [JsonProperty("groupid")]
        public virtual string GroupGroupid { get; set; } = "";

        [JsonProperty("groupname")]
        public virtual string GroupGroupname { get; set; } = "";

    }

    public class ThirdUserPosition
    {
        /// <summary>
        /// Links a user id to a position id, both bound from differently named JSON keys.
        /// </summary>
        [JsonProperty("employeeId")]

        public virtual string UpUserid { get; set; }
        [JsonProperty("unitId")]

        public virtual string UpPositionid { get; set; }
        /// <summary>
        /// UpIsmain is filled from the enabledFlag key and kept as a string, so its value is
        /// compared as text.
        /// </summary>
        [JsonProperty("enabledFlag")]

        public virtual string UpIsmain { get; set; }
    }





}
