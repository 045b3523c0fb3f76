using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class BorrowParamDto
    {
        public string userid { get; set; }

        public string permcateId { get; set; }

        public string fileId { get; set; }

        public string startdate { get; set; }

        public string enddate { get; set; }

        public string account { get; set; }
    }
}
