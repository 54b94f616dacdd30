using Abp.Domain.Services;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的基础接口
    /// </summary>
    public interface ISaasDomainServiceBase : IDomainService
    {
    }
}
