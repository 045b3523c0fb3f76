using System.Collections.Generic;

namespace TelteBex.Entity
{
    /// <summary>
    /// 系统设置项
    /// </summary>
    public class SystemSetting
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// App 认证项
    /// </summary>
    public class AppSetting
    {
        public string AppId { get; set; }

        public string AppName { get; set; }

        public string AppSecret { get; set; }
    }

    /// <summary>
    /// layui 表格结果
    /// </summary>
    public class LayResult<T>
    {
        public int Code { get; set; }

        public int Count { get; set; }

        public T Data { get; set; }

        public string Msg { get; set; }
    }

    /// <summary>
    /// 即时通讯（飞书、企业微信）认证设置
    /// </summary>
    public class InstantMessagingAuthSetting
    {
        public string EcmUrl { get; set; }
    }

    /// <summary>
    /// 集成认证设置
    /// </summary>
    public class IntegrationStting
    {
        public string EcmUrl { get; set; }

        public string IntegrationKey { get; set; }

        public string Secret { get; set; }

        public string AuthType { get; set; }
    }

    /// <summary>
    /// 单点登录设置
    /// </summary>
    public class LoginIntegrationSetting
    {
        public string Secret { get; set; }

        public string AuthType { get; set; }
    }

    /// <summary>
    /// IP 防火墙
    /// </summary>
    public class IpStrategy
    {
        public bool EnableIpFilter { get; set; }
    }
}
