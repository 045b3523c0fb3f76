/*
 * Input for the position create and update endpoints; Data Annotations require code, parent code
 * and name and cap their lengths.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.Services.EcmPosition.Dto
{
    public class EcmPositionInputDto
    {
        [Required(ErrorMessage = "职位编号不能为空")]
        [MaxLength(120, ErrorMessage = "编号不能超过120个字符")]
        public string Code { get; set; }
        public string ThirdPartId { get; set; }

        /// <summary>
        /// Required here, and the service also rejects parent codes that match no position.
        /// </summary>
        [Required(ErrorMessage = "上级职位Code不能为空")]
        public string ParentCode { get; set; }
        [Required(ErrorMessage = "职位名称不能为空")]
        [MaxLength(100, ErrorMessage = "职位名称不可超过100字符")]
        public string Name { get; set; }
        public int Sort { get; set; }
        public string Remark { get; set; }
    }
}
