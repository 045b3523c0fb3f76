namespace TelteBex.Entity
{
    /// <summary>
    /// ECM SDK 组织接口的设置（SDKORGSYNCWORKKEY）：操作账号、集成密钥、ECM 版本
    /// </summary>
    public class SdkSyncSetting : OrgSyncSetting
    {
    }
}
