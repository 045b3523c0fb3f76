namespace TelteBex.Entity
{
    /// <summary>
    /// 组织同步设置
    /// </summary>
    public class OrgSyncSetting
    {
        /// <summary>
        /// 同步服务的类名
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// 同步到的 ECM 部门或职位编码
        /// </summary>
        public string OrgId { get; set; }

        public string OperatorAccount { get; set; }

        public string Appid { get; set; }

        public string AppSecret { get; set; }

        public string BaseUrl { get; set; }

        public string IntegrationKey { get; set; }

        public string OrgsyncCron { get; set; }

        public string ThirdDataBaseConnectStr { get; set; }

        /// <summary>
        /// SqlSugar.DbType 的数值
        /// </summary>
        public int ThirdDatabaseType { get; set; }

        public int EcmVersions { get; set; }

        /// <summary>
        /// 1 开启，0 关闭
        /// </summary>
        public int OrgStatus { get; set; }

        public bool? IsSyncGroup { get; set; }

        public bool? IsDiscrepancyDel { get; set; }

        public OrganizationSyncType OrganizationSyncType { get; set; }
    }
}
