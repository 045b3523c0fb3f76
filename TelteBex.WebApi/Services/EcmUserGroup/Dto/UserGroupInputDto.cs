/*
 * Input for the user group create and update endpoints; code and name are required, capped at 120
 * and 50 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.Services.EcmUserGroup.Dto
{
    public class UserGroupInputDto
    {
        [Required(ErrorMessage = "用户组编号不能为空")]
        [MaxLength(120, ErrorMessage = "编号不能超过120个字符")]
        public string Code { get; set; }
        public string Remark { get; set; }
        [Required(ErrorMessage = "用户组名称重复")]
        [MaxLength(50, ErrorMessage = "用户组名称不能超过50字符")]
        public string Name { get; set; }
        public int Sort { get; set; }
    }
}
