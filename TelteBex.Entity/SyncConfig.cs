using SqlSugar;

namespace TelteBex.Entity
{
    /// <summary>
    /// ECM 组织同步配置表 org_syncconfig
    /// </summary>
    [SugarTable("org_syncconfig")]
    public class SyncConfig
    {
        public int ConfigId { get; set; }

        public int ConfigIsstart { get; set; }

        public int ConfigSynctype { get; set; }

        public string ConfigTitle { get; set; }

        public int ConfigType { get; set; }

        public string ConfigValuejson { get; set; }

        public string Versions { get; set; }
    }

    public class SyncConfigDto
    {
        public int ConfigId { get; set; }

        public int ConfigType { get; set; }

        public string ConfigTitle { get; set; }

        public string Versions { get; set; }
    }

    /// <summary>
    /// SyncConfig.ConfigValuejson 的内容
    /// </summary>
    public class SyncConfigInfo
    {
        public int AwaitTime { get; set; }

        public string RootDept { get; set; }
    }
}
