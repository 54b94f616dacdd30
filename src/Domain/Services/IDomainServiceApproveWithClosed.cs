using System.Threading.Tasks;
using Abp.Domain.Entities;
using Saas.Dapper.Entities;
using Saas.Entities;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的接口类,包含审核，关闭
    /// </summary>
    public interface IDomainServiceApproveWithClosed<TEntity,TEntityDo,TPrimaryKey,TEntities,TEntitiesDo,TEntitiesKey>:
        IDomainServiceApprove<TEntity,TEntityDo,TPrimaryKey,TEntities,TEntitiesDo,TEntitiesKey>
        where TEntity : class, IEntity<TPrimaryKey>, ISetCreateApproveState, IHasClosed
        where TEntityDo : class, IEntity<TPrimaryKey>,IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class,IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
        /// <summary>
        /// 设置关闭状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isClosed"></param>
        /// <returns></returns>
        Task<TEntityDo> SetClosedAsync(TPrimaryKey id, bool isClosed);
    }

    /// <summary>
    /// 领域服务的接口类,包含审核，关闭(自增整型主键：有从表)
    /// </summary>
    public interface IDomainServiceApproveWithClosed<TEntity, TEntityDo, TEntities, TEntitiesDo> :
        IDomainServiceApproveWithClosed<TEntity, TEntityDo, int, TEntities, TEntitiesDo, int>
        where TEntity : class, IEntity<int>, ISetCreateApproveState, IHasClosed
        where TEntityDo : class, IEntity<int>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<int>, IIsEntities<int>
        where TEntitiesDo : class, IEntity<int>, IIsEntities<int>
    {
    }
}
