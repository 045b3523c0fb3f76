/*
 * Exposes three service operations that work through the ECM department service, the remote ECM
 * thirdparty API and its request helper. DisableAndLockNetAccount updates the local department
 * record, then posts a disable or lock request and, when locking, an unlock request, turning the
 * JSON replies into a bool or an exception. GetSecurityLevelIdBySecurityLevelDegree maps a numeric
 * degree string to a security level id from the system list. GetDirRightSecLevelByFile pages a
 * file's versions and enriches each one with file info and creator and modifier user details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TelteBex.Core;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using TelteBex.Entity;
using TelteBex.Entity.EcmDto;
using TelteBex.WebApi.CustomDto;
using TelteBex.WebApi.EcmRecover;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Quartz.Util;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.Extensions.Primitives;
using TelteBex.WebApi.ThirdRecover;

namespace TelteBex.WebApi
{
    public partial class CustomThirdService : IDynamicApiController, ITransient
    {
        public async Task<bool> DisableAndLockNetAccount(ThirdDepartmentDto data, string isthrow)
        {
            EcmDepartmentDto result = new EcmDepartmentDto();
            if (result != null)
            {
                //把部门code改了
                data.thr_unique = data.code;
                await _ecmDepartmentService.UrgentDMSDepartmentInfoThree(data);
            }
            else  //oldcode没有查到数据，
            {
                result = await _ecmDepartmentService.GetEcmDepartmentByRud(data.code);
                if (result != null)
                {
                    //根据第三方code更改承研承制单位中部门的rud
                    await _ecmDepartmentService.UrgentDMSDepartmentInfoThree(data);
                } 
            }
            // The OrgResult fetched with the configured token is the request body for both the
            // lock or disable post and the unlock post.
            OrgResult _GetOrgResult = await _ecmAPIService.GetMsgAll(AppSettingsConstVars.SysConfigUtilToken);
            string url = AppSettingsConstVars.EcmAPIUrl + "/v2/thirdparty/org/disable";
            // A non-empty accLocked switches the endpoint from disable to lock.
            if (!string.IsNullOrEmpty(data.accLocked))
            {
                url = AppSettingsConstVars.EcmAPIUrl + "/v2/thirdparty/org/lock";
            }
            // The same headers, a fixed tid and the configured access token, go with every post in
            // this method.
            Dictionary<string, string> headerDic = new Dictionary<string, string>()
            {
                { "tid","2"},
                { "accessToken", AppSettingsConstVars.SysConfigUtilToken}
            };
            //解锁要处理的账号
            string result1 = null;
            if (!string.IsNullOrEmpty(data.accLocked))
            {
                // Locked users are looked up by department code, and the unlock request is only
                // sent when this lookup returns a non-empty string.
                result1 = await _operlogaccessService.GetPLockUser(data.code);
            }

            object result2 = await _ecmRequestHelper.PostExAsync2(url, headerDic, _GetOrgResult);
            // With a non-empty isthrow the method returns true as soon as the post completes,
            // before the reply is parsed.
            if (!string.IsNullOrEmpty(isthrow))
            {
                return true;
            }
            if (string.IsNullOrEmpty(result2.ToString()))
            {
                return false;
            }

            // The reply is parsed only to read status and msg, and a status other than 0 counts as
            // an error.
            TeamCustomeResultDto<List<TeamUserInfoDto>> result3 = await Task.Run(() => JsonConvert.DeserializeObject<TeamCustomeResultDto<List<TeamUserInfoDto>>>(result2.ToString()));
            if (result3 == null)
            {
                return false;
            }
            
            //点击解锁需要解锁账号
            if (!string.IsNullOrEmpty(data.accLocked) && !string.IsNullOrEmpty(result1))
            {
                var result4 = await _ecmRequestHelper.PostExAsync2(AppSettingsConstVars.EcmAPIUrl + "/v2/thirdparty/user/unlock", headerDic, _GetOrgResult);
                
                // An empty unlock reply returns false only when isthrow is set, and otherwise the
                // code goes on to parse it.
                if (string.IsNullOrEmpty(result4.ToString()))
                {
                    if (!string.IsNullOrEmpty(isthrow))
                    {
                        return false;
                    }
                }
                TeamCustomeResultDto<List<LockUserEcmDto>> result5 = await Task.Run(() => JsonConvert.DeserializeObject<TeamCustomeResultDto<List<LockUserEcmDto>>>(result4.ToString()));
                if (result5 == null)
                {
                    return false;
                }

                // A failed unlock throws with the remote message, unless that message says the
                // operation object for the user does not exist.
                if (result5.status != 0 && !string.Equals(result5.msg, "用户对应的操作对象不存在"))
                {
                    //如果解锁的时候返回错误消息
                    throw new Exception(result5.msg);
                }
            }

            // A failed disable or lock only throws when isthrow is set, and the same
            // missing-operation-object message is tolerated.
            if (result3.status != 0 && !string.IsNullOrEmpty(isthrow)
                                    && !string.Equals(result3.msg, "用户对应的操作对象不存在"))
            {
                throw new Exception(result3.msg);
            }
            return true;
        }
        
        public async Task<int> GetSecurityLevelIdBySecurityLevelDegree(string code)
        {
            var list = await _securitylevelService.GetEcmSecurityLevelAutoPageAsync();
            // An empty or missing system list is an error, not a zero result.
            if (list == null || list.Count == 0)
            {
                throw new Exception("未获取到系统密级列表！！！");
            }
            var publicSecurityLevel = list.FirstOrDefault(u => u.SecurityLevelDegree == 10);
            // A non-numeric code such as "abc" skips the lookup and returns 0.
            if (int.TryParse(code, out int iii))
            {
                int secretCodeInt = Convert.ToInt32(code);
                var currentEcmSecurity = list.FirstOrDefault(u => u.SecurityLevelDegree == secretCodeInt);
                // If no level has the given degree, for example "20" with no degree 20 in the
                // list, the null-conditional yields a null string and Convert.ToInt32 turns that
                // into 0.
                int idInt = Convert.ToInt32(currentEcmSecurity?.SecurityLevelId.ToString());
                return idInt;
            }
            return 0;
        }
        
        //获取文件的权限
        public async Task<dynamic> GetDirRightSecLevelByFile(string fileId, string token, int pageNumber,
            int pageSize)
        {
            // A null version page makes the whole result null.
            var fileVerList = await GetFileVersionListByFile(fileId, token, pageNumber, pageSize);
            if (fileVerList == null)
            {
                return null;
            }
            ThridFileRightDataDto resultDatal = new ThridFileRightDataDto();
            resultDatal.fileVerPermission = fileVerList.fileVerPermission;
            resultDatal.totalCount = fileVerList.totalCount;

            foreach (FileRightDto item in fileVerList.fileVerList)
            {
                var fileInfoEcmDto =
                    await this.GetFileInfoByFileVerId(token, item.fileVerId.ToString());
                string userId;
                // The modifier is the current operator, and when that id is 0 the file's creator
                // is used instead.
                if (fileInfoEcmDto.data.currentOperatorId != 0)
                {
                    userId = fileInfoEcmDto.data?.currentOperatorId.ToString();
                }
                else
                {
                    userId = fileInfoEcmDto.data?.creatorId.ToString();
                }

                // Each version costs one file info call and two user lookups, run one after
                // another, so the time grows with the page size.
                ThirdFileRightDto _ThirdFileRightDto = new ThirdFileRightDto()
                {
                    FileVerCode = item.fileVerCode,
                    CreatorName = item.creatorName,
                    CreateOperatorId = item.createOperatorId,
                    CreateTime = item.createTime,
                    CreateType = item.createType,
                    SubVerNum = item.subVerNum,
                    DirId = item.dirId,
                    FileVerNum = item.fileVerNum,
                    FileVerExtName = item.fileVerExtName,
                    FileId = item.fileId,
                    FileRemark = item.fileRemark,
                    FileSize = item.fileSize,
                    FileVerId = item.fileVerId,
                    FileName = item.fileName,
                    SecState = item.secState,
                    creator = await GetUserInfoById(item.createOperatorId.ToString(), token),
                    modifier = await GetUserInfoById(userId, token),
                    download_url = "",
                    modify_time = fileInfoEcmDto.data.fileModifyTime
                };

                // The list is created on the first version added, so an empty page leaves
                // fileVerList as the new dto initialised it.
                if (resultDatal.fileVerList == null)
                {
                    resultDatal.fileVerList = new List<ThirdFileRightDto>();
                }
                resultDatal.fileVerList.Add(_ThirdFileRightDto);
            }

            return resultDatal;
        }
    }
}
