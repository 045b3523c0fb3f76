using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TelteBex.Core;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// The ECM data services read what the ECM tables hold.
    /// </summary>
    [Collection("docking")]
    public class EcmDataTests
    {
        private readonly DockingFactory _factory;

        public EcmDataTests(DockingFactory factory)
        {
            _factory = factory;
        }

        private T Service<T>() => _factory.Services.GetRequiredService<T>();

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

        [Fact]
        public async Task UsersAreFoundByEveryKeyAndCreatedInBulk()
        {
            var users = Service<UserService>();
            var account = Unique("u");
            await DockingFactory.SqlAsync("insert into org_user (user_id, user_account, user_code, user_name, user_email, user_mobile, user_third_part_id, user_status) " +
                "values (@p0, @p1, @p2, '张三', @p3, @p4, @p5, 1)", account + "-id", account, account + "-code", account + "@x.cn", account + "-m", account + "-t");

            var byAccount = await users.GetEcmUserInfoByAccountAsync(account);
            Assert.Equal(("张三", UserStatus.Resign), (byAccount.UserName, byAccount.UserStatus));
            Assert.Equal(account + "-id", (await users.GetEcmUserInfoByCodeAsync(account + "-code")).UserId);
            Assert.Equal(account + "-id", (await users.GetEcmUserInfoByEmailAsync(account + "@x.cn")).UserId);
            Assert.Equal(account + "-id", (await users.GetEcmUserInfoByMobileAsync(account + "-m")).UserId);
            Assert.Equal(account + "-id", (await users.GetEcmUserInfoByKeyAsync(account + "-t")).UserId);
            var all = await users.GetEcmUserAutoPagesAsync();
            Assert.Contains(all, u => u.UserAccount == account);
            Assert.Null(await users.GetEcmUserInfoByAccountAsync(account + "-none"));
            Assert.Null(await users.GetEcmUserInfoByKeyAsync(account + "-none"));

            Assert.Equal(1, await users.UpdateUserThirdPartIdAsync(account, account + "-t2"));
            Assert.Equal(account + "-id", (await users.GetEcmUserInfoByThirdPartIdAsync(account + "-t2")).UserId);

            var created = Unique("c");
            Assert.True(await users.CreateEcmUsersAsync(new List<EcmUserDto>
            {
                new EcmUserDto { UserId = created + "-id", UserAccount = created, UserName = "李四", UserSort = 3, UserBirthday = new DateTime(1990, 1, 2) }
            }));
            var read = await users.GetEcmUserInfoByAccountAsync(created);
            Assert.Equal(("李四", 3, new DateTime(1990, 1, 2)), (read.UserName, read.UserSort, read.UserBirthday));
        }

        [Fact]
        public async Task DepartmentsPositionsGroupsAndSecurityLevelsAreReadByTheirKeys()
        {
            var code = Unique("d");
            await DockingFactory.SqlAsync("insert into org_department (id, code, name, parent_id, master_position_id) values (@p0, @p1, '研发部', 'root', @p2)", code + "-id", code, code + "-mp");
            await DockingFactory.SqlAsync("insert into org_position (id, code, name, dept_id, position_type) values (@p0, @p1, '研发部', @p2, 1), (@p3, @p4, '工程师', @p2, 0)",
                code + "-mp", code + "-mpc", code + "-id", code + "-p", code + "-pc");
            await DockingFactory.SqlAsync("insert into org_group (id, code, name) values (@p0, @p1, '评审组')", code + "-g", code + "-gc");

            var departments = Service<DepartmentService>();
            Assert.Equal("研发部", (await departments.GetDepartmentByCodeAsync(code)).Name);
            Assert.Equal(code, (await departments.GetDepartmentByIdAsync(code + "-id")).Code);
            Assert.Null(await departments.GetDepartmentByCodeAsync(code + "-none"));
            Assert.Contains(await departments.GetDepartmentAutoPagesAsync(), d => d.Code == code);

            var positions = Service<PositionService>();
            Assert.Equal("工程师", (await positions.GetPositionByCodeAsync(code + "-pc")).Name);
            Assert.Equal(code + "-pc", (await positions.GetPositionByIdAsync(code + "-p")).Code);
            Assert.Equal(code + "-mpc", (await positions.GetPositionByDeptIdAsync(code + "-id")).Code);
            Assert.Null(await positions.GetPositionByCodeAsync(code + "-none"));

            var groups = Service<UserGroupService>();
            Assert.Equal(code + "-g", (await groups.GetUserGroupByCodeAsync(code + "-gc")).Id);
            Assert.Null(await groups.GetUserGroupByCodeAsync(code + "-none"));

            await DockingFactory.SqlAsync("delete from dms_securitylevel");
            await DockingFactory.SqlAsync("insert into dms_securitylevel (security_level_name, security_level_degree, security_level_type) values ('公开', 10, 1), ('秘密', 20, 1), ('普通', 5, 0)");
            var levels = Service<SecuritylevelService>();
            Assert.Equal(new[] { 10, 20 }, (await levels.GetEcmSecurityLevelAutoPageAsync()).Select(l => l.SecurityLevelDegree));
            Assert.Equal(new[] { 5 }, (await levels.GetEcmSecurityLevelAutoPageAsyncByType(0)).Select(l => l.SecurityLevelDegree));
            Assert.Equal(new[] { 5, 10, 20 }, (await levels.GetEcmSecurityLevelAutoPageAsyncByType(2)).Select(l => l.SecurityLevelDegree));
        }

        [Fact]
        public async Task WechatAssociationsAreFoundFromTheTableAndFromTheCache()
        {
            var service = Service<WechatassociatedService>();
            var account = Unique("w");
            Assert.Null(await service.GetWechatassociatedsByUserIdAsync(account, WechatassociatedType.Feishu));

            Assert.True(await service.CreateWechatassociatedAsync(new Wechatassociated { Account = account, WeChatName = account + "-wx", Type = (int)WechatassociatedType.Feishu }));
            await DockingFactory.SqlAsync("delete from docking_wechatassociated where account = @p0", account);

            Assert.Equal(account + "-wx", (await service.GetWechatassociatedsByUserIdAsync(account, WechatassociatedType.Feishu)).WeChatName);
            Assert.Equal(account, (await service.GetWechatassociatedsByWeChatNameAsync(account + "-wx", WechatassociatedType.Feishu)).Account);
            Assert.Null(await service.GetWechatassociatedsByUserIdAsync(account, WechatassociatedType.WeChat));

            var stored = Unique("s");
            await DockingFactory.SqlAsync("insert into docking_wechatassociated (account, we_chat_name, type) values (@p0, @p1, 0)", stored, stored + "-wx");
            Assert.Equal(stored, (await service.GetWechatassociatedsByWeChatNameAsync(stored + "-wx", WechatassociatedType.WeChat)).Account);
        }
    }
}
