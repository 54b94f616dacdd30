namespace Saas.Domain.Services
{
    using Abp.Domain.Entities;
    using Abp.Domain.Repositories;
    using Saas.Dapper.Entities;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// 基于领域服务的单据接口(自增整型主键：有从表)
    /// </summary>
    /// <typeparam name="TEntity">实体</typeparam>
    /// <typeparam name="TEntityDo">传输对象</typeparam>
    /// <typeparam name="TEntities">从表实体</typeparam>
    /// <typeparam name="TEntitiesDo">从表传输对象</typeparam>
    public abstract class DomainServiceBaseCud<TEntity, TEntityDo, TEntities, TEntitiesDo>
        : DomainServiceBaseCud<TEntity, TEntityDo, int, TEntities, TEntitiesDo, int>, IDomainServiceBaseCud<TEntity, TEntityDo, TEntities, TEntitiesDo>
        where TEntity : class, IEntity<int>
        where TEntityDo : class, IEntity<int>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<int>, IIsEntities<int>
        where TEntitiesDo : class, IEntity<int>, IIsEntities<int>
    {
        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="repository">主表仓库</param>
        /// <param name="entitiesRepository">从表仓库</param>
        protected DomainServiceBaseCud(IRepository<TEntity, int> repository, IRepository<TEntities, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        /// <summary>
        /// 创建, 修改删除从表实体
        /// </summary>
        /// <param name="entityDo">单据对象</param>
        protected override async Task ClearUpEntitiesAsync(TEntityDo entityDo)
        {
            // Any stored detail line of this master that the incoming document no longer lists is
            // deleted; an empty incoming list deletes them all.
            foreach (var entity in await this.GetEntitiesAsync(entityDo.Id))
            {
                // Compares with Equals on the key; a new line with id 0 never matches a stored
                // line.
                if (entityDo.Entities.Any(x => x.Id.Equals(entity.Id)) == false)
                    await this._entitiesRepository.DeleteAsync(entity);
            }
        }
        /// <summary>
        /// 创建, 修改删除从表实体
        /// </summary>
        /// <param name="entityDo">单据对象</param>
        protected override async Task<TEntityDo> SaveUpEntitiesAsync(TEntityDo entityDo)
        {
            foreach (var entitiesDo in entityDo.Entities)
            {
                // Existing lines must have a nonzero id and the same master id, both as sent and as
                // stored; anything else is inserted as a new copy under this master.
                if (!entitiesDo.Id.Equals(0) && entitiesDo.FId == entityDo.Id
                    && await this._entitiesRepository.CountAsync(x => x.Id == entitiesDo.Id && x.FId == entityDo.Id) > 0)
                {
                    var entity = await this._entitiesRepository.GetAsync(entitiesDo.Id);
                    MapToUp(entitiesDo, entity);
                }
                else
                {
                    var entity = ObjectMapper.Map<TEntities>(entitiesDo);
                    // Clears the key so the database assigns one, even if the transfer object
                    // carried an id from another master.
                    entity.Id = 0;
                    entity.FId = entityDo.Id;
                    await this._entitiesRepository.InsertAndGetIdAsync(entity);
                    // Writes the generated id back so the returned document matches what was
                    // stored.
                    MapToUp(entity, entitiesDo);
                }
            }
            return entityDo;
        }
        /// <summary>
        /// 根据主表Id查询从表实体
        /// </summary>
        /// <param name="fId">主表Id</param>
        protected override async Task<List<TEntities>> GetEntitiesAsync(int fId)
        {
            return await this._entitiesRepository.GetAllListAsync(x => x.FId == fId);
        }
    }
}
