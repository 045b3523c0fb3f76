using Furion;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using TelteBex.Core;
using TelteBex.Data.InbizEntity;
using TelteBex.WebApi.CustomDto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    /// <summary>
    /// 自定义接口中各部分共用、但没有部分定义的成员
    /// </summary>
    public partial class CustomThirdService : IDynamicApiController, ITransient
    {
        private readonly EcmDepartmentService _ecmDepartmentService = App.GetService<EcmDepartmentService>();
        private readonly EcmAPIService _ecmAPIService = App.GetService<EcmAPIService>();
        private readonly OperlogaccessService _operlogaccessService = App.GetService<OperlogaccessService>();
        private readonly EcmRequestHelper _ecmRequestHelper = App.GetService<EcmRequestHelper>();

        /// <summary>
        /// 选择团队成员时的请求
        /// </summary>
        private SelectMemberSectionDto selectMemberSection;

        /// <summary>
        /// 设置团队文件夹的员工状态（ECM TeamManager.SetTeamEmployeeStatus）
        /// </summary>
        private async Task<bool> SetTeamEmployeeStatus(string token, string teamid, string folderid, bool status)
        {
            var para = new Dictionary<string, string>
            {
                { "module", "TeamManager" },
                { "fun", "SetTeamEmployeeStatus" },
                { "teamId", teamid },
                { "folderId", folderid },
                { "status", status.ToString().ToLower() },
                { "token", token }
            };
            var result = await _dockingHttpClient.PostEntityToFormAsync<ProductResult>(BaseHost.TrimEnd('/') + "/WebCore", para);
            return result.result == 0;
        }

        /// <summary>
        /// 把选中的用户记为团队成员
        /// </summary>
        private void AddSectionUser(SelectMemberSectionDto request, SectionUserDto user)
        {
            var member = NewMember(request, user.userid, user.useraccount, user.userstr, user.userdept, user.userdeptid, "选择用户" + JsonConvert.SerializeObject(user));
            member.UserRole = OwnOrDefault(user.userrole, member.UserRole);
            member.UserRoleStr = OwnOrDefault(user.userrolestr, member.UserRoleStr);
            member.DocutmentPower = OwnOrDefault(user.docutmentpower, member.DocutmentPower);
            member.DocumentPowerStr = OwnOrDefault(user.documentpowerstr, member.DocumentPowerStr);
            member.UserType = OwnOrDefault(user.usertype, member.UserType);
            member.UserStatus = user.userstatus == 0 ? member.UserStatus : user.userstatus.ToString();
            member.UserStatusStr = OwnOrDefault(user.userstatusstr, member.UserStatusStr);
            member.IsTakeEffect = OwnOrDefault(user.istakeeffect, member.IsTakeEffect);
            userlist.Add(member);
        }

        /// <summary>
        /// 选中用户自带的值，未给出时用请求的默认值
        /// </summary>
        private static string OwnOrDefault(string own, string requestDefault) => string.IsNullOrEmpty(own) ? requestDefault : own;

        /// <summary>
        /// 把选中部门的用户记为团队成员
        /// </summary>
        private void AddDepartmentUser(SelectMemberSectionDto request, SectionSelectMembersDto dept, TeamUserInfoDto member)
        {
            userlist.Add(NewMember(request, member.id, member.account, member.name, dept.text, member.mainDepartmentId,
                "获取部门" + dept.text + "(" + dept.id + ")用户" + JsonConvert.SerializeObject(member)));
        }

        private static EformTeamMember NewMember(SelectMemberSectionDto request, string userId, string account, string name, string dept, string deptId, string selectUser)
        {
            return new EformTeamMember
            {
                Id = Guid.NewGuid().ToString("N"),
                CreateTime = DateTime.Now,
                UpdateTime = DateTime.Now,
                CreateId = request.OperatorId,
                UpdateId = request.OperatorId,
                IncidentId = "",
                TeamId = request.TeamId,
                BatchNo = request.BatchNo,
                UserId = userId,
                UserAccount = account,
                UserStr = name,
                UserDept = dept,
                UserDeptId = deptId,
                UserRole = request.DefaultUser,
                UserRoleStr = request.DefaultUserStr,
                UserType = request.DefaultUserType,
                UserStatus = "1",
                UserStatusStr = request.DefaultUserStr,
                DocutmentPower = request.DefaultPower,
                DocumentPowerStr = request.DefaultPowerStr,
                IsTakeEffect = "0",
                SelectUser = selectUser
            };
        }
    }
}
