/*
 * Adds nothing to BaseParamDto and carries only the user and paging fields.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class SponsorParamDto: BaseParamDto
    {

    }
}
