namespace TelteBex.Entity
{
    /// <summary>
    /// 一条设置（JSON）
    /// </summary>
    public class AppStingsDto
    {
        public string ConfigKey { get; set; }

        public string ConfigJson { get; set; }
    }
}
