/*
 * Adds a disabled flag to approvable documents. One class is for documents without detail lines
 * and the other for documents with them. Both build on the matching approval base class and add
 * SetDisabledAsync. That method loads the document by id, sets IsDisabled and returns the mapped
 * DTO, whatever the approval state.
 */
namespace Saas.Domain.Services
{
    using Abp.Domain.Entities;
    using Abp.Domain.Repositories;
    using Saas.Auditing;
    using Saas.Dapper.Entities;
    using Saas.Entities;
    using System.Threading.Tasks;
    /// <summary>
    /// 基于领域服务的单据接口[无从表][可审核][可禁用]
    /// </summary>
    /// <typeparam name="TEntity">实体</typeparam>
    /// <typeparam name="TEntityDo">传输对象</typeparam>
    /// <typeparam name="TPrimaryKey">实体键类型</typeparam>
    public abstract class DomainServiceApproveWithDisabled<TEntity, TEntityDo, TPrimaryKey>
        : DomainServiceApprove<TEntity, TEntityDo, TPrimaryKey>, IDomainServiceApproveWithDisabled<TEntity, TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, IApproved, ISetCreateApproveState, IHasDisabled
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="repository">主表仓库</param>
        protected DomainServiceApproveWithDisabled(IRepository<TEntity, TPrimaryKey> repository)
            : base(repository)
        {

        }

        /// <summary>
        /// 禁用或启用单据
        /// </summary>
        public virtual async Task<TEntityDo> SetDisabledAsync(TPrimaryKey id, bool isDisabled)
        {
            // Abp's GetAsync throws when no row has this id, so an unknown id fails before the
            // flag is set.
            var entity = await this._repository.GetAsync(id);
            // The flag is set on the tracked entity only, with no explicit repository Update call;
            // both true and false are accepted, so the same method enables and disables.
            entity.IsDisabled = isDisabled;
            return MapToEntityDo(entity);
        }
    }

    /// <summary>
    /// 基于领域服务的单据接口[有从表][可审核][可禁用]
    /// </summary>
    /// <typeparam name="TEntity">实体</typeparam>
    /// <typeparam name="TEntityDo">传输对象</typeparam>
    /// <typeparam name="TPrimaryKey">实体键类型</typeparam>
    /// <typeparam name="TEntities">从表实体</typeparam>
    /// <typeparam name="TEntitiesDo">从表传输对象</typeparam>
    /// <typeparam name="TEntitiesKey">从表键类型</typeparam>
    public abstract class DomainServiceApproveWithDisabled<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey> 
        : DomainServiceApprove<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>, IDomainServiceApproveWithDisabled<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        where TEntity : class, IEntity<TPrimaryKey>, IApproved, ISetCreateApproveState, IHasDisabled
        where TEntityDo : class, IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="repository">主表仓库</param>
        /// <param name="entitiesRepository">从表仓库</param>
        protected DomainServiceApproveWithDisabled(IRepository<TEntity, TPrimaryKey> repository, IRepository<TEntities, TEntitiesKey> entitiesRepository)
            : base(repository, entitiesRepository)
        {

        }
        /// <summary>
        /// 禁用或启用单据
        /// </summary>
        public virtual async Task<TEntityDo> SetDisabledAsync(TPrimaryKey id, bool isDisabled)
        {
            // Same flow as the class without detail lines; the lines themselves are neither loaded
            // nor changed.
            var entity = await this._repository.GetAsync(id);
            // Only the master's flag changes, and each detail line keeps its own state.
            entity.IsDisabled = isDisabled;
            return MapToEntityDo(entity);
        }
    }
}
