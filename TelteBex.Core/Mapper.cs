using TelteBex.Entity;
using Mapster;

namespace TelteBex.Core
{
    /// <summary>
    /// Mapster 映射（启动时扫描注册）
    /// </summary>
    public class Mapper : IRegister
    {
        public void Register(TypeAdapterConfig config)
        {
            config.NewConfig<EcmGroup, EcmUserGroupDto>().Map(dest => dest.Id, src => src.ID);
        }
    }
}
