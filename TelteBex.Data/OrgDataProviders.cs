using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;
using TelteBex.Entity;
using TelteBex.Entity.EcmDto;

namespace TelteBex.Data
{
    /// <summary>
    /// ECM 部门表 org_department
    /// </summary>
    public class DepartmentDataProvider : DataProviderBase, ITransient
    {
        public DepartmentDataProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        public async Task<List<EcmDepartmentDto>> GetDepartmentsAsync(string where = "1 = 1", params SugarParameter[] parameters)
        {
            return await Db.SqlQueryAsync<EcmDepartmentDto>($"select * from org_department where {where} order by sort, identity_id", parameters);
        }
    }

    /// <summary>
    /// ECM 职位表 org_position
    /// </summary>
    public class PositionDataProvider : DataProviderBase, ITransient
    {
        public PositionDataProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        public async Task<List<EcmPositionDto>> GetPositionsAsync(string where = "1 = 1", params SugarParameter[] parameters)
        {
            return await Db.SqlQueryAsync<EcmPositionDto>($"select * from org_position p where {where} order by p.sort, p.identity_id", parameters);
        }
    }

    /// <summary>
    /// ECM 用户组 org_group 与成员 org_groupmember
    /// </summary>
    public class UserGroupDataProvider : DataProviderBase, ITransient
    {
        public UserGroupDataProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        public async Task<EcmGroup> GetUserGroupByCodeAsync(string code)
        {
            return (await Db.SqlQueryAsync<EcmGroup>("select * from org_group where code = @code", new SugarParameter("@code", code))).FirstOrDefault();
        }

        public async Task<List<EcmGroup>> GetUserGroupsAutoPageAsync()
        {
            return await Db.SqlQueryAsync<EcmGroup>("select * from org_group order by sort");
        }

        public async Task<List<EcmGroupMember>> GetEcmGroupMembersAutoAsync()
        {
            return await Db.SqlQueryAsync<EcmGroupMember>("select * from org_groupmember");
        }
    }

    /// <summary>
    /// ECM 用户职位 org_userposition
    /// </summary>
    public class UserPositionDataProvirder : DataProviderBase, ITransient
    {
        public UserPositionDataProvirder(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        public async Task<List<EcmUserPosition>> GetEcmUserPositionsAutoPageAsync()
        {
            return await Db.SqlQueryAsync<EcmUserPosition>("select * from org_userposition");
        }

        public async Task<List<EcmUserPosition>> GetEcmUserPositionsByUserIdAsync(string userId)
        {
            return await Db.SqlQueryAsync<EcmUserPosition>("select * from org_userposition where user_id = @userId", new SugarParameter("@userId", userId));
        }
    }

    /// <summary>
    /// ECM 密级 dms_securitylevel
    /// </summary>
    public class SecuritylevelProvider : DataProviderBase, ITransient
    {
        public SecuritylevelProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        /// <summary>
        /// 文件密级
        /// </summary>
        public Task<List<DmsSecuritylevelDto>> GetEcmSecurityLevelAutoPageAsync() => GetEcmSecurityLevelAutoPageAsyncByType(1);

        public async Task<List<DmsSecuritylevelDto>> GetEcmAllSecurityLevelAutoPageAsync()
        {
            return await Db.SqlQueryAsync<DmsSecuritylevelDto>("select * from dms_securitylevel order by security_level_degree");
        }

        public async Task<List<DmsSecuritylevelDto>> GetEcmSecurityLevelAutoPageAsyncByType(int type)
        {
            return await Db.SqlQueryAsync<DmsSecuritylevelDto>("select * from dms_securitylevel where security_level_type = @type order by security_level_degree",
                new SugarParameter("@type", type));
        }
    }

    /// <summary>
    /// 即时通讯账号关联 docking_wechatassociated
    /// </summary>
    public class WechatassociatedDataProvirder : DataProviderBase, ITransient
    {
        public WechatassociatedDataProvirder(IConfiguration configuration) : base(configuration, "Docking")
        {
        }

        public async Task<bool> CreateWechatassociatedAsync(Wechatassociated wechatassociated)
        {
            return await Db.Insertable(wechatassociated).ExecuteCommandAsync() > 0;
        }

        public async Task<Wechatassociated> GetWechatassociatedsByUserIdAsync(string account, WechatassociatedType type)
        {
            return (await Db.SqlQueryAsync<Wechatassociated>("select * from docking_wechatassociated where account = @account and type = @type order by id desc",
                new SugarParameter("@account", account), new SugarParameter("@type", (int)type))).FirstOrDefault();
        }

        public async Task<Wechatassociated> GetWechatassociatedsByWeChatNameAsync(string weChatName, WechatassociatedType type)
        {
            return (await Db.SqlQueryAsync<Wechatassociated>("select * from docking_wechatassociated where we_chat_name = @name and type = @type order by id desc",
                new SugarParameter("@name", weChatName), new SugarParameter("@type", (int)type))).FirstOrDefault();
        }
    }
}
