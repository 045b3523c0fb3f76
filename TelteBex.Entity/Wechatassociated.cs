using SqlSugar;

namespace TelteBex.Entity
{
    /// <summary>
    /// 即时通讯账号与 ECM 账号的关联（docking_wechatassociated）
    /// </summary>
    [SugarTable("docking_wechatassociated")]
    public class Wechatassociated
    {
        public string Account { get; set; }

        public string WeChatName { get; set; }

        /// <summary>
        /// WechatassociatedType 的数值
        /// </summary>
        public int Type { get; set; }
    }
}
