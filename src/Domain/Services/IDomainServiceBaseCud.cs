using Abp.Domain.Entities;
using Saas.Dapper.Entities;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的增删改接口(无从表)
    /// </summary>
    public interface IDomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey> :
        IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>, ICudDomainService<TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的增删改接口(有从表)
    /// </summary>
    public interface IDomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey> :
        IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>, ICudDomainService<TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDo : class, IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的增删改接口(自增整型主键：有从表)
    /// </summary>
    public interface IDomainServiceBaseCud<TEntity, TEntityDo, TEntities, TEntitiesDo> :
        IDomainServiceBaseCud<TEntity, TEntityDo, int, TEntities, TEntitiesDo, int>
        where TEntity : class, IEntity<int>
        where TEntityDo : class, IEntity<int>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<int>, IIsEntities<int>
        where TEntitiesDo : class, IEntity<int>, IIsEntities<int>
    {
    }
}
