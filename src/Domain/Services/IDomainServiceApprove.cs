using Abp.Domain.Entities;
using Saas.Dapper.Entities;
using Saas.Entities;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的审核接口(无从表)
    /// </summary>
    public interface IDomainServiceApprove<TEntity, TEntityDo, TPrimaryKey> :
        IDomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey>, IApproveDomainService<TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, ISetCreateApproveState
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的审核接口(有从表)
    /// </summary>
    public interface IDomainServiceApprove<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey> :
        IDomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>, IApproveDomainService<TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, ISetCreateApproveState
        where TEntityDo : class, IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的审核接口(自增整型主键：有从表)
    /// </summary>
    public interface IDomainServiceApprove<TEntity, TEntityDo, TEntities, TEntitiesDo> :
        IDomainServiceApprove<TEntity, TEntityDo, int, TEntities, TEntitiesDo, int>
        where TEntity : class, IEntity<int>, ISetCreateApproveState
        where TEntityDo : class, IEntity<int>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<int>, IIsEntities<int>
        where TEntitiesDo : class, IEntity<int>, IIsEntities<int>
    {
    }
}
