using Furion;
using Furion.DependencyInjection;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Data;
using TelteBex.Entity;
using TelteBex.WebApi.CustomDto;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using SqlSugar;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    /// <summary>
    /// ECM 第三方接口（/v2/thirdparty）的地址和系统工具令牌，取自 appsettings 的 AppSettingsConstVars 节
    /// </summary>
    public static class AppSettingsConstVars
    {
        public static string EcmAPIUrl => App.GetService<IConfiguration>()?["AppSettingsConstVars:EcmAPIUrl"]?.TrimEnd('/');

        public static string SysConfigUtilToken => App.GetService<IConfiguration>()?["AppSettingsConstVars:SysConfigUtilToken"];
    }

    /// <summary>
    /// ECM 部门的第三方唯一标识（rud，即 org_department.third_part_id）
    /// </summary>
    public class EcmDepartmentService : ITransient
    {
        private readonly DepartmentDataProvider _departmentDataProvider;
        private readonly EcmRequestHelper _ecmRequestHelper;

        public EcmDepartmentService(DepartmentDataProvider departmentDataProvider, EcmRequestHelper ecmRequestHelper)
        {
            _departmentDataProvider = departmentDataProvider;
            _ecmRequestHelper = ecmRequestHelper;
        }

        /// <summary>
        /// 把第三方部门交给 ECM 第三方接口：ECM 以 thr_unique 为该部门（code）的 rud，并作为之后操作的对象
        /// </summary>
        public async Task<object> UrgentDMSDepartmentInfoThree(ThirdDepartmentDto data)
        {
            return await _ecmRequestHelper.PostExAsync2(AppSettingsConstVars.EcmAPIUrl + "/v2/thirdparty/org/info",
                new Dictionary<string, string> { { "accessToken", AppSettingsConstVars.SysConfigUtilToken } }, data);
        }

        public async Task<EcmDepartmentDto> GetEcmDepartmentByRud(string rud)
        {
            return (await _departmentDataProvider.GetDepartmentsAsync("third_part_id = @rud", new SugarParameter("@rud", rud))).FirstOrDefault();
        }
    }

    /// <summary>
    /// ECM 第三方接口的通用消息
    /// </summary>
    public class EcmAPIService : ITransient
    {
        private readonly IDockingHttpClient _dockingHttpClient;

        public EcmAPIService(IDockingHttpClient dockingHttpClient)
        {
            _dockingHttpClient = dockingHttpClient;
        }

        /// <summary>
        /// 用系统工具令牌取 ECM 第三方接口当前的操作对象
        /// </summary>
        public async Task<OrgResult> GetMsgAll(string accessToken)
        {
            return await _dockingHttpClient.GetEntityAsync<OrgResult>(AppSettingsConstVars.EcmAPIUrl + "/v2/thirdparty/msg/all", null,
                new Dictionary<string, string> { { "accessToken", accessToken } });
        }
    }

    /// <summary>
    /// 被锁定的用户
    /// </summary>
    public class OperlogaccessService : ITransient
    {
        private readonly UserService _userService;
        private readonly DepartmentService _departmentService;

        public OperlogaccessService(UserService userService, DepartmentService departmentService)
        {
            _userService = userService;
            _departmentService = departmentService;
        }

        /// <summary>
        /// 部门（编码）下被锁定用户的账号，逗号分隔；没有时为空串
        /// </summary>
        public async Task<string> GetPLockUser(string deptCode)
        {
            var dept = await _departmentService.GetDepartmentByCodeAsync(deptCode);
            var users = await _userService.GetEcmUserAutoPagesAsync();
            return string.Join(",", users.Where(u => dept != null && u.UserMaindid == dept.ID && u.UserStatus == UserStatus.Disabled).Select(u => u.UserAccount));
        }
    }

    /// <summary>
    /// 带请求头提交 JSON
    /// </summary>
    public class EcmRequestHelper : ITransient
    {
        private readonly IDockingHttpClient _dockingHttpClient;

        public EcmRequestHelper(IDockingHttpClient dockingHttpClient)
        {
            _dockingHttpClient = dockingHttpClient;
        }

        /// <summary>
        /// 返回响应正文
        /// </summary>
        public async Task<object> PostExAsync2(string url, Dictionary<string, string> headers, object body)
        {
            return await _dockingHttpClient.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"), headers);
        }
    }
}
