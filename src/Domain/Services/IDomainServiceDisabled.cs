using System.Threading.Tasks;
using Abp.Domain.Entities;
using Saas.Entities;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的接口类
    /// </summary>
    public interface IDomainServiceDisabled<TEntity,TEntityDo,TPrimaryKey> :
        IDomainServiceBaseCud<TEntity,TEntityDo,TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, IHasDisabled
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
        /// <summary>
        /// 设置禁用状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isDisabled"></param>
        /// <returns></returns>
        Task<TEntityDo> SetDisabledAsync(TPrimaryKey id, bool isDisabled);
    }
}
