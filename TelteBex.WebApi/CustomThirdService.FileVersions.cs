/*
 * Exposes anonymous HTTP GET endpoints that relay file and file-version queries to the document
 * service at BaseHost, passing the caller's token through, and reshape the answers into
 * third-party DTOs. Each endpoint builds a string dictionary of parameters and sends it through
 * _dockingHttpClient, either as a GET or as a form POST to /WebCore. A result code of 0 is treated
 * as success. User fields are filled through GetUserInfoById, which keeps a static cache of names
 * and avatars shared by every request in the process. Timestamp strings are normalised by
 * ConvertDateByStringTimeStamp. A non-zero result code yields null, or an empty list for the paged
 * version list.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Data.InbizEntity;
using TelteBex.Entity;
using TelteBex.Entity.EcmDto;
using TelteBex.WebApi.CustomDto;
using TelteBex.WebApi.EcmRecover;
using TelteBex.WebApi.ThirdRecover;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    public partial class CustomThirdService: IDynamicApiController,ITransient,IPrivateDependency
    {
        /// <summary>
        /// 获取指定版本文件的详细信息
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="version"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/getfilebyversion")]
        [AllowAnonymous]
        public async Task<object> GetFileByVersion(string fileId, string version, string token)
        {
            // Brings the requested version into the form used by fileCurVerNumStr. For example,
            // "3" becomes "3.0", while "3.0" or "2.05" already contain ".0" and stay as they are.
            if (version.IndexOf(".0") == -1)
            {
                version += ".0";
            }
            // The same dictionary is reused for the second request further down. There it is
            // cleared and refilled with a fileVersionId in place of the fileId.
            Dictionary<string, string> body = new Dictionary<string, string>();
            body.Add("token", token);
            body.Add("fileId", fileId);
            string url = BaseHost.TrimEnd('/') + "/api/services/File/GetFileVerListByFileId";
            var restVersionInfo = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<List<EDocFileVerInfoResult>>>(url, body);
            
            // Any non-zero result makes the endpoint return null. A success with no matching
            // version returns an empty ThirdSpecificVerFileInfoDto instead.
            if (restVersionInfo.result == 0)
            {
                ThirdSpecificVerFileInfoDto result = new ThirdSpecificVerFileInfoDto();
                foreach (var item in restVersionInfo.data)
                {
                    // This is an exact string match against the normalised version. The first
                    // match wins, and the break stops the scan.
                    if (item.fileCurVerNumStr == version)
                    {
                        body.Clear();
                        body.Add("token", token);
                        body.Add("fileVersionId", item.fileCurVerId.ToString());
                        url= BaseHost.TrimEnd('/') + "/api/services/File/GetFileInfoByFileVersionId";
                        // This extra lookup is only needed for the creator and current-operator
                        // ids, which the version list does not carry. The other fields come from
                        // the list item.
                        var docRest = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileInfoForSdkResult>>(url, body);

                        result.id = item.fileId.ToString();
                        result.name= item.fileName;
                        result.version= item.fileCurVerNumStr;
                        result.size= item.fileCurSize;
                        result.create_time =  item.fileCreateTime;
                        // If the detail call returns no data, the ids fall back to 0 before user
                        // resolution.
                        result.creator = await GetUserInfoByIdentityId(docRest.data?.creatorId ?? 0);
                        result.modify_time = item.modifyDateTime;
                        result.modifier= await GetUserInfoByIdentityId(docRest.data?.currentOperatorId ?? 0);
                        break;
                    }
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// 获取特定文件版本信息
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fileverId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/getfileinfobyfile")]
        [AllowAnonymous]
        public async Task<object> GetFileInfoByFile(string fileId, string fileverId,string token)
        {

            // The form fields module and fun select the remote handler at /WebCore. The file is
            // addressed by both fileId and fileverId, so the answer describes that specific
            // version.
            Dictionary<string, string> body = new Dictionary<string, string>();

            body.Add("token", token);
            body.Add("module", "WebClient");
            body.Add("fun", "GetFileById2");
            body.Add("fileId", fileId);
            body.Add("fileverId", fileverId);

            string url = BaseHost.TrimEnd('/') + "/WebCore";
            var iRest = await _dockingHttpClient.PostEntityToFormAsync<SpecificVerReturnDto<SpecificVerFileDto>>(url, body);

            #region 
            if (iRest.result == 0)
            {
                // The creator is always resolved. The modifier starts as the same object and is
                // replaced only when a current operator is set. For example, currentOperatorId 0
                // makes the modifier equal to the creator.
                var createUser = await GetUserInfoById(iRest.file.creatorId.ToString(), token);
                ThirdUserInfoDto modifierUser = createUser;

                if (iRest.file.currentOperatorId != 0)
                {
                    modifierUser = await GetUserInfoById(iRest.file.currentOperatorId.ToString(), token);
                }
                var item = iRest.file;
                // This copies the remote file record field by field. Timestamp fields are
                // converted to formatted strings, and the resolved creator and modifier user
                // objects are attached.
                var result = new SpecificVerReturnDto<ThirdSpecificVerFileDto>()
                {
                    result = iRest.result,
                    @file = new ThirdSpecificVerFileDto
                    {
                        id = item.id,
                        name = item.name,
                        size = item.size,
                        type = item.type,
                        code = item.code,
                        modifyTime = await ConvertDateByStringTimeStamp(item.modifyTime),
                        editorId = item.editorId,
                        editorName = item.editorName,
                        createTime = await ConvertDateByStringTimeStamp(item.createTime),
                        creatorId = item.creatorId,
                        creatorName = item.creatorName,
                        currentOperator = item.currentOperator,
                        currentOperatorId = item.currentOperatorId,
                        curVerId = item.curVerId,
                        lastVerId = item.lastVerId,
                        curVerNumStr = item.curVerNumStr,
                        lastVerNumStr = item.lastVerNumStr,
                        state = item.state,
                        remark = item.remark,
                        parentFolderId = item.parentFolderId,
                        path = item.path,
                        namePath = item.namePath,
                        incId = item.incId,
                        checkOutTime = await ConvertDateByStringTimeStamp(item.checkOutTime),
                        permission = item.permission,
                        fileType = item.fileType,
                        isDeleted = item.isDeleted,
                        isIsolated = item.isIsolated,
                        securityLevelId = item.securityLevelId,
                        securityLevelName = item.securityLevelName,
                        secLevelDegree = item.secLevelDegree,
                        effectiveTime = await ConvertDateByStringTimeStamp(item.effectiveTime),
                        expirationTime = await ConvertDateByStringTimeStamp(item.expirationTime),
                        isfavorite = item.isfavorite,
                        FileCipherText = item.FileCipherText,
                        isCodeRules = item.isCodeRules,
                        extName = item.extName,
                        isViewDraft = item.isViewDraft,
                        isErmsSplitFileName = item.isErmsSplitFileName,
                        isViewCompressed = item.isViewCompressed,
                        canExtEdit = item.canExtEdit,
                        FileSecurityscan = item.FileSecurityscan,
                        creator = createUser,
                        modifier = modifierUser
                    }
                };

                return result;
            }
            #endregion

            return null;
        }

        /// <summary>
        /// 获取文件所有历史版本信息
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/getfileversionlist")]
        [AllowAnonymous]
        public async Task<object> GetFileVersionList(string fileId,string token,int pageCurrent,int pageSize)
        {
            // This list is returned as-is, and stays empty when the page has no versions or the
            // request fails.
            List<ThirdHistoryFileVersionDto> reslit = new List<ThirdHistoryFileVersionDto>();
            string url = BaseHost.TrimEnd('/') + "/WebCore";
            Dictionary<string, string> postdata = new Dictionary<string, string>();

            postdata.Add("module", "VersionManager");
            postdata.Add("fun", "GetFileVersionByPageSize");
            postdata.Add("fileId", fileId);
            // Paging is passed straight through to the remote service as currentPage and pageSize,
            // with no validation of the values here.
            postdata.Add("currentPage", pageCurrent.ToString());
            postdata.Add("pageSize", pageSize.ToString());
            postdata.Add("token", token);
            var resutlt = await _dockingHttpClient.PostEntityToFormAsync<FileVersionReturnDto>(url, postdata);
            if (resutlt.fileVersion == null || resutlt.fileVersion.Count == 0)
            {
                //该页没有版本或请求失败
                return reslit;
            }

            //获取当前文件的详细信息
            var file = await GetFileInfoByFileId(fileId, token);

            //取第一条信息的创建人作为文件的创建人
            var createuser =await GetUserInfoById(resutlt.fileVersion[0].createOperatorId.ToString(), token);

            // Each version costs one call to GetFileInfoByFileVerId plus one user resolution.
            // Cached users skip their remote calls.
            foreach (var item in resutlt.fileVersion)
            { 
                var verResult= await GetFileInfoByFileVerId(token,item.fileVerId.ToString());

                reslit.Add(new ThirdHistoryFileVersionDto {
                    id =fileId,
                    name=item.name ,
                    version= verResult.result==0? verResult.data.fileCurVerNumStr:"",
                    size=item.fileSize ,
                    create_time = file?.fileCreateTime,
                    creator =createuser,
                    modifier =await GetUserInfoById(item.createOperatorId.ToString(), token),
                    modify_time =await ConvertDateByStringTimeStamp(item.createTime)
                });
            }

            return reslit;
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task<FileInfoForSdkResult> GetFileInfoByFileId(string fileId, string token)
        {
            // This uses the GET endpoint at _searchSingleFileInfoUrl. It returns the data only
            // when the result is 0, and null otherwise.
            Dictionary<string, string> body = new Dictionary<string, string>();

            body.Add("fileId", fileId);
            body.Add("token", token);

            string url = BaseHost.TrimEnd('/') + _searchSingleFileInfoUrl;
            var result = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileInfoForSdkResult>>(url, body);

            if (result.result == 0)
            {
                return result.data;
            }

            return null;
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private async Task<ThirdUserInfoDto> GetUserInfoById(string id,string token)
        {
            // userInfo stays null unless it is found in the cache or both remote calls succeed.
            ThirdUserInfoDto userInfo = null;
            // Despite its name, isExists stays true when no cached entry was found, and this is
            // what triggers the remote fetch.
            bool isExists = true;

            // This is a linear scan over single-entry dictionaries, keyed by the exact id string
            // passed in. The same user under a different id string is a separate entry.
            foreach(var item in userAvatarList)
            {
                if (item.Keys.Contains(id))
                {
                    userInfo = item[id];
                    isExists=false;
                    break;
                }
            }

            if (isExists)
            {
                Dictionary<string, string> body = new Dictionary<string, string>();

                body.Add("userId", id);
                body.Add("token", token);

                string url = BaseHost.TrimEnd('/') + "/api/services/OrgUser/GetUserInfoByUserId";
                var result = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<UserInfoDto>>(url, body);

                if (result.result == 0)
                {
                    //获取当前用户头像信息
                    Uri host = new Uri(BaseHost);
                    // The avatar endpoint takes a token for the looked-up user's account, not the
                    // caller's token. That token is obtained using the scheme of BaseHost.
                    var getUserToken = await GetTokenByUser(result.data.account, host.Scheme);

                    url = BaseHost.TrimEnd('/') + _getUserByTokenUrl;
                    body.Clear();
                    body.Add("token", getUserToken);
                    // The body now holds only the user's token. The request goes to
                    // _getUserImgUrl.
                    url = BaseHost.TrimEnd('/') + _getUserImgUrl;
                    var photoResult = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<UserPhotoDto>>(url, body);

                    if (photoResult.result == 0)
                    {
                        // The returned id is the account name, not the numeric id used as the
                        // cache key.
                        userInfo = new ThirdUserInfoDto();

                        userInfo.id = result.data.account;
                        userInfo.name = result.data.name;
                        userInfo.@extension = photoResult.data.Extension;
                        userInfo.userFaceData = photoResult.data.UserFaceData;
                        Dictionary<string,ThirdUserInfoDto> temp = new Dictionary<string, ThirdUserInfoDto>();
                        temp.Add(id, userInfo);
                        // A user is cached only when both the user and photo calls succeed. After
                        // a failure, nothing is stored, and the next call for that id retries the
                        // remote requests.
                        userAvatarList.Add(temp);
                        return userInfo;
                    }
                }
            }

            // Reached on a cache hit, or with null when any remote step failed.
            return userInfo;
        }

        /// <summary>
        /// 缓存用户的头像信息
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentBag<Dictionary<string, ThirdUserInfoDto>> userAvatarList = new System.Collections.Concurrent.ConcurrentBag<Dictionary<string, ThirdUserInfoDto>>();

        /// <summary>
        /// 获取文件版本信息列表
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="token"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        private async Task<FileVerListDto> GetFileVersionListByFile(string fileId, string token, int pageNumber, int pageSize)
        {
            // Paging is sent as pageNumber here, while the /WebCore version list uses currentPage.
            Dictionary<string, string> body = new Dictionary<string, string>();

            body.Add("token", token);
            body.Add("fileId", fileId);
            body.Add("pageNumber", pageNumber.ToString());
            body.Add("pageSize", pageSize.ToString());

            string url= BaseHost.TrimEnd('/') + "/api/services/File/GetFileVersionListByFileId";
            var result = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileVerListDto>>(url, body);

            // This returns the data only when the result is 0, and null otherwise.
            if (result.result == 0)
            {
                return result.data;
            }
            return null;
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="verId"></param>
        /// <returns></returns>
        private async Task<ReturnValueResult<FileInfoForSdkResult>> GetFileInfoByFileVerId(string token,string verId)
        {
            // Unlike the other helpers, this returns the whole wrapper rather than just the data.
            // Callers must check result themselves before reading data.
            Dictionary<string, string> body = new Dictionary<string, string>();

            body.Add("token", token);
            body.Add("fileVersionId", verId);

            string url = BaseHost.TrimEnd('/') + "/api/services/File/GetFileInfoByFileVersionId";
            return await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileInfoForSdkResult>>(url, body);
        }

        /// <summary>
        /// 转换文件创建修改时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private async Task<string> ConvertDateByStringTimeStamp(string timestamp)
        {
            // A null or empty input gives null. Input that is not empty but has no digits gives an
            // empty string, so callers can tell the two cases apart.
            if (string.IsNullOrEmpty(timestamp))
            {
                return null;
            }
            // Only the first run of digits is used. For example, "Date(123)" yields 123, read as
            // milliseconds since the Unix epoch.
            Regex r = new Regex(@"\d+");
            var m = r.Match(timestamp);
            if (m.Success)
            {
                // FromUnixTimeMilliseconds produces an offset of zero, so the formatted text is
                // UTC. A digit run too long for Int64 makes Int64.Parse throw an
                // OverflowException.
                return DateTimeOffset.FromUnixTimeMilliseconds(Int64.Parse(m.Value)).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return "";
        }
    }
}
