namespace TelteBex.Entity
{
    /// <summary>
    /// 取值范围
    /// </summary>
    public class ValueRange<T> where T : struct
    {
        public T? Min { get; set; }

        public T? Max { get; set; }

        public bool IncludeMin { get; set; }

        public bool IncludeMax { get; set; }
    }
}
