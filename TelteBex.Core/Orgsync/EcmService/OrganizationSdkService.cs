/*
 * Wraps the remote organization service's HTTP endpoints for departments, positions, users and
 * licenses, plus a local bulk user insert, each behind a Polly retry policy. Each HTTP method
 * builds a JSON body (a form body for the license query) that carries the shared Token, posts it
 * to BaseHost plus a fixed path, and copies the ReturnValueResult code and message into an
 * OrgResult. The constructor blocks until RetryToken has produced a token. Every call reads that
 * same field, and a JsonWriterException from the HTTP client makes the handler fetch a new token,
 * store it and throw so Polly runs the attempt again with the new value. Several operations choose
 * between an OrgV2 endpoint and an older endpoint, each with its own payload shape, by comparing
 * _orgSyncSetting.EcmVersions with 5150.
 */
using Furion;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Data;
using TelteBex.Entity;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync.EcmService
{
    public partial class OrganizationSdkService
    {
        /// <summary>
        /// Decides whether CreateDepartmentAsync sends anything: only EcmSdk and Sdk lead to a
        /// request, and any other value returns a fresh OrgResult untouched.
        /// </summary>
        private readonly OrganizationSyncType _syncType;
        /// <summary>
        /// Access credential placed in every request body, and in the query string for
        /// GetLicenseAsync. The constructor sets it, the JsonWriterException handlers replace it,
        /// and RetryToken also writes it when EcmVersions is at least 5120. It is shared by every
        /// call on this instance, so a refresh inside one method is also seen by later calls and by
        /// retry attempts.
        /// </summary>
        private string Token;
        /// <summary>
        /// Every path is appended to BaseHost after trailing '/' characters are trimmed from
        /// BaseHost. A base of "host/" with this path gives
        /// "host/api/services/OrgV2Department/CreateDepartment" with a single slash between them.
        /// </summary>
        readonly string _CreateDepartmentUrl = "/api/services/OrgV2Department/CreateDepartment";
        readonly string _CreateDepartmentUrlv1 = "/api/services/OrgDepartment/CreateDepartment";
        /// <summary>
        /// Edit paths come in pairs: methods use the OrgV2 form when EcmVersions is at least 5150
        /// and the older form otherwise, and the body they send differs with it.
        /// </summary>
        readonly string _ChangeDepartmentUrl = "/api/services/OrgV2Department/EditDepartment";
        readonly string _ChangeDepartmentUrlv1 = "/api/services/OrgDepartment/EditDepartment";
        readonly string _DeleteDepartmentUrl = "/api/services/OrgDepartment/DeleteDepartmentById";
        readonly string _CreatePositionUrl = "/api/services/OrgV2Position/CreatePosition";
        readonly string _CreatePositionUrlV1 = "/api/services/OrgPosition/CreatePosition";
        readonly string _ChangePositionUrl = "/api/services/OrgV2Position/EditPosition";
        readonly string _ChangePositionUrlV1 = "/api/services/OrgPosition/EditPosition";
        readonly string _DeletePositionUrl = "/api/services/OrgPosition/DeletePositionById";
        readonly string _CreateUsertUrl = "/api/services/OrgV2User/CreateUser";
        readonly string _CreateUsertUrlv1 = "/api/services/OrgUser/CreateUser";
        readonly string _ChangeUsertUrl = "/api/services/OrgV2User/EditUser";
        readonly string _ChangeUsertUrlv1 = "/api/services/OrgUser/EditUser";
        /// <summary>
        /// Activation has only this older form; ActivateUser uses it whatever the version.
        /// </summary>
        readonly string _ActiveUsertUrlv1 = "/api/services/OrgUser/ActivateUser";
        /// <summary>
        /// LogffUserAsync removes users through this Logoff path.
        /// </summary>
        readonly string _DeleteUserUrl = "/api/services/OrgUser/Logoff";
        readonly string _CreateGroupUrl = "/api/services/OrgUserGroup/CreateGroup";
        readonly string _ChangeGroupUrl = "/api/services/OrgUserGroup/EditGroup";
        readonly string _DeleteGroupUrl = "/api/services/OrgUserGroup/DeleteGroupById";
        /// <summary>
        /// Used by CreateAppIntegAsync, which authenticates with a token obtained for the "admin"
        /// account rather than with Token.
        /// </summary>
        readonly string _CreateAppIntegUrl = "/api/services/Org/CreateAppInteg";

        private AuthenticationService _authenticationService;
        /// <summary>
        /// Supplies EcmVersions, which picks the endpoint shapes and the token strategy, and
        /// IntegrationKey and OperatorAccount, which are used for integration login.
        /// </summary>
        private OrgSyncSetting _orgSyncSetting;
        private readonly UserService _userService;
        private readonly IDockingHttpClient _dockingHttpClient;
        private readonly SyncOrganizationProvider _syncOrganizationProvider;
        /// <summary>
        /// Account the service acts as: its UserId is sent as LoginUserInfo and its UserAccount is
        /// used to obtain tokens.
        /// </summary>
        private readonly EcmUserDto _OperatorUser;
        /// <summary>
        /// Root address of the remote service. Trailing slashes are stripped each time a URL is
        /// built.
        /// </summary>
        private string BaseHost;


        /// <summary>
        /// Stores the collaborators and then fetches a token before returning, so constructing the
        /// service already performs token lookup or login. If every token attempt fails, the
        /// exception escapes from the constructor.
        /// </summary>
        public OrganizationSdkService(OrganizationSyncType syncType, AuthenticationService authenticationService, OrgSyncSetting orgSyncSetting,
            UserService userService, IDockingHttpClient dockingHttpClient, SyncOrganizationProvider syncOrganizationProvider, EcmUserDto OperatorUser,string baseHost)
        {
            this._authenticationService = authenticationService;
            this._syncType = syncType;
            this._orgSyncSetting = orgSyncSetting;
            this._userService = userService;
            this._dockingHttpClient = dockingHttpClient;
            this.BaseHost = baseHost;
            this._syncOrganizationProvider = syncOrganizationProvider;
            this._OperatorUser = OperatorUser;
            // GetAwaiter().GetResult() blocks the calling thread until the token task completes
            // and rethrows its exception without an AggregateException wrapper. The assignment
            // here also covers the path where EcmVersions is below 5120, because on that path
            // RetryToken does not set Token itself.
            Token = RetryToken().GetAwaiter().GetResult();
        }


        /// <summary>
        /// 创建部门
        /// </summary>
        /// <param name="dept"></param>
        /// <returns></returns>
        public async Task<OrgResult> CreateDepartmentAsync(StorageDepartmentDto dept)
        {
            OrgResult orgResult = new OrgResult();
            // Both sync types share one code path, and there is no version branch: department
            // creation always uses the OrgV2 endpoint.
            switch (this._syncType)
            {
                case OrganizationSyncType.EcmSdk:
                case OrganizationSyncType.Sdk:

                    // Handle<Exception> matches every exception, so the body runs once plus up to
                    // three retries, four attempts in all. If the fourth attempt throws, the
                    // exception reaches the caller and orgResult is never returned.
                    await Policy.Handle<Exception>()
                        .Or<HttpRequestException>(o => o.StatusCode != System.Net.HttpStatusCode.OK)
                        .RetryAsync(3).ExecuteAsync(async () =>
                        {
                            
                            // Both the URL and the body are built inside the retried lambda, so
                            // each attempt reads the current Token, including one replaced by the
                            // handler below.
                            string url = BaseHost.TrimEnd('/') + _CreateDepartmentUrl;
                            // ShortName reuses Name and LanguageCode reuses Code, so the remote
                            // side receives the same value twice.
                            HttpContent content = new StringContent(
                            JsonConvert.SerializeObject(
                            new
                            {
                                dept.Code,//部门代码
                                ParentId = dept.ParentId,//父部门Id
                                dept.Name,//部门名称
                                ShortName = dept.Name,//部门简称
                                dept.Remark,//备注
                                dept.ThirdPartId,//第三方ID
                                LanguageCode = dept.Code,//语言代码
                                dept.Sort,//排序
                                this.Token,//访问凭证 
                            }), Encoding.UTF8, "application/json");

                            try
                            {

                                var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<string>>(url, content);

                                // A nonzero result code counts as failure. The code waits one
                                // second and throws, which makes Polly try the whole request
                                // again.
                                if (result.result != 0)
                                {
                                    await Task.Delay(1000);
                                    throw new Exception("出错：" + result.message);
                                }
                                // Success is set before the response data is parsed. Each id below
                                // stays at its default when its key is absent from the data.
                                orgResult.Success = true;
                                // data is expected to be a JSON object string. Its keys are
                                // matched exactly as spelled here, including case.
                                var objDept = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.data);
                                if (objDept.TryGetValue("Id", out Object _Id))
                                {
                                    orgResult.Id = _Id?.ToString() ?? "";

                                }
                                if (objDept.TryGetValue("IdentityId", out Object _IdentityId))
                                {
                                    var strIdentityId = _IdentityId?.ToString() ?? "";
                                    // TryParse leaves 0 when the text is not an integer: "42"
                                    // gives 42, while "" or "abc" gives 0.
                                    int.TryParse(strIdentityId, out int _dOrgIdentityId);
                                    orgResult.IdentityId = _dOrgIdentityId;

                                }
                                if (objDept.TryGetValue("PositionId", out Object _PositionId))
                                {
                                    orgResult.PositionId = _PositionId?.ToString() ?? "";

                                }
                                // The key is looked up exactly as written, so the response must
                                // use this same spelling for PositionIdentytiId to be filled.
                                if (objDept.TryGetValue("PositionIdentytiId", out Object _PositionIdentytiId))
                                {
                                    var strPIdentytiId = _PositionIdentytiId?.ToString() ?? "";
                                    int.TryParse(strPIdentytiId, out int _dOrgPIdentytiId);
                                    orgResult.PositionIdentytiId = _dOrgPIdentytiId;
                                }
                            }
                            catch (JsonWriterException ex)
                            {
                                // A JsonWriterException from the HTTP client is handled as an
                                // expired token. The handler refreshes and stores the token,
                                // pauses two seconds and throws, so the next Polly attempt
                                // rebuilds the body with the new Token.
                                string newToken = await this.RetryToken();
                                Token = newToken;
                                await Task.Delay(2000);
                                throw new Exception("token失效");
                            }


                        });




                    break;

                default:
                    break;
            }


            return orgResult;
        }


        /// <summary>
        /// 更新部门
        /// </summary>
        /// <param name="oldDept"></param>
        /// <param name="parentDept"></param>
        /// <returns></returns>
        public async Task<OrgResult> ChangeDepartmentAsync(EcmDepartmentDto oldDept, EcmDepartmentDto parentDept)
        {
            // Any exception from the retry pipeline, including the final failed attempt, is passed
            // on to the caller.
            try
            {
                OrgResult orgResult = new OrgResult();

                await Policy.Handle<Exception>()
               .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
               .RetryAsync(3).ExecuteAsync(async () =>
               {
                   string url = "";
                   string content_Str = "";
                   // From version 5150 the OrgV2 body is sent: it identifies the department by its
                   // IdentityId and the parent by parentDept.ID. Older versions need the parent's
                   // MasterPositionId, which is looked up locally.
                   if (_orgSyncSetting.EcmVersions >= 5150)
                   {
                       content_Str = JsonConvert.SerializeObject(
                        new
                        {
                            Id = oldDept.IdentityId,
                            oldDept.Code,
                            ParentId = parentDept.ID,
                            oldDept.Name,
                            oldDept.Sort,
                            oldDept.Remark,
                            Token
                        });
                       url = BaseHost.TrimEnd('/') + _ChangeDepartmentUrl;
                   }
                   else
                   {
                       // DepartmentService is resolved from Furion's container on each attempt. A
                       // missing parent throws, which Polly retries; after the fourth attempt the
                       // exception reaches the caller.
                       var getparentDept = await App.GetService<DepartmentService>().GetDepartmentByIdAsync(parentDept.ID);
                       if (getparentDept == null)
                       {
                           throw new Exception("上传部门未找到");
                       }
                       // Older body: the department is sent by its local ID with a v1 marker in
                       // ExtPropertys. The parent goes as ParentId1 set to the parent's
                       // MasterPositionId, Sort is sent as Rtx, and ThirdPartId is sent as
                       // IdentityId.
                       content_Str = JsonConvert.SerializeObject(
                        new
                        {
                            Id = oldDept.ID,
                            ExtPropertys = new { __Version = "v1" },
                            LoginUserInfo = _OperatorUser.UserId,
                            oldDept.Code,
                            ParentId1 = getparentDept.MasterPositionId,
                            oldDept.Name,
                            Rtx = oldDept.Sort,
                            oldDept.Remark,
                            Token,
                            IdentityId = oldDept.ThirdPartId
                        });
                       url = BaseHost.TrimEnd('/') + _ChangeDepartmentUrlv1;
                   }
                   // The body is built fresh on every attempt, so a retry after a token refresh
                   // sends the new Token.
                   HttpContent content = new StringContent(content_Str, Encoding.UTF8, "application/json");
                   try
                   {
                       // Unlike creation, a nonzero result code does not throw here. The code and
                       // message are only reported, so no retry happens for them.
                       var result = await this._dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);

                       orgResult.Result = result.result;
                       orgResult.Message = result.message;
                       orgResult.Success = result.result == 0 ? true : false;
                       // The response data is not read. IdentityId is copied from the input so
                       // that callers get the same shape of result as from creation.
                       orgResult.IdentityId = oldDept.IdentityId;

                   }
                   catch (JsonWriterException ex)
                   {
                       // Same token refresh as in creation: store the new token, wait, then throw
                       // so Polly retries.
                       string newToken = await this.RetryToken();
                       Token = newToken;
                       await Task.Delay(2000);
                       throw new Exception("token失效");
                   }
               });


                return orgResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }



        }
        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<OrgResult> DeleteDepartmentAsync(string id)
        {
            // Removes a department by remote id. There is no version branch, and a nonzero result
            // code is reported in the result rather than retried.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
           .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
           .RetryAsync(3).ExecuteAsync(async () =>
           {
               string url = BaseHost.TrimEnd('/') + _DeleteDepartmentUrl;
               // The operator's UserId goes as LoginUserInfo next to the current Token and the id
               // to delete.
               string strConfig = JsonConvert.SerializeObject(
                                                                 new
                                                                 {
                                                                     LoginUserInfo = this._OperatorUser.UserId,
                                                                     Token = this.Token,
                                                                     Id = id

                                                                 });
               HttpContent content = new StringContent(
                                                        strConfig, Encoding.UTF8, "application/json");
               try
               {
                   var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
                   orgResult.Success = result.result == 0 ? true : false;
                   orgResult.Result = result.result;
                   orgResult.Message = result.message;
               }
               catch (JsonWriterException ex)
               {
                   // Refreshes the shared token and throws so the delete is attempted again with
                   // the new value.
                   string newToken = await this.RetryToken();
                   Token = newToken;
                   await Task.Delay(2000);
                   throw new Exception("token失效");
               }
           });



            return orgResult;
        }

        /// <summary>
        /// 创建职位
        /// </summary>
        /// <param name="ecmPosition"></param>
        /// <returns></returns>
        public async Task<OrgResult> CreatePositionAsync(StoragePositionDto ecmPosition)
        {
            // Creates a position and returns its remote Id and IdentityId when the call succeeds.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
          .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
          .RetryAsync(3).ExecuteAsync(async () =>
          {
              string url = "";
              string strConfig = "";
              // Response key names depend on the version: OrgV2 replies use "Id", older replies
              // use "id". IdentityIdKey is the same in both cases.
              string idKey = "Id";
              string IdentityIdKey = "IdentityId";
              if (_orgSyncSetting.EcmVersions >= 5150)
              {
                  url = BaseHost.TrimEnd('/') + _CreatePositionUrl;
                  strConfig = JsonConvert.SerializeObject(
                                                          new
                                                          {
                                                              ecmPosition.Code,
                                                              ecmPosition.Name,
                                                              ecmPosition.ParentId,
                                                              ecmPosition.Remark,
                                                              ecmPosition.Sort,
                                                              LanguageCode = ecmPosition.Code,
                                                              Token
                                                          });
              }
              else
              {
                  // Older servers return the position id under lowercase "id".
                  idKey = "id";
                  IdentityIdKey = "IdentityId";
                  url = BaseHost.TrimEnd('/') + _CreatePositionUrlV1;
                  // The older body also carries the operator as LoginUserInfo, Type 0, and empty
                  // DepartmentId and PostsId.
                  strConfig = JsonConvert.SerializeObject(
                                                            new
                                                            {
                                                                ecmPosition.Code,
                                                                ecmPosition.Name,
                                                                ecmPosition.ParentId,
                                                                ecmPosition.Remark,
                                                                ecmPosition.Sort,
                                                                LanguageCode = ecmPosition.Code,
                                                                LoginUserInfo = this._OperatorUser.UserId,
                                                                Type = 0,
                                                                DepartmentId = "",
                                                                PostsId = "",
                                                                Token
                                                            });
              }


              HttpContent content = new StringContent(
                                                       strConfig, Encoding.UTF8, "application/json");
              try
              {
                  var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
                  orgResult.Result = result.result;
                  orgResult.Message = result.message;
                  orgResult.Success = result.result == 0 ? true : false;
                  // Ids are parsed only when the result code is 0. On failure orgResult holds just
                  // the code and message.
                  if (orgResult.Success)
                  {
                      // data is dynamic, so ToString yields its JSON text. Null data becomes "",
                      // which Newtonsoft deserializes to null, and the fallback empty dictionary
                      // then leaves Id and IdentityId unset.
                      var objReslu = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.data?.ToString() ?? "") ?? new Dictionary<string, object>();
                      // Older servers nest the position object under a "Position" key. The nested
                      // value is re-parsed so that the same key lookups work for both versions.
                      if (this._orgSyncSetting.EcmVersions < 5150)
                      {
                          //低版本兼容处理
                          if (objReslu.TryGetValue("Position", out Object _objRePosition))
                          {
                              var _strobjRePosition = _objRePosition?.ToString() ?? "";
                              objReslu = JsonConvert.DeserializeObject<Dictionary<string, object>>(_strobjRePosition);
                          }
                      }

                      // With EcmVersions of 5200 the lookup uses "Id", and with 5100 it uses "id"
                      // inside the unwrapped "Position" object.
                      if (objReslu.TryGetValue(idKey, out Object _odrPositionId))
                      {
                          orgResult.Id = _odrPositionId?.ToString() ?? "";

                      }
                      if (objReslu.TryGetValue(IdentityIdKey, out Object _odrIdentityId))
                      {
                          var strdrIdentityId = _odrIdentityId?.ToString() ?? "";
                          // A non-numeric IdentityId gives 0 rather than an error.
                          int.TryParse(strdrIdentityId, out int _drretIdentityId);
                          orgResult.IdentityId = _drretIdentityId;
                      }
                  }

              }
              catch (JsonWriterException ex)
              {
                  // Token refresh as elsewhere. Because the throw makes Polly repeat the request,
                  // a retry after a refresh posts the create again.
                  string newToken = await this.RetryToken();
                  Token = newToken;
                  await Task.Delay(2000);
                  throw new Exception("token失效");

              }
          });



            return orgResult;
        }
        /// <summary>
        /// 更新职位
        /// </summary>
        /// <param name="ecmPosition"></param>
        /// <returns></returns>
        public async Task<OrgResult> ChangePositionAsync(EcmPositionDto ecmPosition)
        {
            // Updates a position and reports the remote result code and message without reading
            // any returned data.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
         .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
         .RetryAsync(3).ExecuteAsync(async () =>
         {
             string url = "";
             string strConfig = "";

             // The OrgV2 body sends both Id and IdentityId. The older body sends only Id, plus the
             // operator and the same placeholder fields used for creation.
             if (_orgSyncSetting.EcmVersions >= 5150)
             {
                 url = BaseHost.TrimEnd('/') + _ChangePositionUrl;
                 strConfig = JsonConvert.SerializeObject(
                                                          new
                                                          {
                                                              ecmPosition.Code,
                                                              ecmPosition.Name,
                                                              ecmPosition.ParentId,
                                                              ecmPosition.Remark,
                                                              ecmPosition.Sort,
                                                              Id = ecmPosition.ID,
                                                              ecmPosition.IdentityId,
                                                              Token
                                                          });
             }
             else
             {
                 url = BaseHost.TrimEnd('/') + _ChangePositionUrlV1;
                 strConfig = JsonConvert.SerializeObject(
                                                           new
                                                           {
                                                               ecmPosition.Code,
                                                               ecmPosition.Name,
                                                               ecmPosition.ParentId,
                                                               ecmPosition.Remark,
                                                               ecmPosition.Sort,
                                                               Id = ecmPosition.ID,
                                                               Token,
                                                               LoginUserInfo = this._OperatorUser.UserId,
                                                               Type = 0,
                                                               DepartmentId = "",
                                                               PostsId = ""
                                                           });
             }


             HttpContent content = new StringContent(
                                                      strConfig, Encoding.UTF8, "application/json");
             try
             {

                 // A nonzero result code is recorded rather than thrown, so only exceptions cause
                 // retries.
                 var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
                 orgResult.Message = result.message;
                 orgResult.Result = result.result;
                 orgResult.Success = result.result == 0 ? true : false;
             }
             catch (JsonWriterException ex)
             {
                 // Stores the refreshed token so the retried edit carries it.
                 string newToken = await this.RetryToken();
                 Token = newToken;
                 await Task.Delay(2000);
                 throw new Exception("token失效");
             }
         });



            return orgResult;
        }

        /// <summary>
        /// 删除职位
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<OrgResult> DeletePositionAsync(string id)
        {
            // Deletes a position by remote id through the older endpoint, using the same body
            // layout as department deletion.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
           .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
           .RetryAsync(3).ExecuteAsync(async () =>
           {
               string url = BaseHost.TrimEnd('/') + _DeletePositionUrl;
               string strConfig = JsonConvert.SerializeObject(
                                                                 new
                                                                 {
                                                                     LoginUserInfo = this._OperatorUser.UserId,
                                                                     Token = this.Token,
                                                                     Id = id

                                                                 });
               HttpContent content = new StringContent(
                                                        strConfig, Encoding.UTF8, "application/json");
               try
               {
                   // The outcome is taken from the result code: 0 means Success.
                   var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
                   orgResult.Result = result.result;
                   orgResult.Message = result.message;
                   orgResult.Success = result.result == 0 ? true : false;
               }
               catch (JsonWriterException ex)
               {
                   string newToken = await this.RetryToken();
                   Token = newToken;
                   await Task.Delay(2000);
                   throw new Exception("token失效");
               }
           });



            return orgResult;
        }

        /// <summary>
        /// 创建用户
        /// </summary>
        /// <param name="ecmUsers"></param>
        /// <returns></returns>
        public async Task<bool> CreateUsersAsync(List<EcmUserDto> ecmUsers)
        {
            // No HTTP is involved here: the list goes to UserService. Any exception,
            // SqlSugarException included, triggers up to three more attempts, and the bool from
            // the last attempt that completes is returned.
            bool created = await Policy.Handle<Exception>()
                     .Or<SqlSugar.SqlSugarException>()
                     .RetryAsync(3).ExecuteAsync(async () =>
                     {
                         return await this._userService.CreateEcmUsersAsync(ecmUsers);


                     });
            return created;
        }

        /// <summary>
        /// 批量激活用户 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="positionIds"></param>
        /// <param name="mainPid"></param>
        /// <returns></returns>
        public async Task<OrgResult> ActivateUser(string userId, List<string> positionIds, string mainPid)
        {
            // Activates one user on the given positions, with mainPid as the main position. Only
            // the older endpoint exists for this.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
        .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
        .RetryAsync(3).ExecuteAsync(async () =>
        {
            string url = BaseHost.TrimEnd('/') + _ActiveUsertUrlv1;
            // The single userId is wrapped in an Ids array, and SysFrom is always "Manual".
            string strConfig = JsonConvert.SerializeObject(
                                                              new
                                                              {
                                                                  LoginUserInfo = this._OperatorUser.UserId,
                                                                  Token = this.Token,
                                                                  Ids = new string[] { userId },
                                                                  PositionIds = positionIds,
                                                                  SysFrom = "Manual",
                                                                  MainPid = mainPid
                                                              });
            HttpContent content = new StringContent(
                                                     strConfig, Encoding.UTF8, "application/json");
            try
            {
                // A nonzero result code is reported through Success, Result and Message and is not
                // retried.
                var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
                orgResult.Success = result.result == 0 ? true : false;
                orgResult.Result = result.result;
                orgResult.Message = result.message;
            }
            catch (JsonWriterException ex)
            {
                // Refreshes the token and rethrows so the activation is posted again.
                string newToken = await this.RetryToken();
                Token = newToken;
                await Task.Delay(2000);
                throw new Exception("token失效");
            }
        });
            return orgResult;


        }

        /// <summary>
        /// 更新用户
        /// </summary>
        /// <param name="ecmUser"></param>
        /// <returns></returns>
        public async Task<OrgResult> ChangeUserAsync(EcmUserDto ecmUser, List<OrgPositionV2Dto> orgPositionV2Dtos, string groupIdList = "")
        {
            // Edits a user through the older endpoint whatever EcmVersions is. orgPositionV2Dtos
            // is sent as CustomPostions, and groupIdList is sent unchanged as GroupIds, "" by
            // default.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
        .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
        .RetryAsync(3).ExecuteAsync(async () =>
        {
            string url = "";
            url = BaseHost.TrimEnd('/') + _ChangeUsertUrlv1;
            // Field names follow the EcmUserDto property names, because anonymous members take the
            // property name. SendMessage is always true.
            HttpContent content = new StringContent(
              JsonConvert.SerializeObject(new
              {
                  ecmUser.UserBirthday,
                  ecmUser.UserEmail,
                  ecmUser.UserFax,
                  ecmUser.UserGender,
                  ecmUser.UserId,
                  ecmUser.UserAccount,
                  ecmUser.UserCode,
                  ecmUser.UserMobile,
                  ecmUser.UserName,
                  ecmUser.UserRemark,
                  ecmUser.UserTelephone,
                  CustomPostions = orgPositionV2Dtos,
                  ecmUser.UserSort,
                  Token = this.Token,
                  LoginUserInfo = this._OperatorUser.UserId,
                  GroupIds = groupIdList,
                  SendMessage = true,
                  ecmUser.UserMaxFolderSzie,
                  ecmUser.UserThirdPartId,
                  ecmUser.SecLevel
              }), Encoding.UTF8, "application/json");
            try
            {
                // The result code is mapped to Success in the same way as the other operations.
                // Response data is ignored.
                var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
                orgResult.Success = result.result == 0 ? true : false;
                orgResult.Result = result.result;
                orgResult.Message = result.message;

            }
            catch (JsonWriterException ex)
            {
                // Updates Token and throws so the retry sends the new credential.
                string newToken = await this.RetryToken();
                Token = newToken;
                await Task.Delay(2000);
                throw new Exception("token失效");
            }
        });
            return orgResult;



        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<OrgResult> LogffUserAsync(string userId)
        {
            // Removes a user by calling the Logoff endpoint with a one-element Ids list.
            OrgResult orgResult = new OrgResult();

            await Policy.Handle<Exception>()
       .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
       .RetryAsync(3).ExecuteAsync(async () =>
       {
           string url = BaseHost.TrimEnd('/') + _DeleteUserUrl;
           HttpContent content = new StringContent(
            JsonConvert.SerializeObject(
                new
                {
                    LoginUserInfo = this._OperatorUser.UserId,
                    Token = this.Token,
                    Ids = new List<string> { userId }
                }), Encoding.UTF8, "application/json");


           try
           {
               // Success is true only when the result code is 0.
               var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<dynamic>>(url, content);
               orgResult.Success = result.result == 0 ? true : false;
               orgResult.Message = result.message;
               orgResult.Result = result.result;
           }
           catch (JsonWriterException ex)
           {
               // Token refresh followed by a throw so Polly re-sends the logoff.
               string newToken = await this.RetryToken();
               Token = newToken;
               await Task.Delay(2000);
               throw new Exception("token失效");
           }

       });

            return orgResult;

        }


        /// <summary>
        /// 重复认证
        /// </summary>
        /// <returns></returns>
        private async Task<string> RetryToken()
        {
            // From version 5120 an app-integration token stored for the operator account is
            // reused. Older versions log in through integration each time, and in that branch
            // Token is not assigned here.
            string token = "";
            if (this._orgSyncSetting.EcmVersions >= 5120)
            {
                token = await App.GetService<AppIntegrationDataProvider>().GetAppInterationTokenByAccountAsync(this._OperatorUser.UserAccount);
                // Only an exact empty string leads to creating a new app integration. A null
                // return is passed back as is.
                if (token == string.Empty)
                    token = await this.CreateAppIntegAsync();
                // Writing the field here means callers that ignore the return value still see the
                // new token.
                this.Token = token;
            }
            else
            {
                token = await this.GetTokenAsync(this._OperatorUser.UserAccount);
            }

            return token;
        }
        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        private async Task<string> GetTokenAsync(string account)
        {
            // Logs in through integration for the given account and returns the token. A failed
            // login is retried up to three more times, and the last failure reaches the caller.
            string token = "";
            await Policy.Handle<Exception>()
         .Or<HttpRequestException>(o => o.StatusCode != System.Net.HttpStatusCode.OK)
         .RetryAsync(3).ExecuteAsync(async () =>
         {
             // The result is a tuple: Item1 is a status where 0 means success, Item2 is the token
             // and Item3 is the error text.
             var interation = await this._authenticationService.UserLoginIntegrationByUserLoginNameAsync(account, "203.0.113.12", this._orgSyncSetting.IntegrationKey, this.BaseHost);
             if (interation.Item1 != 0)
             {
                 // The two-second pause comes before the throw, so consecutive login attempts are
                 // spaced out.
                 await Task.Delay(2000);
                 throw new Exception(this._orgSyncSetting.OperatorAccount + "账号集成登录失败:" + interation.Item3);
             }
             token = interation.Item2;
         });
            return token;
        }
        /// <summary>
        /// 创建集成凭证
        /// </summary>
        /// <returns></returns>
        public async Task<string> CreateAppIntegAsync()
        {
            // Registers an app integration for the operator account, authenticating with a token
            // for "admin", and returns the credential it yields.
            string token = "";
            await Policy.Handle<Exception>()
                      .Or<HttpRequestException>(o => o.StatusCode != System.Net.HttpStatusCode.OK)
                      .RetryAsync(3).ExecuteAsync(async () =>
                      {
                          // The admin token is fetched again on every attempt. GetTokenAsync has
                          // its own retries, so one attempt here can make up to four login calls.
                          var adminToken = await this.GetTokenAsync("admin");
                          string url = BaseHost.TrimEnd('/') + _CreateAppIntegUrl;

                          // IsRecreate is false and the integration is named "dockingorgsync".
                          HttpContent content = new StringContent(
                                              JsonConvert.SerializeObject(new
                                              {
                                                  Token = adminToken,
                                                  Account = this._OperatorUser.UserAccount,
                                                  Name = "dockingorgsync",
                                                  Title = "集成平台组织同步专用",
                                                  Remark = "集成平台组织同步专用,请不要删除",
                                                  IsRecreate = false
                                              }), Encoding.UTF8, "application/json");
                          try
                          {
                              var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<string>>(url, content);
                              // The new credential is read from data. The result code is not
                              // inspected here.
                              token = result.data;
                          }
                          catch (JsonWriterException ex)
                          {
                              // Handled the same way as the other methods: refresh, store, pause,
                              // then throw so Polly tries again.
                              string newToken = await this.RetryToken();
                              Token = newToken;
                              await Task.Delay(2000);
                              throw new Exception("token失效");
                          }


                      });


            return token;
        }

        /// <summary>
        /// 获取授权数
        /// </summary>
        /// <returns></returns>
        public async Task<LicenseResultEntity> GetLicenseAsync()
        {
            // Queries license information through the generic WebCore endpoint. A new instance is
            // returned when nothing overwrites it.
            LicenseResultEntity licenseDto = new LicenseResultEntity();
            await Policy.Handle<Exception>()
         .Or<HttpRequestException>(o => (int)o.StatusCode < 200 || (int)o.StatusCode > 299)
         .RetryAsync(3).ExecuteAsync(async () =>
         {
             // Here the token travels in the query string rather than in a JSON body.
             string url = this.BaseHost.TrimEnd('/')+"/WebCore?token=" + this.Token;
             try
             {
                 // Form fields pick the SystemManager module and its GetLicenseInfo function.
                 Dictionary<string, string> content = new Dictionary<string, string>();
                 content.Add("module", "SystemManager");//模块名，与管理端保持一致
                 content.Add("fun", "GetLicenseInfo");

                 // The response is deserialized directly into LicenseResultEntity. A later
                 // successful attempt replaces anything an earlier attempt assigned.
                 licenseDto = await this._dockingHttpClient.PostEntityToFormAsync<LicenseResultEntity>(url, content);
             }
             catch (JsonWriterException ex)
             {
                 // Refreshes Token. Because the URL is built inside the lambda, the retry carries
                 // the new token in its query string.
                 string newToken = await this.RetryToken();
                 Token = newToken;
                 await Task.Delay(2000);
                 throw new Exception("token失效");
             }
         });



            return licenseDto;

        }

    }
}
