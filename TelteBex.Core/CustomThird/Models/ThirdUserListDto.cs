/*
 * Response envelope with a code, a uid and a list of user records.
 */
using System.Collections.Generic;

namespace TelteBex.Core.CustomThird.Models
{

    public class ThirdUserListDto
    {
        public string uid { get; set; }

        public string code { get; set; }

        public List<ThirdUserRecordDto> data { get; set; }
    }


}
