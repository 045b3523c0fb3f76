// Stand-in for Furion (not served here): the marker interfaces and attributes the docking uses.
using System;

namespace Furion.DependencyInjection
{
    /// <summary>
    /// 注册为瞬时服务
    /// </summary>
    public interface ITransient
    {
    }

    /// <summary>
    /// 注册为单例服务
    /// </summary>
    public interface ISingleton
    {
    }

    /// <summary>
    /// 私有依赖标记
    /// </summary>
    public interface IPrivateDependency
    {
    }
}

namespace Furion.DynamicApiController
{
    /// <summary>
    /// 动态 API 控制器标记
    /// </summary>
    public interface IDynamicApiController
    {
    }
}

namespace Microsoft.AspNetCore.Mvc
{
    /// <summary>
    /// 不包装返回结果（仅标记）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NonUnifyAttribute : Attribute
    {
    }

    /// <summary>
    /// API 分组说明（仅标记）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ApiDescriptionSettingsAttribute : Attribute
    {
        public ApiDescriptionSettingsAttribute(params string[] groups)
        {
            Groups = groups;
        }

        public string[] Groups { get; }

        public string GroupName { get; set; }
    }
}
