/*
 * Pulls departments, positions and users from a remote organisation service over HTTP and converts
 * them into local DTO lists. OrgSyncInit exchanges client credentials for a token string.
 * GetPosition sends that token in its Authorization header, while GetDepartment and GetUser send
 * only the appCode query value. Results are held in instance lists, so one client instance carries
 * state between calls: departments and positions are appended to, and users are replaced.
 */
using Furion;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core.CustomThird.Models;
using TelteBex.Core.ThirdDto;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace TelteBex.Core.CustomThird
{
    /// <summary>
    /// 定制对接
    /// 获取组织机构
    /// </summary>
    public class UumsOrgClient
    {
        private ILogger<UumsOrgClient> _logging;
        /// <summary>
        /// Defaults used by the parameterless constructor; the other constructor replaces BaseUrl
        /// and AppCode.
        /// </summary>
        private readonly string BaseUrl = "http://203.0.113.10:8020";
        private readonly string AppCode = "";
        private readonly string GetTokenUrl = "/blue/oauth/token";
        private readonly string DeptZtreeUrl = "/uums-server/api/org/capture";
        private readonly string DeptDetailUrl = "/blue/v1/department/detail";
        private readonly string PositionUrl = "/blue/v1/position/page";
        private readonly string UserUrl = "/uums-server/api/user/capture";

        /// <summary>
        /// Per-instance caches filled by the fetch methods below. The department and position lists
        /// are never cleared, so calling their fetch methods again on the same instance adds the
        /// same records again.
        /// </summary>
        private List<ThirdDepartmentDto> departmentlist = new List<ThirdDepartmentDto>();
        private List<ThirdPositionDetailDto> positionlists = new List<ThirdPositionDetailDto>();
        private List<ThirdUserRecordDto> userlist = new List<ThirdUserRecordDto>();
        private List<ThirdUserPosition> userpositionslist = new List<ThirdUserPosition>();

        public UumsOrgClient() { }

        public UumsOrgClient(string domain, string appCode)
        {
            this.BaseUrl = domain;
            this.AppCode = appCode;
        }

        /// <summary>
        /// 获取token
        /// </summary>
        public async Task<object> OrgSyncInit(IDockingHttpClient _dockingHttpClient, RequestTokenDto request)
        {
            // Sends a client-credentials form post. Returns the token's value string, or an empty
            // string when the call yields no result or no value.
            Dictionary<string, string> _parameters = new Dictionary<string, string>();
            _parameters.Add("grant_type", request.GrantType);
            _parameters.Add("client_id", request.ClientId);
            _parameters.Add("client_secret", request.ClientSecret);
            // TrimEnd('/') keeps a domain given with a trailing slash from producing a double
            // slash before the path.
            var _result = await _dockingHttpClient.PostEntityToFormAsync<ThirdTokenResultDto>(BaseUrl.TrimEnd('/') + GetTokenUrl, _parameters);
            if (_result != null && !string.IsNullOrEmpty(_result.value))
            {
                return _result.value;
            }
            return "";
        }

        /// <summary>
        /// 获取组织机构信息
        /// </summary>
        public async Task<List<ThirdDepartmentDto>> GetDepartment(IDockingHttpClient _dockingHttpClient, string clientToken)
        {
            Dictionary<string, string> _parameters = new Dictionary<string, string>();
            _parameters.Add("appCode", this.AppCode);
            var _result = await _dockingHttpClient.GetEntityAsync<CustomResultDto<List<CustomThirdDepartmentZtreeDto>>>(BaseUrl.TrimEnd('/') + DeptZtreeUrl,null, _parameters);
            // Only code "0" counts as success; any other code or a null result returns the list
            // unchanged.
            if (_result != null && _result.code == "0")
            {
                foreach (CustomThirdDepartmentZtreeDto item in _result.data)
                {
                    // Maps each tree node to a ThirdDepartmentDto, with an empty remark and
                    // order_by as Sort.
                    departmentlist.Add(new ThirdDepartmentDto()
                    {
                        DeptCode = item.dept_code,
                        DeptName = item.dept_name,
                        DeptParentCode = item.parent_dept_code,
                        DeptRemark = "",
                        Sort = item.order_by,
                    });
                }
            }
            return departmentlist;
        }

        /// <summary>
        /// 获取岗位 
        /// </summary>
        public async Task<List<ThirdPositionDetailDto>> GetPosition(IDockingHttpClient _dockingHttpClient, string clientToken)
        {
            // Fills positionlists page by page, then returns it, or a new empty list when nothing
            // was collected.
            await GetPositionRecursion(_dockingHttpClient, clientToken);
            if (positionlists != null && positionlists.Count > 0)
            {
                return positionlists;
            }
            return new List<ThirdPositionDetailDto>();
        }

        /// <summary>
        /// 获取人员信息
        /// </summary>
        public async Task<List<ThirdUserRecordDto>> GetUser(IDockingHttpClient _dockingHttpClient, string clientToken)
        {
            try
            {
                // Resolves the logger from Furion's application service provider on each call.
                _logging = App.GetService<ILogger<UumsOrgClient>>();
                Dictionary<string, string> _parameters = new Dictionary<string, string>();
                _parameters.Add("appCode", this.AppCode);
                var _result = await _dockingHttpClient.GetEntityAsync<CustomResultDto<List<ThirdUserRecordDto>>>(BaseUrl.TrimEnd('/') + UserUrl, null, _parameters);
                if (_result != null && _result.code == "0")
                {
                    // Unlike departments, users replace the cached list instead of being appended
                    // to it.
                    userlist = _result.data;
                    Console.WriteLine($"已经获取人员{ _result.data.Count}");
                    return userlist;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return new List<ThirdUserRecordDto>();
        }

        /// <summary>
        /// 获取人员与岗位信息
        /// </summary>
        public async Task<List<ThirdUserPosition>> GetUserPosition()
        {
            // Returns the instance list when it has entries, otherwise a fresh empty list; nothing
            // here contacts the service.
            if (userpositionslist != null && userpositionslist.Count > 0)
            {
                return userpositionslist;
            }
            return new List<ThirdUserPosition>();
        }

        /// <summary>
        /// 递归获取岗位
        /// </summary>
        private async Task GetPositionRecursion(IDockingHttpClient _dockingHttpClient, string clientToken, int current = 1)
        {
            Dictionary<string, string> _parameters = new Dictionary<string, string>();
            // Fixed page size of 100; current is the 1-based page number and defaults to 1.
            _parameters.Add("size", "100");
            _parameters.Add("current", $"{current}");
            Dictionary<string, string> _headers = new Dictionary<string, string>();
            // The token is sent as the raw header value, with no scheme prefix added.
            _headers.Add("Authorization", $"{clientToken}");
            var _result = await _dockingHttpClient.GetEntityAsync<CustomResultDto<ThirdPositionListDto>>(BaseUrl.TrimEnd('/') + PositionUrl, _parameters, _headers);
            if (_result != null && _result.code == "0")
            {
                _result.data.records.ForEach(x =>
                {
                    ThirdPositionDetailDto detail = new ThirdPositionDetailDto();
                    detail.positionCode = x.positionCode;
                    detail.positionName = x.positionName;
                    detail.updateTime = x.updateTime;
                    detail.createTime = x.createTime;
                    detail.status = x.status;
                    detail.sort = x.sort;
                    positionlists.Add(detail);
                });
                // Fetches the next page only when the server-reported size equals this page's
                // record count. E.g. with 250 positions, pages 1 and 2 hold 100 each and page 3
                // holds 50, which ends it. With exactly 200, page 3 returns 0 records and stops.
                if(_result.data.size == _result.data.records.Count)
                {
                    await GetPositionRecursion(_dockingHttpClient, clientToken, current + 1);
                }
            }
        }
    }
}
