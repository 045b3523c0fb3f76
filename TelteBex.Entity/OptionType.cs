namespace TelteBex.Entity
{
    /// <summary>
    /// 设置项的键
    /// </summary>
    public static class OptionType
    {
        /// <summary>
        /// 组织同步设置
        /// </summary>
        public const string ORGSYNCWORKKEY = "OrgSyncWork";

        /// <summary>
        /// ECM SDK 组织同步设置
        /// </summary>
        public const string SDKORGSYNCWORKKEY = "SdkOrgSyncWork";

        /// <summary>
        /// 系统设置（键值列表）
        /// </summary>
        public const string SYSTEMSETTINGKEY = "SystemSetting";

        /// <summary>
        /// App 认证设置
        /// </summary>
        public const string APPAIUTHECMSETTIN = "AppAuthEcmSetting";

        /// <summary>
        /// ECM 登录策略
        /// </summary>
        public const string LOGINSTRATEGYKEY = "LoginStrategy";

        /// <summary>
        /// 单点登录设置
        /// </summary>
        public const string LOGININTEGRATIONKEY = "LoginIntegration";

        /// <summary>
        /// CAS 登录设置
        /// </summary>
        public const string CASLOGINSETTINGKEY = "CasLoginSetting";
    }
}
