using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;
using TelteBex.Entity;

namespace TelteBex.Data
{
    /// <summary>
    /// ECM 用户表 org_user
    /// </summary>
    public class UserDataProvider : DataProviderBase, ITransient
    {
        public UserDataProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        private async Task<EcmUser> GetEcmUserByAsync(string column, object value)
        {
            var rows = await Db.SqlQueryAsync<EcmUser>($"select * from org_user where {column} = @value limit 1", new SugarParameter("@value", value));
            return rows.FirstOrDefault();
        }

        public Task<EcmUser> GetEcmUserByAccountAsync(string account) => GetEcmUserByAsync("user_account", account);

        public Task<EcmUser> GetEcmUserByCodeAsync(string code) => GetEcmUserByAsync("user_code", code);

        public Task<EcmUser> GetEcmUserByThirdPartIdAsync(string thirdPartId) => GetEcmUserByAsync("user_third_part_id", thirdPartId);

        public Task<EcmUser> GetEcmUserByEmailAsync(string email) => GetEcmUserByAsync("user_email", email);

        public Task<EcmUser> GetEcmUserByMobileAsync(string mobile) => GetEcmUserByAsync("user_mobile", mobile);

        public Task<EcmUser> GetEcmUserInfoByIdentityIdAsync(int identityId) => GetEcmUserByAsync("user_identityID", identityId);

        public async Task<List<EcmUser>> GetEcmUsersAutoPageAsync()
        {
            return await Db.SqlQueryAsync<EcmUser>("select * from org_user order by user_sort, user_identityID");
        }

        public async Task<bool> CreateUsersAsync(List<EcmUser> users)
        {
            return await Db.Insertable(users).ExecuteCommandAsync() == users.Count;
        }

        public async Task<int> UpdateUserThirdPartIdAsync(string account, string thirdPartId)
        {
            return await Db.ExecuteCommandAsync("update org_user set user_third_part_id = @thirdPartId where user_account = @account",
                new SugarParameter("@thirdPartId", thirdPartId), new SugarParameter("@account", account));
        }

        /// <summary>
        /// 内置账户（user_origin = 0）数量
        /// </summary>
        public async Task<long> GetTharUserCount()
        {
            return (await Db.SqlQueryAsync<long>("select count(*) from org_user where user_origin = 0")).First();
        }
    }
}
