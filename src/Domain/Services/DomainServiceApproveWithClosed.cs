/*
 * Adds a closed flag to approvable documents that have detail lines. The integer-key class also
 * syncs those lines by master id. ClearUpEntitiesAsync deletes stored lines whose ids are absent
 * from the DTO. SaveUpEntitiesAsync updates lines that are already stored under this master and
 * inserts every other line as a new row, writing the generated values back into the DTO. The
 * generic class adds SetClosedAsync, which sets the flag on a loaded document.
 */
namespace Saas.Domain.Services
{
    using Abp.Domain.Entities;
    using Abp.Domain.Repositories;
    using Saas.Auditing;
    using Saas.Dapper.Entities;
    using Saas.Entities;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// 主表信息，自增整数类型主键
    /// </summary>
    /// <typeparam name="TEntity">实体</typeparam>
    /// <typeparam name="TEntityDo">传输对象</typeparam>
    /// <typeparam name="TEntities">从表实体</typeparam>
    /// <typeparam name="TEntitiesDo">从表传输对象</typeparam>
    public abstract class DomainServiceApproveWithClosed<TEntity, TEntityDo, TEntities, TEntitiesDo>
        : DomainServiceApproveWithClosed<TEntity, TEntityDo, int, TEntities, TEntitiesDo, int>, IDomainServiceApproveWithClosed<TEntity, TEntityDo, TEntities, TEntitiesDo>
        where TEntity : class, IEntity<int>, IApproved, ISetCreateApproveState, IHasClosed
        where TEntityDo : class, IEntity<int>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<int>, IIsEntities<int>
        where TEntitiesDo : class, IEntity<int>, IIsEntities<int>
    {
        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="repository">主表仓库</param>
        /// <param name="entitiesRepository">从表仓库</param>
        public DomainServiceApproveWithClosed(IRepository<TEntity, int> repository, IRepository<TEntities, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        /// <summary>
        /// 创建, 修改删除从表实体
        /// </summary>
        /// <param name="entityDo">单据对象</param>
        protected override async Task ClearUpEntitiesAsync(TEntityDo entityDo)
        {
            // Sent lines grouped by id; the query is deferred, so it is evaluated again for each
            // stored line tested below.
            var qurey = entityDo.Entities.GroupBy(g => g.Id);
            foreach (var entity in await this.GetEntitiesAsync(entityDo.Id))
            {
                // A stored line is deleted when no sent line has its id. Example: stored ids 5, 6,
                // 7 and sent ids 5, 0, 7 give a delete of 6 only.
                if (qurey.Where(x => x.Key == entity.Id).Count() <= 0)
                    await this._entitiesRepository.DeleteAsync(entity);
            }
        }

        /// <summary>
        /// 创建, 修改删除从表实体
        /// </summary>
        /// <param name="entityDo">单据对象</param>
        protected override async Task<TEntityDo> SaveUpEntitiesAsync(TEntityDo entityDo)
        {
            // Each sent line is either updated in place or inserted; lines are never deleted here,
            // as that happens in ClearUpEntitiesAsync.
            foreach (var entitiesDo in entityDo.Entities)
            {
                // A line is updated in place only when it has an id and belongs to this master, as
                // sent and as stored; an id from another master is treated as new and copied.
                if (entitiesDo.Id != 0 && entitiesDo.FId == entityDo.Id
                    && await this._entitiesRepository.CountAsync(x => x.Id == entitiesDo.Id && x.FId == entityDo.Id) > 0)
                {
                    // The stored row is loaded and the DTO values are copied onto it; the code
                    // makes no explicit Update call.
                    var entity = await this._entitiesRepository.GetAsync(entitiesDo.Id);
                    MapToUp(entitiesDo, entity);
                }
                else
                {
                    // Example: a line with Id 9 and FId 3 sent under master 4 fails the check
                    // above and is copied here as a new row.
                    var entity = ObjectMapper.Map<TEntities>(entitiesDo);
                    // Id is reset to 0 so the insert assigns a fresh key instead of reusing the
                    // sent id.
                    entity.Id = 0;
                    // FId is forced to this master, whatever the DTO carried.
                    entity.FId = entityDo.Id;
                    // The insert returns the generated id, which is set on the entity.
                    await this._entitiesRepository.InsertAndGetIdAsync(entity);
                    // Mapping back from entity to DTO gives the sent line its new id and FId; in
                    // the example above the DTO becomes FId 4 with the new key.
                    MapToUp(entity, entitiesDo);
                }
            }
            // The same DTO instance is returned, now carrying the ids of inserted lines.
            return entityDo;
        }

        /// <summary>
        /// 根据主表Id查询从表实体
        /// </summary>
        /// <param name="fId">主表Id</param>
        protected override async Task<System.Collections.Generic.List<TEntities>> GetEntitiesAsync(int fId)
        {
            // Loads every line whose FId equals the master id, and ClearUpEntitiesAsync compares
            // against this set.
            return await this._entitiesRepository.GetAllListAsync(x => x.FId == fId);
        }
    }

    /// <summary>
    /// 主表信息，自增整数类型主键
    /// </summary>
    /// <typeparam name="TEntity">实体</typeparam>
    /// <typeparam name="TEntityDo">传输对象</typeparam>
    /// <typeparam name="TPrimaryKey">实体键类型</typeparam>
    /// <typeparam name="TEntities">从表实体</typeparam>
    /// <typeparam name="TEntitiesDo">从表传输对象</typeparam>
    /// <typeparam name="TEntitiesKey">从表键类型</typeparam>
    public abstract class DomainServiceApproveWithClosed<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        : DomainServiceApprove<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>, IDomainServiceApproveWithClosed<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        where TEntity : class, IEntity<TPrimaryKey>, IApproved, ISetCreateApproveState, IHasClosed
        where TEntityDo : class, IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
        where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="repository">主表仓库</param>
        /// <param name="entitiesRepository">从表仓库</param>
        protected DomainServiceApproveWithClosed(IRepository<TEntity, TPrimaryKey> repository, IRepository<TEntities, TEntitiesKey> entitiesRepository)
            : base(repository, entitiesRepository)
        {

        }

        /// <summary>
        /// 设置某单据的关闭状态
        /// </summary>
        public virtual async Task<TEntityDo> SetClosedAsync(TPrimaryKey id, bool isClosed)
        {
            // GetAsync throws if the id is missing. The flag is set whatever the approval state,
            // and the code makes no explicit Update call.
            var entity = await this._repository.GetAsync(id);
            entity.IsClosed = isClosed;
            return MapToEntityDo(entity);
        }
    }
}
