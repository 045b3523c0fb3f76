/*
 * Wraps one file of type T with an integer result code.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class SpecificVerReturnDto<T>
    {
        public int result { get; set; }

        public T file { get; set; }
    }
}
