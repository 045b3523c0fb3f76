/*
 * Input for a department, checked by DataAnnotations model validation before any handler runs.
 * Code is required and at most 120 characters, Name is required and at most 100, and ParentCode is
 * optional but capped at 100.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.Services.EcmDepartment.Dto
{
    public class DepartemntInputDto
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Required(ErrorMessage = "编号不能为空")]
        [MaxLength(120, ErrorMessage = "编号不能超过120个字符")]
        public string Code { get; set; }
        /// <summary>
        /// 第三方部门ID
        /// </summary>
        public string ThirdPartId { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        [Required(ErrorMessage ="部门名称不能为空")]
        [MaxLength(100, ErrorMessage = "部门名称不能超过100字符")]
        public string Name { get; set; }
        /// <summary>
        /// 部门排序号
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 上级部门编号
        /// </summary>
        [MaxLength(100, ErrorMessage = "部门上级编号不能超过100字符")]
        public string ParentCode { get; set; }
        /// <summary>
        /// Remark and ThirdPartId have no validation attributes, so any length or null passes model
        /// validation.
        /// </summary>
        public string Remark { get; set; }
    }
}
