namespace TelteBex.Entity
{
    /// <summary>
    /// 组织同步方式
    /// </summary>
    public enum OrganizationSyncType
    {
        IntermediateTable,
        Sdk,
        EcmSdk
    }

    /// <summary>
    /// 用户状态（同值的名字出自不同的对接方）
    /// </summary>
    public enum UserStatus
    {
        Normal = 0,
        Enable = 0,
        正常 = 0,
        Resign = 1,
        AlreadyLeave = 1,
        离职 = 1,
        Disabled = 2
    }

    /// <summary>
    /// 关联账号类型
    /// </summary>
    public enum WechatassociatedType
    {
        WeChat = 0,
        Feishu = 1,
        DingTalk = 2
    }
}

namespace TelteBex.Entity.Enumerate
{
    /// <summary>
    /// 作业动作
    /// </summary>
    public enum JobAction
    {
        REMOVE,
        EDIT,
        PAUSE,
        START,
        STOP,
        RUNONLY,
        create,
        manual = RUNONLY,
        remove = REMOVE
    }
}
