using System;
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.Services.EcmDepartment.Dto
{
    /// <summary>
    /// [Required] rejects null, empty and whitespace-only strings, so UserAccount, UserName and
    /// MainDepartmentCode must hold text. UserGender is 0 when omitted, while UserBirthday stays
    /// null. DepartmentCodes, PositionCodes and UserGroupCodes may be null or empty, and nothing
    /// here checks their entries.
    /// </summary>
    public class UserInputDto
    {
        /// <summary>
        /// 登录账号
        /// </summary>
        [Required]
        [MaxLength(100,ErrorMessage ="只能100字符")]
        public string UserAccount { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 邮件
        /// </summary>
        public string UserEmail { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        [Required]
        [MaxLength(48, ErrorMessage = "只能48字符")]
        public string UserName { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int UserGender { get; set; }
        /// <summary>
        ///出生日期
        /// </summary>
        public DateTime? UserBirthday { get; set; }
        /// <summary>
        /// 固定电话
        /// </summary>
        public string UserTelephone { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string UserMobile { get; set; }
        /// <summary>
        /// 传真
        /// </summary>
        public string UserFax { get; set; }

        /// <summary>
        /// 主岗位编码
        /// </summary>
        public string MainPositionCode { get; set; }
        /// <summary>
        /// 主属部门编码
        /// </summary>
        [Required]
        public string MainDepartmentCode { get; set; }
        /// <summary>
        /// 兼职部门编号
        /// </summary>
        public string[] DepartmentCodes { get; set; }
        /// <summary>
        /// 兼职岗位编号
        /// </summary>
        public string[] PositionCodes { get; set; }
        /// <summary>
        /// 群组编号
        /// </summary>
        public string[] UserGroupCodes { get; set; }
        /// <summary>
        /// 第三方用户ID
        /// </summary>
        public string UserThirdPartId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string UserRemark { get; set; }

    }
}
