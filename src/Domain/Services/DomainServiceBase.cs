/*
 * Generic base classes for domain services that map between entities and "Do" objects through
 * ObjectMapper and write through ABP repositories. The mapper classes are layered: the
 * three-parameter one maps single entities both ways, and the others add a separate create-object
 * mapping or mappings for detail lists. DomainServiceBaseCud with six parameters handles a master
 * entity whose Do carries a list of detail entities linked by FId. Creating inserts the master and
 * then its details; updating clears the details and saves them again; deleting removes the details
 * before the master. The three-parameter DomainServiceBaseCud handles a lone entity, and
 * DomainServiceDisabled adds toggling of IsDisabled.
 */
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Saas.Auditing;
using Saas.Dapper.Entities;
using Saas.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Saas.Domain.Services
{
    /// <summary>
    /// TEntityDo carries the detail list in Entities. Each TEntities row carries FId, which holds
    /// the master's TPrimaryKey and is used to load and delete rows in GetEntitiesAsync and
    /// DeleteAllEntitiesAsync.
    /// </summary>
    public abstract class DomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
                             : DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
                , IDomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>  
                    where TEntity : class, IEntity<TPrimaryKey>
                    where TEntityDo : class, IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
                    where TEntities : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
                    where TEntitiesDo : class, IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
        protected readonly IRepository<TEntity, TPrimaryKey> _repository;
        /// <summary>
        /// Repository for the detail rows; the master goes through _repository.
        /// </summary>
        protected readonly IRepository<TEntities, TEntitiesKey> _entitiesRepository;
        public DomainServiceBaseCud(IRepository<TEntity, TPrimaryKey> repository, IRepository<TEntities, TEntitiesKey> entitiesRepository)
        {
            _repository = repository;
            _entitiesRepository = entitiesRepository;
        }

        /// <summary>
        /// 方法会先保存主实体数据，再调用 SaveAllEntitiesAsync 保存明细实体数据。
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        public virtual async Task<TEntityDo> CreateAsync(TEntityDo entityDo)
        {
            // The master must be inserted first. SaveAllEntitiesAsync writes entityDo.Id into
            // every detail's FId, so that id must already be the inserted one. Create always
            // inserts every detail, whatever FlowClearUpEntities says.
            await CreateWithIdAsync(entityDo);

            await SaveAllEntitiesAsync(entityDo);

            return entityDo;
        }

        public virtual async Task<TEntityDo> UpdateAsync(TEntityDo entityDo)
        {
            TEntity entity = await _repository.GetAsync(entityDo.Id);

            //设置自定义瞬时时间属性
            MapToUp(entityDo, entity);
            // This sets local DateTime.Now, not Clock.Now. No repository Update call follows; the
            // changes are made on the entity loaded by GetAsync.
            if (entity is IModificationAudited)
            {
                ((IModificationAudited)entity).LastModificationTime = DateTime.Now;
            }

            // Details are replaced through ClearEntitiesAsync and then SaveEntitiesAsync.
            await UpdateEntitiesAsync(entityDo);

            MapToUp(entity, entityDo);
            return entityDo;
        }

        /// <summary>
        /// 全部删除再增加方式保存，明显方式是比较修改的部分，部分重冲，部分保持不做更改。
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        protected virtual async Task<TEntityDo> UpdateEntitiesAsync(TEntityDo entityDo)
        {
            // Clearing must come before saving. In delete-all mode, reversing the order would make
            // GetEntitiesAsync return the newly inserted rows, which would then be deleted.
            await ClearEntitiesAsync(entityDo);

            await SaveEntitiesAsync(entityDo);

            return entityDo;
        }
        public virtual async Task DeleteAsync(TPrimaryKey id)
        {
            TEntity entity = await _repository.GetAsync(id);
            // Details are deleted by the master id before the master itself is deleted.
            await DeleteAllEntitiesAsync(entity.Id);
            await _repository.DeleteAsync(entity);
        }

        /// <summary>
        /// 需要根据二开用户实际需要消除的仓储操作有：
        /// 1、消除前台传即的明细的数据
        /// 2、消除未出现的明细的数据，只有在有Save操作是这个方法才被调用
        /// 3、只处理即临不保存的明细的数据 
        /// 再决定如何删除明细的数据
        /// ClearEntitiesAsync
        /// 如果不需要直接重写本方法。
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        protected virtual async Task<TEntityDo> SaveEntitiesAsync(TEntityDo entityDo)
        {
            // ClearEntitiesAsync checks the same flag, so both steps follow one path. When it is
            // true, both go to the subclass hooks; when false, every detail is deleted and then
            // re-inserted.
            if (FlowClearUpEntities)
            {
                return await SaveUpEntitiesAsync(entityDo);
            }
            else
            {
                return await SaveAllEntitiesAsync(entityDo);
            }
        }
        protected abstract  Task<List<TEntities>> GetEntitiesAsync(TPrimaryKey fId);
        /// <summary>
        /// Defaults to true, which makes the abstract SaveUpEntitiesAsync and ClearUpEntitiesAsync
        /// the active path for updates.
        /// </summary>
        protected virtual bool FlowClearUpEntities { get; set; } = true;
        /// <summary>
        /// 保存更新明细，当二次开发实现了内部明细单独的Get,Create,Update,Delete方法，本方法应该被重写，建议的可调用方案如下：
        ///     var rdoAll = 调用二次开发的重写GetEntitiesAsync
        ///     var requestIds = 前台传过来rdo的id，得到主实体下的非空集合。
        ///     foreach(var rdoItem in rdoAll)
        ///     {
        ///         if(requestIds.cantain(rdoItem.id))
        ///         {
        ///             continue;
        ///         }  
        ///         await 二次开发的重写DeleteEntitiesAsync(rdoItem.id);
        ///     }
        /// 之后调一次本方法：SaveAllEntitiesAsync(entityDo);
        /// 
        /// 使用本方法时，明细表结构有特别的要求，每个明细表要么是主从表，要么是单独表，有且只有二者选其一。
        /// 
        /// 主从表要求：每个明细表都是带了两个特别的字段，并且字段的类型是int，一个叫F_Id（这部分通过继承DomainServiceBaseCud已处理）,一个叫Code（这部分通过继承IDomainServiceBaseCud已处理）。
        /// 其中F_Id字段保存了主实体的Id数值，而Code的数值时进行排序用的。
        /// 
        /// 单独表要求：实体类是通过继承SaasEntitySingle或ISingle的方式定义，请在定时前查看SaasEntitySingle或ISingle的定义。
        /// 
        /// 即是有主从表，有单独表，正对这两种表请分别采取相应的处理方案。
        /// 
        /// 具体实现方法有两种：
        /// 1、表内的明细，采用主从表方式（它的机理也是先全部删除后重新插入方式），在这种方式下，由于明细表和主实体是通过F_Id字段相关一起，所以明细表不需要特别的进行保存通过实链接即可。
        /// 2、表外数据，采用单独表方式，它的Create,Update,Delete操作与常规方式一致，只是外部应用决定了表数据和主实体之间的多实体关系。所以明细表是要特别的进行保证，但他自身完全的进行实体操作。
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        protected abstract Task<TEntityDo> SaveUpEntitiesAsync(TEntityDo entityDo);
        /// <summary>
        /// 进行全量的新增删除操作。本方法是一个徒刑方法展示数据的一种清晰的流程。
        /// 所在部分请按照二次开发的实际情况进行编写。
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        protected virtual async Task<TEntityDo> SaveAllEntitiesAsync(TEntityDo entityDo)
        {
            // Maps every detail Do to a new entity, sets FId to the master id and inserts each
            // one. For example, three details under master 7 mean three inserts, each with FId 7.
            // Entities is then rebuilt from the inserted objects, so ids assigned by the inserts
            // reach the caller. An empty list inserts nothing.
            List<TEntities> entities = MapToEntities(entityDo.Entities);
            foreach (var e in entities)
            {
                e.FId = entityDo.Id;
                await _entitiesRepository.InsertAndGetIdAsync(e);
            }

            entityDo.Entities = MapToEntitiesDo(entities);

            return entityDo;
        }
        protected virtual async Task<TEntityDo> CreateWithIdAsync(TEntityDo entityDo)
        {
            TEntity entity = MapToEntity(entityDo);
            // InsertAndGetIdAsync assigns the generated key to the entity. MapToUp then carries
            // the entity back into entityDo.
            await _repository.InsertAndGetIdAsync(entity);
            MapToUp(entity, entityDo);
            return entityDo;
        }
        /// <summary>
        /// 当二次开发实现了内部明细单独的Get,Create,Update,Delete方法，本方法应该被重写，建议的可调用方案如下：
        ///     var rdoAll = 调用二次开发的重写GetEntitiesAsync
        ///     var ids = entityDo.Entities.Select(s=>s.Id).ToList();
        ///     foreach(var rdoItem in rdoAll)
        ///     {
        ///         if(ids.cantain(rdoItem.id))
        ///         {
        ///             await 调用二次开发的重写DeleteEntitiesAsync(rdoItem.id);    
        ///         }  
        ///     }
        ///     
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        protected virtual async Task ClearEntitiesAsync(TEntityDo entityDo)
        {
            if (FlowClearUpEntities)
            {
                await ClearUpEntitiesAsync(entityDo);
            }
            else
            {
                // Deletes every existing detail row of the master, as found by GetEntitiesAsync.
                await DeleteAllEntitiesAsync(entityDo.Id);
            }
        }
        protected abstract Task ClearUpEntitiesAsync(TEntityDo entityDo);
        protected virtual async Task DeleteAllEntitiesAsync(TPrimaryKey fId)
        {
            var entities = await GetEntitiesAsync(fId);
            // Rows are deleted one at a time, so the cost grows with the number of details.
            foreach (var e in entities)
            {
                await _entitiesRepository.DeleteAsync(e);
            }
        }
    }


    /// <summary>
    /// Variant for an entity without details. Create, update and delete each touch only the master.
    /// </summary>
    public abstract class DomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey>
                             : DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
                , IDomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey>
                    where TEntity : class, IEntity<TPrimaryKey>
                    where TEntityDo : class, IEntity<TPrimaryKey>
    {
        protected readonly IRepository<TEntity, TPrimaryKey> _repository;
        public DomainServiceBaseCud(IRepository<TEntity, TPrimaryKey> repository)
        {
            _repository = repository;
        }

        public virtual async Task<TEntityDo> CreateAsync(TEntityDo entityDo)
        {
            TEntity entity = MapToEntity(entityDo);
            await _repository.InsertAndGetIdAsync(entity);
            MapToUp(entity, entityDo);
            return entityDo;
        }

        public virtual async Task<TEntityDo> UpdateAsync(TEntityDo entityDo)
        {
            TEntity entity = await _repository.GetAsync(entityDo.Id);

            //设置自定义瞬时时间属性
            MapToUp(entityDo, entity);
            // As in the detail variant, LastModificationTime is set with DateTime.Now on the
            // loaded entity, and no Update call is made.
            if (entity is IModificationAudited)
            {
                ((IModificationAudited)entity).LastModificationTime = DateTime.Now;
            }
            return entityDo;
        }
        public virtual async Task DeleteAsync(TPrimaryKey id)
        {
            TEntity entity = await _repository.GetAsync(id);
            await _repository.DeleteAsync(entity);
        }
    }

    /// <summary>
    /// Adds a MapToEntity overload that builds TEntity from a dedicated create object instead of
    /// the full Do.
    /// </summary>
    public abstract class DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TCreateEntityDo, TUpdateEntityDo, TEntities, TEntitiesDo, TEntitiesKey>
        : DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        , IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TCreateEntityDo, TUpdateEntityDo, TEntities, TEntitiesDo, TEntitiesKey>
            where TEntity : class, IEntity<TPrimaryKey>
            where TEntityDo : class, IEntity<TPrimaryKey>
            where TCreateEntityDo : class
            where TUpdateEntityDo : IEntity<TPrimaryKey>
            where TEntities : class, IEntity<TEntitiesKey>
            where TEntitiesDo : class, IEntity<TEntitiesKey>
    {
        protected virtual TEntity MapToEntity(TCreateEntityDo createEntityDo)
        {
            return ObjectMapper.Map<TEntity>(createEntityDo);
        }
    }

    /// <summary>
    /// Adds list mappings between detail entities and detail Do objects, which the detail Cud class
    /// uses on save.
    /// </summary>
    public abstract class DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        : DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
        , IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
            where TEntity : class, IEntity<TPrimaryKey>
            where TEntityDo : class, IEntity<TPrimaryKey>
            where TEntities : class, IEntity<TEntitiesKey>
            where TEntitiesDo : class, IEntity<TEntitiesKey>
    {
        protected virtual List<TEntitiesDo> MapToEntitiesDo(List<TEntities> entities)
        {
            return ObjectMapper.Map<List<TEntitiesDo>>(entities);
        }
        protected virtual List<TEntities> MapToEntities(List<TEntitiesDo> entitiesDo)
        {
            return ObjectMapper.Map<List<TEntities>>(entitiesDo);
        }
    }

    public abstract class DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TCreateEntityDo, TUpdateEntityDo>
        : DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
        , IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey, TCreateEntityDo, TUpdateEntityDo>
            where TEntity : class, IEntity<TPrimaryKey>
            where TEntityDo : class, IEntity<TPrimaryKey>
            where TCreateEntityDo : class
            where TUpdateEntityDo : IEntity<TPrimaryKey>
    {
        protected virtual TEntity MapToEntity(TCreateEntityDo createEntityDo)
        {
            return ObjectMapper.Map<TEntity>(createEntityDo);
        }
    }

    /// <summary>
    /// Base of the mapper chain. ObjectMapper is inherited from SaasDomainServiceBase, and both
    /// directions are plain ObjectMapper.Map calls.
    /// </summary>
    public abstract class DomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
        : SaasDomainServiceBase
        , IDomainServiceBaseMapper<TEntity, TEntityDo, TPrimaryKey>
            where TEntity : class, IEntity<TPrimaryKey>
            where TEntityDo : class, IEntity<TPrimaryKey>
    {
        protected virtual TEntityDo MapToEntityDo(TEntity entity)
        {
            return ObjectMapper.Map<TEntityDo>(entity);
        }
        protected virtual TEntity MapToEntity(TEntityDo entityDo)
        {
            return ObjectMapper.Map<TEntity>(entityDo);
        }
    }

    /// <summary>
    /// Requires TEntity to implement IHasDisabled, so SetDisabledAsync can write IsDisabled
    /// directly.
    /// </summary>
    public abstract class DomainServiceDisabled<TEntity, TEntityDo, TPrimaryKey>
            : DomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey>
            , IDomainServiceDisabled<TEntity, TEntityDo, TPrimaryKey>
            where TEntity : class, IEntity<TPrimaryKey>, IHasDisabled
            where TEntityDo : class, IEntity<TPrimaryKey>
    {
        protected DomainServiceDisabled(IRepository<TEntity, TPrimaryKey> repository) : base(repository)
        {

        }
        public virtual async Task<TEntityDo> SetDisabledAsync(TPrimaryKey id,bool isDisabled)
        {
            TEntity entity = await _repository.GetAsync(id);
            // Sets the flag on the entity loaded by GetAsync, with no explicit repository Update
            // call, and returns the mapped Do.
            entity.IsDisabled = isDisabled;
            return MapToEntityDo(entity);
        }
    }
}
