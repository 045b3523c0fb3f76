/*
 * Token response from the token endpoint; the caller reads only value, the token string, and
 * treats an empty one as failure.
 */
using System.Collections.Generic;

namespace TelteBex.Core.CustomThird.Models
{
    public class ThirdTokenResultDto
    {

        public InformationDto additionalInformation { get; set; }

        public string expiration { get; set; }

        public bool? expired { get; set; }

        public int expiresIn { get; set; }

        public string refreshToken { get; set; }

        public List<string> scope { get; set; }

        public string tokenType { get; set; }

        public string value { get; set; }
    }

    public class InformationDto
    {
        public string jti { get; set; }
    }
}
