/*
 * Pairs a position code with its name, for ThirdUserDto.position.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class ThirdUserPositionDto
    {
        public string positionCode { get; set; }
        public string positionName { get; set; }
    }
}
