using Abp.Domain.Entities;
using Saas.Dapper.Entities;
using Saas.Entities;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 领域服务的接口类,包含审核，禁用(无从表)
    /// </summary>
    public interface IDomainServiceApproveWithDisabled<TEntity, TEntityDo, TPrimaryKey> :
        IDomainServiceApprove<TEntity, TEntityDo, TPrimaryKey>, IDisabledDomainService<TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, ISetCreateApproveState, IHasDisabled
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
    }

    /// <summary>
    /// 领域服务的接口类,包含审核，禁用(有从表)
    /// </summary>
    public interface IDomainServiceApproveWithDisabled<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey> :
        IDomainServiceApprove<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>, IDisabledDomainService<TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, ISetCreateApproveState, IHasDisabled
        where TEntityDo : class, IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
    }
}
