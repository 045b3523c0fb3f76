using System.ComponentModel;

namespace TelteBex.Api
{
    /// <summary>
    /// 错误码：[Description] 为消息模板，{0}… 为 Oops.Oh 的参数
    /// </summary>
    public enum ErrorCodes
    {
        [Description("部门编码 {0} 不存在")]
        C3003,

        [Description("上级部门编码 {0} 不存在")]
        C3004,

        [Description("部门 {0} 不存在")]
        D3003,

        [Description("上级部门 {0} 不存在")]
        D3004,

        [Description("部门 {0} 已存在")]
        D3005,

        [Description("用户信息不能为空")]
        D5001,

        [Description("职位 {0} 不存在")]
        D5002,

        [Description("部门 {0} 不存在")]
        D5003,

        [Description("账号 {0} 已存在")]
        D5004,

        [Description("用户编码 {0} 已存在")]
        D5005,

        [Description("邮箱 {0} 已存在")]
        D5006,

        [Description("手机号 {0} 已存在")]
        D5007,

        [Description("创建用户失败：{0} {1}")]
        D5008,

        [Description("修改用户失败：{0} {1}")]
        D5009,

        [Description("账号 {0} 不存在")]
        D5010,

        [Description("用户编码 {0} 不存在")]
        D5011,

        [Description("未配置 ECM 组织同步（SDK）设置")]
        D5012,

        [Description("部门 {0} 下还有用户或子部门")]
        D6001,

        [Description("操作失败")]
        D7001,

        [Description("作业不存在")]
        D7002,

        [Description("没有找到设置")]
        G30001,

        [Description("操作账号在 ECM 中不存在")]
        G30011,

        [Description("同步的组织在 ECM 中不存在")]
        G50001,

        [Description("组织同步未开启")]
        G7002,

        [Description("同步周期的 Cron 表达式无效")]
        G7003,

        [Description("未配置组织同步")]
        G7004,

        [Description("5.12 以上版本请在安全管理登录验证中开启持久集成")]
        G80001,

        [Description("系统错误")]
        x90001,

        [Description("用户部门 {0} 不存在")]
        UserDeptNotFind,

        [Description("无法识别的请求")]
        Unrecognized,

        [Description("部门编码 {0} 已存在")]
        DeparmentCodeRepeat,

        [Description("上级部门编码 {0} 不存在")]
        ParentDepartmentCodeNotFound,

        [Description("创建部门失败：{0} {1}")]
        CreateDepartmentFail,

        [Description("部门编码 {0} 不存在")]
        DeparmentCodeNotFound,

        [Description("修改部门失败：{0} {1}")]
        ChangeDepartmentFail,

        [Description("删除部门失败：{0} {1}")]
        RemoveDepartmentFail,

        [Description("职位编码 {0} 已存在")]
        PositionCodeRepeat,

        [Description("上级职位编码 {0} 不存在")]
        ParentPositionCodeNotFound,

        [Description("创建职位失败：{0} {1}")]
        PositionSdkSyncOrganizationFail,

        [Description("职位编码 {0} 不存在")]
        PositionCodeNotFound,

        [Description("修改职位失败：{0} {1}")]
        PositionSdkSyncFail,

        [Description("删除职位失败：{0} {1}")]
        RemovePositionFail,

        [Description("用户组编码 {0} 已存在")]
        CodeRepeat,

        [Description("创建用户组失败：{0} {1}")]
        UserGoupSdkSyncOrganizationFail,

        [Description("用户组编码 {0} 不存在")]
        UserGoupCodeNotFound,

        [Description("修改用户组失败：{0} {1}")]
        UserGroupSdkSyncOrganizationFail,

        [Description("删除用户组失败：{0} {1}")]
        RemoveUserGroupFail
    }
}
