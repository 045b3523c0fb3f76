/*
 * Applies an incoming department record to the organization. It looks up the department and its
 * parent by code, sends the change through the organization SDK and, when the record's status is
 * false, logs off the users under that department through the docking HTTP API. The isthrow
 * argument decides what happens with a missing or unknown parent: "0" falls back to the top
 * department and any other value throws C3004. An admin token from GetTokenByUser is used for both
 * HTTP calls and passed to CancellationByToken on the paths that return true.
 */
using System;
using System.Collections.Generic;
using Furion;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using Microsoft.AspNetCore.Mvc;
using TelteBex.Api;
using TelteBex.Data;
using TelteBex.Entity;
using TelteBex.WebApi.CustomDto;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    public partial class CustomThirdService : IDynamicApiController, ITransient
    {
        /// <summary>
        /// 新增/删除/更新部门
        /// </summary>
        /// <param name="data">部门信息</param>
        /// <param name="isthrow">所属非核心业务系统部门或根目录</param>
        /// <returns></returns>
        public async Task<bool> ChangeDepartment(ThirdDepartmentDto data, string isthrow)
        {
            //根据编码查询部门信息、父级ID
            var dtoD = await _departmentService.GetDepartmentByCodeAsync(data.departmentCode);
            // The department must already exist under its code, so an unknown code fails with
            // C3003 before any change is sent.
            if (dtoD==null)
            {
                throw Oops.Oh(ErrorCodes.C3003,data.departmentCode);
            }
            EcmDepartmentDto dtoPD = null;
            if (!string.IsNullOrWhiteSpace(data.parentCode))
            {
                dtoPD = await _departmentService.GetDepartmentByCodeAsync(data.parentCode);
                if (dtoPD == null)
                {
                    // For example, parentCode "D01" not found with isthrow "0" gives the top
                    // department as parent, while isthrow "1" throws C3004 with "D01".
                    if (isthrow.Equals("0"))
                    {
                        dtoPD = await _departmentService.GetTopDepartmentAsync();
                    }
                    else
                    {
                        throw Oops.Oh(ErrorCodes.C3004, data.parentCode);
                    }
                }
            }
            else 
            {
                // An empty or whitespace parent code is handled the same way as an unknown one.
                if (isthrow.Equals("0"))
                {
                    dtoPD = await _departmentService.GetTopDepartmentAsync();
                }
                else
                {
                    throw Oops.Oh(ErrorCodes.C3004, data.parentCode);
                }
            }
            // IdentityId comes from the stored record found above, and the resolved parent is
            // passed both as ParentId and as the whole dto.
            var bCD = await _organizationSdkService.ChangeDepartmentAsync(new EcmDepartmentDto()
            {
                Name = data.departmentName,
                ParentId = dtoPD.ID,
                Code = data.departmentCode,
                Remark = data.memo,
                Sort = data.sort,
                IdentityId = dtoD.IdentityId ///解决新增时报错
            }, dtoPD);
            // Only a successful change with status false goes on to the user cleanup.
            if (bCD.Success&&!data.status)
            {
                //获取token
                var token =await  GetTokenByUser("admin");
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("token",token );
                dic.Add("departmentId",dtoD.ID);
                // The query uses the stored record's ID rather than the code, and "recursive" set
                // to "true" is sent along with it.
                dic.Add("recursive", "true");
                var url = $"{BaseHost.TrimEnd('/')}/api/services/OrgDepartment/GetUserListByDepartmentId";
                var resultDTO = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(url, dic);
                if (resultDTO!=null&&resultDTO.result==0&&resultDTO.data.Count>=0)
                {
                    List<string> users = new List<string>();
                    foreach (var item in resultDTO.data)
                    {
                        users.Add(item.id);
                    }
                    //查询是否有员工，如果有则禁用，否则直接删除
                    if (users.Count>0)
                    {
                        //锁定用户成功，则直接禁止
                        HttpContent hc = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { token =token ,userName = "admin",Ids= users }), Encoding.UTF8, "application/json");
                       var url1 = $"{BaseHost.TrimEnd('/')}/api/services/OrgUser/Logoff";
                        var resultDTO1 = await _dockingHttpClient.PostEntityAsync<TeamCustomeResultDto<List<LockUserEcmDto>>>(url1, hc);
                        // A Logoff result other than 0 falls through to false without calling
                        // CancellationByToken.
                        if (resultDTO1.result==0)
                        {
                            await CancellationByToken(token);
                            return true;
                        }

                    }
                    else 
                    {
                        await CancellationByToken(token);
                        return true;
                    }

                }

            }


            // Reached when the SDK change fails, when status is true, or when the user query or
            // logoff does not report result 0.
            return false;
        }
    }
}
