/*
 * Holds a list of file version rights, a permission value and a total count.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.ThirdRecover
{
    public class ThridFileRightDataDto
    {
        public List<ThirdFileRightDto> fileVerList { get; set; }
        public int fileVerPermission { get; set; }
        public int totalCount { get; set; }
    }
}
