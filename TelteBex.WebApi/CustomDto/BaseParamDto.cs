/*
 * Holds the user id and paging fields that the query DTOs inherit. Paging defaults to page 1 with
 * 10 items per page.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class BaseParamDto
    {
        [Required(ErrorMessage = "必填")]
        public string UserId { get; set; }

        [Required(ErrorMessage = "必填")]
        public int PageNo { get; set; } = 1;

        [Required(ErrorMessage = "必填")]
        public int PageSize { get; set; } = 10;
    }
}
