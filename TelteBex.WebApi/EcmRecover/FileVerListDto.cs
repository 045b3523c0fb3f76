/*
 * Holds a page of file versions as FileRightDto entries, together with a version permission value
 * and a total count.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.EcmRecover
{
    public class FileVerListDto
    {
        public List<FileRightDto> fileVerList { get; set; }

        public int fileVerPermission { get; set; }

        public int totalCount { get; set; }
    }
}
