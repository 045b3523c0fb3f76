/*
 * Lists User, File and All with the values 0, 1 and 2.
 */
namespace TelteBex.WebApi.CustomDto
{
    /// <summary>
    /// Explicit values keep the numbers stable if members are reordered.
    /// </summary>
    public enum SecretType
    {
        User = 0,
        File = 1,
        All = 2
    }
}
