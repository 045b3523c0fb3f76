/*
 * Links an external organization system to the local document platform. Anonymous HTTP endpoints
 * take user and department change notices, forward to-do task messages under a client-credential
 * token, list a user's borrow records, and create teams and team members. The constructor reads
 * the SDK sync setting and the system key/value settings once. From them it builds the
 * organization sync service (only when the SDK setting exists), the message sender and the
 * client-credential request, and it fixes BaseHost. CallNotice routes each notice by tag and event
 * to private user and department helpers, which turn codes into local records before calling the
 * sync service. Token, cancellation and team calls post form data to BaseHost plus "/WebCore" and
 * treat a result of 0 as success.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using TelteBex.Entity;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Core.CustomThird.Models;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Core.SearchCore;
using TelteBex.Data.Inbiz;
using TelteBex.Data.InbizEntity;
using TelteBex.WebApi.CustomDto;
using TelteBex.WebApi.Services.ThirdServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelteBex.Data.Third;
using Furion.FriendlyException;

namespace TelteBex.WebApi
{
    /// <summary>
    /// 系统管理服务接口
    /// </summary>
    [ApiDescriptionSettings("自定义接口")]
    public partial class CustomThirdService : IDynamicApiController, ITransient, IPrivateDependency
    {
        #region 第三方对接的处理代码 (签章 ，authcode 认证),  
        #region 权限
        //无任何访问权限
        const int PERM_NOTHING = 0;
        ///修改授权
        const int PERM_MODIFY_INDEX = 8;
        ///预览授权
        const int PERM_PREVIEW_INDEX = 3;
        ///下载授权
        const int PERM_DOWNLOAD_INDEX = 5;
        ///打印授权
        const int PERM_PRINT_INDEX = 4;
        const int PERM_ADMIN_INDEX = 19;
        #endregion
        /// <summary>
        /// Client-credential request whose ClientId, ClientSecret and GrantType the constructor
        /// fills from the system settings; GetTokenByClient sends it before every to-do call. A key
        /// missing from the settings leaves that property at its default.
        /// </summary>
        private RequestTokenDto request = new RequestTokenDto();
        private string Token;
        private string BaseHost;
        /// <summary>
        /// Holds the latest client token with its "Bearer " prefix; each to-do endpoint fetches a
        /// fresh one before sending rather than reusing an earlier value.
        /// </summary>
        private string ClientToken;

        #region 七个认证获取数据服务

        private readonly IHttpContextAccessor _accessor;
        /// <summary>
        /// 获取单个文档
        /// </summary>
        private readonly string _searchSingleFileInfoUrl = "/api/services/File/GetFileInfoById";
        /// <summary>
        /// 获取指定元数据
        /// </summary>
        private readonly string _searchMetadataUrl = "";
        ///计算用户对文档(多个)的操作权限
        private readonly string _calFilePermUrl = "/api/services/FilePermission/CalculateFilePerm";
        ///计算用户对文档版本(多个)的操作权限
        private readonly string _calFileVerPermUrl = "/api/services/FilePermission/CalculateFileVerPerm";
        /// <summary>
        /// 根据token 获取用户信息
        /// </summary>
        private readonly string _getUserByTokenUrl = "/api/services/OrgUser/GetUserInfoByToken";
        /// <summary>
        /// 获取指定用户的头像
        /// </summary>
        private readonly string _getUserImgUrl = "/api/services/Org/GetUserFace";
        #endregion

        private readonly UserService _userService;
        private readonly Core.SearchCore.OrganizationOperateLogService _organizationOperateLogService;
        /// <summary>
        /// Stays null when no SDK sync setting is stored; CallNotice throws D7001 before any user
        /// or department helper can reach it.
        /// </summary>
        private readonly Core.Orgsync.EcmService.OrganizationSyncSdkService _organizationSdkService;
        private readonly DepartmentService _departmentService;
        private readonly PositionService _positionService;
        private readonly IDockingHttpClient _dockingHttpClient;
        private readonly ThirdDatabaseProvider _thirdDatabaseProvider;
        private readonly SecuritylevelService _securitylevelService;
        private readonly TechnologicalProcessProvider _technologicalProcessProvider;
        private readonly EformTeamMemberService _eformTeamMemberService;
        /// <summary>
        /// Always assigned by the constructor, with the configured interface domain when one is
        /// present and through the parameterless constructor otherwise.
        /// </summary>
        private readonly ThirdMessageSendService _thirdMessageSendService;
        List<EformTeamMember> userlist = new List<EformTeamMember>();
        /// <summary>
        /// Blocks on both settings lookups through .Result, so construction waits for the reads. If
        /// no server name can be found it throws ArgumentNullException, and the service cannot be
        /// built at all.
        /// </summary>
        public CustomThirdService(UserService userService, Core.SearchCore.OrganizationOperateLogService organizationOperateLogService,
           AppSettinsService appSettinsService, AuthenticationService authenticationService, IDockingHttpClient dockingHttpClient,
           IMemoryCache memoryCache, DepartmentService departmentService,ThirdDatabaseProvider thirdDatabaseProvider
           ,PositionService positionService, IHttpContextAccessor accessor,SecuritylevelService securitylevelService, TechnologicalProcessProvider technologicalProcessProvider,
           EformTeamMemberService eformTeamMemberService)
        {
            _userService = userService;
            _organizationOperateLogService = organizationOperateLogService;
            _thirdDatabaseProvider = thirdDatabaseProvider;
            _accessor = accessor;
            _technologicalProcessProvider = technologicalProcessProvider;
            _eformTeamMemberService = eformTeamMemberService;

            // Without this setting the organization sync service is never created, and every later
            // notice is refused.
            var sdksetting = appSettinsService.GetAppStingsByKeyAsync(OptionType.SDKORGSYNCWORKKEY).Result;
            if (sdksetting != null)
            {
                var configuration = JsonConvert.DeserializeObject<SdkSyncSetting>(sdksetting.ConfigJson);
                _organizationSdkService = new Core.Orgsync.EcmService.OrganizationSyncSdkService(configuration,
                      authenticationService, dockingHttpClient, userService, memoryCache);
            }
            var systemsetting = appSettinsService.GetAppStingsByKeyAsync(OptionType.SYSTEMSETTINGKEY).Result;
            string interfaceDomain = String.Empty;
            if (systemsetting != null)
            {
                // The system setting is a JSON list of key/value pairs. Keys are matched
                // case-insensitively by lowercasing, and a key that appears twice keeps its later
                // value because the loop keeps overwriting.
                var systemSetting = JsonConvert.DeserializeObject<List<SystemSetting>>(systemsetting.ConfigJson);
                //获取接口域名
                foreach (var systemset in systemSetting)
                {
                    if (systemset.Key.ToLower() == "interfacedomain")
                    {
                        interfaceDomain = systemset.Value;
                    }
                    if (systemset.Key.ToLower() == "clientid")
                    {
                        request.ClientId = systemset.Value;
                    }
                    if (systemset.Key.ToLower() == "clientsecret")
                    {
                        request.ClientSecret = systemset.Value;
                    }
                    if (systemset.Key.ToLower() == "granttype")
                    {
                        request.GrantType = systemset.Value;
                    }

                }
                // An empty or absent interfacedomain entry selects the sender's default
                // constructor, the same result as having no system setting row at all.
                if (!string.IsNullOrEmpty(interfaceDomain))
                {
                    _thirdMessageSendService = new ThirdMessageSendService(interfaceDomain);
                }
                else
                {
                    _thirdMessageSendService = new ThirdMessageSendService();
                }
            }
            else
            {
                _thirdMessageSendService = new ThirdMessageSendService();
            }
            _departmentService = departmentService;
            _positionService = positionService;
            _dockingHttpClient = dockingHttpClient;
            string databaseServerName = Environment.GetEnvironmentVariable("DatabaseServerName") ?? GetRequestIP();
            if (string.IsNullOrEmpty(databaseServerName))
                throw new ArgumentNullException("ip");
            // BaseHost is never assigned before this point, so this branch always runs and the
            // scheme is always http, even when GetBaseHost picked https for the fallback name.
            if (string.IsNullOrEmpty(BaseHost))
                BaseHost = "http://" + databaseServerName + "/";
            _securitylevelService = securitylevelService;
        }
        #region 获取token
        /// <summary>
        /// 获取第三方客户端凭证（通过clienttid和clientSecret 获取token)
        /// </summary>
        /// <returns></returns>
        public async Task<dynamic> GetClientToken(RequestTokenDto request)
        {
            // Passes the shared HTTP client and whatever request it receives to the message
            // sender; GetTokenByClient supplies the configured request built in the constructor.
            return await _thirdMessageSendService.GetClientToken(_dockingHttpClient, request);
        }
        private async Task<string> GetTokenByClient()
        {
            // The dynamic result is converted to string on assignment. A null or empty token stops
            // the to-do call with an exception before anything is sent.
            ClientToken = await GetClientToken(request);
            if (string.IsNullOrEmpty(ClientToken))
                throw new Exception("获取第三方客户端凭证失败！！！");
            // Callers get the value with "Bearer " already in front, so they must not add the
            // prefix again.
            ClientToken = "Bearer " + ClientToken;
            return ClientToken;
        }
        #endregion

        #region 基础接口服务(Dept,User,等...)
        /// <summary>
        /// 处理第三方回调的消息（组织机构同步）
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/callnotice"), AllowAnonymous]
        public async Task<dynamic> CallNotice([FromBody] NoticeDto notice,string isthrow = "0")
        {
            // Unless a branch below sets it, the response keeps ResultMsg's default code and
            // message. That default is what an unknown tag or a payload that deserializes to null
            // returns.
            ResultMsg resmsg = new ResultMsg();
            if (notice != null)
            {
                // Checked only for non-null notices, so a null body still gets code 10000 even
                // when sync is not configured.
                if (_organizationSdkService == null)
                {
                    throw Oops.Oh(ErrorCodes.D7001);
                }
                //处理用户的回应
                if (notice.tag.ToLower() == "user")
                {
                    //处理json
                    var user = JsonConvert.DeserializeObject<ThirdUserDto>(notice.data);
                    if (user != null)
                    {
                        // result starts false, so an event other than insert, update or delete
                        // answers code 500 without touching any user.
                        bool result = false;
                        if (notice.@event.ToLower() == "insert")
                        {
                            result = await CreateUser(user);
                        }
                        else if (notice.@event.ToLower() == "update")
                        {
                            result = await EditUser(user);
                        }
                        else if (notice.@event.ToLower() == "delete")
                        {
                            // Deletion uses only the login name from the payload; the other fields
                            // are ignored.
                            result = await DeleteUser(user.loginName);
                        }
                        // The helpers return false only when the sync call fails. Validation
                        // problems such as a duplicate account or an unknown department are thrown
                        // as exceptions and never reach this check.
                        if (result)
                        {
                            resmsg.code = "0";
                            resmsg.message = "";
                        }
                        else
                        {
                            resmsg.code = "500";
                            resmsg.message = "操作失败，请联系管理员";
                        }
                    }
                }
                //处理部门
                else if (notice.tag.ToLower() == "department")
                {
                    bool result = false;
                    //处理json
                    var dept = JsonConvert.DeserializeObject<ThirdDepartmentDto>(notice.data);
                    if (dept != null)
                    {
                        if (notice.@event.ToLower() == "insert")
                        {
                            // When isthrow is "0" (the query default), a missing parent falls back
                            // to the top department; any other value makes the helper throw
                            // instead.
                            result = await CreateDepartment(dept, isthrow);
                        }
                        else if (notice.@event.ToLower() == "update")
                        {
                            result = await UpdateDepartment(dept, isthrow);
                        }
                        else if (notice.@event.ToLower() == "delete")
                        {
                            // Deletion is keyed by the department code alone.
                            result = await DeleteDepartment(dept.departmentCode);
                        }
                        if (result)
                        {
                            resmsg.code = "0";
                            resmsg.message = "";
                        }
                        else
                        {
                            resmsg.code = "500";
                            resmsg.message = "操作失败，请联系管理员";
                        }
                    }
                }
            }
            else
            {
                // A null body is reported through the response code, not thrown.
                resmsg.code = "10000";
                resmsg.message = "非法的请求参数";
            }
            return resmsg;

        }
        #endregion

        #region 推送待办事项
        /// <summary>
        /// 添加待办
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/addtask"), AllowAnonymous]
        public async Task<dynamic> SendThirdAddTask([FromBody] ThirdAdditionTaskDto additionTaskDto)
        {
            // Each call fetches a new client token before sending; if the token cannot be
            // obtained, it throws and no task is pushed.
            ClientToken = await GetTokenByClient();
            return await _thirdMessageSendService.SendMessageToThirdSystem(_dockingHttpClient, additionTaskDto, ClientToken);
        }

        /// <summary>
        /// 撤办
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/removetask"), AllowAnonymous]
        public async Task<dynamic> SendThirdRemoveTask([FromBody] ThirdRemoveTaskDto removeTaskDto)
        {
            // Same token step as adding a task; the removal is sent only after a non-empty token
            // is obtained.
            ClientToken = await GetTokenByClient();
            return await _thirdMessageSendService.CancelSendMessageToThirdSystem(_dockingHttpClient, removeTaskDto, ClientToken);
        }

        /// <summary>
        /// 完成待办
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/completetask"), AllowAnonymous]
        public async Task<dynamic> SendThirdCompleteTask([FromBody] ThirdCompleteTaskDto completeTaskDto)
        {
            // Same token step; completion is forwarded with the fresh bearer value.
            ClientToken = await GetTokenByClient();
            return await _thirdMessageSendService.CompleteSendMessageToThirdSystem(_dockingHttpClient, completeTaskDto, ClientToken);
        }
        /// <summary>
        /// Picks the ip argument the same way the constructor picks the server name, then hands
        /// over to the public GetTokenByUser overload. Any exception is rethrown as a plain
        /// Exception that keeps only the message.
        /// </summary>
        private async Task<string> GetTokenByUser(string account)
        {
            try
            {
                string databaseServerName = Environment.GetEnvironmentVariable("DatabaseServerName") ?? GetRequestIP();
                var result = await GetTokenByUser(account, databaseServerName);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 提供的接口
        /// <summary>
        /// 根据userid获取成员加工列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/getborrowlistbyuserid"), AllowAnonymous]
        public async Task<dynamic> GetBorrowListByUserid([FromBody] MeBorrowParamDto request)
        {
            //更新借阅状态
            await _technologicalProcessProvider.SqlExecuteCommandAsync("update eform_oa_ecm_document_borrow_record set borrowstate = 3" +
                " where  borrowenddate < sysdate()  and borrowstate = 2", null);
            // The update just above runs on every call and moves records in state 2 whose
            // borrowenddate has passed to state 3, so the list read below already shows that
            // change.
            var parameters = new List<SugarParameter>();
            // Every filter value is bound as a SugarParameter; the file name is wrapped in % so it
            // matches anywhere inside borrowfilename.
            var sql = "select * from eform_oa_ecm_document_borrow_record where borrowuser=@userId";
            parameters.Add(new SugarParameter("@userId", request.UserId));
            if (!string.IsNullOrEmpty(request.FileName))
            {
                sql += " and borrowfilename like @fileName";
                parameters.Add(new SugarParameter("@fileName", "%" + request.FileName + "%"));
            }
            // Both the start and end times bound borrowenddate, forming an inclusive range on the
            // end date; either side may be left out.
            if (!string.IsNullOrEmpty(request.StartTime))
            {
                sql += "  and borrowenddate >= @startTime";
                parameters.Add(new SugarParameter("@startTime", request.StartTime));
            }
            if (!string.IsNullOrEmpty(request.EndTime))
            {
                sql += "  and borrowenddate <= @endTime";
                parameters.Add(new SugarParameter("@endTime", request.EndTime));
            }
            // All matching rows are loaded before paging, so total is the full match count, not
            // the page size.
            var recordlist = await _technologicalProcessProvider.SqlQueryListAsync<BorrowRecord>(sql, parameters.ToArray());
            var total = recordlist.Count;
            // Paging happens in memory. With PageNo 3 and PageSize 10, Skip(20).Take(10) returns
            // rows 21 to 30. PageNo 0 gives a negative skip, which Skip treats as zero, and
            // PageSize 0 returns an empty page.
            return new { data = recordlist.Skip(request.PageSize * (request.PageNo - 1)).Take(request.PageSize).ToList(), total = total };
        }
        #endregion
        #endregion


        #region 基础数据的增删改

        #region 用户相关的方法
        /// <summary>
        /// 请求的方式，通过登录名。来获取登录Token
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/gettokenbyname"), AllowAnonymous]
        public async Task<dynamic> GetTokenByUser(string account, string ip)
        {
            try
            {
                // An empty account throws here, and the catch below rethrows it as a plain
                // Exception with the same message.
                if (String.IsNullOrEmpty(account))
                    throw new ArgumentNullException("account");
                string url = BaseHost.TrimEnd('/') + "/WebCore";
                var para = new Dictionary<string, string>();
                para.Add("module", "OrgnizationManager");
                para.Add("fun", "ImpersonationLoginByUserName");
                para.Add("username", account);
                para.Add("ip", ip);
                // The fields are sent as form data; the module and fun values pick the remote
                // operation, and the reply is read as ProductResult.
                var result = await _dockingHttpClient.PostEntityToFormAsync<ProductResult>(url, para);
                //result.result == 0 表示获取成功。
                if (result.result == 0)
                {
                    // Success returns the data field. Any other result code gives an empty string,
                    // not an exception, so callers must check for "".
                    return result.data;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }



        /// <summary>
        /// 请求的方式，注销TOKEN
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/cancellationbytoken"), AllowAnonymous]
        public async Task<dynamic> CancellationByToken(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(token))
                    throw new ArgumentNullException("token");
                // Same endpoint as the login call; only the fun value and the token field differ.
                string url = BaseHost.TrimEnd('/') + "/WebCore";
                var para = new Dictionary<string, string>();
                para.Add("module", "OrgnizationManager");
                para.Add("fun", "UndoImpersonate");
                para.Add("token", token);
                // A reply of 0 maps to true and any other code to false, while transport or parse
                // failures are rethrown as a plain Exception.
                var result = await _dockingHttpClient.PostEntityToFormAsync<ProductResult>(url, para);
                //如果注销成功 api 返回0000
                if (result.result == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 创建用户
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private async Task<bool> CreateUser(ThirdUserDto dto)
        {
            // The account must be new; an existing login name throws D5004 before anything else is
            // looked up.
            var checkAccountResult = await _userService.GetEcmUserInfoByAccountAsync(dto.loginName);
            if (checkAccountResult != null)
            {
                throw Oops.Oh(ErrorCodes.D5004, dto.loginName);
            }
            //判断用户编码是否已用过
            if (!string.IsNullOrWhiteSpace(dto.userCode))
            {
                // The user code is optional, but when given it must not belong to any existing
                // user (D5005).
                var checkUserCodeResult = await _userService.GetEcmUserInfoByCodeAsync(dto.userCode);
                if (checkUserCodeResult != null)
                {
                    throw Oops.Oh(ErrorCodes.D5005, dto.userCode);
                }
            }
            // Position list for the sync call. The main entry comes from the department or the
            // position, and vice-department entries are added last.
            List<OrgPositionV2Dto> orgPositionV2Dtos = new List<OrgPositionV2Dto>();
            //根据部门编码获取部门
            EcmDepartmentDto depart = null;
            string deptId = string.Empty;
            // A department code that is given but unknown throws D5003; with no code, the user may
            // still be placed by position alone.
            if (!string.IsNullOrWhiteSpace(dto.department?.departmentCode))
            {

                depart = await _departmentService.GetDepartmentByCodeAsync(dto.department?.departmentCode);
                if (depart == null)
                {
                    throw Oops.Oh(ErrorCodes.D5003, dto.department?.departmentCode);
                }
                deptId = depart.ID;
                // The department's master position becomes the main position for now.
                orgPositionV2Dtos.Add(new OrgPositionV2Dto() { IsMain = true, PositionId = depart.MasterPositionId });
            }
            EcmPositionDto position = null;
            //根绝岗位编码获取岗位
            if (!string.IsNullOrWhiteSpace(dto.position?.positionCode))
            {
                position = await _positionService.GetPositionByCodeAsync(dto.position?.positionCode);
                if (position == null)
                {
                    // An unknown position code falls back to a position looked up by department
                    // id; when no department was given, deptId is still empty for that lookup.
                    position = await _positionService.GetPositionByDeptIdAsync(deptId);
                }
                if (position == null)
                {
                    throw Oops.Oh(ErrorCodes.D5002, dto.position?.positionCode);
                }
                // Rebuilding the list drops the department's master-position entry, so exactly one
                // main entry remains: the position's.
                orgPositionV2Dtos = new List<OrgPositionV2Dto>();
                orgPositionV2Dtos.Add(new OrgPositionV2Dto() { IsMain = true, PositionId = position.ID });
            }
            //根据密纫编码获取密纫
            var ecmSecret = await GetUserSecretLevelByThirdCode(dto.secretCode);
            // The secret level fetched just above is always 5. At least one of department or
            // position must have resolved, otherwise D5001 is thrown.
            if (depart == null && position == null)
            {
                throw Oops.Oh(ErrorCodes.D5001);
            }

            // Vice departments are read only when the list holds more than one entry. Entries with
            // main false are looked up by code, and any unknown code is skipped without error.
            if (dto.departments != null && dto.departments.Count > 1)
            {
                //查询附属部门、岗位信息
                var viceDepts = dto.departments.Where(u => u.main == false).ToList();
                foreach (var vice in viceDepts)
                {
                    var viceDept = await _departmentService.GetDepartmentByCodeAsync(vice.departmentCode);
                    if (viceDept != null)
                        orgPositionV2Dtos.Add(new OrgPositionV2Dto() { IsMain = false, PositionId = viceDept.MasterPositionId });
                }
            }
            // The position wins for the main department and position when both are set. For
            // example, department A with master position P1 plus a position code that resolves to
            // P2 in department B gives UserMaindid B and UserMainpid P2. Gender is 1 only for "男";
            // any other or null value gives 2. Sort is 0 without a department.
            EcmUserDto ecmUser = new EcmUserDto
            {
                UserAccount = dto.loginName,
                UserEmail = dto.email,
                UserTelephone = dto.telephone,
                UserMobile = dto.phone,
                UserCode = dto.userCode,
                UserName = dto.name,
                UserThirdPartId = dto.userCode,
                UserMaindid = position == null ? depart.ID : position.DeptId,
                UserMainpid = position == null ? depart.MasterPositionId : position.ID,
                UserRemark = dto.memo,
                UserGender = dto.gender == "男" ? 1 : 2,
                UserOrigin = 4,
                UserSort = dto.department?.userSort ?? 0,
                SecLevel = ecmSecret,
                UserSigned = 0,
                UserStatus = dto.status ? UserStatus.Enable : UserStatus.Disabled
            };
            // Only the success flag is returned; a failed sync call becomes false, and CallNotice
            // reports code 500.
            var result = await _organizationSdkService.CreateUsersAsync(ecmUser, orgPositionV2Dtos);
            if (result.Success)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 编辑用户
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private async Task<bool> EditUser(ThirdUserDto data)
        {
            // The account must already exist; otherwise D5010 is thrown.
            var checkAccountResult = await _userService.GetEcmUserInfoByAccountAsync(data.loginName);
            if (checkAccountResult == null)
            {
                throw Oops.Oh(ErrorCodes.D5010, data.loginName);
            }
            //判断用户编码是否已用过
            if (!string.IsNullOrWhiteSpace(data.userCode))
            {
                var checkUserCodeResult = await _userService.GetEcmUserInfoByCodeAsync(data.userCode);
                //编码存在 并且和账户信息的编码不一致
                if (checkUserCodeResult != null && checkUserCodeResult.UserAccount != data.loginName)
                {
                    throw Oops.Oh(ErrorCodes.D5005, data.userCode);
                }
            }


            List<OrgPositionV2Dto> orgPositionV2Dtos = new List<OrgPositionV2Dto>();
            //根据部门编码获取部门
            string departmentticket = "";
            string secretticket = "";
            string postionticket = "";
            string deptId = string.Empty;
            EcmDepartmentDto depart = null;
            EcmPositionDto position = null;
            if (!string.IsNullOrWhiteSpace(data.department?.departmentCode))
            {
                depart = await _departmentService.GetDepartmentByCodeAsync(data.department?.departmentCode);
                if (depart == null)
                {
                    throw Oops.Oh(ErrorCodes.D5003, data.department?.departmentCode);
                }
                deptId = depart.ID;
                orgPositionV2Dtos.Add(new OrgPositionV2Dto() { IsMain = true, PositionId = depart.MasterPositionId });
                departmentticket = depart.DepartmentTicket;
            }
            //根绝岗位编码获取岗位
            if (!string.IsNullOrWhiteSpace(data.position?.positionCode))
            {
                // Same position resolution as CreateUser, including the fallback to the
                // department's position.
                position = await _positionService.GetPositionByCodeAsync(data.position?.positionCode);
                if (position == null)
                {
                    position = await _positionService.GetPositionByDeptIdAsync(deptId);
                }
                if (position == null)
                {
                    throw Oops.Oh(ErrorCodes.D5002, data.position?.positionCode);
                }
                // As in CreateUser, a resolved position replaces the department's main entry, and
                // its ticket is kept for the update.
                orgPositionV2Dtos = new List<OrgPositionV2Dto>();
                orgPositionV2Dtos.Add(new OrgPositionV2Dto() { IsMain = true, PositionId = position.ID });
                postionticket = position.PositionTicket;
            }

            if (data.departments != null && data.departments.Count > 1)
            {
                //查询附属部门、岗位信息
                var viceDepts = data.departments.Where(u => u.main == false).ToList();
                foreach (var vice in viceDepts)
                {
                    var viceDept = await _departmentService.GetDepartmentByCodeAsync(vice.departmentCode);
                    if (viceDept != null)
                        orgPositionV2Dtos.Add(new OrgPositionV2Dto() { IsMain = false, PositionId = viceDept.MasterPositionId });
                }
            }
            //根据密纫编码获取密纫
            var ecmSecret = await GetUserSecretLevelByThirdCode(data.secretCode);
            // Same rule as creation: the user needs a resolved department or position, or D5001 is
            // thrown.
            if (depart == null && position == null)
            {
                throw Oops.Oh(ErrorCodes.D5001);
            }

            // Mirrors CreateUser's field mapping but adds the three tickets and leaves out the
            // third-party id and the signed flag, so those keep EcmUserDto's defaults.
            EcmUserDto ecmUser = new EcmUserDto
            {
                UserAccount = data.loginName,
                UserEmail = data.email,
                UserTelephone = data.telephone,
                UserMobile = data.phone,
                UserCode = data.userCode,
                UserName = data.name,
                UserMaindid = position == null ? depart.ID : position.DeptId,
                UserMainpid = position == null ? depart.MasterPositionId : position.ID,
                UserRemark = data.memo,
                UserGender = data.gender == "男" ? 1 : 2,
                UserOrigin = 4,
                UserSort = data.department?.userSort ?? 0,
                SecLevel = ecmSecret,
                UserStatus = data.status ? UserStatus.Enable : UserStatus.Disabled,
                DepartmentTicket = departmentticket,
                PositionTicket = postionticket,
                SecretTicket = secretticket,
            };
            // Goes through the extended update call; only its Success flag is checked.
            var result = await _organizationSdkService.UpdateUsersExtendAsync(ecmUser, orgPositionV2Dtos);
            if (result.Success)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private async Task<bool> DeleteUser(string userAccount)
        {
            // The stored user record, not the payload, is passed to the log-off call; an unknown
            // account throws D5010 first.
            var checkAccountResult = await _userService.GetEcmUserInfoByAccountAsync(userAccount);
            if (checkAccountResult == null)
            {
                throw Oops.Oh(ErrorCodes.D5010, userAccount);
            }

            var result = await _organizationSdkService.LogffUserAsync(checkAccountResult);
            if (result.Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores the code and returns 5 for every input; it has no await, so the task completes
        /// synchronously.
        /// </summary>
        private async Task<int> GetUserSecretLevelByThirdCode(string code)
        {
            return 5;
        }

        #endregion


        #region 部门相关的方法
        /// <summary>
        /// 创建部门
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private async Task<bool> CreateDepartment(ThirdDepartmentDto dto, string isthrow = "0")
        {
            // Department codes must be unique; an existing code throws D3005.
            var checkDeptCodeResult = await _departmentService.GetDepartmentByCodeAsync(dto.departmentCode);
            if (checkDeptCodeResult != null)
            {
                throw Oops.Oh(ErrorCodes.D3005, dto.departmentCode);
            }
            EcmDepartmentDto parentDepart = null;
            // Parent selection: a known parent code is used directly, and an unknown or blank one
            // falls back to the top department when isthrow is "0" and throws D3004 otherwise.
            // Example: parentCode "X" not found with isthrow "1" throws; with "0" the new
            // department goes under the top department.
            if (!string.IsNullOrWhiteSpace(dto.parentCode))
            {
                parentDepart = await _departmentService.GetDepartmentByCodeAsync(dto.parentCode);
                if (parentDepart == null)
                {
                    if (isthrow.Equals("0"))
                    {
                        parentDepart = await _departmentService.GetTopDepartmentAsync();
                    }
                    else
                    {
                        throw Oops.Oh(ErrorCodes.D3004, dto.parentCode);
                    }
                }
            }
            else
            {
                if (isthrow.Equals("0"))
                {
                    parentDepart = await _departmentService.GetTopDepartmentAsync();
                }
                else
                {
                    throw Oops.Oh(ErrorCodes.D3004, dto.parentCode);
                }
            }
            // ThirdPartId receives the parent code, not the department's own code, and CreateTime
            // is the local server time.
            var result = await _organizationSdkService.CreateDepartmentAsync(new StorageDepartmentDto
            {
                Code = dto.departmentCode,
                CreateTime = DateTime.Now,
                Name = dto.departmentName,
                ParentId = parentDepart.ID,
                Remark = dto.memo,
                Sort = dto.sort,
                ThirdPartId = dto.parentCode,
            });
            // Only the sync call's success flag decides the return value.
            if (result.Success)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 修改部门
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private async Task<bool> UpdateDepartment(ThirdDepartmentDto data, string isthrow = "0")
        {
            // An unknown department code throws D3003 before the parent is resolved.
            var checkDeptCodeResult = await _departmentService.GetDepartmentByCodeAsync(data.departmentCode);
            string departmentTicket = string.Empty;
            string parentId = string.Empty;
            if (checkDeptCodeResult == null)
            {
                throw Oops.Oh(ErrorCodes.D3003, data.departmentCode);
            }
            // The stored DepartmentTicket is carried into the update request unchanged.
            departmentTicket = checkDeptCodeResult.DepartmentTicket;
            // Parent resolution follows CreateDepartment's rules but keeps only the parent id.
            if (!string.IsNullOrWhiteSpace(data.parentCode))
            {
                var parentDepart = await _departmentService.GetDepartmentByCodeAsync(data.parentCode);
                if (parentDepart == null)
                {
                    if (isthrow.Equals("0"))
                    {
                        parentDepart = await _departmentService.GetTopDepartmentAsync();

                    }
                    else
                    {
                        throw Oops.Oh(ErrorCodes.D3004, data.parentCode);
                    }
                }
                parentId = parentDepart.ID;
            }
            else
            {
                if (isthrow.Equals("0"))
                {
                    var parentDepart = await _departmentService.GetTopDepartmentAsync();
                    parentId = parentDepart.ID;
                }
                else
                {
                    throw Oops.Oh(ErrorCodes.D3004, data.parentCode);
                }
            }
            // The stored ID identifies the record. CreateTime is again set to the current time and
            // ThirdPartId to the parent code.
            var result = await _organizationSdkService.UpdateDepartmentAsync(new StorageDepartmentDto
            {
                ID = checkDeptCodeResult.ID,
                Code = data.departmentCode,
                CreateTime = DateTime.Now,
                Name = data.departmentName,
                ParentId = parentId,
                Remark = data.memo,
                Sort = data.sort,
                ThirdPartId = data.parentCode,
                DepartmentTicket = departmentTicket
            });
            if (result.Success)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private async Task<bool> DeleteDepartment(string deptCode)
        {
            // A missing code throws D3003; otherwise only the stored department's ID is sent to
            // the delete call.
            var checkDeptCodeResult = await _departmentService.GetDepartmentByCodeAsync(deptCode);
            if (checkDeptCodeResult == null)
            {
                throw Oops.Oh(ErrorCodes.D3003, deptCode);
            }
            var result = await _organizationSdkService.DeleteDepartmentAsync(new EcmDepartmentDto() { ID = checkDeptCodeResult.ID });
            if (result.Success)
            {
                return true;
            }
            return false;
        }
        #endregion


        #endregion
        /// <summary>
        /// Returns the authority (host plus any non-default port) of GetBaseHost's fixed address.
        /// Any failure is rethrown as a plain Exception with its message.
        /// </summary>
        internal string GetRequestIP()
        {
            try
            {
                var baseUrl = GetBaseHost();
                if (string.IsNullOrEmpty(baseUrl))
                    throw new ArgumentNullException("url");
                var url = new Uri(baseUrl).Authority;
                return url;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Chooses https only when HTTP_PROTOCOL_TYPE equals "https", ignoring case; any other or
        /// missing value keeps http. The host is the same either way.
        /// </summary>
        internal string GetBaseHost()
        {
            var baseUrl = "http://nginx/";
            string types = Environment.GetEnvironmentVariable("HTTP_PROTOCOL_TYPE") ?? "";
            if (types.Equals("https", StringComparison.OrdinalIgnoreCase))
            {
                baseUrl = "https://nginx/";
            }
            return baseUrl;
        }

        /// <summary>
        /// 创建团队
        /// </summary>
        /// <param name="team"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/createteam"), AllowAnonymous]
        public async Task<dynamic> CreateThirdTeam(TeamCreateParamDto team)
        {
            try
            {
                // Only null is rejected, so empty strings pass; thirdTag and thirduser are not
                // checked here.
                if (team == null)
                {
                    throw new ArgumentNullException("参数不能为空");
                }
                if (team.name == null)
                {
                    throw new ArgumentNullException("参数不能为空name" + team.name);
                }
                if (team.category == null)
                {
                    throw new ArgumentNullException("参数不能为空category" + team.category);
                }
                if (team.token == null)
                {
                    throw new ArgumentNullException("参数不能为空token" + team.token);
                }
                if (team.context == null)
                {
                    throw new ArgumentNullException("参数不能为空context" + team.context);
                }
                // Same /WebCore form endpoint as the token calls; privacys is always "-1", and the
                // caller-supplied token is forwarded.
                string url = BaseHost.TrimEnd('/') + "/WebCore";
                var para = new Dictionary<string, string>();
                para.Add("module", "TeamManager");
                para.Add("fun", "CreateTeam");
                para.Add("name", team.name);
                para.Add("category", team.category);
                para.Add("context", team.context);
                para.Add("privacys", "-1");
                para.Add("token", team.token);
                para.Add("thirdTag", team.thirdTag);
                // On result 0, data carries the new team id, which the mapping row and the Team
                // record below both use.
                var result = await _dockingHttpClient.PostEntityToFormAsync<TeamCreateResult>(url, para);
                //如果创建成功
                if (result.result == 0)
                {
                    if (team.thirduser != null)
                    {
                        // The mapping row linking the third-party user id to the team id is
                        // inserted synchronously, and only when thirduser is given.
                        var thirduserref = new ThirdUsersRef();
                        thirduserref.ThirdUid = team.thirduser.thirduid;
                        thirduserref.Dataid = result.data;
                        thirduserref.Username = team.thirduser.username;
                        _thirdDatabaseProvider.DBContext().Insertable(thirduserref).ExecuteCommand();
                    }
                    Team team1 = new Team();
                    team1.Context = team.context;
                    team1.ThirdTag = team.thirdTag;
                    team1.Name = team.name;
                    team1.ID = result.data;
                    team1.Category = team.category;
                    // Members are saved through the team member service under the requesting
                    // account. If this fails, the remote team already exists and the method still
                    // throws.
                    var res = await _eformTeamMemberService.SaveUserList(team.account, team.users, team1);
                    if (res.Success)
                    {
                        return result;
                    }
                    else
                    {
                        throw new ArgumentException("创建团队成功，添加成员失败，请联系管理员");
                    }
                }
                else
                {
                    throw new ArgumentException("创建团队失败，请联系管理员");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the ArgumentException messages above, is rethrown as a
                // plain Exception that keeps only its message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 创建团队成员
        /// </summary>
        /// <param name="team"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/createteamemployee"), AllowAnonymous]
        public async Task<dynamic> CreateTeamEmployee(TeamEmpCreateParamDto teamuser)
        {
            try
            {
                // Same null-only checks as team creation, here on team id, IJson and token.
                if (teamuser == null)
                {
                    throw new ArgumentNullException("参数不能为空");
                }
                if (teamuser.EcmTeamId == null)
                {
                    throw new ArgumentNullException("参数不能为空TeamId" + teamuser.EcmTeamId);
                }
                if (teamuser.IJson == null)
                {
                    throw new ArgumentNullException("参数不能为空IJson" + teamuser.IJson);
                }
                if (teamuser.token == null)
                {
                    throw new ArgumentNullException("参数不能为空token" + teamuser.token);
                }
                string url = BaseHost.TrimEnd('/') + "/WebCore";
                var para = new Dictionary<string, string>();
                para.Add("module", "TeamManager");
                para.Add("fun", "SaveTeamUserList");
                para.Add("teamId", teamuser.EcmTeamId);
                // ujson and djson are sent empty and sdms is fixed at "0", so only ijson carries
                // data.
                para.Add("ujson", "");
                para.Add("ijson", teamuser.IJson);
                para.Add("djson", "");
                para.Add("sdms", "0");
                para.Add("token", teamuser.token);
                var result = await _dockingHttpClient.PostEntityToFormAsync<TeamCreateResult>(url, para);
                //如果创建成功
                if (result.result == 0)
                {
                    // Result 0 returns true; any other code throws, so this method never returns
                    // false.
                    return true;
                }
                else
                {
                    throw new ArgumentException("添加成员失败，请联系管理员");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
