/*
 * Exposes anonymous HTTP endpoints that export a user's completed tasks to an Excel file, page
 * through processes the user started, and serve document metadata and file downloads for a
 * rich-text editor by relaying calls to the document server at BaseHost. The database endpoints
 * build a SugarParameter list and pass it to _technologicalProcessProvider.UseStoredProcedure,
 * then read output parameters back from that same list. The document endpoints chain several
 * _dockingHttpClient calls that share one Dictionary of query pairs, which is cleared and refilled
 * before each call, so the order of Clear and Add matters. Downloads first call DownLoadCheck, and
 * its RegionHash is passed on to the raw HttpWebRequest made in GetStream.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Core.Common;
using TelteBex.Core.CustomThird.Models;
using TelteBex.Data;
using TelteBex.Data.Inbiz;
using TelteBex.Entity;
using TelteBex.WebApi.CustomDto;
using TelteBex.WebApi.CustomDto.Inbiz;
using TelteBex.WebApi.EcmRecover;
using TelteBex.WebApi.ThirdRecover;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz.Util;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Intrinsics.Arm;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    /// <summary>
    /// 自定义接口
    /// </summary>
    public partial class CustomThirdService : IDynamicApiController, ITransient, IPrivateDependency
    {
        /// <summary>
        /// 导出我的已办
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/exportdonetasklistbyuserid")]
        [AllowAnonymous]
        public async Task<dynamic> ExportDoneTaskListByUserId(string userid,string fileName,string startTime)
        {
            // Any exception from paging, mapping or writing the file becomes a code 500 result
            // that carries the exception message instead of propagating.
            try
            {
                // Rows from every page collect here, so the whole result set is in memory before
                // the Excel file is written.
                List<CompeleTaskExportDto> exportTasks = new List<CompeleTaskExportDto>();
                int pageIndex = 1;
                // Each stored-procedure call asks for up to 4000 rows. For example, 9000 done
                // tasks come back as pages 1, 2 and 3 with 4000, 4000 and 1000 rows, and a fourth
                // call with zero rows ends the loop.
                int pageSize = 4000;
                // Only the user id and start time carry values and the other filters are passed as
                // empty strings; the third constructor argument marks @totalRecord as an output
                // parameter.
                List<SugarParameter> paramlist = new List<SugarParameter>
                {
                    new SugarParameter("@userId",userid),                //用户id
                    new SugarParameter("@processDefinitionKey",""),
                    new SugarParameter("@processDefinitionName",""), 
                    new SugarParameter("@starter",""),
                    new SugarParameter("@processCategory",""),
                    new SugarParameter("@processInstanceId",""), 
                    new SugarParameter("@summary",""),
                    new SugarParameter("@StartTime",startTime),
                    new SugarParameter("@totalRecord",0,true),          //总数
                    new SugarParameter("@pageIndex",pageIndex),   //当前页
                    new SugarParameter("@pageSize",pageSize),     //每页总数
                };
                // The loop has no page limit and ends only when a page comes back empty.
                while (true)
                {
                    // The same parameter object is updated in place so that the list can be reused
                    // for every page; if the name did not match, FirstOrDefault would yield null
                    // and the resulting exception would surface as a code 500 result.
                    paramlist.FirstOrDefault(t => t.ParameterName == "@pageIndex").Value = pageIndex;
                    List<CompletedProcessDto> completedProcessDtos = await _technologicalProcessProvider.UseStoredProcedure<CompletedProcessDto>("Proc_MyComplete", paramlist);
                    if (completedProcessDtos.Count <= 0)
                        break;//已办任务

                    // Maps each stored-procedure row onto the export DTO column by column, keeping
                    // page order.
                    completedProcessDtos.ForEach(x =>
                    {
                        var export = new CompeleTaskExportDto();
                        export.StatusCode = x.TaskState;
                        export.FlowName = x.ProcessName;
                        export.TaskName = x.StepName;
                        export.StartUser = x.IncidentStarterName;
                        export.CreateTime = x.TaskCreateTime;
                        export.CompeleteTime = x.TaskCompleteTime;
                        export.Comments = x.TaskComment;

                        exportTasks.Add(export);
                    });
                    // The index advances only after a non-empty page, so pages are requested
                    // strictly in sequence.
                    pageIndex++;
                }

                // The folder name is the server's local date, so exports from the same day share
                // one directory.
                string today3 = DateTime.Now.ToString("yyyyMMdd");
                string path = string.Format("wwwroot/docking/UploadFile/" + today3);
                // The path is resolved against the process's current directory, not the web root
                // setting, so the working directory decides where the file lands.
                string fileDirectory = Path.Combine(Environment.CurrentDirectory, path, "");
                if (!System.IO.Directory.Exists(fileDirectory))
                    System.IO.Directory.CreateDirectory(fileDirectory);

                // The dated directory is created even when there is nothing to export, but no file
                // is written in that case.
                if (exportTasks.Count > 0)
                {
                    // SaveExcelFile returns the file name it used, and that returned name, not the
                    // requested one, goes into the returned path.
                    fileName = TelteBex.Core.Common.ExcelHelper.SaveExcelFile(fileName,"我的已办", fileDirectory, exportTasks);
                    // The returned path is the directory under wwwroot with that prefix removed,
                    // followed by the saved file name.
                    return new { success = true, code = 200, message = "导出成功", path = "/docking/UploadFile/" + today3 + "/" + fileName };
                }
                // An empty result still reports code 200, with success false.
                return new { success = false, code = 200, message = "暂无数据" };
            }
            catch (Exception e)
            {
                return new { success = false, code = 500, message = e.Message };
            }
        }

        /// <summary>
        /// 根据用户Id获取我的流程
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/getaskfortasklistbyuserid")]
        [AllowAnonymous]
        public async Task<dynamic> GetAskForTaskListByUserId(AskForParamDto request)
        {
            // Start and end times are packed into the single @StartTime value as "start$end".
            // Paging comes directly from the request, so this endpoint returns one page instead of
            // looping.
            List<SugarParameter> paramlist = new List<SugarParameter>
            {
                    new SugarParameter("@userId",request.UserId),       //用户id
                    new SugarParameter("@processDefinitionKey",""),
                    new SugarParameter("@processDefinitionName",""), 
                    new SugarParameter("@starter",request.StartUser),
                    new SugarParameter("@processCategory",""),
                    new SugarParameter("@processInstanceId",""),
                    new SugarParameter("@summary",""),  
                    new SugarParameter("@StartTime",request.StartTime+"$"+request.EndTime),
                    new SugarParameter("@totalRecord",0,true),          //总数
                    new SugarParameter("@pageIndex",request.PageNo),   //当前页
                    new SugarParameter("@pageSize",request.PageSize),     //每页总数
                };

            var completedProcessDtos = await _technologicalProcessProvider.UseStoredProcedure<AskForProcessDto>("Proc_MyInitiator", paramlist);
            // @totalRecord is read from the list after the call, because the output value comes
            // back on the same parameter object.
            object totalRecord = paramlist.FirstOrDefault(t => t.ParameterName == "@totalRecord").Value;
            return new
            {
                records = completedProcessDtos,
                totalRecord = totalRecord
            };
        }

        /// <summary>
        /// 获取文档信息 供超文本编辑器使用
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/getdocmetadata")]
        [AllowAnonymous]
        public async Task<dynamic> GetDocMetaData(string fileId, string token)
        {
            // A result of 0 means the lookup succeeded. Any other value skips all further calls
            // and the method returns null.
            var result = await GetSingleFileInfoByFileId(fileId, token);
            var file = new FileInfoDto();
            var user = new UserDto();
            if (result.result == 0)
            {

                file.id = result.data.fileId.ToString();
                file.name = result.data.fileName;
                // The version string is parsed with Convert.ToDecimal, which throws for
                // non-numeric text, and nothing here catches that.
                file.version = Convert.ToDecimal(result.data.fileCurVerNumStr);
                file.size = result.data.fileSize;
                file.creator = await GetUserInfoByIdentityId(result.data.creatorId);
                file.create_time = result.data.fileCreateTime;
                // When currentOperatorId is 0, the creator is reported as the modifier as well.
                file.modifier = result.data.currentOperatorId == 0 ? await GetUserInfoByIdentityId(result.data.creatorId) : await GetUserInfoByIdentityId(result.data.currentOperatorId);


                file.modify_time = result.data.fileModifyTime;
                // The download URL and preview page count are always left empty and zero; the
                // watermark list starts empty and is filled further down.
                file.download_url = "";
                file.preview_pages = 0;
                file.user_acl = new UserAclDto();
                file.watermark = new List<ThirdWatermarkDto>();

                //获取当前登陆人信息
                var url = BaseHost.TrimEnd('/') + _getUserByTokenUrl;
                var pairs = new Dictionary<string, string>();
                pairs.Add("token", token);
                // The token resolves to the current user, whose account and name identify the
                // editor session.
                var userinfo = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<UserInfoDto>>(url, pairs);
                if (userinfo.result == 0)
                {
                    user.id = userinfo.data.account;
                    user.name = userinfo.data.name;
                    // Read is the default and is raised to write only by the permission checks
                    // below.
                    user.permission = "read";
                }


                url = BaseHost.TrimEnd('/') + _getUserImgUrl;
                // The pairs still hold only the token at this point, so the photo lookup is keyed
                // by the same token.
                var userface = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<UserPhotoDto>>(url, pairs);
                if (userface.result == 0)
                {
                    user.extension = userface.data.Extension;
                    user.userFaceData = userface.data.UserFaceData;
                }

                //查询用户权限
                pairs.Clear();
                pairs.Add("token", token);
                pairs.Add("fileId", fileId);
                // The identity id comes from the user lookup above, so that call has to run first.
                pairs.Add("userUniqueIdentity", userinfo.data.identityId.ToString());
                url = BaseHost.TrimEnd('/') + _calFilePermUrl;
                var perm = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<int>>(url, pairs);
                if (perm.result == 0)
                {
                    // perm.data is a bitmask, and each test checks whether a single flag is fully
                    // set. Download or print rights give write access plus rename, print, copy and
                    // export.
                    if ((perm.data & PERM_DOWNLOAD_INDEX) == PERM_DOWNLOAD_INDEX || (perm.data & PERM_PRINT_INDEX) == PERM_PRINT_INDEX)
                    {
                        user.permission = "write";
                        file.user_acl.rename = 1;
                        file.user_acl.print = 1;
                        file.user_acl.copy = 1;
                        file.user_acl.export = 1;
                    }
                    // Modify or admin rights also enable history and comment. Both blocks can run
                    // for the same user and only ever set flags to 1, so granted rights add up.
                    if ((perm.data & PERM_MODIFY_INDEX) == PERM_MODIFY_INDEX || (perm.data & PERM_ADMIN_INDEX) == PERM_ADMIN_INDEX)//修改或授权
                    {
                        user.permission = "write";
                        file.user_acl.rename = 1;
                        file.user_acl.history = 1;
                        file.user_acl.export = 1;
                        file.user_acl.print = 1;
                        file.user_acl.copy = 1;
                        file.user_acl.comment = 1;
                    }
                }


                //查询用户版本权限
                pairs.Clear();
                pairs.Add("token", token);
                pairs.Add("fileId", fileId);
                pairs.Add("userUniqueIdentity", userinfo.data.identityId.ToString());
                url = BaseHost.TrimEnd('/') + _calFileVerPermUrl;
                var verperm = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<int>>(url, pairs);
                // This runs after the file-permission block and overrides its history flag: a
                // version permission of 0 turns history off even for users with modify rights.
                if (verperm.result == 0)
                {
                    if (verperm.data == 0x00)//如果是0 表示查看 
                    {
                        file.user_acl.history = 0;
                    }
                    else//表示管理
                    {
                        file.user_acl.history = 1;
                    }
                }


                //获取文档水印
                pairs.Clear();
                pairs.Add("token", token);
                pairs.Add("module", "WatermarkManager");
                pairs.Add("fun", "GetWatermarkByFolderId");
                pairs.Add("folderId", result.data.parentFolderId.ToString());
                // Watermark calls are form posts to the /WebCore endpoint, with the module and
                // function named in the pairs.
                url = BaseHost.TrimEnd('/') + "/WebCore";
                var wtmList = await _dockingHttpClient.PostEntityToFormAsync<WatermarkListReturnDto>(url, pairs);
                // The watermark list is used only when the call succeeded and returned at least
                // one entry.
                if (wtmList.result == 0 && wtmList.watermarklist != null && wtmList.watermarklist.Count > 0)
                {
                    // Each watermark id costs one more request to fetch its full configuration.
                    foreach (var item in wtmList.watermarklist)
                    {
                        pairs.Clear();
                        pairs.Add("token", token);
                        pairs.Add("module", "WatermarkManager");
                        pairs.Add("fun", "GetWatermarkByIdV5");
                        pairs.Add("watermarkId", item.WatermarkId.ToString());
                        url = BaseHost.TrimEnd('/') + "/WebCore";
                        var result1 = await _dockingHttpClient.PostEntityToFormAsync<WatermarkReturnDto>(url, pairs);
                        if (result1.result == 0)
                        {
                            // WatermarkCfg is a JSON string; when it deserializes to null, that
                            // watermark is skipped without error.
                            var config = JsonConvert.DeserializeObject<WatermarkConfigDto>(result1.watermark.WatermarkCfg);
                            if (config != null)
                            {
                                // Every watermark added here is given type 1, and its text,
                                // colour, size, rotation and offsets come straight from the
                                // config.
                                file.watermark.Add(new ThirdWatermarkDto
                                {
                                    type = 1,
                                    value = config.text,
                                    fillstyle = config.color,
                                    font = config.size,
                                    rotate = config.rotate,
                                    translateX = config.translateX,
                                    translateY = config.translateY
                                });
                            }
                        }
                    }
                }

                return new { file = file, user = user };
            }
            // The caller gets null when the initial file lookup fails.
            return null;
        }

        /// <summary>
        /// 查询单个文档或文件夹信息
        /// </summary>
        /// <param name="fileId">文件ID</param>
        /// <param name="token">用户登录token</param>
        private async Task<ReturnValueResult<FileInfoForSdkResult>> GetSingleFileInfoByFileId(string fileId, string token)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();

            pairs.Add("fileId", fileId);
            pairs.Add("token", token);

            var url = BaseHost.TrimEnd('/') + _searchSingleFileInfoUrl;
            // This is shared by GetDocMetaData and GetFileStream; the caller checks the result
            // code.
            return await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileInfoForSdkResult>>(url, pairs);
        }


        /// <summary>
        /// 获取用户姓名
        /// </summary>
        /// <param name="id">身份ID</param>
        /// <returns></returns>
        private async Task<string> GetUserInfoByIdentityId(int id)
        {
            // The null-conditional operator returns null when no user matches the identity id.
            var result = await _userService.GetEcmUserInfoByIdentityIdAsync(id);
            return result?.UserAccount;
        }

        /// <summary>
        /// 查询文档文件流 供超文本编辑器使用
        /// 
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/getfilestream")]
        [AllowAnonymous]
        public async Task<FileStreamResult> GetFileStream(string fileId, string token)
        {
            //获取下载流
            var pairs = new Dictionary<string, string>();
            pairs.Add("fileId", fileId);
            pairs.Add("token", token);
            // The file's metadata is fetched with the caller's token first, to inspect its storage
            // path.
            string url = BaseHost.TrimEnd('/') + "/api/services/File/GetFileInfoById";
            var re = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileInfoForSdkResult>>(url, pairs);
            if (re.result == 0)
            {
                // The C# literals match a path that begins with 1 or 7 followed by two
                // backslashes. In that case all later calls use the token from
                // GetTokenByUser("admin") instead of the caller's token.
                if (re.data.filePath.StartsWith("1\\\\") || (re.data.filePath.StartsWith("7\\\\")))
                {
                    token = await GetTokenByUser("admin");
                }
            }


            pairs.Clear();
            pairs.Add("fileIds", fileId);
            pairs.Add("token", token);
            // The tick count makes each request URL differ from the previous one.
            pairs.Add("r", DateTime.Now.Ticks.ToString());
            url = BaseHost.TrimEnd('/') + "/DownLoad/DownLoadCheck";
            var re1 = await _dockingHttpClient.GetEntityAsync<DownloadReturnDto>(url, pairs);
            // The download runs only when the check returns nResult 0, and the RegionHash from
            // that check must be passed to the download call.
            if (re1.nResult == 0)
            {
                pairs.Clear();
                pairs.Add("fileIds", fileId);
                pairs.Add("token", token);
                pairs.Add("r", DateTime.Now.Ticks.ToString());
                pairs.Add("regionHash", re1.RegionHash);
                pairs.Add("async", "true");
                url = BaseHost.TrimEnd('/') + "/downLoad/index";
                // GetStream blocks the thread while the request is made and returns the live
                // response stream without buffering it.
                var stream = GetStream(url, pairs);
                //获取文件名
                var re2 = await GetSingleFileInfoByFileId(fileId, token);
                // ASP.NET Core's FileStreamResult disposes the stream after writing it to the
                // response.
                return new FileStreamResult(stream, "application/octet-stream")
                {
                    FileDownloadName = re2.data.fileName //下载时候的名称
                };
            }
            // Returns null when the download check fails.
            return null;
        }

        /// <summary>
        /// 通过历史版本Id查询文档文件流 供超文本编辑器使用
        /// </summary>
        /// <param name="fileVerId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/getfilestreambyversionid")]
        [AllowAnonymous]
        public async Task<FileStreamResult> GetFileStreamByVersionId(string fileVerId, string token)
        {
            //获取下载流
            var pairs = new Dictionary<string, string>();
            pairs.Add("fileVersionId", fileVerId);
            pairs.Add("token", token);
            var url = BaseHost.TrimEnd('/') + "/api/services/File/GetFileInfoByFileVersionId";
            var rt = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<FileInfoForSdkResult>>(url, pairs);
            // Unlike GetFileStream, this switches to the admin token for any successful version
            // lookup, without checking the path.
            if (rt.result == 0)
            {
                token = await GetTokenByUser("admin");
            }

            pairs.Clear();
            // Versions are addressed by ver_id instead of fileIds, while the rest of the
            // check-then-download sequence is the same as in GetFileStream.
            pairs.Add("ver_id", fileVerId);
            pairs.Add("token", token);
            pairs.Add("r", DateTime.Now.Ticks.ToString());
            url = BaseHost.TrimEnd('/') + "/DownLoad/DownLoadCheck";
            var re1 = await _dockingHttpClient.GetEntityAsync<DownloadReturnDto>(url, pairs);
            if (re1.nResult == 0)
            {
                pairs.Clear();
                pairs.Add("ver_id", fileVerId);
                pairs.Add("token", token);
                pairs.Add("r", DateTime.Now.Ticks.ToString());
                pairs.Add("regionHash", re1.RegionHash);
                pairs.Add("async", "true");
                url = BaseHost.TrimEnd('/') + "/downLoad/index";
                var stream = GetStream(url, pairs);
                //获取文件名
                var re2 = await GetFileInfoByFileVerId(token, fileVerId);
                return new FileStreamResult(stream, "application/octet-stream")
                {
                    FileDownloadName = re2.data.fileName //下载时候的名称
                };
            }
            return null;
        }




        /// <summary>
        /// Get请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static Stream GetStream(string url, Dictionary<string, string> parameter = null)
        {

            // The first pair is added after "?" and later pairs after "&". For example,
            // "/downLoad/index" with fileIds=12 and token=abc becomes
            // "/downLoad/index?fileIds=12&token=abc".
            if (parameter != null)
            {
                foreach (var pair in parameter)
                {
                    if (url.Contains("?"))
                    {
                        // Only values are escaped with Uri.EscapeDataString; keys are added as
                        // they are.
                        url = url + "&" + pair.Key + "=" + Uri.EscapeDataString(pair.Value);
                    }
                    else
                    {
                        url = url + "?" + pair.Key + "=" + Uri.EscapeDataString(pair.Value);
                    }
                }
            }

            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpWebRequest.Method = "GET";
            // GetResponse throws a WebException on error status codes, and nothing here catches
            // it.
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            Stream stream = httpWebResponse.GetResponseStream();
            return stream;
        }

        /// <summary>
        /// 获取IFromFile的二进制
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private byte[] ConvertIFormFileToBinary(IFormFile file)
        {
            // The whole upload is copied into memory, so memory use grows with the size of the
            // file.
            using (var stream = new MemoryStream())
            {
                file.CopyTo(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// 获取IFromFile的MD5文件哈希值
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private static string CalculateMD5(IFormFile file)
        {
            using (var md5 = MD5.Create())
            {
                // The hash is computed by reading the uploaded content from OpenReadStream.
                using (var stream = file.OpenReadStream())
                {
                    var hash = md5.ComputeHash(stream);
                    // The 16-byte MD5 digest becomes 32 lowercase hex characters once the dashes
                    // from BitConverter are removed.
                    return BitConverter.ToString(hash).Replace("-", "").ToLower();
                }
            }
        }
    }
}
