using Abp.Domain.Entities;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的映射接口
    /// </summary>
    public interface IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey> : ISaasDomainServiceBase
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的映射接口(创建和更新传输对象)
    /// </summary>
    public interface IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TCreateEntityDo, TUpdateEntityDo>
        : IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDo : class, IEntity<TPrimaryKey>
        where TCreateEntityDo : class
        where TUpdateEntityDo : IEntity<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的映射接口(有从表)
    /// </summary>
    public interface IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        : IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDo : class, IEntity<TPrimaryKey>
        where TEntities : class, IEntity<TEntitiesKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>
    {
    }

    /// <summary>
    /// 领域服务的映射接口(有从表,创建和更新传输对象)
    /// </summary>
    public interface IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TCreateEntityDo, TUpdateEntityDo, TEntities, TEntitiesDo, TEntitiesKey>
        : IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        where TEntity : class, IEntity<TPrimaryKey>
        where TEntityDo : class, IEntity<TPrimaryKey>
        where TCreateEntityDo : class
        where TUpdateEntityDo : IEntity<TPrimaryKey>
        where TEntities : class, IEntity<TEntitiesKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>
    {
    }
}
