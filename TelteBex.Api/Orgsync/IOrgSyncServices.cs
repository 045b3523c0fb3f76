using System.Threading.Tasks;
using TelteBex.Entity;

namespace TelteBex.Api.Orgsync
{
    /// <summary>
    /// 第三方组织同步服务
    /// </summary>
    public interface IOrgSyncServices
    {
        /// <summary>
        /// 同步开始：记下配置
        /// </summary>
        Task OrgSyncStart(SyncConfigDto syncConfig, OrgSyncSetting orgSyncSetting);

        Task OrgSyncInit();

        Task GetDepartment();

        Task GetPosition();

        Task GetUser();

        Task GetUserGroup();

        Task GetUserPosition();

        /// <summary>
        /// 把取到的组织写入 ECM
        /// </summary>
        Task ActionSyncAsync();
    }
}
